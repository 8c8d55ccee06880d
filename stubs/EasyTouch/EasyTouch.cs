// Stand-in for the EasyTouch plug-in's EasyTouch: touch and swipe events, raised by the host.
public class EasyTouch : UnityEngine.MonoBehaviour
{
	public enum SwipeType { None, Left, Right }

	public delegate void TouchStartHandler(Gesture gesture);
	public delegate void TouchDownHandler(Gesture gesture);
	public delegate void TouchUpHandler(Gesture gesture);
	public delegate void SwipeStartHandler(Gesture gesture);
	public delegate void SwipeHandler(Gesture gesture);
	public delegate void SwipeEndHandler(Gesture gesture);

	public static event TouchStartHandler On_TouchStart;
	public static event TouchDownHandler On_TouchDown;
	public static event TouchUpHandler On_TouchUp;
	public static event SwipeStartHandler On_SwipeStart;
	public static event SwipeHandler On_Swipe;
	public static event SwipeEndHandler On_SwipeEnd;

	/// <summary>
	/// Empty here, unlike the EasyTouch plug-in, which turns automatic picking of the touched
	/// object on or off; pickObject holds whatever the host puts in the Gesture.
	/// </summary>
	public static void SetEnableAutoSelect(bool enable)
	{
	}

	// Host: a finger's touch or swipe, as EasyTouch would report it.
	public static void RaiseTouchStart(Gesture g) { if (On_TouchStart != null) On_TouchStart(g); }
	public static void RaiseTouchDown(Gesture g) { if (On_TouchDown != null) On_TouchDown(g); }
	public static void RaiseTouchUp(Gesture g) { if (On_TouchUp != null) On_TouchUp(g); }
	public static void RaiseSwipeStart(Gesture g) { if (On_SwipeStart != null) On_SwipeStart(g); }
	public static void RaiseSwipe(Gesture g) { if (On_Swipe != null) On_Swipe(g); }
	public static void RaiseSwipeEnd(Gesture g) { if (On_SwipeEnd != null) On_SwipeEnd(g); }
}
