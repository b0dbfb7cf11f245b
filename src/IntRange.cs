using System;

/// <summary>
/// A range of whole numbers, both ends included.
/// </summary>
[Serializable]
public class IntRange
{
    public int min;
    public int max;

    public int random { get { return UnityEngine.Random.Range(min, max + 1); } }
}
