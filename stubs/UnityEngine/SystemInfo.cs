// Stand-in for Unity's SystemInfo (UnityEngine).
namespace UnityEngine
{
	public static class SystemInfo
	{
		// The hardware model, not the name the user gave the machine; this host is a desktop PC.
		public static string deviceModel { get { return "PC"; } }
	}
}
