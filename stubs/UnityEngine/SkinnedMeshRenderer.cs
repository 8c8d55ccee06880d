// Stand-in for Unity's SkinnedMeshRenderer (UnityEngine).
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		public Bounds localBounds;
	}
}
