// Stand-in for 2D Toolkit's tk2dUITime: frame time that ignores Time.timeScale.
using UnityEngine;

public static class tk2dUITime
{
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
