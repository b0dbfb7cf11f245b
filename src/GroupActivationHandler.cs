using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs a group's clear and tells the listeners of each stage, in the order they need: the cubes
/// are warned, the stage before removal runs (it may add cubes to the group), the clear is scored,
/// the cubes are about to go, the finalising coroutines run to their end, then the clear is over and
/// the cubes are refilled through the spawn system.
/// </summary>
public static class GroupActivationHandler
{
    public static event Action<CubesCleared> OnGroupJustActivatedBeforeClear;
    public static event Func<CubesCleared, IEnumerator> OnGroupActivated_Scoring;
    public static event Action<CubesCleared> OnGroupWillBeFinalised;
    public static event Func<CubesCleared, IEnumerator> OnGroupFinalised;
    public static event Action<CubesCleared> OnAfterGroupFinalised;

    public static readonly EnumeratorQueue<GroupActivationOrder, CubesCleared> OnGroupActivated = new EnumeratorQueue<GroupActivationOrder, CubesCleared>();

    public static IEnumerator ActivateGroup(MonoBehaviour runner, CubesCleared cleared)
    {
        if (OnGroupJustActivatedBeforeClear != null) {
            OnGroupJustActivatedBeforeClear(cleared);
        }
        yield return runner.StartCoroutine(OnGroupActivated.ProcessStageCoroutine(runner, GroupActivationOrder.BEFORE_CUBES_REMOVED, cleared));
        yield return runner.StartCoroutine(EnumeratorQueue<GroupActivationOrder, CubesCleared>.RunEach(runner, OnGroupActivated_Scoring, cleared));

        if (OnGroupWillBeFinalised != null) {
            OnGroupWillBeFinalised(cleared);
        }
        yield return runner.StartCoroutine(EnumeratorQueue<GroupActivationOrder, CubesCleared>.RunEach(runner, OnGroupFinalised, cleared));
        yield return runner.StartCoroutine(OnGroupActivated.ProcessStageCoroutine(runner, GroupActivationOrder.GroupFinalized, cleared));

        if (OnAfterGroupFinalised != null) {
            OnAfterGroupFinalised(cleared);
        }
        CubeContainer.activeInstance.RespawnCubes(cleared.group.cubes);
    }
}
