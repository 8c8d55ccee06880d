/*
 * Drives the main menu's options, controls, army selection, loading screen and cloud scripts
 * through the engine host, building each scene in code the way a saved scene would hold it. Slots
 * fills a component's unset public fields with empty arrays or named child objects, and Fader
 * gives an object a fade control over a single text. Game starts the singleton and the kept sound
 * controller before any menu scene loads. Tests then send clicks, key presses, swipes and
 * animation events, step frames, and read back alphas, positions, colliders and saved preferences.
 * Dispose stops the local game server and clears the redirect variable, so no test inherits them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// Jobs 4 (options), 6 (controls), 7 (select army), 8 (loading screen), 21 (menu clouds).
public class MenuTests : EngineTest
{
	/// <summary>
	/// One frame at 60 fps; the tests count time in frames of this length.
	/// </summary>
	const float F = 1f / 60f;

	public override void Dispose()
	{
		GameServer.Stop();
		Environment.SetEnvironmentVariable("WWW_REDIRECT", null);
		base.Dispose();
	}

	static GameObject Obj(string name, Transform parent = null) { return BattleScene.Child(name, parent); }

	static T Add<T>(string name, Transform parent) where T : Component { return Obj(name, parent).AddComponent<T>(); }

	// Unassigned slots as a saved scene holds them: lists empty; objects, transforms and engine or plug-in
	// components on children named after their fields.
	static T Slots<T>(T c) where T : Component
	{
		// GetFields with no flags returns only public instance and static fields.
		foreach (FieldInfo f in c.GetType().GetFields())
		{
			Type type = f.FieldType;
			// Fields that already have a value are left alone, so a test can assign some slots by
			// hand before calling Slots.
			if (f.GetValue(c) != null) continue;
			// Arrays get a zero-length array rather than null. Components from the game's own
			// assembly, the one holding HBFadeControl, are never created here, so each test adds
			// its game scripts itself. Any other component is added on a new named child and
			// filled in turn by a recursive Slots.
			if (type.IsArray) f.SetValue(c, Array.CreateInstance(type.GetElementType(), 0));
			else if (type == typeof(GameObject)) f.SetValue(c, Obj(f.Name, c.transform));
			else if (type == typeof(Transform)) f.SetValue(c, Obj(f.Name, c.transform).transform);
			else if (typeof(Component).IsAssignableFrom(type) && type.Assembly != typeof(HBFadeControl).Assembly)
				f.SetValue(c, Slots(Obj(f.Name, c.transform).AddComponent(type)));
		}
		return c;
	}

	static void Click(Component c) { c.GetComponent<tk2dUIItem>().SimulateClick(); }

	// A fade control over one text (its first child), as the menus' rows, tips and buttons carry.
	static EasyFontTextMesh Fader(GameObject g, string textName = "Text")
	{
		// The text is added before any other child, so GetChild(0) in Text finds it. Slots then
		// fills the fade control's other fields, and its font list is set to this one text.
		EasyFontTextMesh text = Add<EasyFontTextMesh>(textName, g.transform);
		Slots(g.AddComponent<HBFadeControl>()).text_AllFonts = new[] { text };
		return text;
	}

	static EasyFontTextMesh Text(Transform t) { return t.GetChild(0).GetComponent<EasyFontTextMesh>(); }

	// The game singleton (volumes, texts) and the kept sound controller, started before any menu scene.
	static HBMonoDevelopSingleton Game()
	{
		HBMonoDevelopSingleton game = Singleton<HBMonoDevelopSingleton>.Instance;
		// The sound controller is created before the first frame, so its start-up runs together
		// with the singleton's, and later scenes reach it through
		// HBGameplaySoundController.instance.
		HBGameplaySoundController s = Obj("SoundController").AddComponent<HBGameplaySoundController>();
		s.audiosource = s.gameObject.AddComponent<AudioSource>();
		s.gameplayMission = new AudioClip("Mission", 2f);
		s.backgroundGameplay = new AudioClip("Battle", 90f);
		EngineHost.Step(F);
		return game;
	}

	// The main menu scene with its options panel open; the log-in progress bar starts hidden.
	static HBMainScreenOptions OpenOptions()
	{
		Game();
		HBMainScreenOptions o = null;
		EngineHost.RegisterScene("MainMenu", () =>
		{
			// The menu music source is named and tagged BGMusic, and the volume test finds it
			// again by that name.
			Obj("BGMusic").AddComponent<AudioSource>().tag = "BGMusic";
			Obj("LocalizationFont").AddComponent<HBLocalizationFont>();
			GameObject p = Obj("Options");
			o = p.AddComponent<HBMainScreenOptions>();
			o.toggleLanguage = Add<tk2dUIToggleButtonGroup>("Flags", p.transform);
			// The five flags run EN, FR, BR, JP and XX. Each is a button sending
			// OnClickLanguageSelectButton to the panel, and the tests click the last two for an
			// unlisted code and an unknown one.
			o.toggleLanguage.ToggleBtns = Array.ConvertAll(new[] { "EN", "FR", "BR", "JP", "XX" }, code =>
				BattleScene.Button(Obj(code, o.toggleLanguage.transform), p, "OnClickLanguageSelectButton").AddComponent<tk2dUIToggleButton>());
			// The loading bar is filled by its own Slots first, so errormessage exists and can be
			// given a renderer; the bar then starts inactive.
			o.progress_loadingbar = Slots(Obj("LoadingBar", p.transform).AddComponent<HBProgressiveLoadingBar>());
			o.progress_loadingbar.errormessage.gameObject.AddComponent<MeshRenderer>();
			o.progress_loadingbar.gameObject.SetActive(false);
			// Slots on the panel runs after the hand-made fields are set, so only the remaining
			// fields get children.
			Slots(o);
			// The tabs run Audio, Social, Language, so index 1 is the social page and index 2 the
			// language page in the tests.
			o.toggleButtonMobile.ToggleBtns = Array.ConvertAll(new[] { "Audio", "Social", "Language" }, tab =>
				BattleScene.Button(Obj(tab, o.s_OptionMobile.transform), p, "OnClick" + tab + "Button").AddComponent<tk2dUIToggleButton>());
			// The music thumb is wired to OnVolumeButtonUp, which the volume test reaches through
			// Click to save both volumes.
			BattleScene.Button(o.musicThumbButton.gameObject, p, "", "OnVolumeButtonUp");
			BattleScene.Button(o.b_FbLogin, p, "OnClickLogInButton");
			BattleScene.Button(o.b_FbLogout, p, "OnClickLogOutButton");
		});
		Application.LoadLevel("MainMenu");
		// Two frames let the loaded scene's objects start before the caller asserts.
		EngineHost.Run(2 * F);
		return o;
	}

	[Fact]
	public void OptionsShowSavedVolumesSaveSlidersChangeLanguageAndLogInAndOut()
	{
		// The local server's port goes into WWW_REDIRECT, and Dispose stops the server and clears
		// the variable.
		Environment.SetEnvironmentVariable("WWW_REDIRECT", "http://127.0.0.1:" + GameServer.Start());
		FB.HostSignIn("1001", "Ann Smith", "http://graph.example/1001/picture");
		// The saved 0.4 and 0.7 should appear as the music thumb's x position, the music bar and
		// the effects bar.
		PlayerPrefs.SetFloat("MusicVolume", 0.4f);
		PlayerPrefs.SetFloat("SoundVolume", 0.7f);
		HBMainScreenOptions o = OpenOptions();
		GameObject p = o.gameObject;
		Assert.True(o.s_Audio.gameObject.activeSelf);
		Assert.False(o.s_Socials.gameObject.activeSelf || o.s_Language.gameObject.activeSelf);
		Assert.Equal(0.4f, o.musicThumbButton.localPosition.x, 4);
		Assert.Equal(0.4f, o.musicProgressBar.Value, 4);
		Assert.Equal(0.7f, o.effectsProgressBar.Value, 4);

		// Dragging applies the volumes at once; letting go of a thumb saves them.
		o.musicProgressBar.Value = 0.2f;
		p.SendMessage("UpdateMusicVolume");
		o.effectsProgressBar.Value = 0.9f;
		p.SendMessage("UpdateEffectsVolume");
		// The menu music and the kept sound controller's source both take 0.2 while dragging,
		// before anything is saved.
		Assert.Equal(0.2f, GameObject.Find("BGMusic").GetComponent<AudioSource>().volume);
		Assert.Equal(0.2f, HBGameplaySoundController.instance.audiosource.volume);
		Click(o.musicThumbButton);
		Assert.Equal(0.2f, PlayerPrefs.GetFloat("MusicVolume"));
		Assert.Equal(0.9f, PlayerPrefs.GetFloat("SoundVolume"));

		// Language page: the current language's flag is on; another flag switches the language.
		Click(o.toggleButtonMobile.ToggleBtns[2]);
		Assert.True(o.s_Language.gameObject.activeSelf);
		Assert.True(o.toggleLanguage.ToggleBtns[0].IsOn);
		// Flag 2 is BR. Choosing it sets the language and sets refreshFont on the font component.
		Click(o.toggleLanguage.ToggleBtns[2]);
		Assert.Equal("BR", Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage);
		Assert.True(HBLocalizationFont.Instance.refreshFont);

		// Social page: log in (connection check, Facebook, game server), then log out.
		Click(o.toggleButtonMobile.ToggleBtns[1]);
		Assert.True(o.s_Socials.gameObject.activeSelf && o.b_FbLogin.activeSelf && !o.b_FbLogout.activeSelf);
		Click(o.b_FbLogin.transform);
		// Waits for the log-out button to show, by which time the log-in button and the progress
		// bar are hidden.
		Until(() => o.b_FbLogout.activeSelf);
		Assert.False(o.b_FbLogin.activeSelf || o.progress_loadingbar.gameObject.activeSelf);
		// Half a second passes before logging out, since the next test shows that taps closer
		// together than that are ignored.
		EngineHost.Run(0.5f);
		Click(o.b_FbLogout.transform);
		Assert.True(o.b_FbLogin.activeSelf && !o.b_FbLogout.activeSelf);
	}

	[Fact]
	public void LogInTapsWaitHalfASecondEvenWhilePausedAndNoConnectionDrainsTheBar()
	{
		// A server started and stopped at once leaves a port with nothing listening, so the log-in
		// finds no connection.
		int port = GameServer.Start();
		GameServer.Stop();
		Environment.SetEnvironmentVariable("WWW_REDIRECT", "http://127.0.0.1:" + port);
		// A saved access token makes the panel open as logged in, with the log-out button showing.
		PlayerPrefs.SetString("accessToken", "saved");
		HBMainScreenOptions o = OpenOptions();
		HBProgressiveLoadingBar bar = o.progress_loadingbar;
		Assert.True(o.b_FbLogout.activeSelf);
		// With the time scale at 0, the wait between taps still runs: the log-in tap right after
		// logging out is ignored, and the one 0.6 s later shows the bar.
		Time.timeScale = 0f;
		Click(o.b_FbLogout.transform);
		Click(o.b_FbLogin.transform);
		Assert.False(bar.gameObject.activeSelf);
		EngineHost.Run(0.6f);
		Click(o.b_FbLogin.transform);
		Assert.True(bar.gameObject.activeSelf);
		// The no-connection message appears, and within a further 1.5 s the bar is gone and the
		// log-in button is back.
		Until(() => bar.noInternetConncection.gameObject.activeSelf);
		Assert.True(bar.noInternetConncection.gameObject.activeSelf);
		EngineHost.Run(1.5f);
		Assert.False(bar.gameObject.activeSelf);
		Assert.True(o.b_FbLogin.activeSelf);
	}

	[Fact]
	public void LanguageChangedElsewhereReopensOnLanguagePageAndUnlistedFlagsFallBack()
	{
		HBMonoDevelopSingleton game = Singleton<HBMonoDevelopSingleton>.Instance;
		// The flag is raised before the scene opens, so the options open on the language page and
		// clear it.
		game.isLocaliLangChanged = true;
		game.currentLanguage = "FR";
		HBMainScreenOptions o = OpenOptions();
		Assert.True(o.s_Language.gameObject.activeSelf);
		Assert.False(game.isLocaliLangChanged);
		// XX, an unknown code, leaves FR in place, while JP is converted to EN as in the
		// localization tests.
		Click(o.toggleLanguage.ToggleBtns[4]);
		Assert.Equal("FR", game.currentLanguage);
		Click(o.toggleLanguage.ToggleBtns[3]);
		Assert.Equal("EN", game.currentLanguage);
	}

	// The main screen behind a panel, its title faded out while the panel is open.
	static HBMainScreenController MainScreen()
	{
		// Tests expect this title alpha back at 1 once a panel closes.
		HBMainScreenController m = Obj("MainMenuScreens").AddComponent<HBMainScreenController>();
		m.sprite_AllSprite = new[] { Add<tk2dSprite>("Title", m.transform) };
		m.sprite_AllSprite[0].SetSpriteColorAlpha(0f);
		return m;
	}

	static HBControlsMenu Controls(HBMainScreenController main)
	{
		GameObject p = Obj("Controls");
		// The object stays inactive while the frame sprite, the outlined keys text, the picture
		// material and the close button are set up, so the controls start with all of them in
		// place.
		p.SetActive(false);
		HBControlsMenu c = p.AddComponent<HBControlsMenu>();
		c.sprite_AllSprite = new[] { Add<tk2dSprite>("Frame", p.transform) };
		c.text_AllFonts = new[] { Add<EasyFontTextMesh>("Keys", p.transform) };
		// With the outline on, the close-out fade can also be checked on the outline colour's
		// alpha.
		c.text_AllFonts[0].EnableOutline = true;
		c.material_AllMat = new[] { Add<MeshRenderer>("Picture", p.transform) };
		c.material_AllMat[0].material = new Material();
		c.script_mainScreenController = main;
		// Slots creates object_CloseButton, which is then wired to send OnClickCloseButton to the
		// panel.
		BattleScene.Button(Slots(c).object_CloseButton, p, "OnClickCloseButton");
		p.SetActive(true);
		return c;
	}

	static float Alpha(HBControlsMenu c) { return c.sprite_AllSprite[0].color.a; }

	[Fact]
	public void ControlsFadeInAndTheCloseButtonFadesThemOutBackToTheMainScreen()
	{
		// The frame goes from alpha 0 to 1 within half a second of opening. Closing fades the
		// frame, the outline and the picture's material to 0 and brings the main title back to 1.
		HBMainScreenController main = MainScreen();
		HBControlsMenu c = Controls(main);
		Assert.Equal(0f, Alpha(c));
		EngineHost.Run(0.5f);
		Assert.Equal(1f, Alpha(c));
		Click(c.object_CloseButton.transform);
		EngineHost.Run(0.5f);
		Assert.Equal(0f, Alpha(c) + c.text_AllFonts[0].OutlineColor.a + c.material_AllMat[0].material.color.a);
		Assert.Equal(1f, main.sprite_AllSprite[0].color.a);
	}

	[Fact]
	public void EscapeHeldClosesControlsOnceUntilTheyOpenAgain()
	{
		// Escape is held for 0.3 s and then released, and the panel is faded out within 0.45 s in
		// all. Reopening by toggling the object allows it again, and a new press closes it within
		// 0.45 s.
		HBControlsMenu c = Controls(MainScreen());
		EngineHost.Run(0.5f);
		EngineHost.KeyDown(KeyCode.Escape);
		EngineHost.Run(0.3f);
		EngineHost.KeyUp(KeyCode.Escape);
		EngineHost.Run(0.15f);
		Assert.Equal(0f, Alpha(c));
		c.gameObject.SetActive(false);
		c.gameObject.SetActive(true);
		EngineHost.Run(0.5f);
		Assert.Equal(1f, Alpha(c));
		EngineHost.KeyDown(KeyCode.Escape);
		EngineHost.Run(0.45f);
		Assert.Equal(0f, Alpha(c));
	}

	static HBMainSelectArmyScreen SelectArmy(HBMainScreenController main)
	{
		GameObject p = Obj("SelectArmy");
		p.SetActive(false);
		HBMainSelectArmyScreen s = p.AddComponent<HBMainSelectArmyScreen>();
		p.AddComponent<HBSwipeDetect>();
		// The screen's animator field is private, so reflection sets it to an Animator added here,
		// whose StartTransaction and BeginBattle parameters the test reads.
		typeof(HBMainSelectArmyScreen).GetField("animator", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(s, p.AddComponent<Animator>());
		// Index i pairs an army, its name object, its best-score object and the saved-score key
		// that names the score's text.
		string[] armies = { "Elves", "Dwarves", "Humans", "Orcs" }, rows = { "ElvesScore", "DwarvesScore", "HumanScore", "OrcsScore" };
		Transform line = Obj("Characters", p.transform).transform;
		s.characterArray = new Transform[4];
		s.characterNameArray = new Transform[4];
		s.characterScoreArray = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			// Each army is a button sending OnClickSelectArmyButton to the screen, and it carries
			// a sprite.
			s.characterArray[i] = BattleScene.Button(Obj(armies[i], line), p, "OnClickSelectArmyButton").transform;
			s.characterArray[i].gameObject.AddComponent<tk2dSprite>();
			// The name and best-score objects each get a fade control over one text, and the score
			// text is named after its key.
			Fader((s.characterNameArray[i] = Obj(armies[i] + "Name", p.transform).transform).gameObject);
			Fader((s.characterScoreArray[i] = Obj(armies[i] + "Best", p.transform).transform).gameObject, rows[i]);
		}
		s.script_MainScreenController = main;
		BattleScene.Button(Slots(s).button_back.gameObject, p, "OnClickBackButton");
		p.SetActive(true);
		return s;
	}

	/// <summary>
	/// Raises the end of a swipe in the given direction through EasyTouch, as a touch would.
	/// </summary>
	static void Swipe(EasyTouch.SwipeType way) { EasyTouch.RaiseSwipeEnd(new Gesture { swipe = way }); }

	[Fact]
	public void SelectArmyShowsBestScoresSwipesGoesBackAndOpensTheLoadingScene()
	{
		EngineHost.RegisterScene("LoadingScene", () => Obj("LoadingScreen"));
		// Only the elves have a score above 0. 12345 shows with group separators from the n0
		// format, and the other rows, including the orcs' 0, are hidden.
		PlayerPrefs.SetInt("ElvesScore", 12345);
		PlayerPrefs.SetInt("OrcsScore", 0);
		HBMainScreenController main = MainScreen();
		HBMainSelectArmyScreen s = SelectArmy(main);
		Animator anim = s.GetComponent<Animator>();
		Assert.True(anim.GetBool("StartTransaction"));
		Assert.Equal(12345.ToString("n0"), Text(s.characterScoreArray[0]).Text);
		for (int i = 1; i < 4; i++) Assert.False(s.characterScoreArray[i].gameObject.activeSelf);

		// The move-in animation's event fades the rows in; armies can be picked once that is done.
		s.SendMessage("MoveInTransactionComplete");
		// Armies cannot be picked right after the event. Two seconds later the score has faded in,
		// and every army and the back button take taps.
		Assert.False(s.characterArray[0].collider.enabled);
		EngineHost.Run(2f);
		Assert.Equal(1f, Text(s.characterScoreArray[0]).FontColorTop.a);
		Assert.All(s.characterArray, t => Assert.True(t.collider.enabled));
		Assert.True(s.button_back.collider.enabled);

		// Left steps on to the dwarves; right twice steps back round to the orcs. Only the current name shows.
		Swipe(EasyTouch.SwipeType.Left);
		// Each move is given 2.1 s for its name to fade. From the dwarves at index 1, one right
		// swipe goes to 0 and the next wraps to 3, the orcs.
		EngineHost.Run(2.1f);
		Assert.Equal(1f, Text(s.characterNameArray[1]).FontColorTop.a);
		Swipe(EasyTouch.SwipeType.Right);
		Swipe(EasyTouch.SwipeType.Right);
		EngineHost.Run(2.1f);
		Assert.Equal(1f, Text(s.characterNameArray[3]).FontColorTop.a);
		for (int i = 0; i < 3; i++) Assert.Equal(0f, Text(s.characterNameArray[i]).FontColorTop.a);

		// Back brings the main title to full alpha within 1.2 s, hides the score row and loads no
		// level.
		Click(s.button_back);
		EngineHost.Run(1.2f);
		Assert.Equal(1f, main.sprite_AllSprite[0].color.a);
		Assert.False(s.characterScoreArray[0].gameObject.activeSelf);
		Assert.Equal("", Application.loadedLevelName);

		// Opened again: picking the elves sets their level and opens the loading scene; a second pick is ignored.
		s.gameObject.SetActive(false);
		s.gameObject.SetActive(true);
		s.SendMessage("MoveInTransactionComplete");
		EngineHost.Run(2f);
		Click(s.characterArray[0]);
		// The orcs' click comes while the elves' pick is under way and changes nothing.
		Click(s.characterArray[3]);
		Assert.Equal(HBTagManager.SceneName.elfLevel, Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad);
		Assert.True(anim.GetBool("BeginBattle"));
		// The loading scene is loaded within 0.6 s of the pick.
		EngineHost.Run(0.6f);
		Assert.Equal("LoadingScene", Application.loadedLevelName);
	}

	[Fact]
	public void SelectArmyWithoutScoresHidesEveryRowAndLetsArmiesBePickedAtOnce()
	{
		// With no saved scores, the move-in event enables the armies and the back button at once,
		// with no frames stepped.
		HBMainSelectArmyScreen s = SelectArmy(MainScreen());
		s.SendMessage("MoveInTransactionComplete");
		Assert.All(s.characterArray, t => Assert.True(t.collider.enabled));
		Assert.True(s.button_back.collider.enabled);
	}

	// The battle level: its HUD hands the loading screen its cameras and audio source. The HUD's own
	// start-up is another job (10), so that script stays disabled here.
	static void Level()
	{
		GameObject ui = Obj("GameplayUI");
		// The HUD is tagged so the test can find it with FindGameObjectWithTag.
		ui.tag = "GameplayUI";
		ui.AddComponent<AudioSource>();
		HBGameplayUIController c = ui.AddComponent<HBGameplayUIController>();
		c.enabled = false;
		c.camera_gameplayUi = Obj("UICamera", ui.transform).transform;
		c.camera_background = Obj("BackgroundCamera", ui.transform).transform;
		// The background camera holds a renderer with its own material and starts inactive.
		Add<MeshRenderer>("Background", c.camera_background).material = new Material();
		c.camera_background.gameObject.SetActive(false);
	}

	// The loading scene opened for the orcs' level (in the build or not yet).
	static HBLoadingScene OpenLoading(bool levelInBuild)
	{
		HBMonoDevelopSingleton game = Game();
		game.sceneToLoad = HBTagManager.SceneName.orcLevel;
		HBLoadingScene l = null;
		EngineHost.RegisterScene("LoadingScene", () =>
		{
			GameObject p = Obj("LoadingScreen");
			l = p.AddComponent<HBLoadingScene>();
			// Of three tip objects, the first holds the mission description and the other two are
			// tips, each with a fade control over one text.
			l.objects_TipsMobile = new[] { Obj("Mission", p.transform), Obj("Tip1", p.transform), Obj("Tip2", p.transform) };
			l.missionDescriptionMobile = Fader(l.objects_TipsMobile[0]);
			Fader(l.objects_TipsMobile[1]);
			Fader(l.objects_TipsMobile[2]);
			// Slots runs after the tips are set, so it fills only the remaining fields, which then
			// get their own texts.
			Slots(l);
			Fader(l.gameplayMission);
			Fader(l.progressStatus);
			Fader(BattleScene.Button(l.playGameButton, p, "OnClickStartButton"));
		});
		// Registering the level only when asked lets the percent test begin with the level's data
		// absent.
		if (levelInBuild) EngineHost.RegisterScene(game.sceneToLoad, Level);
		Application.LoadLevel("LoadingScene");
		EngineHost.Run(2 * F);
		return l;
	}

	[Fact]
	public void LoadingScreenShowsTheArmyCyclesTipsLoadsTheLevelAndStartsTheMission()
	{
		HBLoadingScene l = OpenLoading(true);
		HBMonoDevelopSingleton game = Singleton<HBMonoDevelopSingleton>.Instance;
		game.overallscore = game.finalscore = 4200;
		// The first character shows the orcs' hero sprite and name, the mission text has a line
		// break, and canGamestart stays false until Play.
		Assert.Equal("orc_hero", l.character1.spriteName);
		Assert.Equal("BOLG", l.character1Text.Text);
		Assert.Contains("\n", l.missionDescriptionMobile.Text);
		Assert.Equal("DEFEAT THE FREE PEOPLES!", l.gameplayMissionText.Text);
		Assert.False(game.canGamestart);

		// Within 3.5 s the level is loaded, the percent reads 100% and the play button shows,
		// while the HUD camera waits off to the side at x -1000.
		EngineHost.Run(3.5f);
		Assert.Equal("OrcLevel", Application.loadedLevelName);
		Assert.Equal("100%", l.loadingPercentageText.Text);
		Assert.True(l.playGameButton.activeSelf);
		GameObject ui = GameObject.FindGameObjectWithTag("GameplayUI");
		Transform uiCamera = ui.GetComponent<HBGameplayUIController>().camera_gameplayUi;
		Assert.Equal(-1000f, uiCamera.localPosition.x);

		// Tips take turns until the game starts: each new one comes in as the last leaves.
		List<int> shown = new List<int>();
		bool[] was = new bool[3];
		// 780 frames make 13 s. shown records each tip changing from hidden to shown, and the
		// first four must be the mission, tip 1, tip 2, then the mission again.
		for (int f = 0; f < 780; f++)
		{
			for (int i = 0; i < 3; i++)
			{
				if (l.objects_TipsMobile[i].activeSelf && !was[i]) shown.Add(i);
				was[i] = l.objects_TipsMobile[i].activeSelf;
			}
			EngineHost.Step(F);
		}
		Assert.Equal(new[] { 0, 1, 2, 0 }, shown.GetRange(0, 4));

		// Play shows the mission and hides the button, and it lets the game start and moves the
		// HUD camera to 0. It also puts the mission clip on the HUD's source, starts the battle
		// music on the sound controller and resets overallscore from 4200 to 0.
		Click(l.playGameButton.transform);
		EngineHost.Run(1f);
		Assert.True(l.gameplayMission.activeSelf && !l.playGameButton.activeSelf);
		Assert.True(game.canGamestart);
		Assert.Equal(0f, uiCamera.localPosition.x);
		HBGameplaySoundController sound = HBGameplaySoundController.instance;
		Assert.Same(sound.gameplayMission, ui.GetComponent<AudioSource>().clip);
		Assert.Same(sound.backgroundGameplay, sound.audiosource.clip);
		Assert.True(sound.audiosource.isPlaying);
		Assert.Equal(0, game.overallscore);
		// About 3.2 s later the loading screen object is destroyed, so l compares equal to null.
		EngineHost.Run(3.2f);
		Assert.True(l == null);
	}

	[Fact]
	public void LoadingPercentWaitsForTheLevelThenCountsTruncatedToAHundredWithTheBarInverted()
	{
		// The level is not registered, so after 4 s the percent still reads 0%, the bar is full
		// and the play button stays hidden.
		HBLoadingScene l = OpenLoading(false);
		EngineHost.Run(4f);
		Assert.Equal("0%", l.loadingPercentageText.Text);
		Assert.Equal(1f, l.progressValueBar.Value);
		Assert.False(l.playGameButton.activeSelf);

		// The level's data arrives: the percent rises, truncated, while the bar empties in step.
		EngineHost.RegisterScene(Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad, Level);
		List<int> seen = new List<int>();
		// Stepping stops after 300 frames or once the play button shows, and each distinct percent
		// is recorded in order.
		for (int f = 0; f < 300 && !l.playGameButton.activeSelf; f++)
		{
			EngineHost.Step(F);
			int pct = int.Parse(l.loadingPercentageText.Text.TrimEnd('%'));
			// The bar must be one minus the percent: at 30% it is about 0.7, and the range allows
			// up to 0.01 more because the percent is truncated.
			Assert.InRange(1f - l.progressValueBar.Value - pct / 100f, -0.0001f, 0.01f);
			if (seen.Count == 0 || seen[seen.Count - 1] != pct) seen.Add(pct);
		}
		// The first values are 0, 30, 60 and 90, then 99 is reached before the final 100, and
		// every value is higher than the one before.
		Assert.Equal(new[] { 0, 30, 60, 90 }, seen.GetRange(0, 4));
		Assert.Contains(99, seen);
		Assert.Equal(100, seen[seen.Count - 1]);
		for (int i = 1; i < seen.Count; i++) Assert.True(seen[i] > seen[i - 1]);
	}

	// Lowest and highest x over some frames.
	static float[] Span(Transform t, int frames)
	{
		// Starting at the extremes lets the first frame's x set both bounds.
		float[] r = { float.MaxValue, float.MinValue };
		for (int f = 0; f < frames; f++)
		{
			EngineHost.Step(F);
			r[0] = Math.Min(r[0], t.localPosition.x);
			r[1] = Math.Max(r[1], t.localPosition.x);
		}
		return r;
	}

	[Fact]
	public void CloudSlidesInDriftsEvenWhilePausedAndSlidesOut()
	{
		HBCloudControls c = Obj("Cloud1").AddComponent<HBCloudControls>();
		c.gameObject.AddComponent<SpriteRenderer>();
		c.canMoveTo = HBCloudControls.MoveDirection.MoveLeft;
		Transform t = c.transform;
		// The cloud starts at x 100 and is set to move left.
		t.localPosition = new Vector3(100f, 50f, 0f);
		EngineHost.Step(F);
		// MoveCloud puts it 15 to the right, at 115, holds it there for 0.45 s, and within 24 more
		// frames it comes back to 100.
		c.MoveCloud();
		Assert.Equal(115f, t.localPosition.x);
		EngineHost.Run(0.45f);
		Assert.Equal(115f, t.localPosition.x);
		Assert.Equal(100f, Span(t, 24)[0], 3);

		// With time stopped, the cloud still drifts between about 100 and 108 over 240 frames,
		// which is four seconds.
		Time.timeScale = 0f;
		float[] drift = Span(t, 240);
		Assert.InRange(drift[0], 99.99f, 100.5f);
		Assert.InRange(drift[1], 107.5f, 108.01f);

		float from = t.localPosition.x;
		// HideCloud carries the cloud 97.5 to the right of where it was within 2 s, keeps y at 50
		// and shrinks its x scale below 1.
		c.HideCloud();
		EngineHost.Run(2f);
		Assert.Equal(from + 97.5f, t.localPosition.x, 3);
		Assert.Equal(50f, t.localPosition.y);
		Assert.True(t.localScale.x < 1f);
	}
}
