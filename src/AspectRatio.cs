/// <summary>
/// A portrait screen shape, as height by width.
/// </summary>
public enum AspectRatio
{
    FourByThree,
    ThreeByTwo,
    SixteenByTen,
    SixteenByNine
}
