// Stand-in for Unity's AudioListener (UnityEngine): the global pause switch.
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
		internal static void HostReset() { pause = false; }
	}
}
