using UnityEngine;

/// <summary>
/// One touch of an input override, in screen pixels.
/// </summary>
public struct TouchData
{
    public int fingerId;
    public TouchPhase phase;
    public Vector3 position;
}
