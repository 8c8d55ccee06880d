// Stand-in for Unity's AnimatorTransitionInfo (UnityEngine); the scripts only hold it.
namespace UnityEngine
{
	public struct AnimatorTransitionInfo
	{
	}
}
