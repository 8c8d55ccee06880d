// Stand-in for the EasyTouch plug-in's Gesture (what a touch or swipe event carries).
using UnityEngine;

public class Gesture
{
	public int fingerIndex;
	public bool isGuiCamera;
	public bool isHoverReservedArea;
	public Camera pickCamera;
	public GameObject pickObject;
	public EasyTouch.SwipeType swipe;
}
