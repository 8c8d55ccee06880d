// Host side of Unity's player for input, IMGUI and animator state (not Unity API).
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		public static void KeyDown(KeyCode key) { Input.held.Add(key); Input.down.Add(key); }
		public static void KeyUp(KeyCode key) { Input.held.Remove(key); Input.up.Add(key); }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		public static void MouseButtonDown(int button) { Input.mouseDown.Add(button); }
		public static void MouseButtonUp(int button) { Input.mouseUp.Add(button); }
		public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }
		// The next OnGUI pass's first control drawn with this text reports a click.
		public static void ClickGUI(string text) { GUI.queued.Add(text); }
		public static IList<string> DrawnGUITexts { get { return GUI.drawn.ToArray(); } }
		public static void SetAnimatorState(Animator animator, string name, string tag, float normalizedTime, bool inTransition = false)
		{
			animator.HostSetState(new AnimatorStateInfo(name, tag, normalizedTime), inTransition);
		}
	}
}
