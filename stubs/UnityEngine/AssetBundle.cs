// Stand-in for Unity's AssetBundle (UnityEngine): the downloaded bytes; holds no engine assets.
namespace UnityEngine
{
	public class AssetBundle : Object
	{
		internal byte[] bytes;
		internal AssetBundle(byte[] bytes) { this.bytes = bytes; }
		public Object[] LoadAll() { return new Object[0]; }
	}
}
