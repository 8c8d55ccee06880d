// Stand-in for 2D Toolkit's tk2dUIToggleButton: on/off state; a change sends the toggle message.
using UnityEngine;

public class tk2dUIToggleButton : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnToggleMethodName = "";
	[SerializeField] bool isOn;

	public bool IsOn
	{
		get { return isOn; }
		set
		{
			if (isOn == value) return;
			isOn = value;
			if (sendMessageTarget != null && SendMessageOnToggleMethodName != "") sendMessageTarget.SendMessage(SendMessageOnToggleMethodName, this);
		}
	}
}
