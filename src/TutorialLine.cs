using System;
using UnityEngine;

/// <summary>
/// A line drawn from one cube to another, showing the player a drag to make.
/// </summary>
public class TutorialLine : MonoBehaviour
{
    [Serializable]
    public class LineSettings
    {
        public Color colour = Color.white;
    }

    public Cube source { get; private set; }
    public Cube target { get; private set; }

    public static TutorialLine CreateTutorialLine(Cube start, Cube end, LineSettings settings)
    {
        TutorialLine line = new GameObject("TutorialLine").AddComponent<TutorialLine>();
        line.source = start;
        line.target = end;
        line.transform.position = start.transform.position;
        return line;
    }

    public bool IsTargetHorizontal()
    {
        return source.row == target.row && source.column != target.column;
    }

    public bool IsTargetVertical()
    {
        return source.column == target.column && source.row != target.row;
    }

    public ColRow GetMovementDelta()
    {
        return new ColRow(target.column - source.column, target.row - source.row);
    }

    /// <summary>
    /// Fades out over the time, then goes.
    /// </summary>
    public void Die(float time)
    {
        Destroy(gameObject, time);
    }
}
