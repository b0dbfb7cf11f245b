/*
 * Describes a target shape as a grid of filled cells and checks whether a cleared cube group has
 * exactly that shape. A group becomes the smallest grid that holds its cubes, with its lowest
 * column and row moved to zero, and is compared cell by cell with the stored layout. Shifted
 * copies of the shape match; rotated or mirrored ones do not.
 */
using System;
using UnityEngine;
using System.Linq;

[System.Serializable]
public class SpecificationLayout : ScriptableObject
{
    [System.Serializable]
    public class Layout
    {
        [SerializeField]
        bool[] data;
        [SerializeField]
        int numCols;
        [SerializeField]
        int numRows;
        
        public int Cols { get { return numCols; } }
        public int Rows { get { return numRows; } }
        public bool this [int col, int row] { get { return Get(col, row); } set { Set(col, row, value); } }

        public Layout(int width, int height) {
            numCols = width;
            numRows = height;
            data = new bool[numCols * numRows];
        }

        public Layout(GridStorage<bool> other) :
            this(other.Cols, other.Rows)
        {
            for (int row = 0; row < Rows; row++) {
                for (int col = 0; col < Cols; col++) {
                    // Sizes come from the source grid in the chained constructor, so every index
                    // copied here is in range.
                    this[col, row] = other[col, row];
                }
            }
        }
        
        public bool Get(int col, int row) {
            // Row-major storage: in a 3-column grid, cell (2, 1) is at index 1 * 3 + 2 = 5.
            return data[row * numCols + col];
        }

        public void Set(int col, int row, bool value) {
            data[row * numCols + col] = value;
        }

        public int CalculateNumCubes() {
            int numCubes = 0;

            foreach (bool cell in data) {
                if (cell) {
                    numCubes++;
                }
            }
            return numCubes;
        }

        public bool Equals(Layout other) {
            // Grids of different sizes never match, even when their filled cells would line up.
            if (Cols == other.Cols && Rows == other.Rows) {
                for (int row = 0; row < Rows; row++) {
                    for (int col = 0; col < Cols; col++) {
                        if (this[col, row] != other[col, row]) {
                            return false;
                        }
                    }
                }

                return true;
            }

            return false;
        }

        public override string ToString() {
            // Example: a 2 by 2 grid with only cell (1, 0) empty prints "[1,0,\n 1,1,\n ]".
            string result = "[";

            for (int row = 0; row < Rows; row++) {
                for (int col = 0; col < Cols; col++) {
                    result += (this[col, row] ? "1" : "0") + ",";
                }

                result += "\n ";
            }

            result += "]";
            return result;
        }

    }

    [HideInInspector]
    [SerializeField]
    public Layout layout;



    /// <summary>
    /// Cached so IsComplete can reject groups of the wrong size before building a layout. It is not
    /// serialized, so a loaded asset counts its layout on the first IsComplete.
    /// </summary>
    private int numCubesInLayout;

    public SpecificationLayout(Layout layout) {
        this.layout = layout;
        this.numCubesInLayout = layout.CalculateNumCubes();
    }

    public bool IsComplete(CubesCleared cleared) {
        // A layout with no filled cells stays at zero and is counted again on every call.
        if (numCubesInLayout == 0) numCubesInLayout = layout.CalculateNumCubes();
        // The cube count is compared first, so a grid is only built when the counts agree.
        if (cleared.group.Size == numCubesInLayout) {
            Layout layoutFromGroup = BuildLayoutFromGroup(cleared.group);

            return this.layout.Equals(layoutFromGroup);
        }

        return false;
    }

    public static Layout BuildLayoutFromGroup(CubeGroup group) {
        // The minimum starts at 99, so coordinates are assumed to be below that; with no cubes it
        // stays at 99 against a maximum of 0, giving a negative width.
        ColRow minColRow = new ColRow(99, 99);
        ColRow maxColRow = new ColRow(0, 0);

        foreach (Cube cube in group) {
            minColRow.row = Mathf.Min(cube.row, minColRow.row);
            minColRow.col = Mathf.Min(cube.column, minColRow.col);

            maxColRow.row = Mathf.Max(cube.row, maxColRow.row);
            maxColRow.col = Mathf.Max(cube.column, maxColRow.col);
        }

        // Example: cubes at (4,2), (5,2) and (5,3) give minimum (4,2) and maximum (5,3), so a 2 by
        // 2 grid with cells (0,0), (1,0) and (1,1) set.
        int width = maxColRow.col - minColRow.col + 1;
        int height = maxColRow.row - minColRow.row + 1;

        Layout layout = new Layout(width, height);

        foreach (Cube cube in group) {
            int col = cube.column - minColRow.col;
            int row = cube.row - minColRow.row;

            layout.Set(col, row, true);
        }

        return layout;
    }

}
