using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Walks a new player through the tutorial steps, its children, one after another. The tutorial
/// begins with the first round of a player whose profile has not completed it, from the step after
/// the last one the profile completed. A board step ends when the player clears a group on it; a
/// step that lasts a round ends with the round; the end-of-round step ends itself.
/// </summary>
public class TutorialSystem : ITutorialSystem
{
    public enum TutorialType
    {
        NONE = 0,
        FIRST_TIME = 1
    }

    public static event Action BeginningTutorials;
    public static event Action<TutorialSystem> OnBeginFirstPlayThrough;
    public static event Action<TutorialSystem> OnTutorialStepBeginning;
    public static event Action<TutorialSystem> OnTutorialStepComplete;
    public static event Action<TutorialSystem> OnAllTutorialsComplete;

    public TutorialType tutorialType = TutorialType.FIRST_TIME;
    public TutorialStep[] steps = new TutorialStep[0];

    public int currentStepIndex { get; private set; }
    public float timeInCurrentTutorial { get; private set; }
    public int touchesBeganInCurrentTutorial { get; private set; }
    public int numberOfHintsShowsInCurrentTutorial { get; private set; }

    /// <summary>
    /// From the end of the tutorial until the next round starts.
    /// </summary>
    public bool justFinished { get; private set; }

    private bool running;
    private bool beginNextWithNextGame;
    private bool toldComplete;

    public static bool IsTutorialTypeEquivilant(int a, int b)
    {
        return a == b;
    }

    void Awake()
    {
        TimeManager.BeforeStartGame += HandleBeforeStartGame;
        TimeManager.OnGameOver += HandleGameOver;
        TimeManager.OnGameQuit += HandleGameQuit;
        GroupActivationHandler.OnAfterGroupFinalised += HandleGroupCleared;
        TouchInput.OnTouchBegan += HandleTouchBegan;
        HintWatcherHandyHint.OnShowingHint += HandleShowingHint;
    }

    // The step a player's tutorial begins with: the first not yet completed.
    int FirstStepIndex {
        get { return profile == null ? 0 : profile.GetCompletedTutorialSteps(tutorialType); }
    }

    /// <summary>
    /// The step the tutorial will begin with wakes now, so that it has started by the time it begins.
    /// </summary>
    void Start()
    {
        if (ShouldRunTutorial()) {
            steps[FirstStepIndex].gameObject.SetActive(true);
        }
    }

    void OnDestroy()
    {
        TimeManager.BeforeStartGame -= HandleBeforeStartGame;
        TimeManager.OnGameOver -= HandleGameOver;
        TimeManager.OnGameQuit -= HandleGameQuit;
        GroupActivationHandler.OnAfterGroupFinalised -= HandleGroupCleared;
        TouchInput.OnTouchBegan -= HandleTouchBegan;
        HintWatcherHandyHint.OnShowingHint -= HandleShowingHint;
    }

    void Update()
    {
        if (running) {
            timeInCurrentTutorial += Time.deltaTime;
        }
    }

    private PlayerProfile profile
    {
        get { return UserProfileManager.instance == null ? null : UserProfileManager.instance.currentUserProfile; }
    }

    protected override bool ShouldRunTutorial()
    {
        return profile == null || !profile.HasCompletedMinimimumTutorial((int)tutorialType, steps.Length - 1);
    }

    /// <summary>
    /// True from the start for a player who has not done the tutorial, so that the menus lead
    /// straight into its first round.
    /// </summary>
    public override bool IsTutorialRunning()
    {
        return running || ShouldRunTutorial();
    }

    /// <summary>
    /// True during the tutorial's last step.
    /// </summary>
    public override bool IsTutorialRunningFinalRound()
    {
        return running && currentStepIndex == steps.Length - 1;
    }

    private void HandleBeforeStartGame()
    {
        justFinished = false;
        if (running) {
            if (beginNextWithNextGame) {
                beginNextWithNextGame = false;
                BeginStep(currentStepIndex);
            }
        } else if (ShouldRunTutorial()) {
            running = true;
            if (BeginningTutorials != null) {
                BeginningTutorials();
            }
            BeginStep(FirstStepIndex);
        } else if (!toldComplete) {
            // A player who has done the tutorial: what waits for its end is told at once.
            TellComplete();
        }
    }

    private void TellComplete()
    {
        toldComplete = true;
        if (OnAllTutorialsComplete != null) {
            OnAllTutorialsComplete(this);
        }
    }

    private void BeginStep(int index)
    {
        currentStepIndex = index;
        currentStep = steps[index];
        timeInCurrentTutorial = 0;
        touchesBeganInCurrentTutorial = 0;
        numberOfHintsShowsInCurrentTutorial = 0;
        currentStep.gameObject.SetActive(true);
        if (OnTutorialStepBeginning != null) {
            OnTutorialStepBeginning(this);
        }
        if (currentStep is TutorialStep_FirstPlay && OnBeginFirstPlayThrough != null) {
            OnBeginFirstPlayThrough(this);
        }
        currentStep.PrepareTutorial();
        currentStep.BeginTutorial();
    }

    /// <summary>
    /// The current step is done: it is saved as completed and the next one begins after the delay.
    /// </summary>
    public override void BeginNextTutorial(float delay)
    {
        if (CompleteCurrentStep()) {
            StartCoroutine(BeginNextAfter(delay));
        }
    }

    /// <summary>
    /// The current step is done; the next one begins with the next round.
    /// </summary>
    public override void BeginNextTutorialWithNextGame()
    {
        if (CompleteCurrentStep()) {
            beginNextWithNextGame = true;
        }
    }

    IEnumerator BeginNextAfter(float delay)
    {
        yield return new WaitForSeconds(delay);
        BeginStep(currentStepIndex);
    }

    /// <summary>
    /// Tells of the finished step, destroys it and moves on. False when it was the last. Until the
    /// next step begins, taps still reach the finished one.
    /// </summary>
    private bool CompleteCurrentStep()
    {
        if (OnTutorialStepComplete != null) {
            OnTutorialStepComplete(this);
        }
        Destroy(currentStep.gameObject);
        currentStepIndex++;
        if (currentStepIndex < steps.Length) {
            // The next step wakes now, so that it has started by the time it begins.
            steps[currentStepIndex].gameObject.SetActive(true);
            return true;
        }
        running = false;
        justFinished = true;
        currentStep = null;
        TellComplete();
        return false;
    }

    /// <summary>
    /// A clear on a tutorial board ends its step: the group becomes a toy and the board clears.
    /// </summary>
    private void HandleGroupCleared(CubesCleared cleared)
    {
        if (currentStep is TutorialStep_HandyHint_Start || currentStep is TutorialStep_HandyHint_Grouping) {
            TutorialStep step = currentStep;
            step.CollectToyAndClearCubes(cleared);
        }
    }

    /// <summary>
    /// A step still under way when the round is over ends with it.
    /// </summary>
    private void HandleGameOver()
    {
        if (running && currentStep != null) {
            currentStep.EndTutorialButDontBeginNext();
        }
    }

    /// <summary>
    /// A step left with its round is put away and begins again with the next round.
    /// </summary>
    private void HandleGameQuit()
    {
        if (running && currentStep != null && !beginNextWithNextGame) {
            currentStep.CleanUpTutorial();
            beginNextWithNextGame = true;
        }
    }

    private void HandleTouchBegan(CubeInteraction interaction)
    {
        touchesBeganInCurrentTutorial++;
    }

    private void HandleShowingHint(ColRow from, ColRow to)
    {
        numberOfHintsShowsInCurrentTutorial++;
    }

    /// <summary>
    /// Begins the current step again on a fresh board.
    /// </summary>
    protected override IEnumerator RestartCurrentStep()
    {
        if (currentStep != null) {
            currentStep.CleanUpTutorial();
            yield return null;
            BeginStep(currentStepIndex);
        }
    }
}
