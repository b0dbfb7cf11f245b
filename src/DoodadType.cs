/// <summary>
/// What a doodad is. NONE comes first, so a doodad whose type was never set is no head.
/// </summary>
public enum DoodadType
{
    NONE,
    HEAD
}
