// Stand-in for Unity's LogType (UnityEngine).
namespace UnityEngine
{
	public enum LogType { Error = 0, Exception = 4 }
}
