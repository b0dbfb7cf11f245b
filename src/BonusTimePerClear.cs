using UnityEngine;

/// <summary>
/// This component give you extra time if you clear often.
/// - the faster you clear a time, the more you get
/// - you can specify extra bonustime per clear, based on the number of cubes to be cleared
/// - the bonus time can decrease as the game progresses
/// </summary>
public class BonusTimePerClear : MonoBehaviour {

	public AnimationCurve timeAddedPerClear;

	public bool decreaseClearBonusOverTime = false;
	public AnimationCurve decreaseClearBonusOverTimeFactor;

	public bool addTimeTakenToClearBonus = false;
	public AnimationCurve timeTakenToClearBonus;
	
	/// <summary>
	/// Real time, so time-scale changes and pauses count toward the gap between clears.
	/// </summary>
	protected float timeOfLastClear;

	private void Start() {
		GroupActivationHandler.OnAfterGroupFinalised += HandleScoringClearedCubes;
		TimeManager.OnStartGame += HandleTimeManagerStartGame;
	}

	private void OnDestroy() {
		GroupActivationHandler.OnAfterGroupFinalised -= HandleScoringClearedCubes;
		TimeManager.OnStartGame -= HandleTimeManagerStartGame;
	}

	void HandleTimeManagerStartGame () {
		timeOfLastClear = Time.realtimeSinceStartup;
	}

	void HandleScoringClearedCubes (CubesCleared cleared) {
		// Curve input is the group size, output is the seconds added.
		var timeToAdd = timeAddedPerClear.Evaluate(cleared.groupSize);
		Debug.Log("time Added per clear = " + timeToAdd);
		if (decreaseClearBonusOverTime) {
			// Curve input is the time the game has run. A factor of 0.5 turns 2 s into 1 s.
			var decreaseFactor = decreaseClearBonusOverTimeFactor.Evaluate(GameManager.activeInstance.timeManager.timeRunning);
			Debug.Log("decrease time factor removed: " + (timeToAdd - timeToAdd * decreaseFactor) + " decreaseFactor=" + decreaseFactor);
			timeToAdd *= decreaseFactor;
		}

		if (addTimeTakenToClearBonus) {
			// Time since the previous clear, or since game start for the first clear.
			var clearTime = Time.realtimeSinceStartup - timeOfLastClear;
			var extraTime = timeTakenToClearBonus.Evaluate(clearTime);

			Debug.Log("timeTakenToClear " + clearTime + " extraTimeGiven = " + extraTime);
			timeToAdd += extraTime;
		}

		// Reset after every clear, whether or not the speed bonus is enabled.
		timeOfLastClear = Time.realtimeSinceStartup;

		TimeManager.instance.AddTime(timeToAdd);
	}

}
