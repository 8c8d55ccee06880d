/*
 * Turns left and right swipes reported by EasyTouch into character changes on an
 * HBMainSelectArmyScreen. Handlers are attached in OnEnable and removed in OnDisable and
 * OnDestroy, so only enabled instances react. Touch start and touch up over a picked object with a
 * pick camera set and clear isTouchedToArea, which gates isSwipeStarted. The swipe end changes
 * characters regardless of those flags.
 */
using System;
using UnityEngine;

public class HBSwipeDetect : MonoBehaviour
{
	/// <summary>
	/// In this class it is used only for the debug box drawn when showGuiArea is set.
	/// </summary>
	public Rect swipeReservedArea = new Rect(300f, 50f, 200f, 135f);

	public HBMainSelectArmyScreen script_selectArmy;

	public Camera touchCamera;

	public bool showGuiArea;

	private bool isTouchedToArea;

	private bool isSwipeStarted;

	private void Start()
	{
		// Falls back to a screen component on the same object when none is assigned in the
		// inspector.
		if (!this.script_selectArmy)
		{
			this.script_selectArmy = GetComponent<HBMainSelectArmyScreen>();
		}
		EasyTouch.SetEnableAutoSelect(false);
	}

	private void Update()
	{
	}

	private void OnGUI()
	{
		if (this.showGuiArea)
		{
			GUI.Box(this.swipeReservedArea, "Reserved area");
		}
	}

	private void OnEnable()
	{
		EasyTouch.On_TouchStart += new EasyTouch.TouchStartHandler(this.On_TouchStart);
		EasyTouch.On_TouchDown += new EasyTouch.TouchDownHandler(this.On_TouchDown);
		EasyTouch.On_TouchUp += new EasyTouch.TouchUpHandler(this.On_TouchUp);
		EasyTouch.On_SwipeStart += new EasyTouch.SwipeStartHandler(this.On_SwipeStart);
		EasyTouch.On_Swipe += new EasyTouch.SwipeHandler(this.On_Swipe);
		EasyTouch.On_SwipeEnd += new EasyTouch.SwipeEndHandler(this.On_SwipeEnd);
	}

	private void OnDisable()
	{
		this.UnsubscribeEvent();
	}

	private void OnDestroy()
	{
		this.UnsubscribeEvent();
	}

	/// <summary>
	/// Removal with a new delegate works because delegates compare equal by method and target.
	/// Removing one that is not attached does nothing, so calling this from both OnDisable and
	/// OnDestroy is harmless.
	/// </summary>
	private void UnsubscribeEvent()
	{
		EasyTouch.On_TouchStart -= new EasyTouch.TouchStartHandler(this.On_TouchStart);
		EasyTouch.On_TouchDown -= new EasyTouch.TouchDownHandler(this.On_TouchDown);
		EasyTouch.On_TouchUp -= new EasyTouch.TouchUpHandler(this.On_TouchUp);
		EasyTouch.On_SwipeStart -= new EasyTouch.SwipeStartHandler(this.On_SwipeStart);
		EasyTouch.On_Swipe -= new EasyTouch.SwipeHandler(this.On_Swipe);
		EasyTouch.On_SwipeEnd -= new EasyTouch.SwipeEndHandler(this.On_SwipeEnd);
	}

	public void On_TouchStart(Gesture gesture)
	{
		if (gesture.pickObject != null && gesture.pickCamera)
		{
			this.isTouchedToArea = true;
			Debug.Log("Touch Detect");
		}
	}

	public void On_TouchDown(Gesture gesture)
	{
	}

	public void On_TouchUp(Gesture gesture)
	{
		if (gesture.pickObject != null && gesture.pickCamera)
		{
			this.isTouchedToArea = false;
			Debug.Log("Touch Detect Up");
		}
	}

	private void On_SwipeStart(Gesture gesture)
	{
		if (gesture.fingerIndex == 0 && this.isTouchedToArea)
		{
			this.isSwipeStarted = true;
			Debug.Log("asasasas");
		}
		if (gesture.pickObject != null)
		{
			Debug.Log("Picked Swiped....");
			if (gesture.pickCamera)
			{
				Debug.Log("Picked Swiped");
			}
		}
		if (gesture.isGuiCamera)
		{
			Debug.Log("Is Gui Camera");
		}
		if (gesture.pickCamera)
		{
			Debug.Log("Picked Camera");
		}
		if (gesture.pickObject)
		{
			Debug.Log("Pivked Object");
		}
		if (gesture.isHoverReservedArea)
		{
			Debug.Log("HoverReservedArea");
		}
	}

	private void On_Swipe(Gesture gesture)
	{
	}

	private void On_SwipeEnd(Gesture gesture)
	{
		// A left swipe passes true and a right swipe passes false; other swipe directions are
		// ignored.
		if (gesture.swipe == EasyTouch.SwipeType.Left)
		{
			this.script_selectArmy.ChangeCharacter(true);
		}
		else if (gesture.swipe == EasyTouch.SwipeType.Right)
		{
			this.script_selectArmy.ChangeCharacter(false);
		}
	}
}
