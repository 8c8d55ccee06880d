// Stand-in for Unity's SystemInfo (UnityEngine).
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceName { get { return System.Environment.MachineName; } }
	}
}
