// Stand-in for the GoKit tween library: Go.to tweens properties over frames (scaled or real time), ends exactly on the target and fires its callbacks; GoTweenUtils gives Penner ease functions.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum GoEaseType
{
	Linear,
	SineIn, SineOut, SineInOut,
	QuadIn, QuadOut, QuadInOut,
	CubicIn, CubicOut, CubicInOut,
	QuartIn, QuartOut, QuartInOut,
	QuintIn, QuintOut, QuintInOut,
	ExpoIn, ExpoOut, ExpoInOut,
	CircIn, CircOut, CircInOut,
	ElasticIn, ElasticOut, ElasticInOut,
	BackIn, BackOut, BackInOut,
	BounceIn, BounceOut, BounceInOut,
	Punch,
	QuadEaseInOut, BackEaseOut
}

public enum GoUpdateType { Update, TimeScaleIndependentUpdate }

public enum GoTweenState { Running, Paused, Complete, Destroyed }

public static class GoTweenUtils
{
	const float PI = (float)Math.PI;

	/// <summary>Returns f(t, b, c, d): the value at time t of a change c from b over duration d.</summary>
	public static Func<float, float, float, float, float> easeFunctionForType(GoEaseType easeType)
	{
		switch (easeType)
		{
			case GoEaseType.SineIn: return (t, b, c, d) => -c * (float)Math.Cos(t / d * (PI / 2f)) + c + b;
			case GoEaseType.SineOut: return (t, b, c, d) => c * (float)Math.Sin(t / d * (PI / 2f)) + b;
			case GoEaseType.SineInOut: return (t, b, c, d) => -c / 2f * ((float)Math.Cos(PI * t / d) - 1f) + b;
			case GoEaseType.QuadIn: return (t, b, c, d) => { t /= d; return c * t * t + b; };
			case GoEaseType.QuadOut: return (t, b, c, d) => { t /= d; return -c * t * (t - 2f) + b; };
			case GoEaseType.QuadInOut:
			case GoEaseType.QuadEaseInOut:
				return (t, b, c, d) => { t /= d / 2f; if (t < 1f) return c / 2f * t * t + b; t -= 1f; return -c / 2f * (t * (t - 2f) - 1f) + b; };
			case GoEaseType.CubicIn: return (t, b, c, d) => { t /= d; return c * t * t * t + b; };
			case GoEaseType.CubicOut: return (t, b, c, d) => { t = t / d - 1f; return c * (t * t * t + 1f) + b; };
			case GoEaseType.CubicInOut: return (t, b, c, d) => { t /= d / 2f; if (t < 1f) return c / 2f * t * t * t + b; t -= 2f; return c / 2f * (t * t * t + 2f) + b; };
			case GoEaseType.QuartIn: return (t, b, c, d) => { t /= d; return c * t * t * t * t + b; };
			case GoEaseType.QuartOut: return (t, b, c, d) => { t = t / d - 1f; return -c * (t * t * t * t - 1f) + b; };
			case GoEaseType.QuartInOut: return (t, b, c, d) => { t /= d / 2f; if (t < 1f) return c / 2f * t * t * t * t + b; t -= 2f; return -c / 2f * (t * t * t * t - 2f) + b; };
			case GoEaseType.QuintIn: return (t, b, c, d) => { t /= d; return c * t * t * t * t * t + b; };
			case GoEaseType.QuintOut: return (t, b, c, d) => { t = t / d - 1f; return c * (t * t * t * t * t + 1f) + b; };
			case GoEaseType.QuintInOut: return (t, b, c, d) => { t /= d / 2f; if (t < 1f) return c / 2f * t * t * t * t * t + b; t -= 2f; return c / 2f * (t * t * t * t * t + 2f) + b; };
			case GoEaseType.ExpoIn: return (t, b, c, d) => t <= 0f ? b : c * (float)Math.Pow(2, 10f * (t / d - 1f)) + b;
			case GoEaseType.ExpoOut: return (t, b, c, d) => t >= d ? b + c : c * (1f - (float)Math.Pow(2, -10f * t / d)) + b;
			case GoEaseType.ExpoInOut:
				return (t, b, c, d) =>
				{
					if (t <= 0f) return b;
					if (t >= d) return b + c;
					t /= d / 2f;
					if (t < 1f) return c / 2f * (float)Math.Pow(2, 10f * (t - 1f)) + b;
					return c / 2f * (2f - (float)Math.Pow(2, -10f * (t - 1f))) + b;
				};
			case GoEaseType.CircIn: return (t, b, c, d) => { t /= d; return -c * ((float)Math.Sqrt(Math.Max(0f, 1f - t * t)) - 1f) + b; };
			case GoEaseType.CircOut: return (t, b, c, d) => { t = t / d - 1f; return c * (float)Math.Sqrt(Math.Max(0f, 1f - t * t)) + b; };
			case GoEaseType.CircInOut:
				return (t, b, c, d) =>
				{
					t /= d / 2f;
					if (t < 1f) return -c / 2f * ((float)Math.Sqrt(Math.Max(0f, 1f - t * t)) - 1f) + b;
					t -= 2f;
					return c / 2f * ((float)Math.Sqrt(Math.Max(0f, 1f - t * t)) + 1f) + b;
				};
			case GoEaseType.ElasticIn: return (t, b, c, d) => b + c * ElasticIn(t / d);
			case GoEaseType.ElasticOut: return (t, b, c, d) => b + c * (1f - ElasticIn(1f - t / d));
			case GoEaseType.ElasticInOut:
				return (t, b, c, d) =>
				{
					float x = t / d;
					return x < 0.5f ? b + c * ElasticIn(2f * x) / 2f : b + c * (1f - ElasticIn(2f - 2f * x) / 2f);
				};
			case GoEaseType.BackIn: return (t, b, c, d) => { const float s = 1.70158f; t /= d; return c * t * t * ((s + 1f) * t - s) + b; };
			case GoEaseType.BackOut:
			case GoEaseType.BackEaseOut:
				return (t, b, c, d) => { const float s = 1.70158f; t = t / d - 1f; return c * (t * t * ((s + 1f) * t + s) + 1f) + b; };
			case GoEaseType.BackInOut:
				return (t, b, c, d) =>
				{
					const float s = 1.70158f * 1.525f;
					t /= d / 2f;
					if (t < 1f) return c / 2f * (t * t * ((s + 1f) * t - s)) + b;
					t -= 2f;
					return c / 2f * (t * t * ((s + 1f) * t + s) + 2f) + b;
				};
			case GoEaseType.BounceIn: return (t, b, c, d) => b + c * (1f - BounceOut(1f - t / d));
			case GoEaseType.BounceOut: return (t, b, c, d) => b + c * BounceOut(t / d);
			case GoEaseType.BounceInOut:
				return (t, b, c, d) =>
				{
					float x = t / d;
					return x < 0.5f ? b + c * (1f - BounceOut(1f - 2f * x)) / 2f : b + c * (1f + BounceOut(2f * x - 1f)) / 2f;
				};
			case GoEaseType.Punch:
				// Overshoots and wobbles around the target, settling on it at t = d.
				return (t, b, c, d) => { float x = t / d; return b + c * (x + (float)Math.Sin(x * PI * 4f) * (1f - x) * 0.5f); };
			default: return (t, b, c, d) => c * t / d + b;
		}
	}

	static float ElasticIn(float x)
	{
		if (x <= 0f) return 0f;
		if (x >= 1f) return 1f;
		const float p = 0.3f;
		x -= 1f;
		return -(float)(Math.Pow(2, 10f * x) * Math.Sin((x - p / 4f) * (2f * PI) / p));
	}

	static float BounceOut(float x)
	{
		if (x < 1f / 2.75f) return 7.5625f * x * x;
		if (x < 2f / 2.75f) { x -= 1.5f / 2.75f; return 7.5625f * x * x + 0.75f; }
		if (x < 2.5f / 2.75f) { x -= 2.25f / 2.75f; return 7.5625f * x * x + 0.9375f; }
		x -= 2.625f / 2.75f;
		return 7.5625f * x * x + 0.984375f;
	}
}

public class GoTweenConfig
{
	internal class Prop
	{
		public string name;
		public object end;
		public bool relative;
		public PropertyInfo property;
		public FieldInfo field;
		public object start, target;
	}

	internal readonly List<Prop> props = new List<Prop>();
	internal float delay;
	internal GoEaseType easeType = GoEaseType.Linear;
	internal GoUpdateType updateType = GoUpdateType.Update;
	internal Action<GoTween> onCompleteAction, onStartAction;

	public GoTweenConfig setDelay(float seconds) { delay = seconds; return this; }
	public GoTweenConfig setEaseType(GoEaseType type) { easeType = type; return this; }
	public GoTweenConfig setUpdateType(GoUpdateType type) { updateType = type; return this; }
	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false) { return Add("localPosition", endValue, isRelative); }
	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false) { return Add("localScale", endValue, isRelative); }
	public GoTweenConfig localRotation(Quaternion endValue, bool isRelative = false) { return Add("localRotation", endValue, isRelative); }
	public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false) { return Add(propertyName, endValue, isRelative); }
	public GoTweenConfig onComplete(Action<GoTween> onComplete) { onCompleteAction = onComplete; return this; }
	public GoTweenConfig onStart(Action<GoTween> onStart) { onStartAction = onStart; return this; }

	GoTweenConfig Add(string name, object end, bool relative)
	{
		props.Add(new Prop { name = name, end = end, relative = relative });
		return this;
	}
}

public class GoTween
{
	public object target { get; private set; }
	public float duration { get; private set; }
	public GoTweenState state { get; private set; }

	readonly GoTweenConfig config;
	readonly Func<float, float, float, float, float> ease;
	float delayLeft, elapsed;
	bool started;

	internal GoTween(object target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		this.config = config ?? new GoTweenConfig();
		ease = GoTweenUtils.easeFunctionForType(this.config.easeType);
		delayLeft = this.config.delay;
		state = GoTweenState.Running;
	}

	internal GoUpdateType updateType { get { return config.updateType; } }

	public void play() { if (state == GoTweenState.Paused) state = GoTweenState.Running; }

	public void destroy()
	{
		state = GoTweenState.Destroyed;
		Go.remove(this);
	}

	public void setOnCompleteHandler(Action<GoTween> onComplete) { config.onCompleteAction = onComplete; }

	bool TargetGone()
	{
		UnityEngine.Object o = target as UnityEngine.Object;
		return target == null || ((object)o != null && o == null);
	}

	internal void Tick(float dt)
	{
		if (state != GoTweenState.Running) return;
		if (TargetGone()) { destroy(); return; }
		if (!started)
		{
			delayLeft -= dt;
			if (delayLeft > 0f) return;
			dt = -delayLeft;
			started = true;
			foreach (GoTweenConfig.Prop p in config.props) Prepare(p);
			if (config.onStartAction != null) config.onStartAction(this);
			if (state != GoTweenState.Running) return;
		}
		elapsed += dt;
		if (elapsed >= duration)
		{
			foreach (GoTweenConfig.Prop p in config.props) Set(p, p.end);
			state = GoTweenState.Complete;
			Go.remove(this);
			if (config.onCompleteAction != null) config.onCompleteAction(this);
			return;
		}
		float r = ease(elapsed, 0f, 1f, duration);
		foreach (GoTweenConfig.Prop p in config.props) Set(p, Interpolate(p.start, p.end, r));
	}

	void Prepare(GoTweenConfig.Prop p)
	{
		Type type = target.GetType();
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		p.property = type.GetProperty(p.name, flags);
		if (p.property == null) p.field = type.GetField(p.name, flags);
		p.start = p.property != null ? p.property.GetValue(target, null) : p.field != null ? p.field.GetValue(target) : p.end;
		if (p.relative)
		{
			if (p.end is Vector3) p.end = (Vector3)p.start + (Vector3)p.end;
			else if (p.end is Color) p.end = (Color)p.start + (Color)p.end;
			else if (p.end is Quaternion) p.end = (Quaternion)p.start * (Quaternion)p.end;
		}
	}

	void Set(GoTweenConfig.Prop p, object value)
	{
		if (p.property != null) p.property.SetValue(target, value, null);
		else if (p.field != null) p.field.SetValue(target, value);
	}

	static object Interpolate(object a, object b, float r)
	{
		if (a is Vector3) { Vector3 x = (Vector3)a, y = (Vector3)b; return x + (y - x) * r; }
		if (a is Color) { Color x = (Color)a, y = (Color)b; return x + (y - x) * r; }
		if (a is Quaternion) return Quaternion.SlerpUnclamped((Quaternion)a, (Quaternion)b, r);
		if (a is float) { float x = (float)a, y = (float)b; return x + (y - x) * r; }
		return r >= 1f ? b : a;
	}
}

/// <summary>The GoKit driver: a hidden object that ticks every live tween each frame.</summary>
public class Go : MonoBehaviour
{
	static Go _instance;
	readonly List<GoTween> tweens = new List<GoTween>();
	float lastRealTime;

	static Go instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("GoKit");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<Go>();
				_instance.lastRealTime = Time.realtimeSinceStartup;
			}
			return _instance;
		}
	}

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		GoTween tween = new GoTween(target, duration, config);
		instance.tweens.Add(tween);
		return tween;
	}

	public static List<GoTween> tweensWithTarget(object target, bool traverseCollections = false)
	{
		List<GoTween> found = new List<GoTween>();
		if (_instance == null) return found;
		foreach (GoTween t in _instance.tweens)
			if (ReferenceEquals(t.target, target) || (t.target != null && t.target.Equals(target))) found.Add(t);
		return found;
	}

	internal static void remove(GoTween tween)
	{
		if (_instance != null) _instance.tweens.Remove(tween);
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float realDelta = now - lastRealTime;
		lastRealTime = now;
		foreach (GoTween t in tweens.ToArray())
			t.Tick(t.updateType == GoUpdateType.TimeScaleIndependentUpdate ? realDelta : Time.deltaTime);
	}
}
