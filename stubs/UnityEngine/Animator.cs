// Stand-in for Unity's Animator (UnityEngine): keeps parameters; the current state comes from EngineHost.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public float speed = 1f;
		[SerializeField] RuntimeAnimatorController m_Controller;
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>(), velocities = new Dictionary<string, float>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		AnimatorStateInfo state;
		bool inTransition;

		// A different controller brings its own parameters, so the old values go.
		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set
			{
				if (ReferenceEquals(m_Controller, value)) return;
				m_Controller = value;
				bools.Clear(); floats.Clear(); velocities.Clear(); ints.Clear();
			}
		}

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
		/// <summary>
		/// Kept as a bool that nothing here clears, unlike Unity, which resets a trigger once a
		/// transition uses it.
		/// </summary>
		public void SetTrigger(string name) { bools[name] = true; }
		public void SetInteger(string name, int value) { ints[name] = value; }
		public int GetInteger(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }
		public void SetFloat(string name, float value) { floats[name] = value; velocities.Remove(name); }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }

		// Damped form: moves toward value like a critically damped spring (SmoothDamp) over dampTime.
		public void SetFloat(string name, float value, float dampTime, float deltaTime)
		{
			if (dampTime <= 0f) { SetFloat(name, value); return; }
			float cur = GetFloat(name), vel;
			velocities.TryGetValue(name, out vel);
			float omega = 2f / dampTime, x = omega * deltaTime;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = cur - value, temp = (vel + omega * change) * deltaTime;
			vel = (vel - omega * temp) * exp;
			float result = value + (change + temp) * exp;
			if ((value - cur > 0f) == (result > value)) { result = value; vel = 0f; }
			floats[name] = result;
			velocities[name] = vel;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return state; }
		/// <summary>
		/// Always the empty default here, even while IsInTransition is true; Unity reports the
		/// state being moved to during a transition.
		/// </summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }
		public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return default(AnimatorTransitionInfo); }
		public bool IsInTransition(int layerIndex) { return inTransition; }

		internal void HostSetState(AnimatorStateInfo info, bool transition) { state = info; inTransition = transition; }
	}
}
