using UnityEngine;

public static class ColourUtils
{
    /// <summary>
    /// Every real colour, in value order (grey, invalid and disabled left out).
    /// </summary>
    public static readonly Colour[] ALLColours = {
        Colour.BLUE, Colour.GREEN, Colour.ORANGE, Colour.PURPLE, Colour.RED, Colour.YELLOW, Colour.UNICORN
    };

    public static bool IsInvalidOrGrey(Colour colour)
    {
        return colour == Colour.GREY || colour == Colour.INVALID || colour == Colour.DISABLED;
    }

    public static Color GetColour(Colour colour)
    {
        return Palette.GetColourForColour(colour);
    }
}
