// Host side of Unity's player (not Unity API): the frame loop, scenes, prefabs, messages to scripts, object life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
		internal static string pendingLevel;
		internal static int defer; // > 0 while a scene or a copy is being built: Awake/OnEnable wait until it is complete
		static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// The prefab (and its children) leaves the scene: it is an asset that only Instantiate copies.
		public static void RegisterPrefab(string path, GameObject prefab)
		{
			foreach (GameObject g in Tree(prefab))
			{
				g.isAsset = true;
				scene.Remove(g);
				foreach (Component c in g.components) if (c is MonoBehaviour b) StopScripts(b);
			}
			prefabs[path] = prefab;
		}

		// One frame, in Unity's order.
		public static void Step(float deltaTime)
		{
			Time.frames++;
			Time.udt = deltaTime;
			Time.dt = deltaTime * Time.timeScale;
			Time.real += deltaTime;
			Time.now += Time.dt;
			for (bool any = true; any;)
			{
				any = false;
				foreach (MonoBehaviour b in Scripts())
					if (b.isOn && !b.started && !b.destroyed)
					{
						b.started = any = true;
						Call(b, "Start");
					}
			}
			// FixedUpdate runs exactly once per frame with a nonzero scaled step in this stub,
			// unlike Unity, which runs it zero or more times a frame on its own fixed timestep.
			// Only OnTriggerEnter is sent afterwards, while Unity also sends OnTriggerStay and
			// OnTriggerExit.
			if (Time.dt > 0f)
			{
				Each("FixedUpdate");
				Physics.CheckTriggers();
			}
			Each("Update");
			Coroutine.Tick();
			MonoBehaviour.TickTimers();
			Each("LateUpdate");
			GUI.HostBeginGUI();
			// OnGUI is called once per frame in this stub, while Unity calls it at least twice a
			// frame, once per GUI event such as layout and repaint.
			Each("OnGUI");
			var due = doomed.FindAll(d => d.Value <= Time.now);
			doomed.RemoveAll(d => d.Value <= Time.now);
			foreach (KeyValuePair<Object, double> d in due) DestroyNow(d.Key);
			foreach (AsyncOperation op in loading.ToArray())
			{
				// Progress here climbs a fixed 0.3 per Step up to 0.9, unlike Unity, where it
				// follows the real load. For example, an operation starting at 0 reads 0.3, 0.6
				// and then 0.9 on the third pass, and its scene loads on the fourth.
				if (op.progress < 0.9f) { op.progress = Math.Min(0.9f, op.progress + 0.3f); continue; }
				loading.Remove(op);
				LoadNow(op.level);
				op.progress = 1f;
				op.isDone = true;
			}
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadNow(level);
			}
			Input.HostEndFrame();
		}

		public static void Run(float seconds, float deltaTime = 1f / 60f)
		{
			int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
			for (int i = 0; i < frames; i++) Step(deltaTime);
		}

		// Sends OnApplicationPause(pause) to the scripts of every active object, as the player does when the app is
		// sent to the background (true) or comes back (false).
		public static void ApplicationPause(bool pause)
		{
			foreach (MonoBehaviour b in Scripts()) if (b.gameObject.activeInHierarchy) Call(b, "OnApplicationPause", pause, true);
		}

		public static void Reset()
		{
			// The scene is torn down as the player does on quitting: OnDisable and OnDestroy run first.
			foreach (GameObject g in scene.ToArray()) if (!g.destroyed && g.transform.parent == null) DestroyNow(g);
			var all = new List<GameObject>(scene);
			foreach (GameObject p in prefabs.Values) all.AddRange(Tree(p));
			foreach (GameObject g in all)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			scene.Clear();
			scenes.Clear();
			prefabs.Clear();
			loading.Clear();
			doomed.Clear();
			pendingLevel = null;
			defer = 0;
			Coroutine.running.Clear();
			MonoBehaviour.timers.Clear();
			Physics.touching.Clear();
			Time.now = Time.real = 0;
			Time.dt = Time.udt = 0f;
			Time.frames = 0;
			Time.timeScale = 1f;
			Application.loadedLevelName = "";
			Application.targetFrameRate = -1;
			Input.HostReset();
			GUI.HostReset();
			PlayerPrefs.HostReset();
			Screen.HostReset();
			AudioListener.HostReset();
			Random.HostReset();
		}

		static void LoadNow(string level)
		{
			foreach (GameObject g in scene.ToArray())
				if (!g.destroyed && g.transform.parent == null && !g.keepOnLoad) DestroyNow(g);
			Application.loadedLevelName = level;
			defer++;
			try { scenes[level](); }
			finally { defer--; }
			foreach (GameObject g in scene.ToArray()) if (!g.destroyed && g.transform.parent == null) RefreshTree(g);
		}

		static IEnumerable<MonoBehaviour> Scripts()
		{
			foreach (GameObject g in scene.ToArray())
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour b) yield return b;
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour b in Scripts()) if (b.started && b.isOn && !b.destroyed) Call(b, message);
		}

		static IEnumerable<GameObject> Tree(GameObject g)
		{
			yield return g;
			foreach (Transform child in g.transform)
				foreach (GameObject d in Tree(child.gameObject)) yield return d;
		}

		// Brings a script's Awake / OnEnable / OnDisable up to date with its object's active state and its enabled flag.
		internal static void Refresh(MonoBehaviour b)
		{
			if (defer > 0 || b.destroyed || b.gameObject.isAsset) return;
			bool active = b.gameObject.activeInHierarchy;
			if (active && !b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
				active = !b.destroyed && b.gameObject.activeInHierarchy;
			}
			bool on = active && b.enabled;
			if (on && !b.isOn)
			{
				b.isOn = true;
				Call(b, "OnEnable");
			}
			else if (!on && b.isOn)
			{
				b.isOn = false;
				Call(b, "OnDisable");
			}
			if (!active) StopScripts(b);
		}

		internal static void RefreshTree(GameObject g)
		{
			foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour b) Refresh(b);
			foreach (Transform child in g.transform) RefreshTree(child.gameObject);
		}

		static void StopScripts(MonoBehaviour b)
		{
			Coroutine.Stop(c => c.owner == b);
			b.CancelInvoke();
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (!ReferenceEquals(obj, null)) doomed.Add(new KeyValuePair<Object, double>(obj, Time.now + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the game object instead.");
				return;
			}
			if (obj is Component c)
			{
				if (c is MonoBehaviour b)
				{
					if (b.isOn) { b.isOn = false; Call(b, "OnDisable"); }
					if (b.awoken) Call(b, "OnDestroy");
					StopScripts(b);
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				return;
			}
			if (!(obj is GameObject g))
			{
				obj.destroyed = true;
				return;
			}
			var tree = new List<GameObject>(Tree(g));
			var scripts = new List<MonoBehaviour>();
			foreach (GameObject x in tree) foreach (Component k in x.components) if (k is MonoBehaviour b) scripts.Add(b);
			foreach (MonoBehaviour b in scripts) if (b.isOn) { b.isOn = false; Call(b, "OnDisable"); }
			foreach (MonoBehaviour b in scripts) if (b.awoken) Call(b, "OnDestroy");
			foreach (GameObject x in tree)
			{
				foreach (Component k in x.components)
				{
					k.destroyed = true;
					if (k is MonoBehaviour b) StopScripts(b);
				}
				x.destroyed = true;
				scene.Remove(x);
			}
			g.transform.Attach(null);
		}

		// Message dispatch by reflection: instance methods of the script's class and its bases (private too), with no
		// parameter or one parameter that takes the argument. Exceptions are logged and the frame goes on, as in Unity.
		static readonly Dictionary<(Type, string), List<MethodInfo>> methods = new Dictionary<(Type, string), List<MethodInfo>>();

		internal static object Call(MonoBehaviour b, string name, object arg = null, bool hasArg = false, bool runRoutine = true)
		{
			MethodInfo m = Method(b.GetType(), name, arg, hasArg);
			if (m == null) return null;
			object result;
			try { result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
				return null;
			}
			if (runRoutine && result is IEnumerator routine) b.StartCoroutine(routine);
			return result;
		}

		static MethodInfo Method(Type type, string name, object arg, bool hasArg)
		{
			if (!methods.TryGetValue((type, name), out List<MethodInfo> found))
			{
				methods[(type, name)] = found = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && !m.IsGenericMethod && m.GetParameters().Length <= 1) found.Add(m);
			}
			if (hasArg)
				foreach (MethodInfo m in found)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) return m;
				}
			foreach (MethodInfo m in found) if (m.GetParameters().Length == 0) return m;
			return null;
		}

		internal static void LogException(Exception e) { Debug.LogError(e.ToString()); }
	}
}
