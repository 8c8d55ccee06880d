// Stand-in for the EasyTouch plug-in's MovingJoystick (what a joystick event carries).
using UnityEngine;

public class MovingJoystick
{
	public Vector2 joystickAxis;
}
