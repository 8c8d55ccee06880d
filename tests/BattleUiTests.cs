/*
 * Runs the battle-level user interface end to end on the host engine: HUD score, combo and player
 * switching, the pause menu and its panels, the restart after a loss, victory into the
 * level-complete screen, sharing and the waiting screen. Each test builds the battle through
 * BattleScene, dressed by PauseMenu with a fading pause menu and named buttons, and registers the
 * level-complete and main-menu scenes first, so later loads and taps reach real scene objects.
 * Time moves only through explicit steps and runs, so each assertion sits just before or just
 * after a delay. Tests that need the local game server start it and redirect web requests to it;
 * Dispose undoes both.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using Xunit;

// Jobs 10, 15, 16, 19: battle HUD, pause menu, result screen, waiting screen / loading bar / fades.
public class BattleUiTests : EngineTest
{
	/// <summary>
	/// Set by Launch; the accessors below read through it, so they only work after Launch.
	/// </summary>
	BattleScene s;
	/// <summary>
	/// Assigned by Results each time "LevelComplete" loads; null before that.
	/// </summary>
	HBResultScreen results;
	/// <summary>
	/// Port of the local game server, set by the tests that start one and read by Api.
	/// </summary>
	int port;
	/// <summary>
	/// Captured at construction so Dispose can restore the culture the constructor replaces.
	/// </summary>
	readonly CultureInfo culture = CultureInfo.CurrentCulture;
	HBGameplayUIController hud { get { return s.hud; } }
	HBOnPauseMenu pause { get { return s.hud.onPauseMenu; } }
	/// <summary>
	/// The menu's own Animator, planted by Results in the screen's private field; tests compare its
	/// controller with the three clip animators' controllers.
	/// </summary>
	Animator resultAnimator { get { return results.GetComponent<Animator>(); } }
	static HBMonoDevelopSingleton Game { get { return Singleton<HBMonoDevelopSingleton>.Instance; } }
	static HBGameplaySoundController Sound { get { return HBGameplaySoundController.instance; } }

	/// <summary>
	/// Invariant culture keeps number formatting fixed, so texts such as "12,345,678" and "15,300"
	/// compare exactly.
	/// </summary>
	public BattleUiTests() { CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; }

	/// <summary>
	/// Undoes what tests change outside the scene (server, redirect variable, culture) before the
	/// base teardown.
	/// </summary>
	public override void Dispose()
	{
		GameServer.Stop();
		Environment.SetEnvironmentVariable("WWW_REDIRECT", null);
		CultureInfo.CurrentCulture = culture;
		base.Dispose();
	}

	/// <summary>
	/// Gives the part a MeshRenderer with its own Material before adding T, so a fade can read and
	/// write that material's colour.
	/// </summary>
	static T Part<T>(string name, Transform parent) where T : Component
	{
		GameObject g = BattleScene.Child(name, parent);
		g.AddComponent<MeshRenderer>().material = new Material();
		return g.AddComponent<T>();
	}

	static HBFadeControl Fader(GameObject g)
	{
		HBFadeControl f = g.AddComponent<HBFadeControl>();
		// Sets every public field of HBFadeControl to an empty array of its element type, so a
		// fade with nothing assigned loops over nothing; each such field must be an array, because
		// GetElementType returns null otherwise and CreateInstance throws.
		foreach (FieldInfo a in typeof(HBFadeControl).GetFields()) a.SetValue(f, Array.CreateInstance(a.FieldType.GetElementType(), 0));
		return f;
	}

	/// <summary>
	/// The toggle sends its message only when IsOn actually changes, so assigning the current value
	/// sends nothing.
	/// </summary>
	static tk2dUIToggleButton Toggle(tk2dUIToggleButton button, GameObject target, string onToggle)
	{
		button.sendMessageTarget = target;
		button.SendMessageOnToggleMethodName = onToggle;
		return button;
	}

	// The shared battle scene with its pause menu, the level-complete and menu scenes, the waiting screen prefab.
	void Launch()
	{
		// Limit the time bonus counts from: 300 − 241.6 s played leaves 58.4 s, which the victory
		// tests turn into 5,800.
		Game.maxBonusTotalTime = 300f;
		// Registered before the battle loads, so the victory and the main-menu confirm find these
		// scenes by name.
		EngineHost.RegisterScene("LevelComplete", Results);
		EngineHost.RegisterScene("MainMenu", () => new GameObject("MainMenuScreens"));
		GameObject w = new GameObject("WaitingScreen");
		BattleScene.Fill(w.AddComponent<HBWaitingScreen>());
		GameObject overlay = BattleScene.Child("Overlay", w.transform);
		// The game instantiates this object as its waiting screen; the waiting-screen test reads
		// the Overlay child's scale.
		EngineHost.RegisterPrefab("Prefab/WaitingScreen", w);
		overlay.AddComponent<HBSemiTransparentScreen>();
		// PauseMenu runs inside the scene load, right after BattleScene builds the level.
		s = BattleScene.Load("OrcLevel", PauseMenu);
	}

	static void PauseMenu(BattleScene b)
	{
		b.hud.gameObject.tag = "GameplayUI";
		HBOnPauseMenu menu = b.hud.onPauseMenu;
		// One target of each kind the fade handles (sprite, sliced, radial, text, material); the
		// pause test checks each alpha.
		HBFadeControl fade = Fader(menu.gameObject);
		fade.sprite_AllSprite = new[] { Part<tk2dSprite>("Frame", menu.transform) };
		fade.slicedSprite_AllSprite = new[] { Part<tk2dSlicedSprite>("Panel", menu.transform) };
		fade.radialSprite_AllSprite = new[] { Part<tk2dRadialSprite>("Dial", menu.transform) };
		fade.text_AllFonts = new[] { Part<EasyFontTextMesh>("Title", menu.transform) };
		// With the outline on, the text's outline alpha fades too and is asserted.
		fade.text_AllFonts[0].EnableOutline = true;
		// The material entry is the Frame sprite's own renderer, so the material alpha checked
		// belongs to that sprite.
		fade.material_AllMat = new[] { fade.sprite_AllSprite[0].GetComponent<MeshRenderer>() };
		menu.gameplayUIcontroller = b.hud;
		// Fill runs after the controller is wired, so assigned slots stay and only empty engine
		// slots get placeholders.
		BattleScene.Fill(menu);
		// The menu's panels, created hidden by Fill, each get a fader with empty arrays.
		foreach (FieldInfo f in typeof(HBOnPauseMenu).GetFields())
			if (f.GetValue(menu) is GameObject g && f.Name.StartsWith("interface_")) Fader(g);
		// The menu's buttons, named after their messages, on their panels; the menu's fades turn their colliders on.
		Func<string, GameObject, Collider> button = (onClick, panel) =>
			BattleScene.Button(BattleScene.Child(onClick, panel.transform), menu.gameObject, onClick).collider;
		// The order of this array matters: index 0, the resume button, is the collider Panel and
		// the panel test check to see whether the menu's buttons are live.
		GameObject main = menu.interface_PauseMenu;
		fade.button_Collider = new[] { button("OnClickResumButton", main), button("OnClickControlsButton", main),
			button("OnClickOptionsButton", main), button("OnClickMainmenuButton", main), button("OnClickRestartButton", main),
			button("OnClickRestartConfirmButton", menu.interface_ConfirmRestart),
			button("OnClickMainmenuConfirmButton", menu.interface_ConfirmMainmenu) };
		// Found by the name "PauseButton" when the panel test opens the menu.
		BattleScene.Button(BattleScene.Child("PauseButton", b.hud.transform), b.hud.gameObject, "OnClickPauseButton");
	}

	// The level-complete scene's "ScoreMenu".
	void Results()
	{
		// Rebuilt on every load of "LevelComplete"; results then points at the new screen.
		GameObject menu = new GameObject("ScoreMenu");
		menu.AddComponent<AudioSource>();
		results = menu.AddComponent<HBResultScreen>();
		results.characterArray = new Transform[4];
		// Four army slots; the leaderboard step must hide slot 3.
		for (int i = 0; i < 4; i++) results.characterArray[i] = BattleScene.Child("Army" + i, menu.transform).transform;
		// Built and filled before Fill(results), so that Fill keeps this bar instead of making a
		// placeholder.
		results.progress_loadingbar = BattleScene.Hidden("ProgressBar", menu.transform).AddComponent<HBProgressiveLoadingBar>();
		BattleScene.Fill(results.progress_loadingbar);
		BattleScene.Fill(results);
		// Shown here so the test can see the leaderboard step hide it.
		results.bg_orcs.SetActive(true);
		// Six animated items get an empty fader and a collider; BattleScene.Tap waits for that
		// collider to be enabled, which ButtonsIn does for share and next.
		foreach (GameObject o in new[] { results.object_victory, results.object_finalscore, results.object_bonushealth, results.object_bonustime, results.object_sharebutton, results.object_nextbutton })
			Fader(o).gameObject.AddComponent<BoxCollider>();
		BattleScene.Button(results.object_sharebutton, menu, "OnClickShareButtom").SetActive(true);
		// Both share signs start hidden so the share test can tell which one appears.
		results.sprite_shareSuccess.gameObject.SetActive(false);
		results.sprite_shareUnsuccess.gameObject.SetActive(false);
		// Each clip animator gets a distinct controller object, so tests tell by identity which
		// clip the screen has switched to.
		foreach (Animator a in new[] { results.animator_fadeOutAll, results.animator_showBonus, results.animator_showButtons })
			a.runtimeAnimatorController = new RuntimeAnimatorController();
		typeof(HBResultScreen).GetField("animator", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(results, menu.AddComponent<Animator>());
	}

	/// <summary>
	/// Two 60 fps frames after the load let the new scene's start-up code run.
	/// </summary>
	static void Load(string level)
	{
		Application.LoadLevel(level);
		EngineHost.Run(2f / 60f);
	}

	/// <summary>
	/// Sent as a key release, then one frame so scripts polling input see it.
	/// </summary>
	static void Escape()
	{
		EngineHost.KeyUp(KeyCode.Escape);
		EngineHost.Step(1f / 60f);
	}

	/// <summary>
	/// Calls the local server synchronously, unescapes the body, parses it as JSON and returns its
	/// "responseMsg" object; with no server running the request throws.
	/// </summary>
	IDictionary Api(string query)
	{
		using (HttpClient http = new HttpClient())
		{
			string text = http.GetStringAsync("http://127.0.0.1:" + port + "/API/index.php?methodName=" + query).Result;
			return (IDictionary)((IDictionary)MiniJSONHobbit3.Json.Deserialize(Uri.UnescapeDataString(text)))["responseMsg"];
		}
	}

	/// <summary>
	/// Reads the score of the leaderboard entry under key "2" for that user.
	/// </summary>
	long Best(long user) { return (long)((IDictionary)Api("leaderboard.get&userId=" + user)["2"])["score"]; }

	// Four fighters of 250 health; the battle won stops the clock (isGameOver) and calls GameOver(true).
	void Victory(params float[] health)
	{
		// Health is set on all four fighters, hero included; 250 each makes a 1000 total.
		Transform[] fighters = { s.helpers[0], s.helpers[1], s.helpers[2], s.hero };
		for (int i = 0; i < 4; i++)
		{
			HBGenericPlayerHealth h = fighters[i].GetComponent<HBGenericPlayerHealth>();
			h.totalHealthOfPlayer = 250f;
			h.totalHealth = health[i];
		}
		HBScoreManager.instance.totalTimePlayed = 241.6f;
		HBBattleManager.instance.BattleOver(true);
		// One frame lets the won banner and the victory clip start.
		EngineHost.Step(1f / 60f);
		Assert.True(hud.uI_BattleWon.activeSelf && Sound.audiosource.isPlaying);
		Assert.Same(Sound.battleEndVictory, Sound.audiosource.clip);
		EngineHost.Run(0.35f); // 40% of the 1 s victory clip
		Assert.Equal("OrcLevel", Application.loadedLevelName);
		EngineHost.Run(0.1f);
		Assert.Equal("LevelComplete", Application.loadedLevelName);
		Assert.Same(Sound.battleEndVictory, Sound.audiosource.clip); // the menu music waits for its end
	}

	[Fact]
	public void HudStartsPlayShowsScoreAndVictoryKeepsFinalScoreWithBonusesPostsItAndOpensLevelComplete()
	{
		// The server and redirect must be in place before sign-in, so the game's score post
		// reaches the server Best reads.
		port = GameServer.Start();
		Environment.SetEnvironmentVariable("WWW_REDIRECT", "http://127.0.0.1:" + port);
		// The sign-in reply supplies the id and token the game reads back from PlayerPrefs.
		IDictionary me = Api("user.signin&facebookId=7&name=Ann&thumbnail=x");
		PlayerPrefs.SetInt("userId", (int)(long)me["userId"]);
		PlayerPrefs.SetString("accessToken", (string)me["access_token"]);
		Singleton<HBSocialManagerSingleton>.Instance.initialise();
		// A stored best of 100, which the victory must report as previousScore.
		PlayerPrefs.SetInt("OrcsScore", 100);
		Launch();
		Assert.True(Game.canGamestart);
		Assert.Same(hud, HBBattleManager.instance.gameplayUiController);
		Assert.Same(Sound.backgroundGameplay, Sound.audiosource.clip);
		Assert.False(pause.gameObject.activeSelf || hud.uI_BattleWon.activeSelf || hud.uI_BattleLost.activeSelf || hud.uI_PauseItemsWeb.activeSelf);
		Assert.True(hud.uI_PauseItemsMobile.activeSelf && hud.uI_TouchController.activeSelf);
		Assert.Same(s.helpers[2], s.indicators[0].player);
		Assert.False(s.hero.gameObject.activeSelf);

		// Scores reach the HUD through the score manager; from 8 characters on the text grows 2 a character.
		HBScoreManager.instance.ScoreAfterAttemptMade(12345578);
		// A kill adds 100, giving 12,345,678; its ten characters are three past seven, so the size
		// is 25 + 3 × 2 = 31.
		HBScoreManager.instance.ManageScore(HBScoreManager.ScoreType.EnemyKilled);
		Assert.Equal("12,345,678", hud.scoresText.Text);
		Assert.Equal(31f, hud.scoresText.Size);

		// 750 of 1000 health left: 75% gives 7,500; 241.6 s of a 300 s limit leave 58 s, 5,800.
		Victory(250f, 200f, 150f, 150f);
		// 12,345,678 + 7,500 + 5,800 = 12,358,978, above the stored 100, so it becomes the stored
		// best.
		int final = 12345678 + 7500 + 5800;
		Assert.Equal(final, Game.finalscore);
		Assert.Equal(final, PlayerPrefs.GetInt("OrcsScore"));
		Assert.Equal(100, Game.previousScore);
		Assert.Equal("OrcLevel", Game.scenePreviouslyPlayed);
		// Polls until the server's leaderboard shows the posted score.
		Until(() => Best((long)me["userId"]) == final);

		// A lower score later keeps the army's best; full health gives 10,000.
		Load("OrcLevel");
		// With the running score at 0 only bonuses count: 10,000 + 5,800 = 15,800, below the
		// stored best, which is therefore kept.
		Game.overallscore = 0;
		Victory(250f, 250f, 250f, 250f);
		Assert.Equal(10000 + 5800, Game.finalscore);
		Assert.Equal(final, PlayerPrefs.GetInt("OrcsScore"));
		Assert.Equal(final, Game.previousScore);
	}

	/// <summary>
	/// Sets whether the latest swing connected, then lets the HUD update the combo.
	/// </summary>
	void Hit(bool hit)
	{
		hud.isGotHit = hit;
		hud.CheckForComboAttack();
	}

	[Fact]
	public void ComboCountsHitsAndEndsThreeSecondsAfterTheLastHitOrAtOnceOnAMiss()
	{
		Launch();
		Animator combo = hud.combo_AnimatoreBtn;
		Hit(true);
		Assert.Equal("2", hud.combo_ValueText.Text);
		Assert.True(combo.GetBool("ScaleComboBtn"));
		EngineHost.Run(0.2f);
		Assert.False(combo.GetBool("ScaleComboBtn"));
		hud.combo_FrameButton.transform.localScale = Vector3.one; // as its animation leaves it
		EngineHost.Run(2f);
		Hit(true);
		Assert.Equal("3", hud.combo_ValueText.Text);
		// The last hit came at 2.2 s; 2.9 s later the combo still runs, 3.05 s later it has ended.
		EngineHost.Run(2.9f);
		Assert.False(combo.GetBool("ScaleComboBtnFade"));
		EngineHost.Run(0.15f);
		Assert.Equal(0, hud.GetComboHit);
		Assert.True(combo.GetBool("ScaleComboBtnFade"));
		hud.combo_FrameButton.transform.localScale = Vector3.zero;
		EngineHost.Run(0.5f);

		// Counting restarts from 0; a swing that misses ends the combo at once, the frame fading 1 s later.
		Hit(true);
		Hit(true);
		Assert.Equal(2, hud.GetComboHit);
		hud.combo_FrameButton.transform.localScale = Vector3.one;
		EngineHost.Run(0.5f);
		// A miss zeroes the count at once; the fade flag turns on between 0.9 s and 1.05 s later.
		Hit(false);
		Assert.Equal(0, hud.GetComboHit);
		EngineHost.Run(0.9f);
		Assert.False(combo.GetBool("ScaleComboBtnFade"));
		EngineHost.Run(0.15f);
		Assert.True(combo.GetBool("ScaleComboBtnFade"));
	}

	[Fact]
	public void LossShowsTheBannerThenRestartsTheLevelKeepingScoreAndTime()
	{
		Launch();
		HBScoreManager.instance.ManageScore(HBScoreManager.ScoreType.EnemyKilled);
		// One kill from zero reads "100": three characters, the base size 25.
		Assert.Equal(25f, hud.scoresText.Size);
		HBScoreManager.instance.totalTimePlayed = 50f;
		HBGameplayUIController first = hud;
		// First loss: the banner appears between 1.45 s and 1.55 s, the reload between 3.95 s and
		// 4.1 s.
		hud.GameOver(false);
		EngineHost.Run(1.45f);
		Assert.False(hud.uI_BattleLost.activeSelf);
		EngineHost.Run(0.1f);
		Assert.True(hud.uI_BattleLost.activeSelf);
		EngineHost.Run(2.4f);
		// A Unity object tests false once destroyed, so these checks bracket the moment the reload
		// destroys the old HUD.
		Assert.True(first);
		EngineHost.Run(0.15f);
		Assert.False(first);
		Assert.True(Game.isGameRestarted);
		// Nothing stops the clock at a loss, so the 4 s wait counts too.
		Assert.InRange(HBScoreManager.instance.totalTimePlayed, 54f, 54.2f);
		Assert.Equal("100", hud.scoresText.Text);

		// Later losses wait the stored 3 s.
		HBGameplayUIController second = hud;
		// A second loss reloads between 2.95 s and 3.05 s.
		hud.GameOver(false);
		EngineHost.Run(2.95f);
		Assert.True(second);
		EngineHost.Run(0.1f);
		Assert.False(second);
	}

	[Fact]
	public void SwitchingPlayersHeroJoiningSpecialAttackReadyAndSoundAndScreenToggles()
	{
		Launch();
		hud.swipeScaleSpeed = 0.3f; // the level's scale time of a switch: one takes about 2.8 s
		tk2dUIItem[] buttons = hud.playerSwitchButton;
		GameObject special = hud.ui_specialAttack.transform.parent.gameObject;
		Assert.False(special.activeSelf);
		hud.FillSpecialAttackProgress(100); // a helper has no special attack
		Assert.NotEqual("specialActive", hud.ui_specialAttack.spriteName);

		// A switch is ignored while locked (special attack).
		hud.LockSwitchingMode(true);
		// Button 1 shows helpers[1], so an accepted click would make it the main fighter.
		buttons[1].SimulateClick();
		Assert.Same(s.helpers[2], s.Main);
		hud.LockSwitchingMode(false);
		buttons[1].SimulateClick();
		Assert.Same(s.helpers[1], s.Main);
		Assert.True(s.helpers[1].GetComponent<HBPlayerSwitchController>().isMainCharacter);
		// 3.5 s outlasts the roughly 2.8 s switch animation, after which the pressed button is the
		// one in control.
		EngineHost.Run(3.5f);
		Assert.Same(buttons[1].gameObject, hud.playerInControl);

		// The same steps as BattleScene.HeroJoins without its run, so the state right after the
		// call can be checked.
		s.hero.gameObject.SetActive(true);
		s.hero.GetComponent<HBPlayerSwitchController>().HeroCharectorEnteringModeFinished();
		Assert.True(buttons[3].gameObject.activeSelf);
		Assert.Same(s.hero, s.Main);
		EngineHost.Run(3.5f);
		Assert.Same(buttons[3].gameObject, hud.playerInControl);
		Assert.True(s.tutorial.ui_heroHasJoined.activeSelf);
		Assert.True(special.activeSelf);

		// Muting waits 0.1 s (unmuting plays a click it must not cut); from the windowed start the screen
		// button goes full screen at the desktop's size, then to the fixed window, then back.
		tk2dUIToggleButton mute = Toggle(hud.soundToggleButton, hud.gameObject, "OnClickSoundButton");
		mute.IsOn = true;
		Assert.False(Sound.audiosource.mute);
		EngineHost.Run(0.1f);
		Assert.True(Sound.audiosource.mute);
		mute.IsOn = false;
		// The unmute click plays at once, while the unmute itself lands 0.1 s later.
		Assert.True(Sound.buttonAudiosource.isPlaying);
		EngineHost.Run(0.1f);
		Assert.False(Sound.audiosource.mute);
		tk2dUIToggleButton screen = Toggle(hud.switchFullscreen, hud.gameObject, "OnClickSwitchScreenButton");
		screen.IsOn = true;
		Assert.Equal(new[] { 1920, 1080 }, new[] { Screen.width, Screen.height });
		Assert.True(Screen.fullScreen);
		screen.IsOn = false;
		Assert.Equal(new[] { 953, 535 }, new[] { Screen.width, Screen.height });
		Assert.False(Screen.fullScreen);
		screen.IsOn = true;
		Assert.Equal(new[] { 1920, 1080 }, new[] { Screen.width, Screen.height });
		Assert.True(Screen.fullScreen);
	}

	[Fact]
	public void PauseCountsRealTimeAtTimeScaleZeroAndResumeRestoresItAfterTheFade()
	{
		Launch();
		HBFadeControl fade = pause.GetComponent<HBFadeControl>();
		// Pausing sets time scale 0, deactivates the joystick and moves the pause camera; the fade
		// starts from low alpha.
		Escape();
		Assert.Equal(0f, Time.timeScale);
		Assert.False(hud.joystickScript.isActivated);
		Assert.Equal(new Vector3(1000f, 1000f, -20f), pause.camera_tk2dcamera.transform.localPosition);
		Assert.InRange(fade.sprite_AllSprite[0].color.a, 0f, 0.5f);
		float played = HBScoreManager.instance.totalTimePlayed;
		// At time scale 0 the fade still completes in 2.1 s of real time, while played time stays
		// unchanged.
		EngineHost.Run(2.1f);
		Assert.Equal(new[] { 1f, 1f, 1f, 1f, 1f }, new[] { fade.sprite_AllSprite[0].color.a, fade.slicedSprite_AllSprite[0].color.a,
			fade.radialSprite_AllSprite[0].color.a, fade.text_AllFonts[0].OutlineColor.a, fade.material_AllMat[0].material.color.a });
		Assert.Equal(played, HBScoreManager.instance.totalTimePlayed);

		Escape();
		// Resuming keeps time scale 0 through the fade out and restores 1 between 1.95 s and 2.05
		// s.
		EngineHost.Run(1.95f);
		Assert.Equal(0f, Time.timeScale);
		EngineHost.Run(0.1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(pause.gameObject.activeSelf);
		Assert.True(hud.joystickScript.isActivated);
		Assert.Equal(new Vector3(0f, 0f, -20f), pause.camera_tk2dcamera.transform.localPosition);

		// Sent to the background the game pauses; once the fighter in control is killed it cannot.
		EngineHost.ApplicationPause(true);
		Assert.Equal(0f, Time.timeScale);
		Escape();
		EngineHost.Run(2.1f);
		s.Main.GetComponent<HBGenericPlayerController>().isGotKilled = true;
		Escape();
		Assert.Equal(1f, Time.timeScale);
		Assert.False(pause.gameObject.activeSelf);
	}

	// A tap on the pause menu's button of that message.
	void Tap(string onClick)
	{
		// The name must match a button of the menu; otherwise Find returns null and
		// BattleScene.Tap throws.
		BattleScene.Tap(Array.Find(pause.GetComponent<HBFadeControl>().button_Collider, c => c.name == onClick));
	}

	/// <summary>
	/// The main panel's buttons go dead at once; after the 2 s fade the chosen panel replaces the
	/// main one.
	/// </summary>
	void Panel(string open, GameObject panel)
	{
		Tap(open);
		Assert.False(pause.GetComponent<HBFadeControl>().button_Collider[0].enabled);
		EngineHost.Run(2.05f);
		Assert.True(panel.activeSelf);
		Assert.False(pause.interface_PauseMenu.activeSelf);
	}

	[Fact]
	public void PauseMenuPanelsOpenAndEscapeClosesThemRestartAndMainMenuLoadAtFullSpeed()
	{
		Launch();
		// A score is earned before the restart so the test can show the restart drops it.
		HBScoreManager.instance.ManageScore(HBScoreManager.ScoreType.BonusCoins);
		BattleScene.Tap(hud.transform.Find("PauseButton"));
		EngineHost.Run(2.1f);
		Panel("OnClickControlsButton", pause.interface_ControlsMobile);
		// Each pass escapes back to the main panel, live and still paused, then opens the next
		// panel; the null pass only returns.
		foreach (string open in new[] { "OnClickOptionsButton", "OnClickMainmenuButton", "OnClickRestartButton", null })
		{
			Escape();
			EngineHost.Run(2.05f);
			Assert.True(pause.interface_PauseMenu.activeSelf && pause.GetComponent<HBFadeControl>().button_Collider[0].enabled);
			Assert.Equal(0f, Time.timeScale);
			if (open != null) Panel(open, open == "OnClickOptionsButton" ? pause.interface_Options
				: open == "OnClickMainmenuButton" ? pause.interface_ConfirmMainmenu : pause.interface_ConfirmRestart);
		}
		Panel("OnClickRestartButton", pause.interface_ConfirmRestart);
		HBOnPauseMenu old = pause;
		Tap("OnClickRestartConfirmButton");
		// The old menu is destroyed by the reload between 1.85 s and 1.95 s, with time scale back
		// to 1.
		EngineHost.Run(1.85f);
		Assert.True(old);
		EngineHost.Run(0.1f);
		Assert.False(old);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1, PlayerPrefs.GetInt("LevelCompleted"));
		// A restart is a fresh start: the score begins again at 0.
		Assert.Equal(0, Game.overallscore);
		HBScoreManager.instance.ManageScore(HBScoreManager.ScoreType.EnemyHit);
		// An enemy hit is worth 10 on the fresh score.
		Assert.Equal("10", hud.scoresText.Text);

		BattleScene.Tap(hud.transform.Find("PauseButton"));
		Panel("OnClickMainmenuButton", pause.interface_ConfirmMainmenu);
		Tap("OnClickMainmenuConfirmButton");
		EngineHost.Run(1.95f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
	}

	// What a won battle leaves on the game singleton (as in the HUD test), then the level-complete scene.
	void LevelComplete()
	{
		// Mirrors the HUD test's victory: 750 of 1000 health, 241.6 s, final 2,000 + 7,500 + 5,800
		// = 15,300.
		Launch();
		Game.scenePreviouslyPlayed = "OrcLevel";
		Game.overallscore = 2000;
		Game.remainingHealth = 750f;
		Game.actualTotalHealth = 1000f;
		Game.totalTimePlayed = 241.6f;
		Game.finalscore = 2000 + 7500 + 5800;
		Load("LevelComplete");
	}

	[Fact]
	public void ResultScreenCountsHealthAndTimeBonusesIntoTheScoreThenNextOpensTheLeaderboard()
	{
		LevelComplete();
		Assert.True(resultAnimator.GetBool("OrcLevel"));
		// The health bar starts at 0.25 before its progress animation runs it to 1.
		Assert.Equal(0.25f, results.radial_HealthBonusProgressBar.Value, 4);
		Assert.Equal("75%", results.text_HealthPercent.Text);
		Assert.Same(Sound.backgroundMainmenu, Sound.audiosource.clip);

		// The animation's events, in order.
		results.SendMessage("ShowScoreTransaction", "victory");
		results.SendMessage("FadeInBonus", "health");
		results.SendMessage("ShowBonusProgress", "health");
		EngineHost.Run(2f);
		Assert.Equal(1f, results.radial_HealthBonusProgressBar.Value);
		Assert.Same(results.animator_showBonus.runtimeAnimatorController, resultAnimator.runtimeAnimatorController);
		Assert.True(resultAnimator.GetBool("ShowBonus"));
		results.SendMessage("FadeInBonus", "time");
		// 300 − 241.6 leaves 58.4 s, shown as "58".
		Assert.Equal("58", results.text_TimePercent.Text);
		results.SendMessage("ShowBonusProgress", "time");
		// After the health bonus 2,000 + 7,500 = 9,500; the time bonus then counts the time text
		// down to 0 and adds 5,800 for 15,300.
		Assert.Equal("9,500", results.text_FinalScore.Text);
		EngineHost.Run(2f);
		Assert.Equal("0", results.text_TimePercent.Text);
		Assert.Equal("15,300", results.text_FinalScore.Text);
		Assert.True(resultAnimator.GetBool("ShowButtons"));

		// Escape acts as Next only once the buttons are in.
		Escape();
		Assert.Same(results.animator_showButtons.runtimeAnimatorController, resultAnimator.runtimeAnimatorController);
		ButtonsIn();
		Escape();
		Assert.Same(results.animator_fadeOutAll.runtimeAnimatorController, resultAnimator.runtimeAnimatorController);
		Assert.True(resultAnimator.GetBool("OrcLevel"));
		// The end event shows the leaderboard and hides the orc background and army slot 3.
		results.SendMessage("FadeOutAllTransactions", "end");
		Assert.True(results.object_Leaderboard.activeSelf);
		Assert.False(results.bg_orcs.activeSelf || results.characterArray[3].gameObject.activeSelf);
		results.SendMessage("OnCompleteNextButtonTrans");
		Assert.True(Game.waitingScreen);

		// The result screen's own sound toggle also mutes after 0.1 s.
		Toggle(BattleScene.Child("Sound", results.transform).AddComponent<tk2dUIToggleButton>(), results.gameObject, "OnClickSoundButton").IsOn = true;
		EngineHost.Run(0.1f);
		Assert.True(Sound.audiosource.mute);
		tk2dUIToggleButton screen = Toggle(results.button_fullscreen, results.gameObject, "OnClickSwitchScreenButton");
		screen.IsOn = true;
		Assert.Equal(new[] { 1920, 1080 }, new[] { Screen.width, Screen.height });
		screen.IsOn = false;
		Assert.Equal(new[] { 953, 536 }, new[] { Screen.width, Screen.height });
	}

	// The show-buttons clip: its events fade the share and next buttons in, its curves turn their colliders on.
	void ButtonsIn()
	{
		// Fires the clip's two events, enables both colliders as its curves would, then runs 0.3 s
		// for the fades.
		results.SendMessage("ShowButtons", "sharebutton");
		results.SendMessage("ShowButtons", "nextbutton");
		results.object_sharebutton.collider.enabled = results.object_nextbutton.collider.enabled = true;
		EngineHost.Run(0.3f);
	}

	[Fact]
	public void ShareWithoutConnectionDrainsTheBarAndWithItLogsInFirstThenSharesAndPosts()
	{
		// Starting and stopping the server leaves a port with nothing listening, so the first
		// share fails to connect.
		port = GameServer.Start();
		GameServer.Stop();
		Environment.SetEnvironmentVariable("WWW_REDIRECT", "http://127.0.0.1:" + port);
		LevelComplete();
		ButtonsIn();
		HBProgressiveLoadingBar bar = results.progress_loadingbar;
		// The bar shows at once; once the no-connection sign appears, 1.2 s later the bar is
		// hidden and drained to 0.
		BattleScene.Tap(results.object_sharebutton.transform);
		Assert.True(bar.gameObject.activeSelf);
		Until(() => bar.noInternetConncection.gameObject.activeSelf);
		EngineHost.Run(1.2f);
		Assert.False(bar.gameObject.activeSelf);
		Assert.Equal(0f, bar.progressbar.Value);

		// The server returns on the same port, so the redirect set earlier now reaches it.
		GameServer.Start(port);
		FB.HostSignIn("7", "Ann", "http://127.0.0.1/7/picture");
		BattleScene.Tap(results.object_sharebutton.transform);
		// A successful share hides the bar, leaves it full, clears the sharing flag and posts
		// 15,300 as the best.
		Until(() => results.sprite_shareSuccess.gameObject.activeSelf);
		Assert.False(results.sprite_shareUnsuccess.gameObject.activeSelf || bar.gameObject.activeSelf || Game.isFacebookSharingClicked);
		Assert.Equal(1f, bar.progressbar.Value);
		Until(() => Best(PlayerPrefs.GetInt("userId")) == 15300);
	}

	[Fact]
	public void WaitingScreenSitsInThePauseMenuAndGoesAfterItsTimeEvenPausedElsewhereAfterTenSeconds()
	{
		Launch();
		// Pausing first makes the waiting screen a child of the pause menu.
		Escape();
		// A 1 s lifetime: still present at 0.5 s, gone by 1.1 s, although time scale is 0 while
		// paused.
		Game.WaitingScreenActivate(true, "CONNECTION FAILED!", 1f);
		GameObject screen = Game.waitingScreen;
		HBWaitingScreen waiting = screen.GetComponent<HBWaitingScreen>();
		Assert.Same(pause.transform, screen.transform.parent);
		Assert.Equal("CONNECTION FAILED!", waiting.messageTextMesh.Text);
		Assert.True(waiting.messageTextMesh.GetComponent<MeshRenderer>().enabled);
		Assert.Equal(2500f, screen.transform.Find("Overlay").localScale.x);
		EngineHost.Run(0.5f);
		Assert.NotEqual(0f, waiting.waitingIndicator.localEulerAngles.z);
		Assert.True(screen);
		EngineHost.Run(0.6f);
		Assert.False(screen);

		// Outside a battle: no message hides the text, a second call reuses the screen, ten seconds remove it.
		Time.timeScale = 1f; // as the pause menu's main-menu confirm leaves it
		// The main-menu scene has no pause menu, so the screen stays at the root.
		Load("MainMenu");
		Game.WaitingScreenActivate(true);
		screen = Game.waitingScreen;
		Assert.Null(screen.transform.parent);
		MeshRenderer message = screen.GetComponent<HBWaitingScreen>().messageTextMesh.GetComponent<MeshRenderer>();
		Assert.False(message.enabled);
		Game.WaitingScreenActivate(true, "WAIT");
		Assert.Same(screen, Game.waitingScreen);
		Assert.True(message.enabled);
		// Ten seconds remove the reused screen: present at 9.9 s, gone at 10.1 s.
		EngineHost.Run(9.9f);
		Assert.True(screen);
		EngineHost.Run(0.2f);
		Assert.False(screen);
		Game.WaitingScreenActivate(true, "WAIT");
		screen = Game.waitingScreen;
		// Deactivating removes the screen within two frames.
		Game.WaitingScreenActivate(false);
		EngineHost.Run(2f / 60f);
		Assert.False(screen);
	}
}
