// Stand-in for Unity's GameObject (UnityEngine): a scene node holding a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true, keepOnLoad, isAsset;
		readonly Transform t;

		public GameObject(string name)
		{
			this.name = name;
			t = new Transform();
			t.go = this;
			components.Add(t);
			EngineHost.scene.Add(this);
		}

		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return activeSelfField; } }
		public bool activeInHierarchy { get { return activeSelfField && (t.parent == null || t.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (activeSelfField == value) return;
			activeSelfField = value;
			EngineHost.RefreshTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour b) EngineHost.Refresh(b);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T found) return found;
			return default(T);
		}
		public T[] GetComponents<T>()
		{
			var found = new List<T>();
			foreach (Component c in components) if (c is T x) found.Add(x);
			return found.ToArray();
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		// Calls methodName (private too, zero or one parameter) on every MonoBehaviour here; no receiver is fine.
		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed) EngineHost.Call(b, methodName, value, value != null);
		}

		// By name, or by path "A/B" ("/A/B" starts at a root); active objects only.
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject g in EngineHost.scene)
			{
				if (g.name != parts[0] || (name.StartsWith("/") && g.t.parent != null)) continue;
				Transform found = parts.Length == 1 ? g.t : g.t.Find(string.Join("/", parts, 1, parts.Length - 1));
				if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined just matches nothing in this stub and gives null, while
			// Unity throws for an undefined tag.
			foreach (GameObject g in EngineHost.scene) if (g.tag == tag && g.activeInHierarchy) return g;
			return null;
		}
	}
}
