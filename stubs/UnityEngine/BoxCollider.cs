// Stand-in for Unity's BoxCollider (UnityEngine).
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		public override Bounds bounds { get { return WorldBox(center, size); } }
	}
}
