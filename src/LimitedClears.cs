/*
 * Turns the round timer into a clear counter: after each finalised group it puts back the time
 * that ran since the previous clear, and at the limit it takes 1000 off the clock. Game start
 * resets the count and the baseline.
 */
using UnityEngine;
using pumpkin.events;

public class LimitedClears : MonoBehaviour {
	public int totalMade = 0;
	public int limit = 60;
	
	protected float timeOfLastMove = 0;
	
	void Start() {
		GroupActivationHandler.OnAfterGroupFinalised += HandleScoringOnCubesCleared;
		TimeManager.OnStartGame += HandleTimeManagerOnStartGame;
	}
	
	void OnDestroy() {
		GroupActivationHandler.OnAfterGroupFinalised -= HandleScoringOnCubesCleared;
		TimeManager.OnStartGame -= HandleTimeManagerOnStartGame;
	}
	
	void HandleTimeManagerOnStartGame ()
	{
		timeOfLastMove = TimeManager.instance.timeRemaining;
		totalMade = 0;
	}
	
	void HandleScoringOnCubesCleared(CubesCleared cleared) {
		totalMade++;
		if(totalMade >= limit) {
			TimeManager.instance.AddTime(-1000f);
		} else {
			Debug.Log("TimeManager.instance.timeRemaining= " + TimeManager.instance.timeRemaining + " timeOfLastMove=" + timeOfLastMove);
			// Example: baseline 60 and now 57.5, so 2.5 is added back and the clock returns to 60.
			TimeManager.instance.AddTime(timeOfLastMove - TimeManager.instance.timeRemaining);
			timeOfLastMove = TimeManager.instance.timeRemaining;
		}
	}
}
