/*
 * On each finalised group, briefly lowers the time scale to a value read from a curve at the
 * group's cube count, then eases back to full speed, with both phases sized from a second curve.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each time cubes are cleared, slow down time. After the cubes clear, reset time back to full speed.
/// </summary>
public class SlowDownTimeOnClearCubes : MonoBehaviour {
	
	public AnimationCurve timeScaleCurve;
	public AnimationCurve allFXDurationCurve;
	public float slowDownPercent = 0.1f;
	public float speedUpPercent = 0.9f;
	
	private TimeManager timeManager;
	
	void Start() { 
		timeManager = TimeManager.instance;
		GroupActivationHandler.OnAfterGroupFinalised += HandleScoringOnCubesCleared;
	}
	
	void OnDestroy() {
		GroupActivationHandler.OnAfterGroupFinalised -= HandleScoringOnCubesCleared;
	}
	
	
	void HandleScoringOnCubesCleared(CubesCleared cleared) {
		SlowDown(cleared.group.cubes);
	}
	
	protected void SlowDown(List<Cube> cubes) {
		int numCubes = cubes.Count;
		
		float allFXDuration = allFXDurationCurve.Evaluate(numCubes);
		float timeWarpDuration = timeScaleCurve.Evaluate(numCubes);
		
		// Skips tiny durations and any clear whose target is not below the current scale. Example:
		// a duration of 2 with the default percents tweens down over 0.2, then up over 1.8, and
		// the second call is also given 0.2.
		if(allFXDuration > 0.01f && Time.timeScale > timeWarpDuration) {
			timeManager.TweenTimeScale(Time.timeScale, timeWarpDuration, allFXDuration*slowDownPercent);
			timeManager.TweenTimeScale(timeWarpDuration, 1.0f, allFXDuration*speedUpPercent, allFXDuration*slowDownPercent);
		}
	}
}
