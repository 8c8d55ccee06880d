// Stand-in for Unity's Resources (UnityEngine): files under Resources/ next to the assembly, prefabs from EngineHost.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (EngineHost.prefabs.TryGetValue(path, out GameObject prefab) && systemTypeInstance.IsInstanceOfType(prefab)) return prefab;
			// Beyond prefabs, only files loaded as TextAsset are found; Unity would also load
			// textures and other asset types.
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, file + ".*"))
				if (Path.GetFileNameWithoutExtension(f) == file) return new TextAsset(File.ReadAllBytes(f)) { name = file };
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
	}
}
