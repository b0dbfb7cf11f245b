// Stand-in for NGUI's tweeners (UITweener, TweenScale, TweenPosition, TweenRotation, TweenColor): they move towards their target over frames, end on it and then disable themselves.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mFactor = 0f;
	float mDirection = 1f;
	float mWait;
	bool mStarted;
	float mLastRealTime;

	void OnEnable() { mLastRealTime = Time.realtimeSinceStartup; }

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float delta = ignoreTimeScale ? now - mLastRealTime : Time.deltaTime;
		mLastRealTime = now;

		if (!mStarted)
		{
			mStarted = true;
			mWait = delay;
		}
		if (mWait > 0f)
		{
			mWait -= delta;
			if (mWait > 0f) return;
			delta = -mWait;
			mWait = 0f;
		}

		float amountPerDelta = (duration > 0f ? 1f / duration : 1000f) * mDirection;
		mFactor += amountPerDelta * delta;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= (float)Math.Floor(mFactor);
			else if (mFactor < 0f) mFactor -= (float)Math.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - (float)Math.Floor(mFactor));
				mDirection = -mDirection;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= (float)Math.Floor(mFactor);
				mDirection = -mDirection;
			}
		}

		if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
		else Sample(mFactor, false);
	}

	/// <summary>Applies the eased value at factor (0 = from, 1 = to).</summary>
	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		const float pi2 = (float)Math.PI * 2f;
		switch (method)
		{
			case Method.EaseIn: val = 1f - (float)Math.Sin(0.5f * Math.PI * (1f - val)); break;
			case Method.EaseOut: val = (float)Math.Sin(0.5f * Math.PI * val); break;
			case Method.EaseInOut: val = val - (float)Math.Sin(val * pi2) / pi2; break;
			case Method.BounceIn: val = GoTweenUtils.easeFunctionForType(GoEaseType.BounceIn)(val, 0f, 1f, 1f); break;
			case Method.BounceOut: val = GoTweenUtils.easeFunctionForType(GoEaseType.BounceOut)(val, 0f, 1f, 1f); break;
		}
		OnUpdate(isFinished && factor >= 1f ? 1f : isFinished && factor <= 0f ? 0f : val, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>Plays towards "to" (forward) or back towards "from" from where it is now.</summary>
	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	/// <summary>Back to the start of the current direction, waiting for the delay again.</summary>
	public void Reset()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.style = Style.Once;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.mLastRealTime = Time.realtimeSinceStartup;
		comp.enabled = true;
		return comp;
	}

	protected static void FinishAtOnce(UITweener comp)
	{
		if (comp.duration > 0f) return;
		comp.Sample(1f, true);
		comp.enabled = false;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = factor >= 1f ? to : factor <= 0f ? from : from + (to - from) * factor;
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		FinishAtOnce(comp);
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = factor >= 1f ? to : factor <= 0f ? from : from + (to - from) * factor;
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localRotation = factor >= 1f ? Quaternion.Euler(to) : Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor);
	}

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = Begin<TweenRotation>(go, duration);
		comp.from = go.transform.localRotation.eulerAngles;
		comp.to = rot.eulerAngles;
		FinishAtOnce(comp);
		return comp;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIWidget widget = GetComponentInChildren<UIWidget>();
		if (widget != null) widget.color = factor >= 1f ? to : factor <= 0f ? from : from + (to - from) * factor;
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		UIWidget widget = go.GetComponentInChildren<UIWidget>();
		comp.from = widget != null ? widget.color : Color.white;
		comp.to = color;
		FinishAtOnce(comp);
		return comp;
	}
}
