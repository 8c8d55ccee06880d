// Stand-in for the Facebook SDK's delegates and HttpMethod (namespace Facebook).
namespace Facebook
{
	public enum HttpMethod { GET }

	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate(FBResult result);
}
