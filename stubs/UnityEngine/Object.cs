// Stand-in for Unity's Object (UnityEngine): name, "fake null" after Destroy, Destroy, Instantiate, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] string objName;
		[NonSerialized] internal bool destroyed;

		public string name
		{
			get { return this is Component c ? c.gameObject.name : objName; }
			set { if (this is Component c) c.gameObject.name = value; else objName = value; }
		}

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj, float t = 0f) { EngineHost.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (g != null) g.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject g in EngineHost.scene)
			{
				if (!g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) return g;
				foreach (Component c in g.components) if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object Instantiate(Object original) { return Clone(original, null, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

		// Copies the whole GameObject tree, then its components' serialized fields with references into the tree remapped;
		// Awake/OnEnable run on the copy afterwards, as in Unity.
		static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				// A shallow MemberwiseClone here leaves reference-typed fields shared with the
				// original, unlike Unity, which copies such an object's serialized data through
				// its serializer.
				Object o = (Object)original.MemberwiseClone();
				o.name = original.name + "(Clone)";
				return o;
			}
			var map = new Dictionary<Object, Object>();
			GameObject copy;
			EngineHost.defer++;
			try { copy = CopyTree(src, null, map); }
			finally { EngineHost.defer--; }
			copy.name = src.name + "(Clone)";
			copy.transform.position = position ?? src.transform.position;
			copy.transform.rotation = position.HasValue ? rotation : src.transform.rotation;
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map, 0);
			EngineHost.RefreshTree(copy);
			return map[original];
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(s.name) { tag = s.tag, layer = s.layer };
			g.activeSelfField = s.activeSelfField;
			Transform st = s.transform, gt = g.transform;
			gt.Attach(parent);
			gt.localPosition = st.localPosition;
			gt.localRotation = st.localRotation;
			gt.localScale = st.localScale;
			map[s] = g;
			map[st] = gt;
			foreach (Component c in s.components) if (!(c is Transform)) map[c] = g.AddComponent(c.GetType());
			foreach (Transform child in st) CopyTree(child.gameObject, gt, map);
			return g;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
		{
			// Readonly fields that pass this test are copied here too, unlike Unity, whose
			// serializer skips readonly fields, so a Unity copy keeps its own initializer value.
			for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
						f.SetValue(to, CopyValue(f.GetValue(from), map, depth + 1));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v == null || v is string || v is Delegate || v.GetType().IsValueType || depth > 8) return v;
			Type t = v.GetType();
			if (v is Array a && a.Rank == 1)
			{
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return r;
			}
			if (t.GetConstructor(Type.EmptyTypes) == null) return v;
			if (v is IList l)
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (object e in l) r.Add(CopyValue(e, map, depth + 1));
				return r;
			}
			// Dictionaries are copied entry by entry in this stub, while Unity does not serialize
			// them, so a Unity copy keeps whatever its field initializer gives.
			if (v is IDictionary d)
			{
				var r = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in d) r[e.Key] = CopyValue(e.Value, map, depth + 1);
				return r;
			}
			if (t.IsSerializable && !(t.Namespace ?? "").StartsWith("System"))
			{
				object r = Activator.CreateInstance(t);
				CopyFields(v, r, map, depth);
				return r;
			}
			return v;
		}
	}
}
