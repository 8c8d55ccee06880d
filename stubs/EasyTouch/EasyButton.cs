// Stand-in for the EasyTouch plug-in's EasyButton: button events by name, raised by the host.
using UnityEngine;

public class EasyButton : MonoBehaviour
{
	public delegate void ButtonDownHandler(string buttonName);
	public delegate void ButtonUpHandler(string buttonName);

	public static event ButtonDownHandler On_ButtonDown;
	public static event ButtonUpHandler On_ButtonUp;

	// Host: this button pressed / released.
	public void HostPress() { if (On_ButtonDown != null) On_ButtonDown(name); }
	public void HostRelease() { if (On_ButtonUp != null) On_ButtonUp(name); }
}
