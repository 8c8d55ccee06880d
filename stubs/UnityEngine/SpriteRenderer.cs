// Stand-in for Unity's SpriteRenderer (UnityEngine).
namespace UnityEngine
{
	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}
}
