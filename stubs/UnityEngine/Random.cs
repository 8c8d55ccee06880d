// Stand-in for Unity's Random (UnityEngine); seeded so runs repeat after EngineHost.Reset.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random(0);
		internal static void HostReset() { rng = new System.Random(0); }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (max - min) * (float)(rng.Next(0, 16777217) / 16777216.0); }
	}
}
