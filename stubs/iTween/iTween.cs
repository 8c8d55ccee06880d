// Stand-in for the iTween plug-in: each tween is an iTween component on the tweened GameObject, set up from a Hashtable.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInBack, easeInOutQuad, easeInSine, easeOutExpo, easeOutQuad }
	public enum LoopType { none, loop, pingPong }

	Hashtable args;
	string type, method;
	EaseType ease = EaseType.easeOutExpo;
	LoopType loopType;
	bool isLocal, realTime, started, done, reverse;
	float delay, duration, lastReal;
	double elapsed;
	Vector3 from, to;

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to"); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, "rotate", "by"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }
	public static void LookTo(GameObject target, Hashtable args) { Launch(target, args, "look", "to"); }

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>())
			t.Dispose();
	}

	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween t in target.GetComponents<iTween>())
			if (t.args["name"] as string == name)
				t.Dispose();
	}

	// Called every frame: moves a fraction deltaTime / time (default 0.05 s) toward the target, and turns toward "looktarget".
	public static void MoveUpdate(GameObject target, Hashtable args)
	{
		Transform tr = target.transform;
		bool local = Flag(args, "islocal");
		float f = Mathf.Clamp01(Time.deltaTime / Num(args, "time", 0.05f));
		Vector3 cur = local ? tr.localPosition : tr.position;
		Vector3 v = Vector3.Lerp(cur, Goal(args, "position", cur, t => t.position), f);
		if (local)
			tr.localPosition = v;
		else
			tr.position = v;
		if (args.Contains("looktarget"))
		{
			Vector3 e = tr.eulerAngles;
			Vector3 goal = Shortest(e, LookEuler(tr, args, e));
			tr.eulerAngles = e + (goal - e) * f;
		}
	}

	static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		iTween t = target.AddComponent<iTween>();
		t.args = new Hashtable(args);
		t.type = type;
		t.method = method;
		t.delay = Num(args, "delay", 0f);
		// Only an EaseType value is read; the name string that iTween also accepts fails this cast
		// with an InvalidCastException.
		if (args.Contains("easetype"))
			t.ease = (EaseType)args["easetype"];
		// The same holds for looptype: a string name, which iTween parses, throws here.
		if (args.Contains("looptype"))
			t.loopType = (LoopType)args["looptype"];
		t.isLocal = Flag(args, "islocal");
		t.realTime = Flag(args, "ignoretimescale");
		t.lastReal = Time.realtimeSinceStartup;
	}

	void Update()
	{
		if (done)
			return;
		if (realTime)
		{
			float now = Time.realtimeSinceStartup;
			elapsed += now - lastReal;
			lastReal = now;
		}
		else
			elapsed += Time.deltaTime;
		if (!started)
		{
			if (elapsed < delay)
				return;
			elapsed -= delay;
			TweenStart();
			if (done)
				return;
		}
		float p = duration > 0f ? (float)(elapsed / duration) : 1f;
		if (p < 1f)
		{
			float e = Ease(reverse ? 1f - p : p);
			Apply(from + (to - from) * e);
			return;
		}
		Apply(reverse ? from : to);
		if (loopType == LoopType.none)
			Dispose();
		else
		{
			if (loopType == LoopType.pingPong)
				reverse = !reverse;
			elapsed = duration > 0f ? elapsed - duration : 0.0;
		}
		Callback("oncomplete", null);
	}

	void TweenStart()
	{
		started = true;
		Callback("onstart", null);
		ConflictCheck();
		if (done)
			return;
		Transform tr = transform;
		switch (type)
		{
			case "value":
				// Only numbers work for from and to; iTween also tweens Vector2, Vector3, Color
				// and Rect values, which Convert.ToSingle throws on.
				from = new Vector3(Num(args, "from", 0f), 0f, 0f);
				to = new Vector3(Num(args, "to", 0f), 0f, 0f);
				break;
			case "move":
				from = isLocal ? tr.localPosition : tr.position;
				to = Goal(args, "position", from, t => t.position);
				break;
			case "scale":
				from = tr.localScale;
				to = Goal(args, "scale", from, null);
				break;
			case "look":
				from = tr.eulerAngles;
				to = Shortest(from, LookEuler(tr, args, from));
				break;
			default:
				from = isLocal ? tr.localEulerAngles : tr.eulerAngles;
				if (method == "by")
					to = from + Goal(args, "amount", Vector3.zero, null) * 360f;
				else
					to = Shortest(from, Goal(args, "rotation", from, null));
				break;
		}
		duration = args.Contains("speed") ? Vector3.Distance(from, to) / Num(args, "speed", 1f) : Num(args, "time", 1f);
	}

	// A running tween of the same kind is replaced; if it has the very same arguments, the new one gives way. Values run side by side.
	void ConflictCheck()
	{
		if (type == "value")
			return;
		foreach (iTween t in GetComponents<iTween>())
		{
			if (t == this || !t.started || t.done || t.type != type || t.method != method)
				continue;
			bool same = t.args.Count == args.Count;
			foreach (DictionaryEntry d in args)
				same = same && t.args.Contains(d.Key) && Equals(t.args[d.Key], d.Value);
			if (same)
			{
				Dispose();
				return;
			}
			t.Dispose();
		}
	}

	void Apply(Vector3 v)
	{
		Transform tr = transform;
		switch (type)
		{
			case "value":
				Callback("onupdate", v.x);
				return;
			case "move":
				if (isLocal)
					tr.localPosition = v;
				else
					tr.position = v;
				break;
			case "scale":
				tr.localScale = v;
				break;
			default:
				if (isLocal && type == "rotate")
					tr.localEulerAngles = v;
				else
					tr.eulerAngles = v;
				break;
		}
		Callback("onupdate", null);
	}

	void Callback(string kind, object value)
	{
		if (!args.Contains(kind))
			return;
		GameObject target = args.Contains(kind + "target") ? (GameObject)args[kind + "target"] : gameObject;
		if (value == null && args.Contains(kind + "params"))
			value = args[kind + "params"];
		if (value == null)
			target.SendMessage((string)args[kind]);
		else
			target.SendMessage((string)args[kind], value);
	}

	void Dispose()
	{
		done = true;
		Destroy(this);
	}

	float Ease(float v)
	{
		switch (ease)
		{
			case EaseType.easeInBack: return v * v * (2.70158f * v - 1.70158f);
			case EaseType.easeInOutQuad: return v < 0.5f ? 2f * v * v : -1f + (4f - 2f * v) * v;
			case EaseType.easeInSine: return 1f - (float)Math.Cos(v * Math.PI / 2.0);
			case EaseType.easeOutExpo: return 1f - (float)Math.Pow(2.0, -10.0 * v);
			case EaseType.easeOutQuad: return v * (2f - v);
			default: return v;
		}
	}

	// The Vector3 or Transform under key, else the current value with the "x", "y", "z" axes given replaced.
	static Vector3 Goal(Hashtable args, string key, Vector3 cur, Func<Transform, Vector3> ofTransform)
	{
		if (args.Contains(key))
			return args[key] is Transform ? ofTransform((Transform)args[key]) : (Vector3)args[key];
		return new Vector3(Num(args, "x", cur.x), Num(args, "y", cur.y), Num(args, "z", cur.z));
	}

	// Euler angles that face the Transform "looktarget"; "axis" "y" keeps the others at cur.
	static Vector3 LookEuler(Transform tr, Hashtable args, Vector3 cur)
	{
		// looktarget must be a Transform here; iTween also takes a Vector3 point, which this cast
		// rejects.
		Vector3 e = Quaternion.LookRotation(((Transform)args["looktarget"]).position - tr.position).eulerAngles;
		// Only axis "y" locks the other angles; iTween also locks for "x" or "z", which here give
		// the full look rotation.
		if (args["axis"] as string == "y")
			return new Vector3(cur.x, e.y, cur.z);
		return e;
	}

	// Target angles moved by whole turns so that each axis takes the short way from cur.
	static Vector3 Shortest(Vector3 cur, Vector3 goal)
	{
		return cur + new Vector3(Delta(cur.x, goal.x), Delta(cur.y, goal.y), Delta(cur.z, goal.z));
	}

	static float Delta(float a, float b)
	{
		float d = (b - a) % 360f;
		if (d > 180f)
			d -= 360f;
		if (d < -180f)
			d += 360f;
		return d;
	}

	static float Num(Hashtable args, string key, float dflt)
	{
		return args.Contains(key) ? Convert.ToSingle(args[key]) : dflt;
	}

	static bool Flag(Hashtable args, string key)
	{
		return args.Contains(key) && (bool)args[key];
	}
}
