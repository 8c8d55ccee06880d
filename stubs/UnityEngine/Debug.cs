// Stand-in for Unity's Debug (UnityEngine): log lines go to standard output.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Fixed at true in this stub, unlike Unity, where it is false in non-development player
		/// builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		static string S(object m) { return m == null ? "Null" : m.ToString(); }
		public static void Log(object message) { Console.WriteLine(S(message)); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + S(message)); }
		public static void LogError(object message) { Console.WriteLine("Error: " + S(message)); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}
