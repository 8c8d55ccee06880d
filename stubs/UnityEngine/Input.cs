// Stand-in for Unity's Input (UnityEngine): keys, axes and mouse fed by EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static readonly HashSet<int> mouseDown = new HashSet<int>(), mouseUp = new HashSet<int>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; internal set; }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		/// <summary>
		/// An unset axis gives 0 in this stub, unlike Unity, which throws for an axis missing from
		/// its input settings.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return mouseUp.Contains(button); }

		internal static void HostEndFrame() { down.Clear(); up.Clear(); mouseDown.Clear(); mouseUp.Clear(); }
		internal static void HostReset() { HostEndFrame(); held.Clear(); axes.Clear(); mousePosition = Vector3.zero; }
	}
}
