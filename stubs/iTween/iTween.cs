// Stand-in for the iTween library: each tween is a component on its target that runs over frames (scaled or real time), ends exactly on the target and sends its onstart/onupdate/oncomplete messages by name.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine,
		easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc,
		linear, spring,
		easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic,
		punch
	}

	public static class Defaults
	{
		public static float time = 1f;
		public static float delay = 0f;
		public static EaseType easeType = EaseType.easeOutExpo;
		public static bool isLocal = false;
	}

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }

	public static void MoveFrom(GameObject target, Hashtable args)
	{
		// Jumps to the given position now and tweens back to where the object was.
		Hashtable a = Clean(args);
		Transform t = target.transform;
		bool local = a.Contains("islocal") ? Convert.ToBoolean(a["islocal"]) : Defaults.isLocal;
		Vector3 original = local ? t.localPosition : t.position;
		Vector3 from = ReadVector(a["position"], local, false, original);
		if (local) t.localPosition = from; else t.position = from;
		a["position"] = original;
		Launch(target, a, "move", "from");
	}

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }

	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, "color", "to"); }

	public static void Stop(GameObject target)
	{
		if (target == null) return;
		foreach (iTween it in target.GetComponents<iTween>()) it.Kill();
	}

	public static void Stop(GameObject target, string type)
	{
		if (target == null) return;
		string wanted = type.ToLowerInvariant();
		foreach (iTween it in target.GetComponents<iTween>())
			if ((it.type + it.method).ToLowerInvariant().StartsWith(wanted, StringComparison.Ordinal)) it.Kill();
	}

	static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		if (target == null) return;
		iTween it = target.AddComponent<iTween>();
		it.Setup(type, method, Clean(args));
	}

	static Hashtable Clean(Hashtable args)
	{
		Hashtable clean = new Hashtable();
		foreach (DictionaryEntry e in args) clean[e.Key.ToString().ToLowerInvariant()] = e.Value;
		return clean;
	}

	static float ReadFloat(Hashtable a, string key, float fallback)
	{
		return a.Contains(key) && a[key] != null ? Convert.ToSingle(a[key]) : fallback;
	}

	static Vector3 ReadVector(object value, bool local, bool scale, Vector3 fallback)
	{
		if (value is Vector3) return (Vector3)value;
		Transform tr = value as Transform;
		if (tr != null) return scale ? tr.localScale : local ? tr.localPosition : tr.position;
		return fallback;
	}

	string type, method;
	Hashtable args;
	float time, delay, waited, elapsed, lastRealTime;
	bool ignoreTimeScale, isLocal, running, stopped;
	Func<float, float, float, float, float> ease;
	Vector3 fromVector, toVector;
	List<Material> materials;
	List<float> fromAlphas;
	float toAlpha;

	void Setup(string type, string method, Hashtable args)
	{
		this.type = type;
		this.method = method;
		this.args = args;
		time = ReadFloat(args, "time", Defaults.time);
		delay = ReadFloat(args, "delay", Defaults.delay);
		ignoreTimeScale = args.Contains("ignoretimescale") && Convert.ToBoolean(args["ignoretimescale"]);
		isLocal = args.Contains("islocal") ? Convert.ToBoolean(args["islocal"]) : Defaults.isLocal;
		EaseType easeType = Defaults.easeType;
		object e = args.Contains("easetype") ? args["easetype"] : null;
		if (e is EaseType) easeType = (EaseType)e;
		else if (e is string) Enum.TryParse((string)e, true, out easeType);
		ease = EaseFunction(easeType);
		lastRealTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		if (stopped || args == null) return;
		float dt;
		if (ignoreTimeScale)
		{
			float now = Time.realtimeSinceStartup;
			dt = now - lastRealTime;
			lastRealTime = now;
		}
		else dt = Time.deltaTime;

		if (!running)
		{
			waited += dt;
			if (waited < delay) return;
			dt = waited - delay;
			Begin();
			if (stopped) return;
		}
		elapsed += dt;
		if (elapsed >= time)
		{
			Apply(1f, true);
			stopped = true;
			Destroy(this);
			CallBack("oncomplete");
			return;
		}
		Apply(ease(elapsed, 0f, 1f, time), false);
		CallBack("onupdate");
	}

	void Begin()
	{
		running = true;
		// A newer tween of the same kind takes over from one already running on this object.
		foreach (iTween other in GetComponents<iTween>())
			if (other != this && other.running && !other.stopped && other.type == type && other.method == method) other.Kill();

		Transform t = transform;
		if (type == "move")
		{
			fromVector = isLocal ? t.localPosition : t.position;
			toVector = ReadVector(args["position"], isLocal, false, fromVector);
		}
		else if (type == "scale")
		{
			fromVector = t.localScale;
			toVector = ReadVector(args["scale"], false, true, fromVector);
		}
		else
		{
			materials = new List<Material>();
			fromAlphas = new List<float>();
			bool children = !args.Contains("includechildren") || Convert.ToBoolean(args["includechildren"]);
			Renderer[] renderers = children ? GetComponentsInChildren<Renderer>() : GetComponents<Renderer>();
			foreach (Renderer r in renderers)
			{
				if (r.material == null) continue;
				materials.Add(r.material);
				fromAlphas.Add(r.material.color.a);
			}
			toAlpha = ReadFloat(args, "alpha", ReadFloat(args, "amount", 0f));
		}
		CallBack("onstart");
	}

	void Apply(float r, bool end)
	{
		Transform t = transform;
		if (type == "move")
		{
			Vector3 v = end ? toVector : fromVector + (toVector - fromVector) * r;
			if (isLocal) t.localPosition = v; else t.position = v;
		}
		else if (type == "scale")
		{
			t.localScale = end ? toVector : fromVector + (toVector - fromVector) * r;
		}
		else
		{
			for (int i = 0; i < materials.Count; i++)
			{
				Color c = materials[i].color;
				c.a = end ? toAlpha : fromAlphas[i] + (toAlpha - fromAlphas[i]) * r;
				materials[i].color = c;
			}
		}
	}

	void CallBack(string kind)
	{
		if (!args.Contains(kind)) return;
		string name = args[kind] as string;
		if (string.IsNullOrEmpty(name)) return;
		GameObject receiver = args.Contains(kind + "target") ? args[kind + "target"] as GameObject : gameObject;
		if (receiver == null) return;
		object param = args.Contains(kind + "params") ? args[kind + "params"] : null;
		receiver.SendMessage(name, param, SendMessageOptions.DontRequireReceiver);
	}

	void Kill()
	{
		if (stopped) return;
		stopped = true;
		Destroy(this);
	}

	static Func<float, float, float, float, float> EaseFunction(EaseType type)
	{
		switch (type)
		{
			case EaseType.easeInQuad: return GoTweenUtils.easeFunctionForType(GoEaseType.QuadIn);
			case EaseType.easeOutQuad: return GoTweenUtils.easeFunctionForType(GoEaseType.QuadOut);
			case EaseType.easeInOutQuad: return GoTweenUtils.easeFunctionForType(GoEaseType.QuadInOut);
			case EaseType.easeInCubic: return GoTweenUtils.easeFunctionForType(GoEaseType.CubicIn);
			case EaseType.easeOutCubic: return GoTweenUtils.easeFunctionForType(GoEaseType.CubicOut);
			case EaseType.easeInOutCubic: return GoTweenUtils.easeFunctionForType(GoEaseType.CubicInOut);
			case EaseType.easeInQuart: return GoTweenUtils.easeFunctionForType(GoEaseType.QuartIn);
			case EaseType.easeOutQuart: return GoTweenUtils.easeFunctionForType(GoEaseType.QuartOut);
			case EaseType.easeInOutQuart: return GoTweenUtils.easeFunctionForType(GoEaseType.QuartInOut);
			case EaseType.easeInQuint: return GoTweenUtils.easeFunctionForType(GoEaseType.QuintIn);
			case EaseType.easeOutQuint: return GoTweenUtils.easeFunctionForType(GoEaseType.QuintOut);
			case EaseType.easeInOutQuint: return GoTweenUtils.easeFunctionForType(GoEaseType.QuintInOut);
			case EaseType.easeInSine: return GoTweenUtils.easeFunctionForType(GoEaseType.SineIn);
			case EaseType.easeOutSine: return GoTweenUtils.easeFunctionForType(GoEaseType.SineOut);
			case EaseType.easeInOutSine: return GoTweenUtils.easeFunctionForType(GoEaseType.SineInOut);
			case EaseType.easeInExpo: return GoTweenUtils.easeFunctionForType(GoEaseType.ExpoIn);
			case EaseType.easeOutExpo: return GoTweenUtils.easeFunctionForType(GoEaseType.ExpoOut);
			case EaseType.easeInOutExpo: return GoTweenUtils.easeFunctionForType(GoEaseType.ExpoInOut);
			case EaseType.easeInCirc: return GoTweenUtils.easeFunctionForType(GoEaseType.CircIn);
			case EaseType.easeOutCirc: return GoTweenUtils.easeFunctionForType(GoEaseType.CircOut);
			case EaseType.easeInOutCirc: return GoTweenUtils.easeFunctionForType(GoEaseType.CircInOut);
			case EaseType.easeInBounce: return GoTweenUtils.easeFunctionForType(GoEaseType.BounceIn);
			case EaseType.easeOutBounce: return GoTweenUtils.easeFunctionForType(GoEaseType.BounceOut);
			case EaseType.easeInOutBounce: return GoTweenUtils.easeFunctionForType(GoEaseType.BounceInOut);
			case EaseType.easeInBack: return GoTweenUtils.easeFunctionForType(GoEaseType.BackIn);
			case EaseType.easeOutBack: return GoTweenUtils.easeFunctionForType(GoEaseType.BackOut);
			case EaseType.easeInOutBack: return GoTweenUtils.easeFunctionForType(GoEaseType.BackInOut);
			case EaseType.easeInElastic: return GoTweenUtils.easeFunctionForType(GoEaseType.ElasticIn);
			case EaseType.easeOutElastic: return GoTweenUtils.easeFunctionForType(GoEaseType.ElasticOut);
			case EaseType.easeInOutElastic: return GoTweenUtils.easeFunctionForType(GoEaseType.ElasticInOut);
			case EaseType.punch: return GoTweenUtils.easeFunctionForType(GoEaseType.Punch);
			case EaseType.spring:
				// A damped spring that overshoots and settles exactly on the end at t = d.
				return (t, b, c, d) =>
				{
					float x = t / d;
					return b + c * (1f - (float)(Math.Cos(x * Math.PI * 4.5) * Math.Exp(-6.0 * x)) * (1f - x));
				};
			default: return GoTweenUtils.easeFunctionForType(GoEaseType.Linear);
		}
	}
}
