using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the round: its start, its clock (or its moves), and its end: time runs out, the groups left
/// on the board clear as end-of-round clears, game over, and the cubes leave.
/// </summary>
public class TimeManager : MonoBehaviour
{
    public static TimeManager instance { get; private set; }

    public static event Action BeforeStartGame;
    public static event Action OnStartGame;
    public static event Action OnRestartGame;
    public static event Action OnTimeRunsOut;
    public static event Action OnPreGameOver;
    public static event Action OnGameOver;
    public static event Action OnAfterGameKillCubes;
    public static event Action OnGameQuit;

    /// <summary>
    /// Seconds in a round.
    /// </summary>
    public float gameTime = 60;
    public bool useTimer = true;
    public bool useMoves;
    public int maxMoves = 30;

    /// <summary>
    /// Real seconds between time running out and game over, while the time-up caption shows.
    /// </summary>
    public float timeUpDelay = 1.5f;

    public float timeRemaining { get; private set; }
    public int movesRemaining { get; private set; }

    /// <summary>
    /// Seconds of play in this round.
    /// </summary>
    public float timeRunning { get; private set; }

    public bool playHasBegun { get; private set; }
    public bool isPlaying { get; private set; }
    public bool isGameEnding { get; private set; }

    public float gamePercentComplete
    {
        get {
            if (useTimer) {
                return Mathf.Clamp01(1 - timeRemaining / gameTime);
            }
            return Mathf.Clamp01(1 - (float)movesRemaining / maxMoves);
        }
    }

    class TimeRemainingCall
    {
        public Action<TimeManager, float> callback;
        public float secondsLeft;
        public bool called;
    }

    private readonly List<TimeRemainingCall> timeRemainingCalls = new List<TimeRemainingCall>();
    private int pauseStack;
    private Coroutine ending;
    private bool startWhenEnded;

    void Awake()
    {
        instance = this;
        ResetClock();
        TouchInput.OnMovedCubes += HandleMovedCubes;
    }

    void OnDestroy()
    {
        TouchInput.OnMovedCubes -= HandleMovedCubes;
        if (instance == this) {
            instance = null;
        }
    }

    private void ResetClock()
    {
        timeRemaining = gameTime;
        movesRemaining = maxMoves;
        timeRunning = 0;
        pauseStack = 0;
        foreach (TimeRemainingCall call in timeRemainingCalls) {
            call.called = false;
        }
    }

    void Update()
    {
        if (!isPlaying) {
            return;
        }
        if (pauseStack == 0) {
            timeRunning += Time.deltaTime;
            if (useTimer) {
                timeRemaining -= Time.deltaTime;
            }
        }
        foreach (TimeRemainingCall call in timeRemainingCalls.ToArray()) {
            if (!call.called && timeRemaining <= call.secondsLeft) {
                call.called = true;
                call.callback(this, call.secondsLeft);
            }
        }
        if ((useTimer && timeRemaining <= 0) || (useMoves && movesRemaining <= 0)) {
            ForceEndTime();
        }
    }

    private void HandleMovedCubes(CubeInteraction interaction)
    {
        if (isPlaying && useMoves) {
            movesRemaining--;
        }
    }

    /// <summary>
    /// Starts a round: the board is built and coloured between BeforeStartGame and OnStartGame.
    /// A round already under way is left alone; one asked for while the last is still ending
    /// starts once that one has ended.
    /// </summary>
    public void StartGame()
    {
        startWhenEnded = isGameEnding;
        if (isPlaying || isGameEnding) {
            return;
        }
        timeRunning = 0;
        pauseStack = 0;
        movesRemaining = maxMoves;
        if (BeforeStartGame != null) {
            BeforeStartGame();
        }

        GameManager.activeInstance.cubeContainer.StartGame();

        if (OnStartGame != null) {
            OnStartGame();
        }
        playHasBegun = true;
        isPlaying = true;
    }

    /// <summary>
    /// Starts the round again on a fresh board with full time; only OnRestartGame is raised.
    /// </summary>
    public void RestartGame()
    {
        StopEnding();
        ResetClock();
        if (OnRestartGame != null) {
            OnRestartGame();
        }
        GameManager.activeInstance.cubeContainer.ResetBoard();
        playHasBegun = true;
        isPlaying = true;
    }

    /// <summary>
    /// Leaves the round: the cubes go and nothing is scored.
    /// </summary>
    public void QuitGame()
    {
        StopEnding();
        isPlaying = false;
        playHasBegun = false;
        if (OnGameQuit != null) {
            OnGameQuit();
        }
        GameManager.activeInstance.cubeContainer.KillAllCubes();
        ResetClock();
    }

    private void StopEnding()
    {
        if (ending != null) {
            StopCoroutine(ending);
            ending = null;
        }
        isGameEnding = false;
    }

    /// <summary>
    /// Ends the round now.
    /// </summary>
    public void ForceEndTime()
    {
        if (isPlaying) {
            ending = StartCoroutine(EndRound());
        }
    }

    private IEnumerator EndRound()
    {
        isPlaying = false;
        playHasBegun = false;
        isGameEnding = true;
        if (OnTimeRunsOut != null) {
            OnTimeRunsOut();
        }

        GameInteraction gameInteraction = TouchInput.activeInstance.GetComponent<GameInteraction>();
        while (GameInteraction.isProcessingCubesCleared) {
            yield return null;
        }
        foreach (BoostsPostGame boost in FindObjectsOfType(typeof(BoostsPostGame))) {
            yield return StartCoroutine(boost.RunBoost());
        }
        yield return StartCoroutine(gameInteraction.ClearGroupsAtEndOfRound());
        yield return StartCoroutine(QuipHelper.WaitASecond(timeUpDelay));

        if (OnPreGameOver != null) {
            OnPreGameOver();
        }
        if (OnGameOver != null) {
            OnGameOver();
        }

        CubeContainer cubeContainer = GameManager.activeInstance.cubeContainer;
        cubeContainer.TweenBeforeKillAllCubes(cubeContainer.cubeScaleDownTime);
        yield return new WaitForSeconds(cubeContainer.cubeScaleDownTime);
        cubeContainer.KillAllCubes();
        if (OnAfterGameKillCubes != null) {
            OnAfterGameKillCubes();
        }
        ResetClock();
        isGameEnding = false;
        ending = null;
        if (startWhenEnded) {
            StartGame();
        }
    }

    public void AddTime(float seconds)
    {
        timeRemaining += seconds;
    }

    /// <summary>
    /// Calls back, once a round, when the clock first comes down to the given seconds left.
    /// </summary>
    public void CallOnTimeRemaining(Action<TimeManager, float> callback, float secondsLeft)
    {
        timeRemainingCalls.Add(new TimeRemainingCall { callback = callback, secondsLeft = secondsLeft });
    }

    /// <summary>
    /// Stops the round's clock until as many RemoveFromPauseStack calls have come.
    /// </summary>
    public void AddToPauseStack()
    {
        pauseStack++;
    }

    public void RemoveFromPauseStack()
    {
        pauseStack = Mathf.Max(0, pauseStack - 1);
    }

    /// <summary>
    /// Moves the clock's speed from one value to another over real seconds, after a delay. Calls
    /// may overlap: a new one does not cancel one still waiting. While the game is paused it sets the
    /// speed that resuming puts back. A TimeScale slow-down in force stays on top of the speed it sets.
    /// </summary>
    public void TweenTimeScale(float from, float to, float duration, float delay = 0)
    {
        StartCoroutine(TweenTimeScaleRoutine(from, to, duration, delay));
    }

    IEnumerator TweenTimeScaleRoutine(float from, float to, float duration, float delay)
    {
        yield return StartCoroutine(QuipHelper.WaitASecond(delay));
        float start = Time.realtimeSinceStartup;
        float t;
        while ((t = (Time.realtimeSinceStartup - start) / duration) < 1) {
            PauseMenuManager.timeScale = Mathf.Lerp(from, to, t) * TimeScale.factor;
            yield return null;
        }
        PauseMenuManager.timeScale = to * TimeScale.factor;
    }
}
