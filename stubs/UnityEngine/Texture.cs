// Stand-in for Unity's Texture (UnityEngine).
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}
}
