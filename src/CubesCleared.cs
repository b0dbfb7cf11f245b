/// <summary>
/// What one clear took off the board. Scoring writes the clear's value back into it.
/// </summary>
public class CubesCleared
{
    public enum ClearingCause
    {
        PLAYER,
        AUTO,
        QUIP,
        END_GAME
    }

    public CubeGroup group;
    public Colour colour;
    public CubeInteraction interaction;
    public float realtimeSinceStartupAtEvent;
    public bool clearedByPlayerInput;
    public ClearingCause clearedBy;
    public Quip.QuipType quipTypeThatClearedGroup;
    public bool colourIsWhole;
    public bool allowThisColourToRespawn = true;
    public int groupValue;
    public int cubeValue;
    public int totalScoreThisRound;

    public int groupSize { get { return group.Count; } }
}
