using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A grid of cols × rows cells, indexed column first. Enumerates row by row from row 0.
/// </summary>
public class GridStorage<T> : IEnumerable<T>
{
    public T[] rawData { get; private set; }
    public int Cols { get; private set; }
    public int Rows { get; private set; }

    public GridStorage(int cols, int rows)
    {
        Cols = cols;
        Rows = rows;
        rawData = new T[cols * rows];
    }

    public int Count { get { return rawData.Length; } }

    public T this[int col, int row]
    {
        get { return rawData[row * Cols + col]; }
        set { rawData[row * Cols + col] = value; }
    }

    /// <summary>
    /// A fresh list of the row's cells, by column.
    /// </summary>
    public List<T> GetRow(int row)
    {
        List<T> list = new List<T>(Cols);
        for (int c = 0; c < Cols; c++) {
            list.Add(this[c, row]);
        }
        return list;
    }

    /// <summary>
    /// A fresh list of the column's cells, by row.
    /// </summary>
    public List<T> GetCol(int col)
    {
        List<T> list = new List<T>(Rows);
        for (int r = 0; r < Rows; r++) {
            list.Add(this[col, r]);
        }
        return list;
    }

    public T GetWrapped(int col, int row)
    {
        return this[((col % Cols) + Cols) % Cols, ((row % Rows) + Rows) % Rows];
    }

    public List<T> GetAll()
    {
        return new List<T>(rawData);
    }

    public IEnumerator<T> GetEnumerator()
    {
        return ((IEnumerable<T>)rawData).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
