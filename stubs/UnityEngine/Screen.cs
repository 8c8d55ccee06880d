// Stand-in for Unity's Screen (UnityEngine): the player window size on a fixed 1920x1080 desktop.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static bool fullScreen { get; private set; }
		// The screen's resolution when full screen, the desktop's in a window.
		public static Resolution currentResolution { get { return fullScreen ? new Resolution { width = width, height = height } : new Resolution { width = 1920, height = 1080 }; } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		internal static void HostReset() { SetResolution(1024, 768, false); }
	}
}
