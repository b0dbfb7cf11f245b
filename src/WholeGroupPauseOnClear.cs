using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using pumpkin.events;

/// <summary>
/// Whenever a whole group is cleared, slow down the game and pause the action briefly.
/// Also, makes a cool visual fx of the cubes popping out of the container and then being squished back in. 
/// </summary>
public class WholeGroupPauseOnClear : MonoBehaviour {
	
	public float scaleIncrease = .1f;
	public float popoutDistance = 2f;
	public float secondPopoutDistance = 2f;
	public float waitTime = 1.0f;
	public float halfScaleTimeFactor = .5f;
	public float timeSlowDown = 0.1f;
	public float regowTime;
	public bool useAlternatePopStyle;
	public GoEaseType firstPopTweenType = GoEaseType.QuadEaseInOut;
	public GoEaseType secondPopTweenType = GoEaseType.BackEaseOut;
	
	/// <summary>
	/// These flags make StartSlowDown and EndSlowDown idempotent, keeping time-scale calls paired
	/// (hasSlowedDown) and pause-stack and input-block calls paired (hasBlockedInput).
	/// </summary>
	private bool hasSlowedDown = false;
	private bool hasBlockedInput = false;
	
	private void StartSlowDown() {
		if(!hasBlockedInput) {
			TimeManager.instance.AddToPauseStack();
			TouchInput.activeInstance.BlockInput();
			hasBlockedInput = true;
		}
		if(!hasSlowedDown) {
			TimeScale.ScaleTime(timeSlowDown);
			hasSlowedDown = true;
		}
	}
	
	private void EndSlowDown() {
		if(hasSlowedDown) {
			TimeScale.UnscaleTime(timeSlowDown);
			hasSlowedDown = false;
		}
		if(hasBlockedInput) {
			TimeManager.instance.RemoveFromPauseStack();
			TouchInput.activeInstance.UnblockInput();
			hasBlockedInput = false;
		}
	}
	
	/// <summary>
	/// Restart, quit, cube kill and disable all end the slowdown, so the pause and input block are not
	/// carried over.
	/// </summary>
	void OnEnable() {
		GroupActivationHandler.OnGroupFinalised += HandleOnGroupFinalised;
		TimeManager.OnRestartGame += EndSlowDown;
		TimeManager.OnGameQuit += EndSlowDown;
		TimeManager.OnAfterGameKillCubes += EndSlowDown;
	}
	
	void OnDisable() {
		GroupActivationHandler.OnGroupFinalised -= HandleOnGroupFinalised;
		TimeManager.OnRestartGame -= EndSlowDown;
		TimeManager.OnGameQuit -= EndSlowDown;
		TimeManager.OnAfterGameKillCubes -= EndSlowDown;
		EndSlowDown();
	}
		
		
	/// <summary>
	/// Uses real time, so the tween keeps full speed while the game clock is slowed. Durations of
	/// 0.01 or less snap straight to the end values.
	/// </summary>
	IEnumerator MoveAndScale(Transform tx, Vector3 fromPos, Vector3 toPos, Vector3 fromScale, Vector3 toScale, float realDuration, GoEaseType easeType) {
		if(realDuration > 0.01f) {
			tx.localPosition = fromPos;
			tx.localScale = fromScale;
			var TweenFunc = GoTweenUtils.easeFunctionForType(easeType);
			var pauseTime = Time.realtimeSinceStartup;
			float invDuration = 1f/realDuration;
			while(Time.realtimeSinceStartup - pauseTime < realDuration) {
				float t = (Time.realtimeSinceStartup - pauseTime) * invDuration;
				float ratio = TweenFunc(t,0,1,1);
				tx.localPosition = Vector3.Lerp(fromPos, toPos, ratio);
				tx.localScale = Vector3.Lerp(fromScale, toScale, ratio);
				yield return null;
			}
		}
		tx.localPosition = toPos;
		tx.localScale = toScale;
	}
	
	IEnumerator HandleOnGroupFinalised(CubesCleared cleared) {
		if(CubeContainerUtils.IsGroupWhole(CubeContainer.activeInstance, cleared.group)) {
			// Whole groups cleared by the BOMBSOLOS quip get no pop effect.
			if(cleared.clearedBy == CubesCleared.ClearingCause.QUIP && cleared.quipTypeThatClearedGroup == Quip.QuipType.BOMBSOLOS) {
				yield break;
			}			
			StartSlowDown();
			Vector3 sumPosition = Vector3.zero;
			foreach(Cube c in cleared.group) {
				sumPosition += c.transform.localPosition;
			}
			// Divides by groupSize, so the group must not be empty.
			Vector3 averagePos = sumPosition * (1f/(cleared.groupSize));
			// A temporary parent at the group's centre, so moving and scaling it pops the cubes as
			// one around their middle.
			GameObject container = new GameObject();
			Transform tx = container.transform;
			tx.parent = cleared.group.First().transform.parent; // Operating on the assumption that these are all siblings
			tx.localPosition = averagePos;
			tx.localScale = Vector3.one;
			foreach(Cube c in cleared.group) {
				//restore original scale, this is somewhat arbitrary becasue the naming conventions indicate the assumption that all cubes are the same scale actually
				//regardless, better safe than sorry!
				c.transform.localScale = c.originalScale;
				c.transform.parent = tx;
			}
			Vector3 newScale = Vector3.one * (1f + scaleIncrease);
			Vector3 fullPop = tx.localPosition + Vector3.up * popoutDistance;
			Vector3 halfPop = tx.localPosition + Vector3.up * secondPopoutDistance;
			// The two phases split waitTime. With defaults of 1.0 and 0.5, each lasts 0.5.
			float holdTime = waitTime * (1f - halfScaleTimeFactor);
			
			//pause briefly so the user can admire their work
			yield return StartCoroutine(MoveAndScale(tx, fullPop, halfPop, newScale, newScale, holdTime, firstPopTweenType));
			holdTime = waitTime * halfScaleTimeFactor;
			yield return StartCoroutine(MoveAndScale(tx, halfPop, averagePos, newScale, Vector3.one, holdTime, secondPopTweenType));
			
			// Cubes are handed back to their own parent before the container is destroyed, so they
			// are not destroyed with it.
			foreach(Cube c in cleared.group) {
				c.transform.parent = tx.parent;
			}
			Destroy(container);
			if(useAlternatePopStyle) {
				// The alternate style frees input and the pause stack now, and keeps time slowed
				// for regowTime longer.
				if(hasBlockedInput) {
					TouchInput.activeInstance.UnblockInput();
					hasBlockedInput = false;
					TimeManager.instance.RemoveFromPauseStack();
				}
				StartCoroutine(EndSlowDownLater(regowTime));
			} else {
				EndSlowDown();
			}
		}
	}
	
	private IEnumerator EndSlowDownLater(float timeToWait) {
		yield return StartCoroutine(QuipHelper.WaitASecond(timeToWait));
		if (hasSlowedDown) {
			TimeScale.UnscaleTime(timeSlowDown);
			hasSlowedDown = false;
		}
	}
}
