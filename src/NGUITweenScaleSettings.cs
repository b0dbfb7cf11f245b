/*
 * Inspector values for an NGUI scale tween, applied when Play first creates it.
 */
using UnityEngine;

[System.Serializable]
public class NGUITweenScaleSettings {

	public Vector3 from;
	public Vector3 to;
	public float delay;
	public float duration = 0.5f;
	public bool ignoreTimeScale;
	public UITweener.Method easing;
	
	TweenScale tweener;
	public void Play( GameObject target )
	{
		// Field values are copied only at creation, so later edits to from, to, delay or easing do
		// not reach the cached tweener.
		if (tweener != null) {
			tweener.enabled = true;
			tweener.Reset ();
		} else 
		{
			tweener = TweenScale.Begin (target, duration, to);
			tweener.from = from;
			tweener.method = easing;
			tweener.delay = delay;
			tweener.ignoreTimeScale = ignoreTimeScale;

		}
	}
	
	
}
