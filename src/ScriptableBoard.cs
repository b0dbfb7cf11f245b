using UnityEngine;

public class ScriptableBoard : ScriptableObject {

	// this is here for reasons. Usually these get filled out when we're
	// in the background scene eg MainMenuState
	public Colour[] colourArray;

	// these may be also useful if we need to instantiate the proper game
	// board without needing to check the colourArray for this information
	public int rows;
	public int cols;
	public bool inverseRowOrder = true;

	// what is the spreadsheet id on google drive.
	public string spreadsheetkey;
	// which of the sheets inside the spreadsheet is relevant
	public string sheetid;
	// rnage of cells we want to import
	public string startRange;
	public string endRange;

	// if it solvable, (this may be false when the qa system doesn't support it
	public bool hasKnownSolution;
	public ColRow knownSolutionStart;
	public ColRow knownSolutionEnd;

	public GridStorage<Colour> GetColourGrid() {
    GridStorage<Colour> colourGrid = new GridStorage<Colour> (cols, rows);
    // colourArray is read row by row, cols entries per row, so cols must be nonzero. For example,
    // with cols 5 and rows 4, index 7 gives x 2, y 1. With inverseRowOrder that becomes y 4-1-1 =
    // 2, so the first entries land in row rows-1.
    for (int i = 0; i < colourArray.Length; i++) {
      int x = i % cols;
      int y = i / cols;
      if (inverseRowOrder)
        y = rows - 1 - y;
      colourGrid [x, y] = colourArray [i];
    }
    return colourGrid;
  }


}
