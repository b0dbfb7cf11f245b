using UnityEngine;

/// <summary>
/// How a tutorial step sets up the colours of its board, and puts them back.
/// </summary>
public abstract class TutorialSpawning : MonoBehaviour
{
    public abstract void ApplySpawning();

    public abstract void EndSpawning();
}
