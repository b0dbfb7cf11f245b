/*
 * Uses the same counting scheme as LimitedClears but per cube move: Start adds 1000 to the clock,
 * each move restores the time to its value at the previous move, and reaching the limit takes 2000
 * off.
 */
using UnityEngine;

public class LimitedMoves  : MonoBehaviour {
	public int totalMade = 0;
	public int limit = 60;
	
	protected float timeOfLastMove = 0;
	
	void Start() {
		TimeManager.instance.AddTime(1000f); //extend our time remaining at the start of the game
		TouchInput.OnMovedCubes += HandleTouchInputOnMovedCubes;
		TimeManager.OnStartGame += HandleTimeManagerOnStartGame;
	}
	
	void OnDestroy() {
		TouchInput.OnMovedCubes -= HandleTouchInputOnMovedCubes;
		TimeManager.OnStartGame -= HandleTimeManagerOnStartGame;
	}
	
	void HandleTimeManagerOnStartGame ()
	{
		timeOfLastMove = TimeManager.instance.timeRemaining;
		totalMade = 0;
	}
	
	void HandleTouchInputOnMovedCubes (CubeInteraction obj)
	{
		totalMade++; 
		if(totalMade >= limit) {
			TimeManager.instance.AddTime(-2000f);
		} else {
			Debug.Log("TimeManager.instance.timeRemaining= " + TimeManager.instance.timeRemaining + " timeOfLastMove=" + timeOfLastMove);
			// Restores the clock to timeOfLastMove; the baseline is then re-read, so the next move
			// measures from here.
			TimeManager.instance.AddTime(timeOfLastMove - TimeManager.instance.timeRemaining);
			timeOfLastMove = TimeManager.instance.timeRemaining;
		}
	}
}
