// Stand-in for Unity's TextureFormat (UnityEngine).
namespace UnityEngine
{
	public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }
}
