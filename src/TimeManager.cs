using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the round: its start, its clock and its end.
/// </summary>
public class TimeManager : MonoBehaviour
{
    public static TimeManager instance { get; private set; }

    public static event Action BeforeStartGame;
    public static event Action OnStartGame;
    public static event Action OnRestartGame;
    public static event Action OnTimeRunsOut;
    public static event Action OnAfterGameKillCubes;

    public bool playHasBegun { get; private set; }

    /// <summary>
    /// Seconds of play in this round.
    /// </summary>
    public float timeRunning { get; private set; }

    private int pauseStack;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this) {
            instance = null;
        }
    }

    void Update()
    {
        if (playHasBegun && pauseStack == 0) {
            timeRunning += Time.deltaTime;
        }
    }

    public void StartGame()
    {
        timeRunning = 0;
        pauseStack = 0;
        if (BeforeStartGame != null) {
            BeforeStartGame();
        }

        GameManager.activeInstance.cubeContainer.StartGame();

        if (OnStartGame != null) {
            OnStartGame();
        }
        playHasBegun = true;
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
    /// may overlap: a new one does not cancel one still waiting.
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
            Time.timeScale = Mathf.Lerp(from, to, t);
            yield return null;
        }
        Time.timeScale = to;
    }
}
