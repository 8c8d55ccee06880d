// Stand-in for the EasyTouch plug-in's EasyJoystick: move events while activated, driven by the host.
using UnityEngine;

public class EasyJoystick : MonoBehaviour
{
	public delegate void JoystickMoveHandler(MovingJoystick move);
	public delegate void JoystickMoveEndHandler(MovingJoystick move);

	public static event JoystickMoveHandler On_JoystickMove;
	public static event JoystickMoveEndHandler On_JoystickMoveEnd;

	public bool isActivated = true;

	// Host: the stick held at axis (-1..1 each way); ignored while not activated.
	public void HostMove(Vector2 axis)
	{
		if (isActivated && On_JoystickMove != null) On_JoystickMove(new MovingJoystick { joystickAxis = axis });
	}

	// Host: the stick let go; it springs back to the centre.
	public void HostRelease()
	{
		if (isActivated && On_JoystickMoveEnd != null) On_JoystickMoveEnd(new MovingJoystick { joystickAxis = Vector2.zero });
	}
}
