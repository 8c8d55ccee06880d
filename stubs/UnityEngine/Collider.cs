// Stand-in for Unity's Collider (UnityEngine): an axis-aligned world box for raycasts and trigger contacts.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

		// World-space box around a local box (center, size), following the transform's rotation and scale.
		internal Bounds WorldBox(Vector3 center, Vector3 size)
		{
			Transform t = transform;
			Vector3 s = Vector3.Scale(t.lossyScale, size) * 0.5f;
			Quaternion r = t.rotation;
			Vector3 ex = r * new Vector3(s.x, 0f, 0f), ey = r * new Vector3(0f, s.y, 0f), ez = r * new Vector3(0f, 0f, s.z);
			var ext = new Vector3(Math.Abs(ex.x) + Math.Abs(ey.x) + Math.Abs(ez.x), Math.Abs(ex.y) + Math.Abs(ey.y) + Math.Abs(ez.y), Math.Abs(ex.z) + Math.Abs(ey.z) + Math.Abs(ez.z));
			return new Bounds(t.TransformPoint(center), ext * 2f);
		}
	}
}
