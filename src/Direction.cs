namespace VoxelUtilities
{
    /// <summary>
    /// A side of a cube on the board; TOP is towards the higher rows.
    /// </summary>
    public enum Direction
    {
        TOP,
        BOTTOM,
        LEFT,
        RIGHT
    }
}
