// Stand-in for Unity's coroutine types (UnityEngine): YieldInstruction, WaitForSeconds, Coroutine, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string level;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	// A running coroutine; the scheduler resumes it once per frame after Update when what it yielded is over.
	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		object wait;
		double until;
		int frame;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			running.Add(c);
			c.Advance();
			return c;
		}

		void Advance()
		{
			try
			{
				if (!routine.MoveNext()) { Finish(); return; }
			}
			catch (Exception e)
			{
				Finish();
				EngineHost.LogException(e);
				return;
			}
			wait = routine.Current;
			frame = Time.frameCount;
			if (wait is WaitForSeconds w) until = Time.now + w.seconds;
			else if (wait is IEnumerator nested) wait = owner.StartCoroutine(nested);
		}

		void Finish() { done = true; running.Remove(this); }

		bool Ready()
		{
			if (Time.frameCount <= frame) return false;
			if (wait is WaitForSeconds) return Time.now >= until;
			if (wait is Coroutine c) return c.done;
			if (wait is WWW www) return www.isDone;
			if (wait is AsyncOperation op) return op.isDone;
			return true;
		}

		internal static void Tick()
		{
			foreach (Coroutine c in running.ToArray())
				if (!c.done && c.Ready()) c.Advance();
		}

		internal static void Stop(Predicate<Coroutine> which)
		{
			foreach (Coroutine c in running.ToArray()) if (which(c)) c.Finish();
		}
	}
}
