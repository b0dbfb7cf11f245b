using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Clears groups: a tap on a cube clears its group when the group holds two or more cubes and is
/// not grey, and a group that holds every cube of its colour clears by itself once the board has
/// regrouped, unless blockAutoClear is set.
/// </summary>
public class GameInteraction : MonoBehaviour
{
    private static int clearsInProgress;

    public static bool isProcessingCubesCleared { get { return clearsInProgress > 0; } }

    public static bool blockAutoClear { get; set; }

    void OnEnable()
    {
        TouchInput.OnClickCubeEvent += HandleClickCube;
        CubeContainer.OnCubesRegrouped += HandleCubesRegrouped;
        TimeManager.OnRestartGame += StopClears;
        TimeManager.OnGameQuit += StopClears;
    }

    void OnDisable()
    {
        TouchInput.OnClickCubeEvent -= HandleClickCube;
        CubeContainer.OnCubesRegrouped -= HandleCubesRegrouped;
        TimeManager.OnRestartGame -= StopClears;
        TimeManager.OnGameQuit -= StopClears;
    }

    /// <summary>
    /// A restart or quit drops the clears under way, so that none lands on the next board.
    /// </summary>
    void StopClears()
    {
        StopAllCoroutines();
        clearsInProgress = 0;
    }

    void OnDestroy()
    {
        clearsInProgress = 0;
        blockAutoClear = false;
    }

    /// <summary>
    /// Fires the quips of one of the group's cubes, unless a quip of the group is going off: two at
    /// once would move or clear the same cubes. True when it fired them.
    /// </summary>
    public static bool CheckQuips(CubeGroup group, CubeInteraction interaction)
    {
        Cube cube = group.cubes.FirstOrDefault(c => c.CanActivateQuip);
        if (cube == null || group.cubes.Any(c => c.QuipsAreActive)) {
            return false;
        }
        cube.ActivateQuip(interaction);
        return true;
    }

    void HandleClickCube(CubeInteraction interaction)
    {
        CubeGroup group = CubeContainer.activeInstance.CalculateGroup(interaction.targetCube);
        if (!CheckQuips(group, interaction) && CanClear(group)) {
            StartCoroutine(Clear(group, interaction, CubesCleared.ClearingCause.PLAYER));
        }
    }

    void HandleCubesRegrouped()
    {
        if (blockAutoClear || isProcessingCubesCleared || !TimeManager.instance.playHasBegun
            || TouchInput.activeInstance.NumActiveInteractions > 0) {
            return;
        }
        CubeGroup whole = CubeContainer.activeInstance.GetAllWholeGroups().FirstOrDefault(CanClear);
        if (whole != null) {
            StartCoroutine(Clear(whole, null, CubesCleared.ClearingCause.AUTO));
        }
    }

    static bool CanClear(CubeGroup group)
    {
        return group.Size >= CubeContainer.minGroupSizeToClear && !ColourUtils.IsInvalidOrGrey(group.colour);
    }

    /// <summary>
    /// Clears the cube's group through the whole clear, and ends when it is done.
    /// </summary>
    public IEnumerator ClearWholeGroupEnumerator(Cube cube)
    {
        return Clear(CubeContainer.activeInstance.CalculateGroup(cube), null, CubesCleared.ClearingCause.AUTO);
    }

    /// <summary>
    /// When the round ends, the groups left on the board clear one after another as end-of-round
    /// clears.
    /// </summary>
    public IEnumerator ClearGroupsAtEndOfRound()
    {
        foreach (CubeGroup group in CubeContainer.activeInstance.GetAllGroups().Where(CanClear).ToList()) {
            yield return StartCoroutine(Clear(group, null, CubesCleared.ClearingCause.END_GAME));
        }
    }

    /// <summary>
    /// Clears the cubes a quip set off, a group per colour.
    /// </summary>
    public IEnumerator ClearQuipCubes(List<Cube> cubes, CubeInteraction interaction, Quip.QuipType type)
    {
        foreach (IGrouping<Colour, Cube> colour in cubes.GroupBy(c => c.colour).ToList()) {
            yield return StartCoroutine(Clear(new CubeGroup(colour), interaction, CubesCleared.ClearingCause.QUIP, type));
        }
    }

    IEnumerator Clear(CubeGroup group, CubeInteraction interaction, CubesCleared.ClearingCause cause, Quip.QuipType quipType = Quip.QuipType.NONE)
    {
        CubesCleared cleared = new CubesCleared();
        cleared.group = group;
        cleared.colour = group.colour;
        cleared.interaction = interaction;
        cleared.clearedBy = cause;
        cleared.quipTypeThatClearedGroup = quipType;
        cleared.clearedByPlayerInput = interaction != null;
        cleared.realtimeSinceStartupAtEvent = Time.realtimeSinceStartup;
        cleared.colourIsWhole = CubeContainer.activeInstance.IsGroupWhole(group);

        clearsInProgress++;
        try {
            yield return StartCoroutine(GroupActivationHandler.ActivateGroup(this, cleared));
        } finally {
            clearsInProgress--;
        }
    }
}
