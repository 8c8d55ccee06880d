// Stand-in for 2D Toolkit's tk2dSystem (the chosen asset platform, e.g. "4x").
public static class tk2dSystem
{
	public static string CurrentPlatform { get; set; }
}
