using UnityEngine;
using System.Collections;

/// <summary>
/// The fonts and font materials for languages the default font cannot show (TH; CN, HK, TW), and
/// the switch that makes every visible HBLocalizationSettings reload its text.
/// </summary>
public class HBLocalizationFont : MonoBehaviour
{
	public static HBLocalizationFont Instance { get; private set; }

	public Font garudaFont;
	public Font lGSmartGothicRegularFont;
	public Font chiniseFont;

	public Material garudaFontMask;
	public Material lGSmartGothicRegularFontMask;
	public Material chiniseFontMask;

	// Read by HBLocalizationSettings.LateUpdate: while set, each visible text reloads its entry.
	public bool refreshFont;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Called after currentLanguage changes. refreshFont stays set for two frames, so every
	/// visible text's LateUpdate sees it at least once, whenever in the frame this is called.
	/// </summary>
	public void LanguageChanged()
	{
		refreshFont = true;
		StopCoroutine("EndRefreshFont");
		StartCoroutine("EndRefreshFont");
	}

	IEnumerator EndRefreshFont()
	{
		yield return null;
		yield return null;
		refreshFont = false;
	}
}
