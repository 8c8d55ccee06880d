// Stand-in for Unity's Screen (UnityEngine): the player window size.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static bool fullScreen { get; set; }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		internal static void HostReset() { SetResolution(1024, 768, false); }
	}
}
