using UnityEngine;

/// <summary>
/// Holds the managers of the game scene together.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager activeInstance { get; private set; }

    public SpawnSystemManager spawnSystemManager;
    public CubeContainer cubeContainer;
    public TimeManager timeManager;
    public TutorialSystem tutorialSystem;

    /// <summary>
    /// The profile manager; it comes with the preloader's scene and stays.
    /// </summary>
    public UserProfileManager userProfileManager
    {
        get { return UserProfileManager.instance; }
    }

    /// <summary>
    /// The colour of the toy box mission being played; INVALID outside missions.
    /// </summary>
    public Colour missionColour = Colour.INVALID;

    void Awake()
    {
        activeInstance = this;
    }

    public bool IsTutorialRunning()
    {
        return tutorialSystem != null && tutorialSystem.IsTutorialRunning();
    }

    /// <summary>
    /// True during the tutorial, and from its end until the next round starts.
    /// </summary>
    public bool IsTutorialRunningOrJustFinished()
    {
        return tutorialSystem != null && (tutorialSystem.IsTutorialRunning() || tutorialSystem.justFinished);
    }

    public void QuitApplication()
    {
        Application.Quit();
    }

    void OnDestroy()
    {
        if (activeInstance == this) {
            activeInstance = null;
        }
    }
}
