// Replaces the iTween plug-in: MoveTo, ScaleTo and ValueTo with Hashtable arguments, run on the engine clock.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each call adds an iTween component to the target that waits "delay" seconds, then runs for "time"
/// seconds (or path length / "speed"), eased by "easetype" (default easeOutExpo), and removes itself.
/// Keys are case-insensitive. MoveTo takes "position", "x"/"y"/"z" or a "path" (walked in straight
/// segments), in local space when "islocal" is true; ScaleTo takes "scale" or "x"/"y"/"z"; ValueTo
/// tweens "from" to "to" (Color or float) and sends "onupdate" with each value. "onstart" and
/// "oncomplete" messages go to their "...target" object (default: the tweened object) with their
/// "...params" value. A tween that starts stops the running tween of the same kind on the object;
/// the stopped one sends no oncomplete.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeOutQuad,
		easeInOutQuad,
		easeOutQuint,
		easeOutExpo,
		easeInOutSine,
		easeOutBack,
	}

	enum Kind { Move, Scale, Value }

	Hashtable args;
	Kind kind;
	EaseType easeType = EaseType.easeOutExpo;
	float delay;
	float duration = 1f;
	float elapsed;
	bool running;
	bool stopped;
	bool isLocal;
	Vector3[] points;
	object fromValue;
	object toValue;

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }

	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		Hashtable lowered = new Hashtable();
		foreach (DictionaryEntry entry in args)
			lowered[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
		iTween tween = target.AddComponent<iTween>();
		tween.args = lowered;
		tween.kind = kind;
		tween.delay = tween.Number("delay", 0f);
		tween.isLocal = lowered["islocal"] is bool && (bool)lowered["islocal"];
		object ease = lowered["easetype"];
		if (ease is EaseType)
			tween.easeType = (EaseType)ease;
		else if (ease != null)
			tween.easeType = (EaseType)Enum.Parse(typeof(EaseType), ease.ToString(), true);
	}

	void Update()
	{
		if (stopped)
			return;
		elapsed += Time.deltaTime;
		if (!running) {
			if (elapsed < delay)
				return;
			elapsed -= delay;
			Begin();
		}
		float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
		Apply(Ease(t));
		if (t >= 1f)
			Complete();
	}

	void Begin()
	{
		running = true;
		foreach (iTween other in GetComponents<iTween>()) {
			if (other != this && other.running && !other.stopped && other.kind == kind) {
				other.stopped = true;
				Destroy(other);
			}
		}
		if (kind == Kind.Move) {
			Vector3 from = isLocal ? transform.localPosition : transform.position;
			if (args["path"] is Vector3[])
				points = (Vector3[])args["path"];
			else
				points = new Vector3[] { from, Target(args["position"] is Vector3 ? (Vector3)args["position"] : from) };
		} else if (kind == Kind.Scale) {
			Vector3 from = transform.localScale;
			points = new Vector3[] { from, Target(args["scale"] is Vector3 ? (Vector3)args["scale"] : from) };
		} else {
			fromValue = args["from"];
			toValue = args["to"];
		}
		if (args.ContainsKey("speed") && points != null)
			duration = PathLength() / Number("speed", 1f);
		else
			duration = Number("time", 1f);
		Send("onstart");
	}

	void Apply(float t)
	{
		if (kind == Kind.Move) {
			Vector3 position = PointOnPath(t);
			if (isLocal)
				transform.localPosition = position;
			else
				transform.position = position;
		} else if (kind == Kind.Scale) {
			transform.localScale = PointOnPath(t);
		} else if (args.ContainsKey("onupdate")) {
			GameObject receiver = args["onupdatetarget"] as GameObject ?? gameObject;
			receiver.SendMessage((string)args["onupdate"], Interpolate(fromValue, toValue, t), SendMessageOptions.DontRequireReceiver);
		}
	}

	void Complete()
	{
		stopped = true;
		Send("oncomplete");
		Destroy(this);
	}

	void Send(string key)
	{
		string message = args[key] as string;
		if (string.IsNullOrEmpty(message))
			return;
		GameObject receiver = args[key + "target"] as GameObject ?? gameObject;
		if (args.ContainsKey(key + "params"))
			receiver.SendMessage(message, args[key + "params"], SendMessageOptions.DontRequireReceiver);
		else
			receiver.SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}

	Vector3 Target(Vector3 target)
	{
		if (args.ContainsKey("x"))
			target.x = Number("x", 0f);
		if (args.ContainsKey("y"))
			target.y = Number("y", 0f);
		if (args.ContainsKey("z"))
			target.z = Number("z", 0f);
		return target;
	}

	float Number(string key, float fallback)
	{
		object value = args[key];
		return value == null ? fallback : Convert.ToSingle(value);
	}

	float PathLength()
	{
		float length = 0f;
		for (int i = 1; i < points.Length; i++)
			length += Vector3.Distance(points[i - 1], points[i]);
		return length;
	}

	/// <summary>The point at fraction t of the path's length (t may overshoot 0..1 with easeOutBack).</summary>
	Vector3 PointOnPath(float t)
	{
		float length = PathLength();
		if (points.Length < 2 || length <= 0f)
			return points[points.Length - 1];
		float distance = t * length;
		int segment = 1;
		while (segment < points.Length - 1 && distance > Vector3.Distance(points[segment - 1], points[segment])) {
			distance -= Vector3.Distance(points[segment - 1], points[segment]);
			segment++;
		}
		Vector3 a = points[segment - 1];
		Vector3 b = points[segment];
		float segmentLength = Vector3.Distance(a, b);
		return segmentLength <= 0f ? b : a + (b - a) * (distance / segmentLength);
	}

	static object Interpolate(object from, object to, float t)
	{
		if (from is Color && to is Color) {
			Color a = (Color)from;
			Color b = (Color)to;
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
		float start = Convert.ToSingle(from);
		return start + (Convert.ToSingle(to) - start) * t;
	}

	float Ease(float t)
	{
		switch (easeType) {
			case EaseType.easeOutQuad: return -t * (t - 2f);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
			case EaseType.easeOutQuint: return 1f + Mathf.Pow(t - 1f, 5f);
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
			case EaseType.easeOutBack: {
				const float s = 1.70158f;
				float u = t - 1f;
				return u * u * ((s + 1f) * u + s) + 1f;
			}
			default: return t;
		}
	}
}
