// Stand-in for Unity's TrailRenderer (UnityEngine).
namespace UnityEngine
{
	public class TrailRenderer : Renderer
	{
	}
}
