using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Rolls alternating sets of rows and columns in opposite directions. While they move, neighbouring
/// lines bubble-swap cubes by a random colour ranking. Auto clear stays blocked for the whole move.
/// </summary>
public class Quip_MapSorter : Quip {
	
	#region Inspector config
	
	public SortType sortType;
	public int steps = 4;                   // for RollRowsAndCols
	
	public float targetFPS = 30f;
	public float timePerStep;          		// In seconds
	
	public float beginDelay;                // In seconds
	public float delayBetweenSteps;         // In seconds
	public bool rowsFirst = true;           // Initial direction with RollRowsAndCols
	
	public Ease easeType;                   // Easing for the movement of the rows

	public enum SortType {
		RollRowsAndCols,
		RollRowsAndColsSameDir,
		SwapRandomCubes,
	}
	#endregion
	
	public override QuipType Type { get { return QuipType.MAP_SORTER; }}
	
	/// <summary>
	/// DoActivation only resets blockAutoClear if it runs to the end, so an interrupted activation
	/// has to reset it here.
	/// </summary>
	protected override void ActivationInterrupted () {
		GameInteraction.blockAutoClear = false;
	}
	
	protected override IEnumerator DoActivation (CubeInteraction interaction, float speedModifier) {
		if(beginDelay > 0) yield return new WaitForSeconds(beginDelay * speedModifier);
		
		// Set after the begin delay, so clears can still happen during that delay.
		GameInteraction.blockAutoClear = true;

		switch(sortType) {
			case SortType.RollRowsAndCols:
			case SortType.RollRowsAndColsSameDir:
				yield return StartCoroutine(RollRowsAndCols(rowsFirst, steps, speedModifier));
				break;

			case SortType.SwapRandomCubes:
				break;
		}
		
		GameInteraction.blockAutoClear = false;
		CubeContainer.activeInstance.CubesDidChange();
	}

	private IEnumerator RollRowsAndCols(bool rows, int steps, float speedModifier) {
		// Generated once per activation, so every row step shares one ranking and every column
		// step shares the other.
		Targets targets = Targets.Generate();
		
		for(int step=0; step<steps; step++) {
			if (step > 0 && delayBetweenSteps > 0f) yield return new WaitForSeconds(delayBetweenSteps * speedModifier);

			if(rows)
				yield return StartCoroutine(FlipRows(targets, speedModifier));
			else
				yield return StartCoroutine(FlipCols(targets, speedModifier));
			
			rows = !rows;
		}
	}

	private int CalculateSkipFrames() {
		if (Time.timeScale < 0.333f) return 3;
		if (Time.timeScale < 0.5f) return 2;
		return 1;
	}

	public IEnumerator SpinCube (float speedMod, List<Cube>[] rows, Vector2[] deltas, CubeRanking cubeRanking) {

		CubeContainer cc = CubeContainer.activeInstance;
		
		// Keeps totalTime positive. A very small value can still round to zero frames, and then
		// only the snapping after the loop runs.
		if (speedMod <= 0.001f) {
			speedMod = 0.001f;
		}

		float totalTime = timePerStep * speedMod;
		
		// if time scale is small then we skip some frames to avoid slow-motion effects.
		// e.g no skip for 0.5-1.0 time scale
		//               1 skip for 0.333-0.49 time scale
		//               2 skip for smaller than 0.333 time scale

		int skipFrames = CalculateSkipFrames();

		// The duration, in frames, of the animation, assuming a frame-rate of targetFPS
		// When after adjusting the speed to account for changes in timeScale, we always multiply by skipFrames
		// so the numFramesAtTargetFPS is constant, regardless of timeScale and skipFrames
		
		int numFramesAtTargetFPS = Mathf.RoundToInt(totalTime * targetFPS) * skipFrames;
		int frame = 0;
		// The full board width and height. The eased deltas add up to the final eased value, so
		// each line travels up to one board length in total, e.g. 6 columns at spacing 2 gives 12
		// units.
		Vector2 totalMovement = new Vector2(cc.numberOfColumns * cc.cellSpacing, cc.numberOfRows * cc.cellSpacing);
		
		foreach (Cube c in cc.table) {
			c.ChangeVisualGroupMembership(null);
		}

		Bounds bounds = cc.GetBoundsOfBoard();
		// Widened by one cell on each side before positions are constrained to it.
		bounds.Expand(cc.cellSpacing);
		
		float prevEasedValue = 0f;
		int swappableIndex = 0;

		while(frame < numFramesAtTargetFPS) {

			yield return new WaitForEndOfFrame();

			//wait when game is paused
			while(PauseMenuManager.IsPaused()) yield return new WaitForEndOfFrame();
			
			// count how many actual frames have happened since we started the animation
			frame += 1;
			
			// use the equation to calculate the percentage of the total distance that we should move, based on how many frames
			// have actually passed. Then calculate the amount to move between the last frame and the current frame
			float easedValue = Equations.ChangeFloat(frame, 0f, 1f, numFramesAtTargetFPS, easeType);
			// Positions are moved by the per-frame delta, not set absolutely, so cube swaps made
			// below are kept on later frames.
			float easedDelta = easedValue - prevEasedValue;
			prevEasedValue = easedValue;
			
			// calculate the total amount to move between the prev frame and this frame
			Vector2 movementAmount = totalMovement * easedDelta;
			
			for(int i=0; i<rows.Length; i++) {
				
				foreach (Cube c in rows[i]) {
					
					Vector3 pos = c.transform.localPosition;
					
					pos.x += deltas[i].x * movementAmount.x;
					pos.z += deltas[i].y * movementAmount.y;
					c.transform.localPosition = CubeWrapper.ConstrainPositionToBoard(pos, bounds);
				}
			}
			
			if (frame % skipFrames == 0) {
				// The pre-increment makes the first index 1, and the modulo cycles through the
				// columns: with 5 cubes per row that is 1,2,3,4,0,1... Every list is indexed with
				// rows[0].Count.
				int index = ++swappableIndex % rows[0].Count;
				
				// One bubble-sort pass over adjacent lines at a single index. When the earlier
				// line's cube ranks lower, the two cubes trade places.
				for(int r=1; r<rows.Length; r++) {
					Cube top = rows[r-1][index];
					Cube bottom = rows[r][index];
					
					int comp = cubeRanking.Compare(top, bottom);
					
					if (comp < 0) {
						Vector3 topPos = top.transform.localPosition;
						Vector3 bottomPos = bottom.transform.localPosition;
						
						top.transform.localPosition = bottomPos;
						bottom.transform.localPosition = topPos;
						
						// The lists are swapped as well, so each cube now moves with the delta of
						// the line it was moved into.
						rows[r-1][index] = bottom;
						rows[r][index] = top;
					} 
				}
			}
		}
		
		// Incremental movement leaves positions between cells, so every cube is snapped to the
		// nearest column and row.
		foreach(Cube cube in cc.table) {
			Vector3 newPos = cube.transform.localPosition;
			newPos = cc.snapXToNearestColumn(newPos);
			newPos = cc.snapZToNearestRow(newPos);
			cube.transform.localPosition = newPos;
		}

		// make sure they are back on the board properly
		cc.BringCubesToRest(cc.table);
		cc.CubesDidChange();
		
	}
	
	public IEnumerator FlipRows(Targets targets, float speedMod) {
		
		CubeContainer cc = CubeContainer.activeInstance;

		List<Cube>[] rows = new List<Cube>[cc.numberOfRows];
		Vector2[] deltas = new Vector2[cc.numberOfRows];
		
		for(int i=0; i<cc.numberOfRows; ++i) {
			rows[i] = cc.GetCubesInRow(i);
			// Even lines get -1 and odd lines +1, so neighbouring rows move in opposite
			// directions; with RollRowsAndColsSameDir every line gets +1.
			deltas[i].x = sortType == SortType.RollRowsAndColsSameDir ? 1 : (i%2*2)-1;
			deltas[i].y = 0f;
		}
		
		yield return StartCoroutine(SpinCube(speedMod, rows, deltas, targets.horz));
	}
	
	public IEnumerator FlipCols(Targets targets, float speedMod) {

		CubeContainer cc = CubeContainer.activeInstance;
		
		List<Cube>[] cols = new List<Cube>[cc.numberOfColumns];
		Vector2[] deltas = new Vector2[cc.numberOfColumns];
		
		for(int i=0; i<cc.numberOfColumns; ++i) {
			cols[i] = cc.GetCubesInColumn(i);
			deltas[i].x = 0f;
			// Same alternation as in FlipRows, applied to columns along z.
			deltas[i].y = sortType == SortType.RollRowsAndColsSameDir ? 1 : (i%2*2)-1;
		}
		
		yield return StartCoroutine(SpinCube(speedMod, cols, deltas, targets.vert));
	}
	
	/// <summary>
	/// Moves every row by the same delta, ranked with the row ranking.
	/// </summary>
	public IEnumerator FlipByDelta(Targets targets, float speedMod, Vector2 delta) {
		
		var cc = CubeContainer.activeInstance;
		List<Cube>[] rows = new List<Cube>[cc.numberOfRows];
		Vector2[] deltas = new Vector2[cc.numberOfRows];
		
		for(int i=0; i<cc.numberOfRows; ++i) {
			rows[i] = cc.GetCubesInRow(i);
			deltas[i] = delta;
		}
		
		yield return StartCoroutine(SpinCube(speedMod, rows, deltas, targets.horz));
	}

	/// <summary>
	/// Holds a random permutation of all colours. Compare returns the difference of the two
	/// colours' positions in it.
	/// </summary>
	public class CubeRanking {
		private Colour[] rankOrder;

		public CubeRanking() {
			var count = ColourUtils.ALLColours.Length;

			this.rankOrder = new Colour[count];
			System.Array.Copy(ColourUtils.ALLColours, this.rankOrder, count);

			ListUtils.Shuffle(this.rankOrder);
		}

		public int Compare(Cube a, Cube b) {
			int rankA = ListUtils.IndexOf(this.rankOrder, a.colour);
			int rankB = ListUtils.IndexOf(this.rankOrder, b.colour);

			return rankA - rankB;
		}
	}

	/// <summary>
	/// Separate rankings for row steps and column steps.
	/// </summary>
	public class Targets {

		private Targets() {
			this.horz = new CubeRanking();
			this.vert = new CubeRanking();
		}

		public CubeRanking horz { private set; get; }
		public CubeRanking vert { private set; get; }

		public static Targets Generate() {
			return new Targets();
		}

	}
}
