/// <summary>
/// Which clears make toys for the toy collections.
/// </summary>
public static class CubesClearedHelper
{
    /// <summary>
    /// A clear of one or more cubes of a real colour, made during play: the clears that end a
    /// round are left out.
    /// </summary>
    public static bool IsSuitableForCollection(CubesCleared cleared)
    {
        return cleared.group != null && cleared.groupSize > 0
            && !ColourUtils.IsInvalidOrGrey(cleared.colour)
            && cleared.clearedBy != CubesCleared.ClearingCause.END_GAME;
    }
}
