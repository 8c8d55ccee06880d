/*
 * Applies localized text and a language-specific font to the EasyFontTextMesh on the same object,
 * using the shared localization dictionary held by HBMonoDevelopSingleton. Awake takes the
 * object's own name as the lookup key and remembers the mesh's original font and, when materials
 * are not overridden, its material, so they can be restored later. OnEnable and LateUpdate read
 * the singleton's current language, fill the text through ArrangeTheTextLanguage and then pick a
 * font through ForFontChanging. SetGameplayMission and DescriptionLocalization are public and fill
 * faction descriptions chosen by the scene about to load rather than by the object's name.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class HBLocalizationSettings : MonoBehaviour
{
	/// <summary>
	/// Extra key under this object's entry, used only when textType is Character.
	/// </summary>
	public string charactername = string.Empty;

	public HBLocalizationSettings.TextType textType;

	private string currentLanguage = string.Empty;

	/// <summary>
	/// Set from transform.name in Awake, so renaming the GameObject changes which localization
	/// entry is read.
	/// </summary>
	private string keycodeId = string.Empty;

	private IDictionary dict_HBLocalizationRoot;

	private IDictionary dict_HBLocalization;

	private EasyFontTextMesh script_EasyFont;

	/// <summary>
	/// Cleared in Awake when the mesh already uses one of the HBLocalizationFont language fonts, so
	/// ForFontChanging then leaves the font and material alone.
	/// </summary>
	public bool isFontNeedtoUpdate = true;

	/// <summary>
	/// The font and material captured in Awake; ForFontChanging restores them for any language code
	/// without a dedicated font.
	/// </summary>
	public Font currentFont;

	public Material currentFontMask;

	private bool refreshLocalization;

	private void Awake()
	{
		// script_EasyFont and keycodeId are set only here, and every other method depends on them.
		if (GetComponent<EasyFontTextMesh>())
		{
			this.script_EasyFont = GetComponent<EasyFontTextMesh>();
			this.keycodeId = transform.name;
			this.currentFont = this.script_EasyFont.FontType;
			if (this.script_EasyFont.dontOverrideMaterials)
			{
				this.currentFontMask = GetComponent<MeshRenderer>().material;
			}
			if (HBLocalizationFont.Instance != null && 
				(this.script_EasyFont.FontType == HBLocalizationFont.Instance.garudaFont 
				|| this.script_EasyFont.FontType == HBLocalizationFont.Instance.lGSmartGothicRegularFont
				|| this.script_EasyFont.FontType == HBLocalizationFont.Instance.chiniseFont))
			{
				this.isFontNeedtoUpdate = false;
			}
		}
	}

	private void Start()
	{
	}

	private void OnEnable()
	{
		// With an empty language no text is looked up, but the font is still chosen below for
		// every text type, including None.
		if (this.textType != HBLocalizationSettings.TextType.None && Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage != string.Empty)
		{
			this.currentLanguage = Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage;
			// If the dictionary is not loaded yet, only the font changes.
			if (Singleton<HBMonoDevelopSingleton>.Instance.HBLocalizationDict != null)
			{
				this.ArrangeTheTextLanguage();
			}
		}
		this.ForFontChanging();
	}

	private void LateUpdate()
	{
		// Text is re-read on every frame while HBLocalizationFont's refreshFont flag stays true;
		// the font is re-chosen every frame regardless.
		if (gameObject.activeInHierarchy && this.textType != HBLocalizationSettings.TextType.None)
		{
			if (HBLocalizationFont.Instance && HBLocalizationFont.Instance.refreshFont)
			{
				this.currentLanguage = Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage;
				this.ArrangeTheTextLanguage();
			}
			this.ForFontChanging();
		}
	}

	private void ForFontChanging()
	{
		if (!this.isFontNeedtoUpdate)
		{
			return;
		}
		// TH, CN, HK and TW get fonts from HBLocalizationFont, and any other code gets the font
		// saved in Awake. Materials are swapped only when dontOverrideMaterials is set, matching
		// what Awake saved.
		if (Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage == "TH")
		{
			this.script_EasyFont.FontType = HBLocalizationFont.Instance.garudaFont;
			if (this.script_EasyFont.dontOverrideMaterials)
			{
				GetComponent<MeshRenderer>().material = HBLocalizationFont.Instance.garudaFontMask;
			}
		}
		else if (Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage == "CN")
		{
			// CN falls back to lGSmartGothicRegularFont when no chiniseFont is assigned.
			if (HBLocalizationFont.Instance.chiniseFont != null)
			{
				this.script_EasyFont.FontType = HBLocalizationFont.Instance.chiniseFont;
				if (this.script_EasyFont.dontOverrideMaterials)
				{
					GetComponent<MeshRenderer>().material = HBLocalizationFont.Instance.chiniseFontMask;
				}
			}
			else
			{
				this.script_EasyFont.FontType = HBLocalizationFont.Instance.lGSmartGothicRegularFont;
				if (this.script_EasyFont.dontOverrideMaterials)
				{
					GetComponent<MeshRenderer>().material = HBLocalizationFont.Instance.lGSmartGothicRegularFontMask;
				}
			}
		}
		else if (Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage == "HK")
		{
			this.script_EasyFont.FontType = HBLocalizationFont.Instance.lGSmartGothicRegularFont;
			if (this.script_EasyFont.dontOverrideMaterials)
			{
				GetComponent<MeshRenderer>().material = HBLocalizationFont.Instance.lGSmartGothicRegularFontMask;
			}
		}
		else if (Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage == "TW")
		{
			this.script_EasyFont.FontType = HBLocalizationFont.Instance.lGSmartGothicRegularFont;
			if (this.script_EasyFont.dontOverrideMaterials)
			{
				GetComponent<MeshRenderer>().material = HBLocalizationFont.Instance.lGSmartGothicRegularFontMask;
			}
		}
		else
		{
			this.script_EasyFont.FontType = this.currentFont;
			if (this.script_EasyFont.dontOverrideMaterials)
			{
				GetComponent<MeshRenderer>().material = this.currentFontMask;
			}
		}
	}

	/// <summary>
	/// Walks the dictionary as root[ConvertCodeToWord(language)][section][keycodeId], with one more
	/// level, charactername, for Character objects. The entry found must supply label, size,
	/// linespacing and colorstyle as strings, plus colorTop, and colorButtom for gradients.
	/// </summary>
	private void ArrangeTheTextLanguage()
	{
		this.dict_HBLocalizationRoot = Singleton<HBMonoDevelopSingleton>.Instance.HBLocalizationDict;
		string code = Singleton<HBMonoDevelopSingleton>.Instance.ConvertCodeToWord(this.currentLanguage);
		this.dict_HBLocalization = (this.dict_HBLocalizationRoot[code] as IDictionary);
		IDictionary typeDictionary = this.dict_HBLocalization[this.CurrentTextType()] as IDictionary;
		IDictionary entry;
		if (this.textType == HBLocalizationSettings.TextType.Character)
		{
			IDictionary keyDictionary = typeDictionary[this.keycodeId] as IDictionary;
			entry = (keyDictionary[this.charactername] as IDictionary);
			// For the herohasjoined key, charactername is replaced by the faction name of the
			// currently loaded scene.
			if (this.keycodeId == "herohasjoined")
			{
				entry = (keyDictionary[this.GetCharacterAsCurrentLevel()] as IDictionary);
			}
		}
		else
		{
			entry = (typeDictionary[this.keycodeId] as IDictionary);
		}
		string uppercaseWholeString = Singleton<HBMonoDevelopSingleton>.Instance.UppercaseWholeString((string)entry["label"]);
		// A literal backslash followed by N in the label marks a line break and becomes a real
		// newline.
		if (uppercaseWholeString.Contains("\\N"))
		{
			uppercaseWholeString = uppercaseWholeString.Replace("\\N", "\n");
		}
		this.script_EasyFont.Text = uppercaseWholeString;
		// Invariant culture makes a value such as "1.5" parse the same on devices whose locale
		// uses a decimal comma.
		this.script_EasyFont.Size = float.Parse((string)entry["size"], CultureInfo.InvariantCulture);
		this.script_EasyFont.LineSpacing = float.Parse((string)entry["linespacing"], CultureInfo.InvariantCulture);
		bool wasHidden = false;
		// A top color alpha of 0.5 or less counts as faded out. After the new colors are applied,
		// alpha is set back to 0 so the parsed color does not make the text visible again.
		if (this.script_EasyFont.FontColorTop.a <= 0.5f)
		{
			wasHidden = true;
		}
		// Any colorstyle other than single or gradient leaves the fill style and colors unchanged.
		if ((string)entry["colorstyle"] == "single")
		{
			this.script_EasyFont.FillColorStyle = EasyFontTextMesh.FILL_COLOR_STYLE.single;
			this.script_EasyFont.FontColorTop = Singleton<HBMonoDevelopSingleton>.Instance.ParseColor32((string)entry["colorTop"]);
			if (wasHidden)
			{
				wasHidden = false;
				this.script_EasyFont.SetEasyFontColorAlpha(0f);
			}
		}
		else if ((string)entry["colorstyle"] == "gradient")
		{
			this.script_EasyFont.FillColorStyle = EasyFontTextMesh.FILL_COLOR_STYLE.gradient;
			this.script_EasyFont.FontColorTop = Singleton<HBMonoDevelopSingleton>.Instance.ParseColor32((string)entry["colorTop"]);
			this.script_EasyFont.FontColorBottom = Singleton<HBMonoDevelopSingleton>.Instance.ParseColor32((string)entry["colorButtom"]);
			if (wasHidden)
			{
				wasHidden = false;
				this.script_EasyFont.SetEasyFontColorAlpha(0f);
				this.script_EasyFont.SetEasyFontColorAlpha(0f);
			}
		}
	}

	/// <summary>
	/// Maps the enum to its section name in the language dictionary. None yields an empty string,
	/// but both callers skip None objects.
	/// </summary>
	private string CurrentTextType()
	{
		string result = string.Empty;
		if (this.textType == HBLocalizationSettings.TextType.Button)
		{
			result = "buttons";
		}
		else if (this.textType == HBLocalizationSettings.TextType.Label)
		{
			result = "labels";
		}
		else if (this.textType == HBLocalizationSettings.TextType.Character)
		{
			result = "character";
		}
		return result;
	}

	/// <summary>
	/// Any scene other than the four faction scenes falls back to humans.
	/// </summary>
	private string GetCharacterAsCurrentLevel()
	{
		string result = string.Empty;
		if (Application.loadedLevelName == HBTagManager.SceneName.dwarfLevel)
		{
			result = "dwarves";
		}
		else if (Application.loadedLevelName == HBTagManager.SceneName.elfLevel)
		{
			result = "elves";
		}
		else if (Application.loadedLevelName == HBTagManager.SceneName.humanLevel)
		{
			result = "humans";
		}
		else if (Application.loadedLevelName == HBTagManager.SceneName.orcLevel)
		{
			result = "orcs";
		}
		else
		{
			result = "humans";
		}
		return result;
	}

	/// <summary>
	/// Chooses the gameStartDescription entry by sceneToLoad, so it describes the level about to be
	/// entered; dwarves is used when sceneToLoad matches none. Only the top color is set, and the
	/// fill style stays as it was.
	/// </summary>
	public void SetGameplayMission()
	{
		IDictionary dictionary = Singleton<HBMonoDevelopSingleton>.Instance.HBLocalizationDict;
		dictionary = (dictionary[Singleton<HBMonoDevelopSingleton>.Instance.ConvertCodeToWord(Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage)] as IDictionary);
		IDictionary characterDictionary = dictionary["character"] as IDictionary;
		IDictionary gameStartDictionary = characterDictionary["gameStartDescription"] as IDictionary;
		IDictionary entry = gameStartDictionary["dwarves"] as IDictionary;
		if (Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad == HBTagManager.SceneName.dwarfLevel)
		{
			entry = (gameStartDictionary["dwarves"] as IDictionary);
		}
		else if (Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad == HBTagManager.SceneName.elfLevel)
		{
			entry = (gameStartDictionary["elves"] as IDictionary);
		}
		else if (Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad == HBTagManager.SceneName.humanLevel)
		{
			entry = (gameStartDictionary["humans"] as IDictionary);
		}
		else if (Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad == HBTagManager.SceneName.orcLevel)
		{
			entry = (gameStartDictionary["orcs"] as IDictionary);
		}
		string uppercaseWholeString = Singleton<HBMonoDevelopSingleton>.Instance.UppercaseWholeString((string)entry["label"]);
		if (uppercaseWholeString.Contains("\\N"))
		{
			uppercaseWholeString = uppercaseWholeString.Replace("\\N", "\n");
		}
		this.script_EasyFont.Text = uppercaseWholeString;
		this.script_EasyFont.Size = float.Parse((string)entry["size"], CultureInfo.InvariantCulture);
		this.script_EasyFont.LineSpacing = float.Parse((string)entry["linespacing"], CultureInfo.InvariantCulture);
		this.script_EasyFont.FontColorTop = Singleton<HBMonoDevelopSingleton>.Instance.ParseColor32((string)entry["colorTop"]);
	}

	/// <summary>
	/// Same lookup and defaults as SetGameplayMission, but reads the missionDescription section.
	/// </summary>
	public void DescriptionLocalization()
	{
		IDictionary dictionary = Singleton<HBMonoDevelopSingleton>.Instance.HBLocalizationDict;
		dictionary = (dictionary[Singleton<HBMonoDevelopSingleton>.Instance.ConvertCodeToWord(Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage)] as IDictionary);
		IDictionary characterDictionary = dictionary["character"] as IDictionary;
		IDictionary missionDictionary = characterDictionary["missionDescription"] as IDictionary;
		IDictionary entry = missionDictionary["dwarves"] as IDictionary;
		if (Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad == HBTagManager.SceneName.dwarfLevel)
		{
			entry = (missionDictionary["dwarves"] as IDictionary);
		}
		else if (Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad == HBTagManager.SceneName.elfLevel)
		{
			entry = (missionDictionary["elves"] as IDictionary);
		}
		else if (Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad == HBTagManager.SceneName.humanLevel)
		{
			entry = (missionDictionary["humans"] as IDictionary);
		}
		else if (Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad == HBTagManager.SceneName.orcLevel)
		{
			entry = (missionDictionary["orcs"] as IDictionary);
		}
		string uppercaseWholeString = Singleton<HBMonoDevelopSingleton>.Instance.UppercaseWholeString((string)entry["label"]);
		if (uppercaseWholeString.Contains("\\N"))
		{
			uppercaseWholeString = uppercaseWholeString.Replace("\\N", "\n");
		}
		this.script_EasyFont.Text = uppercaseWholeString;
		this.script_EasyFont.Size = float.Parse((string)entry["size"], CultureInfo.InvariantCulture);
		this.script_EasyFont.LineSpacing = float.Parse((string)entry["linespacing"], CultureInfo.InvariantCulture);
		this.script_EasyFont.FontColorTop = Singleton<HBMonoDevelopSingleton>.Instance.ParseColor32((string)entry["colorTop"]);
	}

	/// <summary>
	/// Unity stores the chosen value as its integer, so reordering members changes the type of
	/// objects already configured in scenes.
	/// </summary>
	public enum TextType
	{
		Button,
		Label,
		None,
		Character
	}
}
