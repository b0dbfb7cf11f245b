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

    /// <summary>
    /// The colour of the toy box mission being played; INVALID outside missions.
    /// </summary>
    public Colour missionColour = Colour.INVALID;

    /// <summary>
    /// True while a tutorial is being played. The scene holds no tutorial system yet, so never.
    /// </summary>
    public bool IsTutorialRunning()
    {
        return false;
    }

    void Awake()
    {
        activeInstance = this;
    }

    void OnDestroy()
    {
        if (activeInstance == this) {
            activeInstance = null;
        }
    }
}
