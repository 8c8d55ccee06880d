// Stand-in for 2D Toolkit's tk2dSpriteAnimator: keeps which clip plays, no frames.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	public string defaultClipName;

	public string CurrentClipName { get; private set; }
	public bool Playing { get; private set; }

	public void Play()
	{
		CurrentClipName = defaultClipName;
		Playing = true;
	}

	public void Stop()
	{
		Playing = false;
	}
}
