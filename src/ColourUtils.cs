using UnityEngine;

public static class ColourUtils
{
    /// <summary>
    /// Every real colour, in value order (grey, invalid and disabled left out).
    /// </summary>
    public static readonly Colour[] ALLColours = {
        Colour.BLUE, Colour.GREEN, Colour.ORANGE, Colour.PURPLE, Colour.RED, Colour.YELLOW, Colour.UNICORN
    };

    /// <summary>
    /// The colours cubes are played in. UNICORN stands for any colour (a toy mission of any
    /// colour, ToyBoxUI) and is not one of them.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<Colour> Colours
    {
        get { return ALLColours.Where(c => c != Colour.UNICORN); }
    }

    public static Colour RandomColour()
    {
        return Colours.ToList().RandomItem();
    }

    /// <summary>
    /// A random colour other than the one given; INVALID leaves any colour.
    /// </summary>
    public static Colour RandomColourNot(Colour notColour)
    {
        return Colours.Where(c => c != notColour).ToList().RandomItem();
    }

    public static bool IsInvalidOrGrey(Colour colour)
    {
        return colour == Colour.GREY || colour == Colour.INVALID || colour == Colour.DISABLED;
    }

    public static Color GetColour(Colour colour)
    {
        return Palette.GetColourForColour(colour);
    }
}
