// Stand-in for Unity's Rigidbody (UnityEngine): no simulated physics, only the kinematic flag.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public bool isKinematic;
	}
}
