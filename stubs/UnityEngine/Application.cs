// Stand-in for Unity's Application (UnityEngine): level loading among the scenes registered with EngineHost.
namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int targetFrameRate { get; set; } = -1;

		// The switch happens at the end of the frame.
		public static void LoadLevel(string name)
		{
			if (CanStreamedLevelBeLoaded(name)) EngineHost.pendingLevel = name;
			else Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
		}

		// Progress rises over a few frames, then the level loads and the operation is done.
		public static AsyncOperation LoadLevelAsync(string name)
		{
			if (!CanStreamedLevelBeLoaded(name))
			{
				LoadLevel(name);
				return null;
			}
			var op = new AsyncOperation { level = name };
			EngineHost.loading.Add(op);
			return op;
		}

		public static bool CanStreamedLevelBeLoaded(string levelName) { return levelName != null && EngineHost.scenes.ContainsKey(levelName); }
		public static float GetStreamProgressForLevel(string levelName) { return CanStreamedLevelBeLoaded(levelName) ? 1f : 0f; }
	}
}
