// Stand-in for 2D Toolkit's tk2dUIToggleButtonGroup: exactly the selected button is on.
using UnityEngine;

public class tk2dUIToggleButtonGroup : MonoBehaviour
{
	public tk2dUIToggleButton[] ToggleBtns;
	[SerializeField] int selectedIndex;

	public int SelectedIndex
	{
		get { return selectedIndex; }
		set
		{
			selectedIndex = value;
			for (int i = 0; i < ToggleBtns.Length; i++) ToggleBtns[i].IsOn = i == value;
		}
	}
}
