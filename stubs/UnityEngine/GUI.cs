// Stand-in for Unity's immediate-mode GUI (UnityEngine): records the texts drawn; clicks come from EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		internal static readonly List<string> drawn = new List<string>();
		internal static readonly List<string> queued = new List<string>();
		static readonly List<string> clicks = new List<string>();

		// Called before each frame's OnGUI pass: the clicks queued since become this pass's clicks.
		internal static void HostBeginGUI() { drawn.Clear(); clicks.Clear(); clicks.AddRange(queued); queued.Clear(); }
		internal static void HostReset() { drawn.Clear(); queued.Clear(); clicks.Clear(); }

		static bool Clicked(string text) { drawn.Add(text); return clicks.Remove(text); }

		public static void Box(Rect position, string text) { drawn.Add(text); }
		public static void Label(Rect position, string text) { drawn.Add(text); }
		public static bool Button(Rect position, string text) { return Clicked(text); }
		public static bool Toggle(Rect position, bool value, string text) { return Clicked(text) ? !value : value; }
	}
}
