/// <summary>
/// What one clear took off the board.
/// </summary>
public class CubesCleared
{
    public CubeGroup group;
}
