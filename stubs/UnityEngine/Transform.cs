// Stand-in for Unity's Transform (UnityEngine): local position/rotation/scale in a parent chain, world values derived.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Vector3 lp, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;
		Transform p;
		readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return p == null ? lp : p.TransformPoint(lp); }
			set { lp = p == null ? value : p.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return p == null ? lr : p.rotation * lr; }
			set { lr = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return p == null ? ls : Vector3.Scale(p.lossyScale, ls); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 v)
		{
			Vector3 w = lp + lr * Vector3.Scale(ls, v);
			return p == null ? w : p.TransformPoint(w);
		}
		public Vector3 InverseTransformPoint(Vector3 v)
		{
			if (p != null) v = p.InverseTransformPoint(v);
			return Div(Quaternion.Inverse(lr) * (v - lp), ls);
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)); }

		// Setting the parent keeps the world position, rotation and scale.
		public Transform parent
		{
			get { return p; }
			set
			{
				if (ReferenceEquals(value, p)) return;
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				Attach(value);
				position = pos;
				rotation = rot;
				ls = value == null ? scale : Div(scale, value.lossyScale);
				EngineHost.RefreshTree(gameObject);
			}
		}
		internal void Attach(Transform np)
		{
			if (p != null) p.children.Remove(this);
			p = np;
			if (np != null) np.children.Add(this);
		}

		public Transform root { get { return p == null ? this : p.root; } }
		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
		/// throws its own exception for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		// A child by name, or a path "a/b" below this transform; inactive children count.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, Vector3.up);
		}
	}
}
