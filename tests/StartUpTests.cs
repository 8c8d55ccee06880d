/*
 * Tests the splash screen start-up: about two seconds after launch it loads MainMenu, sets the
 * tk2d platform to "4x" and fills the localization dictionary with sixteen language codes. Saved
 * prefs are deleted on the first launch only. Launch registers an empty MainMenu and adds the
 * splash component.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class StartUpTests : EngineTest
{
	static void Launch()
	{
		EngineHost.RegisterScene("MainMenu", () => new GameObject("MainMenuScreens"));
		new GameObject("SplashScreen").AddComponent<HBSplashScreen>();
	}

	[Fact]
	public void SplashLoadsLocalizationAndMainMenuAndWipesPrefsOnFirstLaunchOnly()
	{
		PlayerPrefs.SetInt("OldScore", 5);
		Launch();
		// Running 1.9 s and then 0.2 s more puts the load of MainMenu between those two times.
		EngineHost.Run(1.9f);
		Assert.NotEqual("MainMenu", Application.loadedLevelName);
		EngineHost.Run(0.2f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal("4x", tk2dSystem.CurrentPlatform);
		Assert.False(PlayerPrefs.HasKey("OldScore"));
		IDictionary dict = Singleton<HBMonoDevelopSingleton>.Instance.HBLocalizationDict;
		foreach (string code in new[] { "EN", "CZ", "ES", "LA", "TW", "FR", "HK", "RU", "BR", "IT", "NL", "TH", "PL", "RO", "TR", "CN" })
		{
			Assert.True(dict.Contains(code), code);
		}

		// Second launch: the engine starts afresh, the saved prefs are read back and kept.
		EngineHost.Reset();
		PlayerPrefs.SetInt("OldScore", 5);
		Launch();
		EngineHost.Run(2.1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// On this second launch the prefs are kept, so the score set before Launch survives.
		Assert.Equal(5, PlayerPrefs.GetInt("OldScore"));
	}
}
