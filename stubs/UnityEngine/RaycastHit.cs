// Stand-in for Unity's RaycastHit (UnityEngine); filled in by Physics.Raycast.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public float distance { get; set; }
	}
}
