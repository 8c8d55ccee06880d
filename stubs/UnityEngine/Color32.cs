// Stand-in for Unity's Color32 (UnityEngine).
namespace UnityEngine
{
	public struct Color32
	{
		public byte r, g, b, a;
		public override string ToString() { return string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a); }
	}
}
