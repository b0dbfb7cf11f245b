/*
 * Shows a label that scales up from almost nothing when time runs out, and scales back down on
 * game over. The message is one of two fixed strings, chosen by whether the timer or the move
 * limit is in use. The handlers are subscribed in Awake and removed in OnDestroy; the scale-down
 * tween calls HandleOnComplete, which hides the label again.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UILabel))]
public class TimeUpText : MonoBehaviour {
	
	private UILabel label;
	
	public UIFont zz;
	
	public Vector3 targetScale = new Vector3(5,12,1);
	/// <summary>
	/// Near zero rather than zero, so the tween has a non-degenerate start or end scale.
	/// </summary>
	Vector3 TINY_SIZE = Vector3.one * 0.0001f;
	
	public float time = 0.4f;
	public float delay = 0.1f;
	
	public iTween.EaseType easeForScaleUp = iTween.EaseType.easeInSine;
	public iTween.EaseType easeForScaleDown = iTween.EaseType.easeInSine;
	
	void Awake()
	{
		label = GetComponent<UILabel>();
		label.enabled = false;

		TimeManager.OnTimeRunsOut += HandleTimeRunsOut;
		TimeManager.OnGameOver += HandleGameOver;
	}

	void OnDestroy()
	{
		TimeManager.OnTimeRunsOut -= HandleTimeRunsOut;
		TimeManager.OnGameOver -= HandleGameOver;
	}
			
	private void HandleTimeRunsOut()
	{
		label.text = GameManager.activeInstance.timeManager.useTimer ? "时间到！": "步数用完了！";

		label.enabled = true;
		StartCoroutine(TransitionIn());
	}
	
	private void HandleGameOver()
	{
		label.text = GameManager.activeInstance.timeManager.useTimer ? "时间到！": "步数用完了！";
		label.enabled = true;
		StartCoroutine(TransitionOut());
	}

	IEnumerator TransitionIn()
	{
		label.enabled = true;

		Hashtable scaleUp = new Hashtable();
		label.gameObject.transform.localScale = TINY_SIZE;
		scaleUp.Add("scale", targetScale);
		// The tween waits for delay and then runs for time plus delay, e.g. 0.1 s of waiting
		// followed by 0.5 s of scaling.
		scaleUp.Add("time", time + delay);
		scaleUp.Add("delay", delay);
		scaleUp.Add("easeType", easeForScaleUp);
		scaleUp.Add("ignoretimescale", true);
		
		// Stops any scale tween still running, so the pop-in and pop-out never act on the label at
		// the same time.
		iTween.Stop(label.gameObject, "scale");
		iTween.ScaleTo(label.gameObject, scaleUp);

		yield return null;
    }

	IEnumerator TransitionOut()
	{
		Hashtable scaleDown = new Hashtable();
		label.gameObject.transform.localScale = targetScale;
		scaleDown.Add("scale", TINY_SIZE);
		scaleDown.Add("time", time + delay);
		scaleDown.Add("delay", delay);
		scaleDown.Add("easeType", easeForScaleDown);
		scaleDown.Add("ignoretimescale", true);
		// iTween calls this method on the label's object once the scale-down ends, which disables
		// the label.
		scaleDown.Add("onComplete", "HandleOnComplete");
		
		iTween.Stop(label.gameObject, "scale");
		iTween.ScaleTo(label.gameObject, scaleDown);

		yield return null;
    }

	void HandleOnComplete()
	{
		label.enabled = false;
	}
}
