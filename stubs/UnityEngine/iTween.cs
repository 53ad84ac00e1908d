// Stand-in for the Unity engine's companion tween library iTween and the game's GameObject tween helpers on it.
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

// Each tween is a component that moves its value over frame time with the named ease, then calls back.
public class iTween : MonoBehaviour
{
	enum Kind { Move, Rotate, Scale, Fade, Value, Shake, None }

	Kind kind;
	Hashtable args;
	float time, delay, elapsed;
	string ease = "easeOutExpo";
	bool local, begun;
	Vector3 from, to;
	Action<float> onFloat;
	Action<Vector3> onVector;
	Action onStart, onComplete;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, Kind.Move, args);
	public static void RotateTo(GameObject target, Hashtable args) => Launch(target, Kind.Rotate, args);
	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, Kind.Scale, args);
	public static void FadeTo(GameObject target, Hashtable args) => Launch(target, Kind.Fade, args);

	static float F(Hashtable h, string key, float dflt) => h.ContainsKey(key) ? Convert.ToSingle(h[key]) : dflt;

	/// <summary>
	/// Only time, delay, easetype and islocal are read here, with x/y/z, alpha and oncomplete read
	/// later; keys iTween also honours, such as position, speed, looptype, onstart and onupdate,
	/// are ignored.
	/// </summary>
	static iTween Launch(GameObject target, Kind kind, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = args;
		t.time = F(args, "time", 1f);
		t.delay = F(args, "delay", 0f);
		if (args.ContainsKey("easetype")) t.ease = args["easetype"].ToString();
		t.local = args.ContainsKey("islocal") && (bool)args["islocal"];
		return t;
	}

	// The start value is read when the delay is over, as iTween does.
	void Begin()
	{
		begun = true;
		onStart?.Invoke();
		Transform tr = transform;
		switch (kind)
		{
			case Kind.Move: from = local ? tr.localPosition : tr.position; break;
			case Kind.Rotate: from = local ? tr.localEulerAngles : tr.eulerAngles; break;
			case Kind.Scale: from = tr.localScale; break;
			// Only the alpha key sets the fade target; iTween's FadeTo also accepts amount and
			// includechildren, which this stub ignores.
			case Kind.Fade: from = new Vector3(Alpha(), 0, 0); to = new Vector3(F(args, "alpha", 0f), 0, 0); return;
			default: return;
		}
		to = new Vector3(F(args, "x", from.x), F(args, "y", from.y), F(args, "z", from.z));
		if (kind == Kind.Rotate)
			for (int i = 0; i < 3; i++) { float d = Mathf.DeltaAngle(Get(from, i), Get(to, i)); to = Set(to, i, Get(from, i) + d); }
	}
	static float Get(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
	static Vector3 Set(Vector3 v, int i, float f) { if (i == 0) v.x = f; else if (i == 1) v.y = f; else v.z = f; return v; }

	float Alpha()
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>()) return r.material.color.a;
		return 1f;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		if (!begun) Begin();
		float t = time <= 0 ? 1f : Mathf.Clamp01((elapsed - delay) / time);
		Apply(t);
		if (t < 1f) return;
		Destroy(this);
		onComplete?.Invoke();
		if (args != null && args.ContainsKey("oncomplete"))
		{
			GameObject target = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
			target.SendMessage((string)args["oncomplete"], args.ContainsKey("oncompleteparams") ? args["oncompleteparams"] : null, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Apply(float t)
	{
		float e = Ease(ease, t);
		Vector3 v = from + (to - from) * e;
		Transform tr = transform;
		switch (kind)
		{
			case Kind.Move: if (local) tr.localPosition = v; else tr.position = v; break;
			case Kind.Rotate: if (local) tr.localEulerAngles = v; else tr.eulerAngles = v; break;
			case Kind.Scale: tr.localScale = v; break;
			case Kind.Fade:
				foreach (Renderer r in GetComponentsInChildren<Renderer>())
				{
					Color c = r.material.color;
					c.a = v.x;
					r.material.color = c;
				}
				break;
			case Kind.Value: onFloat?.Invoke(v.x); onVector?.Invoke(v); break;
			case Kind.Shake:
				Vector3 amount = to;
				tr.localPosition = t < 1f ? from + new Vector3(Random.Range(-amount.x, amount.x), Random.Range(-amount.y, amount.y), Random.Range(-amount.z, amount.z)) : from;
				break;
		}
	}

	// The game's helpers: a value tween, a position shake and an empty tween that only waits.
	internal static iTween Value(GameObject g, Vector3 from, Vector3 to, float time, float delay, string ease, Action<float> onFloat, Action<Vector3> onVector, Action onStart, Action onComplete)
	{
		iTween t = g.AddComponent<iTween>();
		t.kind = Kind.Value; t.from = from; t.to = to; t.time = time; t.delay = delay; t.ease = ease;
		t.onFloat = onFloat; t.onVector = onVector; t.onStart = onStart; t.onComplete = onComplete;
		t.begun = false;
		return t;
	}
	internal static void Shake(GameObject g, Vector3 amount, float time, float delay)
	{
		iTween t = Value(g, Vector3.zero, amount, time, delay, "linear", null, null, null, null);
		t.kind = Kind.Shake;
		t.onStart = () => { t.from = g.transform.localPosition; t.to = amount; };
	}
	internal static void Wait(GameObject g, float delay, Action onStart, Action onComplete) =>
		Value(g, Vector3.zero, Vector3.zero, 0f, delay, "linear", null, null, onStart, onComplete).kind = Kind.None;

	// iTween's curves by name: In/Out/InOut/OutIn of each family, linear, spring and punch.
	public static float Ease(string name, float t)
	{
		if (name == "linear") return t;
		if (name == "spring") return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
		if (name == "punch") return t == 0 || t == 1 ? 0 : Mathf.Pow(2, -10 * t) * Mathf.Sin((t - 0.075f) * 2 * Mathf.PI / 0.3f);
		string family = name.Replace("easeInOut", "").Replace("easeOutIn", "").Replace("easeIn", "").Replace("easeOut", "");
		Func<float, float> easeIn = x => In(family, x), easeOut = x => 1 - In(family, 1 - x);
		if (name.StartsWith("easeInOut")) return t < 0.5f ? easeIn(2 * t) / 2 : 1 - easeIn(2 - 2 * t) / 2;
		if (name.StartsWith("easeOutIn")) return t < 0.5f ? easeOut(2 * t) / 2 : 0.5f + easeIn(2 * t - 1) / 2;
		if (name.StartsWith("easeIn")) return easeIn(t);
		if (name.StartsWith("easeOut")) return easeOut(t);
		throw new ArgumentException("iTween: unknown ease type " + name);
	}

	static float In(string family, float t)
	{
		switch (family)
		{
			case "Quad": return t * t;
			case "Cubic": return t * t * t;
			case "Quart": return t * t * t * t;
			case "Quint": return t * t * t * t * t;
			case "Sine": return 1 - Mathf.Cos(t * Mathf.PI / 2);
			case "Expo": return t == 0 ? 0 : Mathf.Pow(2, 10 * (t - 1));
			case "Circ": return 1 - Mathf.Sqrt(1 - t * t);
			case "Back": return t * t * (2.70158f * t - 1.70158f);
			case "Elastic": return t == 0 || t == 1 ? t : -Mathf.Pow(2, 10 * (t - 1)) * Mathf.Sin((t - 1.075f) * 2 * Mathf.PI / 0.3f);
			case "Bounce": return 1 - BounceOut(1 - t);
			default: throw new ArgumentException("iTween: unknown ease family " + family);
		}
	}

	static float BounceOut(float t)
	{
		if (t < 1 / 2.75f) return 7.5625f * t * t;
		if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}

public static class iTweenExtensions
{
	// Launches the tweens that `start` builds, `times` times over.
	public static void ActionPlay(this GameObject self, int times, Action start)
	{
		for (int i = 0; i < times; i++) start();
	}

	public static void ValueTo(this GameObject self, float from, float to, float time, float delay, Enum ease, Action<float> onUpdate, Action onStart = null, Action onComplete = null) =>
		iTween.Value(self, new Vector3(from, 0, 0), new Vector3(to, 0, 0), time, delay, ease.ToString(), onUpdate, null, onStart, onComplete);
	public static void ValueTo(this GameObject self, Vector3 from, Vector3 to, float time, float delay, Enum ease, Action<Vector3> onUpdate, Action onStart = null, Action onComplete = null) =>
		iTween.Value(self, from, to, time, delay, ease.ToString(), null, onUpdate, onStart, onComplete);
	public static void ShakePosition(this GameObject self, Vector3 amount, float time, float delay) => iTween.Shake(self, amount, time, delay);
	// An empty tween: waits `delay` seconds, then calls onComplete.
	public static void None(this GameObject self, float delay, Action onStart, Action onComplete) => iTween.Wait(self, delay, onStart, onComplete);
}
