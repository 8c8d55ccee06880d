// Stand-in for Unity's KeyCode (UnityEngine), with Unity's values.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27, Space = 32,
		Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
		X = 120, Z = 122,
	}
}
