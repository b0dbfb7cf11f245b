using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One finger's (or the mouse's) hold on a cube, from press to release. Positions are in the
/// board's local units, except fingerInteractionPos, which is in screen pixels.
/// </summary>
public class CubeInteraction
{
    public enum Direction
    {
        NONE,
        UNLOCKED,
        LOCKED_HORIZONTAL,
        LOCKED_VERTICAL
    }

    public Cube targetCube;
    public int fingerId;
    public float interactionStartTime;
    public float interactionEndTime;
    public Vector3 interactionBeganPos;
    public Vector3 interactionCurrentPos;
    public Vector3 interactionOffsetFromCube;
    public Vector3 fingerInteractionPos;
    public List<Cube> cubesInRow;
    public List<Cube> cubesInColumn;
    public List<Cube> movingCubes;
    public ColRow cubeStartPos;
    public ColRow cubeEndPos;
    public Direction direction = Direction.NONE;
    public bool hasEnded;
    public bool leftClickArea;

    public bool DidMoveFromInitialPosition()
    {
        return cubeStartPos != cubeEndPos;
    }
}
