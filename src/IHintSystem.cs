/*
 * Holds a hint move as source and destination cells, plus the base class that hint searches
 * extend. ClearSolution lets callers drop a shown solution through the protected setter.
 */
using UnityEngine;

public class HintSolution
{
	public HintSolution(ColRow from, ColRow to)
	{
		this.from = from;
		this.to = to;
	}
	public ColRow from { get; private set; }
	public ColRow to { get; private set; }

	public int ManhattanDistanceOfMoveSq()
	{
		// Sum of squared row and column deltas: a move from row 2 col 1 to row 2 col 4 gives 0 + 9
		// = 9.
		int deltaRows = to.row - from.row;
		int deltaCols = to.col - from.col;
		return (deltaRows * deltaRows)
			+ (deltaCols * deltaCols);
	}
}

public abstract class IHintSystem : MonoBehaviour
{
	public abstract HintSolution solution { get; protected set; }
	
	public abstract void LookForSolution(float delay);
	public abstract void StopSearching();
	public void ClearSolution()
	{
		solution = null;
	}
}
