// Stand-in for Unity's Font (UnityEngine): a font asset.
namespace UnityEngine
{
	public class Font : Object
	{
	}
}
