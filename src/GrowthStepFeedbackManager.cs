/*
 * Keeps the live size feedbacks for cube groups and decides when to show, refresh or end them. It
 * reacts to group growth, shrinkage, clearing and game restart. For each event it looks up a
 * running feedback by its group, or instantiates a new one from the prefab and registers it. Each
 * feedback removes itself from the list through its Finished event.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class GrowthStepFeedbackManager : MonoBehaviour {

    public GrowthStepFeedback defaultStepFeedbackPrefab;
    private List<GrowthStepFeedback> playingFeedbacks = new List<GrowthStepFeedback>();

    public int[] stepSizes;

	// Use this for initialization
	void Start () {
        // Handlers are hooked only when step sizes exist, and the sizes are then sorted ascending
        // so the reverse scan in HandleGroupSizeIncreased meets the largest first.
        if (stepSizes.Count() > 0)
        {
            CubeContainer.GroupSizeIncreased += HandleGroupSizeIncreased;
            CubeContainer.GroupSizeDecreased += HandleCubeContainerGroupSizeDecreased;
            GroupActivationHandler.OnAfterGroupFinalised += HandleScoringOnCubesCleared;
            TimeManager.OnRestartGame += HandleTimeManagerOnRestartGame;

            //sort out these values incase the user doesn't put them in order
            System.Array.Sort(stepSizes, (a, b) => a - b);
        }
    }

    void OnDestroy()
    {
        if (stepSizes.Count() > 0)
        {
            CubeContainer.GroupSizeIncreased -= HandleGroupSizeIncreased;
            CubeContainer.GroupSizeDecreased -= HandleCubeContainerGroupSizeDecreased;
            GroupActivationHandler.OnAfterGroupFinalised -= HandleScoringOnCubesCleared;
            TimeManager.OnRestartGame -= HandleTimeManagerOnRestartGame;
        }        
    }

    private void HandleScoringOnCubesCleared(CubesCleared cleared)
    {
        // If no feedback is running for the group, this creates one and ends it at once.
        GrowthStepFeedback f = FindOrCreateGrowthStepFeedback(cleared.group);
        if (f != null)
        {
            f.TransitionComplete();
        }
    }

    private void HandleGroupSizeIncreased(CubeContainer.CubeGrowthAction cubeGrowth)
    {
        // Feedback is shown once if the group reaches any step; e.g. steps {3, 5, 10} with size 6
        // match at 5, and size 2 matches none. Which step matched isn't passed on.
        for (int i = stepSizes.Count() - 1; i >= 0; i--)
        {
            if (cubeGrowth.newGroup.Size >= stepSizes[i])
            {
                //we only want to show the biggest thing
                CreateStepSizeFeedback(cubeGrowth.newGroup);
                break;
            }
        }
    }

    private void HandleCubeContainerGroupSizeDecreased(CubeContainer.CubeGrowthAction cubeGrowth)
    {
        GrowthStepFeedback f = FindOrCreateGrowthStepFeedback(cubeGrowth.newGroup);
        if (f != null)
        {
            f.TransitionComplete();

            // After the old feedback ends, the group's new size is checked against the steps
            // again, which can show a fresh one.
            HandleGroupSizeIncreased( cubeGrowth );
        }
    }

    private void HandleTimeManagerOnRestartGame()
    {
        // Iterates a copy because each TransitionComplete raises Finished, which removes the
        // feedback from playingFeedbacks and would change the list during a foreach over it.
        List<GrowthStepFeedback> l = new List<GrowthStepFeedback>(playingFeedbacks);

        foreach (GrowthStepFeedback f in l)
        {
            f.TransitionComplete();
        }

        l = null;
    }

    private GrowthStepFeedback FindOrCreateGrowthStepFeedback(CubeGroup group)
    {
        foreach (GrowthStepFeedback f in playingFeedbacks)
        {
            if (f.IsPlayingFor( group ))
            {
                return f;
            }
        }

        //else none found     
        GrowthStepFeedback gf = Instantiate(defaultStepFeedbackPrefab) as GrowthStepFeedback;
        if (gf != null)
        {
            playingFeedbacks.Add(gf);
            gf.Finished += KillGroupSizeFeedback;
            gf.transform.parent = transform;
        }

        return gf;
    }

    void KillGroupSizeFeedback( GrowthStepFeedback gsf )
    {
        playingFeedbacks.Remove( gsf );
    }

    void CreateStepSizeFeedback( CubeGroup group )
    {
        GrowthStepFeedback f = FindOrCreateGrowthStepFeedback(group);
        if (f != null)
        {
            f.PlayOnGroup(group);
        }
    }
}
