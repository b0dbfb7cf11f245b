/*
 * Inspector values for an NGUI colour tween, which is built on the first Play and replayed
 * afterwards.
 */
using UnityEngine;

[System.Serializable]
public class NGUITweenColorSettings {

	public Color from = Color.black;
	public Color to = Color.white;
	public float duration = 0.5f;
	public UITweener.Method easing;
	
	TweenColor tweener;
	public void Play( GameObject target )
	{
		// Once cached, the tweener stays bound to the first target, and later target arguments are
		// ignored.
		if (tweener != null) {
			tweener.enabled = true;
			tweener.Reset ();
		} else {
			tweener = TweenColor.Begin (target, duration, to);
			tweener.from = from;
			tweener.method = easing;
		}
	}
	
}
