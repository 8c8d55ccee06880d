// The start: does the host's part of Unity's player for the game's first scene. It registers the
// "MainMenu" level, builds the splash scene's one GameObject with HBSplashScreen and steps frames
// until the splash has loaded the main menu.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		EngineHost.RegisterScene("MainMenu", () => new GameObject("MainMenuScreens"));
		// A pref of the example's own: the splash wipes every saved pref on the very first launch only.
		int launches = PlayerPrefs.GetInt("ExampleLaunches") + 1;
		PlayerPrefs.SetInt("ExampleLaunches", launches);
		new GameObject("SplashScreen").AddComponent<HBSplashScreen>();
		EngineHost.Run(3f);
		Console.WriteLine(PlayerPrefs.HasKey("ExampleLaunches")
			? "Saved prefs kept: launch " + launches + " since the first"
			: "First launch: saved prefs wiped");
		Console.WriteLine("Loaded level: " + Application.loadedLevelName);
	}
}
