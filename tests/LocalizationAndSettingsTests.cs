/*
 * Exercises the game singleton's localization, font swapping, title logo, sound settings and a few
 * helpers through the engine host. Each test starts the singleton by stepping one frame, then
 * drives it with language changes, scene loads and direct calls. Entry walks the loaded
 * localization data by key path, so a test can edit an entry before any text reads it. Fonts
 * supplies the font component, and Text builds a mesh with its settings before activating it.
 * ChangeLanguage sets the code, notifies the font component and runs three frames so the texts
 * refresh before anything is asserted.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using Xunit;

// Jobs 2 (localized texts), 3 (title logo), 5 (sound settings) and 25 (helpers).
public class LocalizationAndSettingsTests : EngineTest
{
	// A private field ConnectIfRequired fills from the child of the same name.
	class Linked : MonoBehaviour
	{
		/// <summary>
		/// Slot exposes this field read-only, so the helper test can compare it with the child's
		/// transform after the connection.
		/// </summary>
		Transform weaponSlot = null;
		public Transform Slot { get { return weaponSlot; } }
	}

	/// <summary>
	/// The language is set only after that first step, so Start has already loaded its data when
	/// the chosen code takes effect. The EN default suits most tests, and Game("JP") covers an
	/// unlisted code.
	/// </summary>
	static HBMonoDevelopSingleton Game(string language = "EN")
	{
		HBMonoDevelopSingleton game = Singleton<HBMonoDevelopSingleton>.Instance;
		EngineHost.Step(1f / 60f); // Start: volumes, then the localization file
		game.currentLanguage = language;
		return game;
	}

	/// <summary>
	/// Each key indexes one level deeper, so Entry("FR", "buttons", "Dwarves") returns that
	/// button's French entry. The cast requires every step on the path to be a dictionary. The
	/// returned dictionary is the singleton's own object, so writes to it change what texts read
	/// afterwards.
	/// </summary>
	static IDictionary Entry(params string[] path)
	{
		IDictionary d = Singleton<HBMonoDevelopSingleton>.Instance.HBLocalizationDict;
		foreach (string key in path) d = (IDictionary)d[key];
		return d;
	}

	/// <summary>
	/// The fonts and masks carry distinct names, so asserts can tell which one a text received by
	/// reference or by name. The Chinese font defaults to null, which covers CN with no Chinese
	/// font.
	/// </summary>
	static HBLocalizationFont Fonts(Font chinese = null)
	{
		HBLocalizationFont fonts = new GameObject("LocalizationFont").AddComponent<HBLocalizationFont>();
		fonts.garudaFont = new Font { name = "garuda" };
		fonts.lGSmartGothicRegularFont = new Font { name = "gothic" };
		fonts.chiniseFont = chinese;
		fonts.garudaFontMask = new Material { name = "garudaMask" };
		fonts.lGSmartGothicRegularFontMask = new Material { name = "gothicMask" };
		fonts.chiniseFontMask = new Material { name = "chineseMask" };
		return fonts;
	}

	// A text as a scene holds it: the mesh set up first, then the object becomes active.
	static EasyFontTextMesh Text(string name, HBLocalizationSettings.TextType type, Font font = null, string character = "", float alpha = 1f)
	{
		GameObject go = new GameObject(name);
		// While the object is inactive, the font, colour, renderer and settings are all assigned
		// before any of them starts.
		go.SetActive(false);
		EasyFontTextMesh mesh = go.AddComponent<EasyFontTextMesh>();
		// A text with no font of its own gets one named base, which the first test expects back
		// after switching from TH to EN.
		mesh.FontType = font ?? new Font { name = "base" };
		// The red top colour with the given alpha is what the tests see replaced by white or a
		// gradient, kept under an unknown colour style, or taken to 0 when alpha starts below 1.
		mesh.FontColorTop = new Color(1f, 0f, 0f, alpha);
		mesh.dontOverrideMaterials = true;
		// MaskOf reads this material's name back, and the asserts use StartsWith to allow for the
		// name Unity gives an instanced material.
		go.AddComponent<MeshRenderer>().material = new Material { name = "baseMask" };
		HBLocalizationSettings settings = go.AddComponent<HBLocalizationSettings>();
		settings.textType = type;
		settings.charactername = character;
		go.SetActive(true);
		return mesh;
	}

	/// <summary>
	/// Three frames at 60 fps pass after the font component is told, so each text's settings can
	/// reload its entry and font before the caller asserts.
	/// </summary>
	static void ChangeLanguage(string code)
	{
		Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage = code;
		HBLocalizationFont.Instance.LanguageChanged();
		EngineHost.Run(3f / 60f);
	}

	static string MaskOf(EasyFontTextMesh mesh) { return mesh.GetComponent<MeshRenderer>().material.name; }

	[Fact]
	public void LocalizedTextShowsItsEntryAndReloadsAndSwapsFontOnLanguageChange()
	{
		Game();
		HBLocalizationFont fonts = Fonts();
		EasyFontTextMesh text = Text("Dwarves", HBLocalizationSettings.TextType.Button);
		// One frame lets the new text read its EN entry: the label upper-cased, size 34, line
		// spacing 1 and a white top colour replacing the red.
		EngineHost.Step(1f / 60f);
		Assert.Equal("DWARVES", text.Text);
		Assert.Equal(34f, text.Size);
		Assert.Equal(1f, text.LineSpacing);
		Assert.Equal(Color.white, text.FontColorTop);

		IDictionary fr = Entry("FR", "buttons", "Dwarves");
		// The entry holds a backslash and an n as two characters, and the text shows them as a
		// line break with the rest upper-cased: LES NAINS, a new line, UNIS.
		fr["label"] = "Les nains\\nunis";
		fr["size"] = "30";
		fr["linespacing"] = "1.5";
		fr["colorstyle"] = "gradient";
		// Colours are four bracketed components from 0 to 255, so 255,0,0,255 reads as red for the
		// top and 0,0,255,255 as blue for the gradient's bottom.
		fr["colorTop"] = "(255,0,0,255)";
		fr["colorButtom"] = "(0,0,255,255)";
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a decimal comma: the data's points still read as points
		// The culture is restored in finally, so a failed change cannot carry the comma culture
		// into the asserts below or into later tests.
		try { ChangeLanguage("FR"); } finally { CultureInfo.CurrentCulture = culture; }
		Assert.Equal("LES NAINS\nUNIS", text.Text);
		Assert.Equal(30f, text.Size);
		Assert.Equal(1.5f, text.LineSpacing);
		Assert.Equal(EasyFontTextMesh.FILL_COLOR_STYLE.gradient, text.FillColorStyle);
		Assert.Equal(Color.red, text.FontColorTop);
		Assert.Equal(new Color(0f, 0f, 1f, 1f), text.FontColorBottom);

		// TH gives the garuda font and its mask, and returning to EN restores the text's own base
		// font and mask.
		ChangeLanguage("TH");
		Assert.Same(fonts.garudaFont, text.FontType);
		Assert.StartsWith("garudaMask", MaskOf(text));
		ChangeLanguage("EN");
		Assert.Equal("base", text.FontType.name);
		Assert.StartsWith("baseMask", MaskOf(text));
	}

	[Fact]
	public void ChineseScriptsUseTheirFontsAndLanguageFontTextsAreLeftAlone()
	{
		Game();
		HBLocalizationFont fonts = Fonts();
		EasyFontTextMesh text = Text("Elves", HBLocalizationSettings.TextType.Button);
		// This text already uses the garuda font, so the loop also checks that no Chinese code
		// replaces it.
		EasyFontTextMesh thai = Text("Orcs", HBLocalizationSettings.TextType.Button, fonts.garudaFont);
		// While no Chinese font is set, all three codes give the gothic font and its mask.
		foreach (string code in new[] { "HK", "TW", "CN" })
		{
			ChangeLanguage(code);
			Assert.Same(fonts.lGSmartGothicRegularFont, text.FontType); // CN without a Chinese font too
			Assert.StartsWith("gothicMask", MaskOf(text));
			Assert.Same(fonts.garudaFont, thai.FontType);
		}
		// Once a Chinese font exists, only CN is checked again, and it takes that font with the
		// chinese mask.
		fonts.chiniseFont = new Font { name = "chinese" };
		ChangeLanguage("CN");
		Assert.Same(fonts.chiniseFont, text.FontType);
		Assert.StartsWith("chineseMask", MaskOf(text));
	}

	[Fact]
	public void UnlistedLanguageFallsBackToEnglishAndHiddenTextsStayHidden()
	{
		// JP has no entry, so ConvertCodeToWord maps jp to EN while fr maps to FR. The test
		// expects currentCountry to read FR here.
		HBMonoDevelopSingleton game = Game("JP");
		Assert.Equal("EN", game.ConvertCodeToWord("jp"));
		Assert.Equal("FR", game.ConvertCodeToWord("fr"));
		Assert.Equal("FR", game.currentCountry);
		// Entries are edited before the texts are created, so each text's first read already uses
		// the changed label and colour style.
		Entry("EN", "labels", "you")["label"] = "You only";
		Entry("EN", "buttons", "Humans")["colorstyle"] = "outline";
		EasyFontTextMesh you = Text("you", HBLocalizationSettings.TextType.Label);
		// This text starts at alpha 0.4 and ends at 0, while the label created at alpha 1 keeps 1.
		EasyFontTextMesh hidden = Text("Orcs", HBLocalizationSettings.TextType.Button, alpha: 0.4f);
		EasyFontTextMesh other = Text("Humans", HBLocalizationSettings.TextType.Button);
		Assert.Equal("YOU ONLY", you.Text);
		// Labels get size 28, against 34 for the button in the first test.
		Assert.Equal(28f, you.Size);
		Assert.Equal(1f, you.FontColorTop.a);
		Assert.Equal("ORCS", hidden.Text);
		Assert.Equal(0f, hidden.FontColorTop.a);
		Assert.Equal("HUMANS", other.Text); // an unknown colour style keeps the colours
		Assert.Equal(Color.red, other.FontColorTop);
	}

	[Fact]
	public void ColourParsingReadsFourBracketedBytesAndRejectsOthers()
	{
		HBMonoDevelopSingleton game = Game();
		// The four numbers fill r, g, b and a in that order. 256 does not fit a byte and throws
		// OverflowException, and three numbers leave no fourth value, which throws
		// IndexOutOfRangeException.
		Color32 c = game.ParseColor32("(255,128,0,64)");
		Assert.Equal(new byte[] { 255, 128, 0, 64 }, new[] { c.r, c.g, c.b, c.a });
		Assert.Throws<OverflowException>(() => game.ParseColor32("(256,0,0,255)"));
		Assert.Throws<IndexOutOfRangeException>(() => game.ParseColor32("(1,2,3)"));
	}

	[Fact]
	public void CharacterAndMissionTextsPickTheirArmy()
	{
		HBMonoDevelopSingleton game = Game();
		EasyFontTextMesh hero = null, mission = null, start = null;
		// The texts are created inside the registered scene's builder, so they start while
		// ElfLevel is the loaded level.
		EngineHost.RegisterScene("ElfLevel", () =>
		{
			hero = Text("herohasjoined", HBLocalizationSettings.TextType.Character, character: "orcs");
			mission = Text("missionDescription", HBLocalizationSettings.TextType.Character, character: "orcs");
			start = Text("StartText", HBLocalizationSettings.TextType.None);
		});
		Application.LoadLevel("ElfLevel");
		EngineHost.Step(1f / 60f);
		Assert.Equal("THRANDUIL HAS JOINED THE BATTLE!", hero.Text); // by the loaded level
		// The mission text follows its character name, orcs, and takes size 26 from that entry.
		Assert.Equal("LEAD THE ORCS INTO BATTLE.\nHOLD THE LINE AGAINST THE FREE PEOPLES.", mission.Text);
		Assert.Equal(26f, mission.Size);

		// StartText has type None, so it only changes when SetGameplayMission or
		// DescriptionLocalization is called, and both pick the army from game.sceneToLoad.
		HBLocalizationSettings settings = start.GetComponent<HBLocalizationSettings>();
		game.sceneToLoad = HBTagManager.SceneName.orcLevel;
		// Values written with a decimal point must still read under a comma culture: 40.5 becomes
		// the size and 1.25 the line spacing, exactly.
		Entry("EN", "character", "gameStartDescription", "orcs")["size"] = "40.5";
		Entry("EN", "character", "missionDescription", "orcs")["linespacing"] = "1.25";
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a decimal comma
		try
		{
			settings.SetGameplayMission();
			Assert.Equal("DEFEAT THE FREE PEOPLES!", start.Text);
			Assert.Equal(40.5f, start.Size);
			settings.DescriptionLocalization();
			Assert.Equal(1.25f, start.LineSpacing);
		}
		finally { CultureInfo.CurrentCulture = culture; }
		// Pointing sceneToLoad at another level and calling DescriptionLocalization again rewrites
		// the same text for that army.
		Assert.Equal("LEAD THE ORCS INTO BATTLE.\nHOLD THE LINE AGAINST THE FREE PEOPLES.", start.Text);
		game.sceneToLoad = HBTagManager.SceneName.humanLevel;
		settings.DescriptionLocalization();
		Assert.Equal("LEAD THE HUMANS INTO BATTLE.\nHOLD THE LINE AGAINST THE ORCS.", start.Text);
		game.sceneToLoad = "MainMenu"; // no army level: the dwarves' text
		settings.DescriptionLocalization();
		Assert.Equal("LEAD THE DWARVES INTO BATTLE.\nHOLD THE LINE AGAINST THE ORCS.", start.Text);
	}

	[Fact]
	public void TitleLogoBecomesTheControllersFirstSpriteForTheLanguageOrEnglish()
	{
		Game("fr"); // as the native host sets it
		// The controller's first sprite is the old title, and after one frame the title script
		// puts its new logo in that slot.
		HBMainScreenController controller = new GameObject("MainMenuScreens").AddComponent<HBMainScreenController>();
		tk2dSprite old = new GameObject("OldTitle").AddComponent<tk2dSprite>();
		controller.sprite_AllSprite = new[] { old, new GameObject("Cloud").AddComponent<tk2dSprite>() };
		GameObject titleObject = new GameObject("Title");
		titleObject.SetActive(false);
		HBMainScreenTitle title = titleObject.AddComponent<HBMainScreenTitle>();
		title.mainScreenController = controller;
		titleObject.SetActive(true);
		EngineHost.Step(1f / 60f);

		tk2dSprite logo = controller.sprite_AllSprite[0];
		Assert.NotSame(old, logo);
		Assert.Same(titleObject.transform, logo.transform.parent);
		Assert.Equal(LayerMask.NameToLayer("Background"), logo.gameObject.layer);
		Assert.Equal(new Vector3(64f, 32f, 0f), logo.GetBounds().size);
		// The logo is parented to the title on the Background layer and measures 64 by 32, and the
		// title's sprite collection reports orthoSize 16.
		Assert.Equal(16f, title.spriteCollectionSize.orthoSize);
		Assert.Null(GameObject.Find("SpriteCollection")); // kept under the title, renamed
		// The title holds exactly two children, and rebuilding below replaces rather than adds, so
		// the count stays at two.
		Assert.Equal(2, titleObject.transform.childCount);

		// Deactivating and reactivating the title runs its setup again with the current language.
		titleObject.SetActive(false);
		Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage = "JP"; // not listed: the EN logo
		titleObject.SetActive(true);
		EngineHost.Step(1f / 60f);
		Assert.NotSame(logo, controller.sprite_AllSprite[0]);
		// Comparing with == uses Unity's destroyed-object equality, so this shows the previous
		// logo was destroyed and not just replaced in the array.
		Assert.True(logo == null);
		Assert.Equal(new Vector3(64f, 32f, 0f), controller.sprite_AllSprite[0].GetBounds().size);
		Assert.Equal(2, titleObject.transform.childCount);
	}

	[Fact]
	public void VolumesLoadAtStartAreSavedOnChangeAndMuteReachesTheListener()
	{
		// Only the music volume is saved before start, so 0.25 comes back while the sound volume
		// falls back to 1.
		PlayerPrefs.SetFloat("MusicVolume", 0.25f);
		HBMonoDevelopSingleton game = Game();
		Assert.Equal(0.25f, game.musicVolume);
		Assert.Equal(1f, game.soundVolume); // never saved

		// The arguments go sound first, then music, so 0.5 and 0.75 come back as soundVolume and
		// musicVolume after the reset.
		game.SoundSettingVolume(0.5f, 0.75f);
		game.SoundSettingMute(true);
		Assert.True(AudioListener.pause);
		Assert.True(game.muteVolume);
		// Mute is stored as the string True or False rather than as a number.
		Assert.Equal("True", PlayerPrefs.GetString("MuteVolume"));

		EngineHost.Reset(); // next launch
		game = Game();
		Assert.Equal(0.5f, game.soundVolume);
		Assert.Equal(0.75f, game.musicVolume);
		// The saved mute is read at start and pauses the listener again without any call to
		// SoundSettingMute.
		Assert.True(game.muteVolume && AudioListener.pause);
		game.SoundSettingMute(false);
		Assert.False(AudioListener.pause);
		Assert.Equal("False", PlayerPrefs.GetString("MuteVolume"));
	}

	[Fact]
	public void HelpersAnglesSpawnTimingConnectionsDeviceChecksAndNativeCallbacks()
	{
		HBSubSpawnPoint spawn = new GameObject("SubSpawn").AddComponent<HBSubSpawnPoint>();
		Assert.True(spawn.HasEnoughTimedSpawn()); // first time passes at once
		spawn.Spawn();
		Assert.False(spawn.HasEnoughTimedSpawn());
		// These two steps make exactly three seconds since Spawn, which still fails, so the wait
		// must be strictly longer; 3.1 s passes.
		EngineHost.Step(1f);
		EngineHost.Step(2f);
		Assert.False(spawn.HasEnoughTimedSpawn()); // exactly 3 s
		EngineHost.Step(0.1f);
		Assert.True(spawn.HasEnoughTimedSpawn());

		HBMonoDevelopSingleton game = Game();
		// The angle is signed: a vector to the right of forward gives +90, one to the left gives
		// -90, and one behind gives 180, each checked to three decimals.
		Assert.Equal(90f, HBUtilities.AngleBetweenTwoVectors(Vector3.forward, Vector3.right), 3);
		Assert.Equal(-90f, HBUtilities.AngleBetweenTwoVectors(Vector3.forward, new Vector3(-1f, 0f, 0f)), 3);
		Assert.Equal(180f, HBUtilities.AngleBetweenTwoVectors(Vector3.forward, new Vector3(0f, 0f, -1f)), 3);

		Linked linked = new GameObject("Knight").AddComponent<Linked>();
		GameObject slot = new GameObject("WeaponSlot");
		slot.transform.parent = linked.transform;
		// The child is found by the name given, WeaponSlot, under the object, and afterwards Slot
		// returns that child's transform.
		Connecter.ConnectIfRequired(linked, linked.Slot, "WeaponSlot");
		Assert.Same(slot.transform, linked.Slot);

		// Native code reaches the singleton by object name.
		GameObject.Find("HBMonoDevelopSingleton").SendMessage("SetLocalisationLanguage", "RU");
		Assert.Equal("RU", game.currentLanguage);
		// The base URL keeps the scheme, host, port and path but drops the query string and the
		// fragment.
		GameObject.Find("HBMonoDevelopSingleton").SendMessage("SetBaseUrl", "http://127.0.0.1:5080/bundles/game.unity3d?v=2#x");
		Assert.Equal("http://127.0.0.1:5080/bundles/game.unity3d", game.baseUrl);

		Assert.False(game.CheckNotCompatibleDevice()); // this host is no old iPhone
		Assert.Equal("OrcLevel", HBTagManager.SceneName.orcLevel);
		// At 40 fps the orc and dwarf level names gain the Low suffix, and the checks below show
		// the elf and human names do too even after the rate is set back to 60.
		game.frameratePerformance = 40f;
		Assert.Equal("OrcLevelLow", HBTagManager.SceneName.orcLevel);
		Assert.Equal("DwarfLevelLow", HBTagManager.SceneName.dwarfLevel);
		game.frameratePerformance = 60f; // stays low for the session
		Assert.True(game.IsLowPerformanceDevice());
		Assert.Equal("ElfLevelLow", HBTagManager.SceneName.elfLevel);
		Assert.Equal("HumanLevelLow", HBTagManager.SceneName.humanLevel);
	}
}
