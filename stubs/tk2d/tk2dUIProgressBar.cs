// Stand-in for 2D Toolkit's tk2dUIProgressBar: a value kept within 0..1.
using UnityEngine;

public class tk2dUIProgressBar : MonoBehaviour
{
	public tk2dClippedSprite clippedSpriteBar;
	[SerializeField] float percent;

	public float Value
	{
		get { return percent; }
		set { percent = value < 0f ? 0f : value > 1f ? 1f : value; }
	}
}
