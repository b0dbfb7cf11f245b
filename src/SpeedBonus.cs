/*
 * Turns rapid clears into bonus score. Each clear within timeBeforeReset of the last raises the
 * boost by increment, up to max, and once the boost exceeds effectiveAfter it is added to
 * Scoring's score on every clear. Update drops the boost to zero after the gap and shows the
 * labels only while it has reached effectiveAfter.
 */
using UnityEngine;
using pumpkin.events;



/// <summary>
/// Consecutive clears within timeBeforeReset seconds grow a boost up to max, which is paid as bonus
/// points once it passes effectiveAfter.
/// </summary>
public class SpeedBonus : MonoBehaviour {

	protected int _boost = 0;
	public UnityEngine.GUIText boostValueText;
	public UnityEngine.GUIText boostLabelText;
	public int increment = 10;
	public int effectiveAfter = 50;
	public int max = 350;
	public float timeBeforeReset = 5.0f;
	protected float _timeOfLastIncrease = -1;
	
	void Start() {
		GroupActivationHandler.OnAfterGroupFinalised += HandleScoringOnCubesCleared;
	}
	
	void OnDestroy() {
		GroupActivationHandler.OnAfterGroupFinalised -= HandleScoringOnCubesCleared;
	}

	void HandleScoringOnCubesCleared(CubesCleared cleared) {
		if(_boost > 0) {
			if((Time.time - _timeOfLastIncrease) > timeBeforeReset) {
				Reset();
			} else {
				Increase();
			}
		} else {
			Increase();
		}
	}
	
	void Update() {
		if((Time.time - _timeOfLastIncrease) > timeBeforeReset) {
			Reset();
		}
		
		if(_boost < effectiveAfter) {
			boostValueText.enabled = false;
			boostLabelText.enabled = false;
		}else {
			boostValueText.enabled = true;
			boostLabelText.enabled = true;
		}
	}
	
	
	private void Reset() {
		_boost = 0;
	}
	
	private void Increase() {
		_boost = Mathf.Min(_boost + increment, max);
		_timeOfLastIncrease = Time.time;
		// With increment 10 and effectiveAfter 50, the fifth clear reaches 50 and pays nothing;
		// the sixth pays 60.
		if(_boost > effectiveAfter) {
			AddValueToScore();
		}
		boostValueText.text = '+' + _boost.ToString();
	}
	
	private void AddValueToScore() {
		Scoring.activeInstance.AddBonusPoints(_boost);
	}
}
