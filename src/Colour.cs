namespace LORROTECUtil
{
    /// <summary>
    /// A cube's colour. The seven real colours are 0..6, since CubeContainer.CalculateColourMap
    /// counts them in an int[7] by their value.
    /// </summary>
    public enum Colour
    {
        BLUE,
        GREEN,
        ORANGE,
        PURPLE,
        RED,
        YELLOW,
        UNICORN,
        GREY,
        INVALID,
        DISABLED
    }
}
