/*
 * Tweens the local position between two stored points with GoKit, in either direction, while the
 * ease is picked as an iTween ease type. PlayTween and PlayReverseTween both go through
 * TweenFromAToB, which snaps to the start point before creating the tween, and the optional
 * callback runs when the tween completes; GoToStartPos and GoToEndPos jump without tweening.
 */
using UnityEngine;

public class TweenFromTo : MonoBehaviour {
	/// <summary>
	/// Serialized with the object but not shown in the default inspector.
	/// </summary>
	[SerializeField] [HideInInspector]
	public Vector3 fromPos;
	[SerializeField] [HideInInspector]
	public Vector3 toPos;
	public float delay;
	public float duration;
	public iTween.EaseType easeType;
	
	/// <summary>
	/// Maps the chosen iTween ease to the matching GoKit ease; spring becomes SineInOut, and any
	/// type not listed falls back to Linear.
	/// </summary>
	private GoEaseType goTweenEase
	{
		get
		{
			switch (easeType)
			{
			case iTween.EaseType.easeInQuad: return GoEaseType.QuadIn;
			case iTween.EaseType.easeOutQuad: return GoEaseType.QuadOut;
			case iTween.EaseType.easeInOutQuad: return GoEaseType.QuadInOut;
			case iTween.EaseType.easeInCubic: return GoEaseType.CubicIn;
			case iTween.EaseType.easeOutCubic: return GoEaseType.CubicOut;
			case iTween.EaseType.easeInOutCubic: return GoEaseType.CubicInOut;
			case iTween.EaseType.easeInQuart: return GoEaseType.QuartIn;
			case iTween.EaseType.easeOutQuart: return GoEaseType.QuartOut;
			case iTween.EaseType.easeInOutQuart: return GoEaseType.QuartInOut;
			case iTween.EaseType.easeInQuint: return GoEaseType.QuintIn;
			case iTween.EaseType.easeOutQuint: return GoEaseType.QuintOut;
			case iTween.EaseType.easeInOutQuint: return GoEaseType.QuintInOut;
			case iTween.EaseType.easeInSine: return GoEaseType.SineIn;
			case iTween.EaseType.easeOutSine: return GoEaseType.SineOut;
			case iTween.EaseType.easeInOutSine: return GoEaseType.SineInOut;
			case iTween.EaseType.easeInExpo: return GoEaseType.ExpoIn;
			case iTween.EaseType.easeOutExpo: return GoEaseType.ExpoOut;
			case iTween.EaseType.easeInOutExpo: return GoEaseType.ExpoInOut;
			case iTween.EaseType.easeInCirc: return GoEaseType.CircIn;
			case iTween.EaseType.easeOutCirc: return GoEaseType.CircOut;
			case iTween.EaseType.easeInOutCirc: return GoEaseType.CircInOut;
			case iTween.EaseType.linear: return GoEaseType.Linear;
			case iTween.EaseType.spring: return GoEaseType.SineInOut;
			case iTween.EaseType.easeInBounce: return GoEaseType.BounceIn;
			case iTween.EaseType.easeOutBounce: return GoEaseType.BounceOut;
			case iTween.EaseType.easeInOutBounce: return GoEaseType.BounceInOut;
			case iTween.EaseType.easeInBack: return GoEaseType.BackIn;
			case iTween.EaseType.easeOutBack: return GoEaseType.BackOut;
			case iTween.EaseType.easeInOutBack: return GoEaseType.BackInOut;
			case iTween.EaseType.easeInElastic: return GoEaseType.ElasticIn;
			case iTween.EaseType.easeOutElastic: return GoEaseType.ElasticOut;
			case iTween.EaseType.easeInOutElastic: return GoEaseType.ElasticInOut;
			case iTween.EaseType.punch: return GoEaseType.Punch;
			default:
				return GoEaseType.Linear;
			}
		}
	}
	
	public void PlayTween(OnCompleteHandler onComplete = null)
	{
		TweenFromAToB(this.fromPos, this.toPos, onComplete);
	}
	
	public void PlayReverseTween(OnCompleteHandler onComplete = null)
	{
		TweenFromAToB(this.toPos, this.fromPos, onComplete);
	}
	
	public void GoToStartPos()
	{
		this.transform.localPosition = fromPos;
	}
	
	public void GoToEndPos()
	{
		this.transform.localPosition = toPos;
	}
	
	void TweenFromAToB(Vector3 from, Vector3 to, OnCompleteHandler completeHandler)
	{
		GameObject go = gameObject;
		Transform t = go.transform;
		
		// Snapping first means a tween replayed mid-flight restarts from its start point, and the
		// object waits there through the delay.
		t.localPosition = from;
		
		GoTween tween =  Go.to(t, duration, new GoTweenConfig().setDelay(this.delay).setEaseType(this.goTweenEase).localPosition(to));
		if (completeHandler != null)
		{
			// The wrapper drops the tween argument that GoKit passes, so callers get a plain
			// parameterless callback.
			tween.setOnCompleteHandler((x) => {completeHandler();});
		}

		tween.play();
	}
	
	/// <summary>
	/// Parameterless callback run once when a tween from PlayTween or PlayReverseTween completes.
	/// </summary>
	public delegate void OnCompleteHandler();
}
