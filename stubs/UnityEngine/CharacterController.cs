// Stand-in for Unity's CharacterController (UnityEngine): an upright capsule collider, bounded by its box.
using System;

namespace UnityEngine
{
	public class CharacterController : Collider
	{
		public Vector3 center = Vector3.zero;
		public float height = 2f;
		public float radius = 0.5f;
		public override Bounds bounds { get { return WorldBox(center, new Vector3(2f * radius, Math.Max(height, 2f * radius), 2f * radius)); } }
	}
}
