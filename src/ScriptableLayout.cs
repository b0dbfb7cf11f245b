/*
 * Stores a serialized boolean grid layout with its row and column counts. Layout adds a copy
 * constructor, a count of true cells, cell-by-cell equality and a text dump.
 */
using System;
using UnityEngine;


public class ScriptableLayout : ScriptableObject
{
	[SerializeField]
	[HideInInspector]
	public Layout layout;
	[SerializeField]
	[HideInInspector]
	public int rows;
	[SerializeField]
	[HideInInspector]
	public int cols;
	public bool inverseRowOrder = true;
	/// <summary>
	/// A simple class to keep all the layout information be it serialized or normal.
	/// </summary>
	[Serializable][HideInInspector][SerializeField]
	public class Layout : GridStorage<bool>
	{
		public Layout( int width, int height ): base( width, height ) {}
		/// <summary>
		/// Sizes the new grid to the source's Cols and Rows, then copies it cell by cell, indexed
		/// [column, row].
		/// </summary>
		public Layout( GridStorage<bool> other ) : this( other.Cols, other.Rows ){
			for( int r = 0; r < Rows; r++ ){
				for( int c = 0; c < Cols; c++ ){
					this[ c, r ] = other[ c, r ];
				}
			}
		}

		public int CalculateNumCubes() {
			int values = 0;
			foreach( bool val in this ){
				if( val )
					values++;
			}
			return values;
		}

		public bool Equals( Layout other ){
			if (Cols == other.Cols && Rows == other.Rows) {
				for (int r = 0; r < Rows; r++) {
					for (int c = 0; c < Cols; c++) {
						if (this [c, r] != other [c, r])
							return false;
					}
				}
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Writes one line per row, with a comma after every cell; a 2x2 grid true only at [0,0]
		/// gives "[1,0," then " 0,0," then " ]" on separate lines.
		/// </summary>
		public override string ToString(){
			string s = "[";
			for( int r = 0; r < Rows; r++ ){
				for( int c = 0; c < Cols; c++ ){
					s += ( this[ c, r ]? "1": "0" ) + ",";
				}
				s += "\n ";
			}
			s += "]";
			return s;
		}
	}

}
