using System;
using UnityEngine;

/// <summary>
/// Runs the round: its start, its clock and its end.
/// </summary>
public class TimeManager : MonoBehaviour
{
    public static TimeManager instance { get; private set; }

    public static event Action BeforeStartGame;
    public static event Action OnStartGame;
    public static event Action OnTimeRunsOut;

    public bool playHasBegun { get; private set; }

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

    public void StartGame()
    {
        if (BeforeStartGame != null) {
            BeforeStartGame();
        }

        GameManager.activeInstance.cubeContainer.StartGame();

        if (OnStartGame != null) {
            OnStartGame();
        }
        playHasBegun = true;
    }
}
