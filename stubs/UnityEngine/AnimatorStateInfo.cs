// Stand-in for Unity's AnimatorStateInfo (UnityEngine).
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		readonly string name, tag;
		readonly float time;
		internal AnimatorStateInfo(string name, string tag, float normalizedTime) { this.name = name; this.tag = tag; time = normalizedTime; }
		public float normalizedTime { get { return time; } }
		// Accepts the short state name or "Layer.State".
		public bool IsName(string n) { return name != null && n != null && (n == name || n.EndsWith("." + name) || name.EndsWith("." + n)); }
		public bool IsTag(string t) { return tag != null && tag == t; }
	}
}
