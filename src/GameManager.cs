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
