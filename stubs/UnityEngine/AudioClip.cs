// Stand-in for Unity's AudioClip (UnityEngine): a sound asset with its length in seconds.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}
}
