using System;
using UnityEngine;

/// <summary>
/// A point given as an offset from a transform.
/// </summary>
[Serializable]
public class RelativePosition
{
    public Vector3 offset;

    public Vector3 GetWorldPosition(Transform relativeTo)
    {
        return relativeTo.position + offset;
    }
}
