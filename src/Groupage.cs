using System;

/// <summary>
/// Which of a cube's eight surrounding cells hold a cube of its colour: a ring of bits clockwise
/// from the top left, the corners on the even bits and the sides on the odd ones (mask 0xAA).
/// Top is the row above (row + 1), Right the next column.
/// </summary>
[Flags]
public enum Groupage
{
    None = 0,
    TopLeft = 1,
    Top = 2,
    TopRight = 4,
    Right = 8,
    BottomRight = 16,
    Bottom = 32,
    BottomLeft = 64,
    Left = 128
}
