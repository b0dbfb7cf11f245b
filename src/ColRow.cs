using System;

/// <summary>
/// A cell of the board, column first. Compared by value.
/// </summary>
[Serializable]
public class ColRow
{
    public int col;
    public int row;

    public ColRow()
    {
    }

    public ColRow(int col, int row)
    {
        this.col = col;
        this.row = row;
    }

    /// <summary>
    /// The same cell brought onto a board of the given size, wrapping past either edge.
    /// </summary>
    public ColRow Wrapped(int cols, int rows)
    {
        return new ColRow(((col % cols) + cols) % cols, ((row % rows) + rows) % rows);
    }

    public static bool operator ==(ColRow a, ColRow b)
    {
        if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) {
            return ReferenceEquals(a, b);
        }
        return a.col == b.col && a.row == b.row;
    }

    public static bool operator !=(ColRow a, ColRow b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return this == (obj as ColRow);
    }

    public override int GetHashCode()
    {
        return col * 397 ^ row;
    }

    public override string ToString()
    {
        return "(" + col + ", " + row + ")";
    }
}
