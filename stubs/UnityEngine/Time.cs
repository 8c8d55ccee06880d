// Stand-in for Unity's Time (UnityEngine): simulated clocks advanced by EngineHost.Step.
namespace UnityEngine
{
	public static class Time
	{
		internal static double now, real;
		internal static float dt, udt;
		internal static int frames;

		public static float time { get { return (float)now; } }
		public static float deltaTime { get { return dt; } }
		public static float unscaledDeltaTime { get { return udt; } }
		/// <summary>
		/// Reads the stored field, where Unity measures real time itself.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)real; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get { return frames; } }
	}
}
