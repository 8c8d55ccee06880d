// Stand-in for 2D Toolkit's tk2dBaseSprite: the colour and sprite name every tk2d sprite keeps.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
	public string spriteName;

	public void SetSprite(string name)
	{
		spriteName = name;
	}
}
