// Stand-in for Unity's MonoBehaviour (UnityEngine): script base with coroutines, Invoke and print.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// Engine bookkeeping: Awake done, OnEnable delivered (not yet OnDisable), Start done.
		[NonSerialized] internal bool awoken, isOn, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var routine = EngineHost.Call(this, methodName, value, value != null, false) as IEnumerator;
			return routine == null ? null : Coroutine.Start(this, routine, methodName);
		}

		// By name, only those started by that name.
		public void StopCoroutine(string methodName) { Coroutine.Stop(c => c.owner == this && c.methodName == methodName); }

		// Invoke timers: scaled time, still run while this behaviour is disabled, end with the object.
		internal sealed class Timer { internal MonoBehaviour owner; internal string method; internal double due; internal int frame; }
		internal static readonly List<Timer> timers = new List<Timer>();

		public void Invoke(string methodName, float time)
		{
			timers.Add(new Timer { owner = this, method = methodName, due = Time.now + time, frame = Time.frameCount });
		}
		public void CancelInvoke() { timers.RemoveAll(t => t.owner == this); }

		internal static void TickTimers()
		{
			foreach (Timer t in timers.ToArray())
			{
				if (t.due > Time.now || t.frame >= Time.frameCount || !timers.Remove(t)) continue;
				if (!t.owner.destroyed) EngineHost.Call(t.owner, t.method);
			}
		}

		public static void print(object message) { Debug.Log(message); }
	}
}
