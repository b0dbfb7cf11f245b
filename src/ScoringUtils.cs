/*
 * Holds the per-clear record that Scoring stores, a running integer statistics accumulator, and an
 * extension that folds a round's records into summary stats. GetRoundStatistics copies Scoring's
 * counters, then walks cubeClearedData. It keeps END_GAME clears out of the slide, size and
 * pre-end-game figures but still adds them to the total score and slides.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class ScoringUtils {
	public class ClearData {
		public int size { get; private set; }
		public bool wholeColour { get; private set; }
		public int cubeSlides { get; private set; }
		public int score { get; private set; }
		public CubesCleared.ClearingCause clearCause { get; private set; }
		public Quip.QuipType clearQuip;
		public string clearReason {
			get {
				// Names the quip type when a quip caused the clear, otherwise the clearing cause.
				return (clearCause == CubesCleared.ClearingCause.QUIP) ? clearQuip.ToString() : clearCause.ToString();
			}
		}
		
		public ClearData(int size, bool wholeColour, CubesCleared.ClearingCause clearCause, Quip.QuipType clearQuip, int cubeSlides, int score) {
			this.size = size;
			this.wholeColour = wholeColour;
			this.clearCause = clearCause;
			this.clearQuip = clearQuip;
			this.cubeSlides = cubeSlides;
			this.score = score;
		}
		
		public override string ToString () {
			return string.Format ("[ClearData: size={0}, wholeColour={1}, cubeSlides={2}, score={3}, clearCause={4}, clearReason={5}]", this.size, this.wholeColour, this.cubeSlides, this.score, this.clearCause, this.clearReason);
		}
	}
	
	public class ArrayStatsInt {
		List<int> array = new List<int>();
		int sum = 0;
		/// <summary>
		/// These sentinels let the first value become both min and max; Max and Min report 0 while
		/// empty rather than these extremes.
		/// </summary>
		int max = System.Int32.MinValue;
		int min = System.Int32.MaxValue;
		
		public ArrayStatsInt() {
			
		}
		
		public void Add(int val) {
			array.Add(val);
			sum += val;
			min = Mathf.Min(min, val);
			max = Mathf.Max(max, val);
		}
		
		public int Max() {
			return Count() > 0 ? max : 0;;
		}
		
		public int Min() {
			return Count() > 0 ? min : 0;;
		}
		
		public int Count() {
			return array.Count;
		}
		
		public int Average() {
			// Rounded mean: values 1, 2, 2 give 5 / 3 = 1.67, reported as 2; empty gives 0.
			return (Count() > 0) ? Mathf.RoundToInt((Sum() * 1f) / Count()) : 0;
		}
		
		public int Median() {
			return MathUtils.Median(array);
		}
		
		public int Sum() {
			return sum;
		}
		
		public int GetLastAdded() {
			// Needs at least one added value; an empty list throws on this index.
			return array[array.Count-1];
		}
	}
	
	public class ScoringStats {
		public ArrayStatsInt slides = new ArrayStatsInt();
		public ArrayStatsInt groupSize = new ArrayStatsInt();
		public int numberOfQuipsUsed = 0;
		public int score = 0;
		public int scoreBeforeEndGame = 0;
		public int totalSlides = 0;
		public int coinsEarned = 0; // No point to recording this really?
		public int clearCount = 0;
		public float maxMultiplier;
		public int clearedWholeGroups;
		public int clearedNonWholeGroups;
	}
	
	
	public static ScoringStats GetRoundStatistics(this Scoring scoring) {
		Dictionary<float, ClearData> cubeClearedData = scoring.cubeClearedData;
		ScoringStats stats = new ScoringStats();
		stats.clearCount = scoring.clearCount;
		stats.clearedWholeGroups = scoring.clearedWholeGroups;
		stats.clearedNonWholeGroups = scoring.clearedNonWholeGroups;
		stats.coinsEarned = scoring.coinsEarned;
		
		foreach (KeyValuePair<float,ClearData> clearData in cubeClearedData)
		{
			ClearData data = clearData.Value;
			// An END_GAME entry still adds its score and slides below, so score can exceed
			// scoreBeforeEndGame.
			if (data.clearCause != CubesCleared.ClearingCause.END_GAME)
			{
				stats.slides.Add(data.cubeSlides);
				stats.groupSize.Add(data.size);
				stats.scoreBeforeEndGame += data.score;
				if (data.clearCause == CubesCleared.ClearingCause.QUIP)
				{
					// Counts clears caused by quips, not distinct quip types.
					stats.numberOfQuipsUsed++;
				}
			}
			stats.score += data.score;//increase total we display with the end game
			stats.totalSlides += data.cubeSlides;
		}
		return stats;
	}
}
