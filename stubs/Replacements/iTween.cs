// Replaces the iTween tweening library (not iTween): each tween is an iTween component on its object, stepped every frame until it ends.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	// Families of three (In, Out, InOut): value / 3 is the family (quad, cubic, quart, quint, sine, expo, circ, bounce, back), value % 3 the kind; then linear.
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInCubic = 3, easeInOutCubic = 5,
		easeOutSine = 13, easeOutExpo = 16, easeOutBounce = 22, easeInBack = 24, easeOutBack,
		linear
	}

	static readonly System.Random shakeRandom = new System.Random(1);

	float time, delay, clock;
	bool unscaled;
	EaseType ease;
	Func<Action<float>> begin; // runs once the delay is over: reads the start values, returns the step taking the eased 0..1
	Action<float> step;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			h[args[i]] = args[i + 1];
		return h;
	}

	// Sends the value between "from" and "to" (float, Vector3 or Color) to the "onupdate" method each frame.
	public static void ValueTo(GameObject target, Hashtable args)
	{
		object from = args["from"], to = args["to"];
		string onupdate = args["onupdate"] as string;
		Add(target, args, Ease(args), () => k =>
		{
			if (onupdate != null)
				target.SendMessage(onupdate, Lerp(from, to, k), SendMessageOptions.DontRequireReceiver);
		});
	}

	// To "scale" (or "to"), from "from" or the current local scale.
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Transform tr = target.transform;
		Add(target, args, Ease(args), () =>
		{
			object a = args["from"] ?? (object)tr.localScale, b = args["scale"] ?? args["to"];
			return k => tr.localScale = (Vector3)Lerp(a, b, k);
		});
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Transform tr = target.transform;
		bool local = Local(args);
		Add(target, args, Ease(args), () =>
		{
			object a = local ? tr.localPosition : tr.position, b = args["position"];
			return k =>
			{
				Vector3 v = (Vector3)Lerp(a, b, k);
				if (local) tr.localPosition = v; else tr.position = v;
			};
		});
	}

	// "x"/"y"/"z": target angles in degrees, reached the short way round.
	public static void RotateTo(GameObject target, Hashtable args) { Rotate(target, args, false); }

	// "x"/"y"/"z": amounts in full turns (360 degrees each).
	public static void RotateBy(GameObject target, Hashtable args) { Rotate(target, args, true); }

	static void Rotate(GameObject target, Hashtable args, bool by)
	{
		Transform tr = target.transform;
		bool local = Local(args);
		Add(target, args, Ease(args), () =>
		{
			Vector3 a = local ? tr.localEulerAngles : tr.eulerAngles, d = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				string axis = "xyz".Substring(i, 1);
				if (args.Contains(axis))
					d[i] = by ? F(args, axis, 0f) * 360f : Mathf.DeltaAngle(a[i], F(args, axis, 0f));
			}
			return k =>
			{
				if (local) tr.localEulerAngles = a + d * k; else tr.eulerAngles = a + d * k;
			};
		});
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Shake(target, Hash("amount", amount, "time", time), false);
	}

	// "amount" or "x"/"y"/"z" in degrees.
	public static void ShakeRotation(GameObject target, Hashtable args) { Shake(target, args, true); }

	// Random offsets within the amount, fading out over the time; applied as changes, so at the end the object is back where it was.
	static void Shake(GameObject target, Hashtable args, bool rotate)
	{
		Transform tr = target.transform;
		bool local = Local(args);
		Vector3 amount = args["amount"] is Vector3 ? (Vector3)args["amount"] : new Vector3(F(args, "x", 0f), F(args, "y", 0f), F(args, "z", 0f));
		Vector3 last = Vector3.zero;
		Add(target, args, EaseType.linear, () => k =>
		{
			Vector3 offset = k >= 1f ? Vector3.zero : new Vector3(amount.x * Noise(), amount.y * Noise(), amount.z * Noise()) * (1f - k);
			Vector3 d = offset - last;
			last = offset;
			if (rotate) { if (local) tr.localEulerAngles += d; else tr.eulerAngles += d; }
			else { if (local) tr.localPosition += d; else tr.position += d; }
		});
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>())
		{
			t.enabled = false;
			Destroy(t);
		}
	}

	static void Add(GameObject target, Hashtable args, EaseType ease, Func<Action<float>> begin)
	{
		iTween t = target.AddComponent<iTween>();
		t.time = F(args, "time", 1f);
		t.delay = F(args, "delay", 0f);
		t.unscaled = args["ignoretimescale"] is bool && (bool)args["ignoretimescale"];
		t.ease = ease;
		t.begin = begin;
	}

	void Update()
	{
		if (begin == null) { Destroy(this); return; } // a copy made by Instantiate carries no tween
		clock += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
		if (clock < delay)
			return;
		if (step == null)
			step = begin();
		float p = time > 0f ? Math.Min(1f, (clock - delay) / time) : 1f;
		step(Eval(ease, p));
		if (p >= 1f)
		{
			enabled = false;
			Destroy(this);
		}
	}

	static float F(Hashtable h, string key, float fallback) { return h.Contains(key) ? Convert.ToSingle(h[key]) : fallback; }

	static bool Local(Hashtable h) { return h["islocal"] is bool && (bool)h["islocal"]; }

	static EaseType Ease(Hashtable h) { return h["easetype"] is EaseType ? (EaseType)h["easetype"] : EaseType.easeOutExpo; }

	static float Noise() { return (float)(shakeRandom.NextDouble() * 2.0 - 1.0); }

	// k == 1 gives the end value exactly.
	static object Lerp(object a, object b, float k)
	{
		if (a is Vector3) { Vector3 u = (Vector3)a; return k == 1f ? b : u + ((Vector3)b - u) * k; }
		if (a is Color) { Color c = (Color)a; return k == 1f ? b : c + ((Color)b - c) * k; }
		float x = Convert.ToSingle(a), y = Convert.ToSingle(b);
		return k == 1f ? y : x + (y - x) * k;
	}

	static float Eval(EaseType e, float p)
	{
		if (p >= 1f) return 1f;
		if (e == EaseType.linear) return p;
		int family = (int)e / 3, kind = (int)e % 3;
		if (kind == 0) return In(family, p);
		if (kind == 1) return 1f - In(family, 1f - p);
		return p < 0.5f ? In(family, 2f * p) / 2f : 1f - In(family, 2f - 2f * p) / 2f;
	}

	// The "in" curve of a family; "out" and "in-out" are made from it.
	static float In(int family, float t)
	{
		switch (family)
		{
			case 0: case 1: return (float)Math.Pow(t, family + 2);
			case 4: return 1f - (float)Math.Cos(t * Math.PI / 2);
			case 5: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
			case 7: return 1f - OutBounce(1f - t);
			default: return t * t * (2.70158f * t - 1.70158f);
		}
	}

	static float OutBounce(float t)
	{
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
