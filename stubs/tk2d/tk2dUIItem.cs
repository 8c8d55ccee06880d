// Stand-in for 2D Toolkit's tk2dUIItem: a button sending its messages by name to a target.
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName = "", SendMessageOnUpMethodName = "", SendMessageOnClickMethodName = "";

	// Host: a press and release on the button (down, up, click messages with this item). As on a device, the UI
	// camera's ray only reaches a shown button whose collider is on; any other tap does nothing.
	public void SimulateClick()
	{
		if (!gameObject.activeInHierarchy || collider == null || !collider.enabled) return;
		Send(SendMessageOnDownMethodName);
		Send(SendMessageOnUpMethodName);
		Send(SendMessageOnClickMethodName);
	}

	void Send(string method)
	{
		if (sendMessageTarget != null && method != "") sendMessageTarget.SendMessage(method, this);
	}
}
