/*
 * Keeps game-wide state in one shared object, including scores, health, audio settings, the
 * language code, the base URL and the flags that scenes read and set. On Start it restores volume
 * and mute from PlayerPrefs, records the screen resolution and parses the localization JSON from
 * Resources. The lookup helpers then walk that parsed tree, using ConvertCodeToWord to turn
 * currentLanguage into a top-level key. Social and leaderboard results arrive through its
 * callbacks, which check the loaded scene name and pass the result to that scene's screen. It also
 * owns the single waiting-screen object and destroys it through a coroutine that still runs while
 * time is paused or slowed.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using MiniJSONHobbit3;

public class HBMonoDevelopSingleton : Singleton<HBMonoDevelopSingleton>
{

	//HUD
	public bool HealthReduction=true;

	//Battle Scoring
	public int previousScore=0;
	public int overallscore=0;
	/// <summary>
	/// finalscore is the value that AfterLogInToFacebook puts into the share text and posts to the
	/// leaderboard.
	/// </summary>
	public int finalscore=0;
	public int bonusscore=0;

	//Player Health After Battle
	public float remainingHealth=0f;
	public float actualTotalHealth=0f;

	public float totalTimePlayed;
	//Native Text File Reading only
	public bool isPreviousLoadingScene=false;
	/// <summary>
	/// Set by SetBaseUrl with query and fragment removed; HBSceneStreamingManager appends a bundle
	/// file name directly to this value and adds no separator.
	/// </summary>
	public string baseUrl;

	//Location
	public string currentCountry;

	public float maxBonusTotalTime=420;//in seconds
	public bool isGameOver=false;
	public bool isVictory=false;
	public bool canGamestart=false;
	public bool muteVolume=false;
	public bool isGameRestarted=false;
	public bool isScorePosted=false;
	public bool isSwitchplayerTutorialPlayed=false;
	public bool isBonusCoinCollected=false;
	public bool isLocaliLangChanged;
	public bool isFacebookSharingClicked=false;
	public float soundVolume;
	public float musicVolume;
	public string sceneToLoad="OrcLevel";

	//Waiting Screen
	public GameObject waitingScreen;
	/// <summary>
	/// Resources path of the waiting-screen prefab, loaded each time a new screen has to be
	/// created.
	/// </summary>
	public string path_waitingScreen="Prefab/WaitingScreen";

	//PlayerHealth
	public HBGenericPlayerHealth avatarPlayer;
	public HBGenericPlayerHealth avatarHelper1;
	public HBGenericPlayerHealth avatarHelper2;
	public HBGenericPlayerHealth avatarHelper3;

	//PlayerInfo Saving
	public string scenePreviouslyPlayed="OrcLevel";

	public HBGameplayUIController s_gamePlayUIController;
	public HBGenericPlayerController s_playerController;

	public string currentLanguage="EN";
	/// <summary>
	/// Root of the parsed localization JSON, keyed by the language codes that ConvertCodeToWord
	/// returns; it stays null until GetLocalizationRootDictionary runs in Start, so a lookup made
	/// earlier throws.
	/// </summary>
	public IDictionary HBLocalizationDict;
	public Resolution fullScreenResolution;
	public HBProgressiveLoadingBar progress_loadingbar;
	/// <summary>
	/// Compared against 55 in IsLowPerformanceDevice; at the default of 60 the device counts as low
	/// only if lowdevice is already set.
	/// </summary>
	public float frameratePerformance=60f;
	public bool doneVolumeSetting = false;
	public bool callbackFromJava=false;
	public float nativeRatio=1.777f;  // width/height 16/9

	//CheckPoint Saving
	public HBCheckPointSaveData checkpointSavedData;
	public bool isCheckPointSaveNeedToBeReset=true;
	/// <summary>
	/// Sticky flag: IsLowPerformanceDevice sets it once the frame rate is below 55, and nothing
	/// here clears it, so a later rise in frameratePerformance does not change the answer.
	/// </summary>
	private bool lowdevice=false;

	/// <summary>
	/// Exposed read-only through the gameVersionString property.
	/// </summary>
	private string gameVersionStringInternal = "1.0.8";

	// Leaderboard Information
	
	public IDictionary dictionary_allLeaderboardScore;
	/// <summary>
	/// Same rule as the full leaderboard, but in the level-complete scene it is written even when
	/// the leaderboard object is inactive and so is not notified.
	/// </summary>
	public IDictionary dictionary_topTenLeaderboardScore;


	/// <summary>
	/// Protected, so other classes cannot construct it with new.
	/// </summary>
	protected HBMonoDevelopSingleton () {}
	/// <summary>
	/// Volume and mute are restored before the localization tree is parsed; every localization
	/// lookup depends on that second step having run.
	/// </summary>
	void Start () {
		OnGameStart();
		GetLocalizationRootDictionary();
	}
	
	void OnGameStart(){
		VolumeControl();
		fullScreenResolution=Screen.currentResolution;
	}

	/// <summary>
	/// When a key is missing, the matching volume defaults to 1. The stored mute string is compared
	/// with "True", which is how bool.ToString writes true, so "True" mutes and any other value
	/// unmutes.
	/// </summary>
	void VolumeControl()
	{
		if(PlayerPrefs.HasKey("MusicVolume"))
		{
			Singleton<HBMonoDevelopSingleton>.Instance.musicVolume=PlayerPrefs.GetFloat("MusicVolume");
		}
		else
		{
			Singleton<HBMonoDevelopSingleton>.Instance.musicVolume=1f;
		}
		if(PlayerPrefs.HasKey("SoundVolume"))
		{
			Singleton<HBMonoDevelopSingleton>.Instance.soundVolume=PlayerPrefs.GetFloat("SoundVolume");
		}
		else
		{
			Singleton<HBMonoDevelopSingleton>.Instance.soundVolume=1f;
		}
		if(PlayerPrefs.HasKey("MuteVolume"))
		{
			// Goes through SoundSettingMute so the listener is paused as well as the field set;
			// this also writes the same value back to PlayerPrefs.
			SoundSettingMute(PlayerPrefs.GetString("MuteVolume")=="True");
		}

		// Other code can check this flag to learn that musicVolume, soundVolume and muteVolume now
		// hold their real values.
		doneVolumeSetting=true;

	}

	/// <summary>
	/// Stores the choice as "True" or "False" and pauses AudioListener, which stops playback
	/// instead of changing the volume values.
	/// </summary>
	public void SoundSettingMute(bool doMute)
	{
	    Debug.Log(doMute);
        PlayerPrefs.SetString("MuteVolume",doMute.ToString());
	    Singleton<HBMonoDevelopSingleton>.Instance.muteVolume=doMute;
        AudioListener.pause=doMute;
	}

	/// <summary>
	/// Updates the in-memory volumes and stores them under the same keys that VolumeControl reads
	/// at start-up; the mute state is not touched.
	/// </summary>
	public void SoundSettingVolume(float soundVolume, float musicVolume)
	{
        Singleton<HBMonoDevelopSingleton>.Instance.soundVolume=soundVolume;
		Singleton<HBMonoDevelopSingleton>.Instance.musicVolume=musicVolume;
        PlayerPrefs.SetFloat("MusicVolume",musicVolume);
		PlayerPrefs.SetFloat("SoundVolume",soundVolume);
	}
	
	//To get the dictionary base for language
	public void GetLocalizationRootDictionary()
	{
		// If no asset exists at this Resources path, the as-cast yields null and reading .text
		// throws.
		TextAsset HBLocalizationData = Resources.Load("DataStorage/HBLocalization") as TextAsset;
		// MiniJSON parses a JSON object into a dictionary; if the top-level value is not an
		// object, the cast leaves HBLocalizationDict null.
		HBLocalizationDict =  Json.Deserialize(HBLocalizationData.text) as IDictionary;
	}

	/// <summary>
	/// Stores the raw code and raises callbackFromJava; turning the code into a dictionary key
	/// happens later, in ConvertCodeToWord, on each lookup.
	/// </summary>
	public void SetLocalisationLanguage(string _language)
	{	
		Debug.Log("SetLocalisationLanguage "+ _language);
		callbackFromJava=true;
		Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage=_language;
	}

	public void SetBaseUrl(string baseurl)
	{
		Debug.Log("SetBaseUrl "+ baseurl);
		Uri uri = new Uri(baseurl);
		string convertedbaseUrl=uri.GetLeftPart(UriPartial.Path);
		Singleton<HBMonoDevelopSingleton>.Instance.baseUrl=convertedbaseUrl;
		Debug.Log("SetBaseUrl converted "+ baseurl);
	}

	/// <summary>
	/// ToUpper uses the current culture; a null argument throws.
	/// </summary>
	public string UppercaseWholeString(string _makeCapital)
	{
		return _makeCapital.ToUpper();
	}

	public string ConvertCodeToWord(string _code)
	{
		string returnString=string.Empty;
		// Side effect: every call overwrites currentCountry with the upper-cased input, and that
		// includes the calls made by the localization lookups.
		currentCountry=_code.ToUpper();
		// Matching ignores case because of ToUpper. Several country codes fold to "EN" ("us" gives
		// "EN"), the listed language codes map to themselves ("cz" gives "CZ"), and any code not
		// listed falls to the default "EN". A null code throws.
		switch(_code.ToUpper())
		{
		case "BE":
			returnString="EN";
			break;
		case "UK":
			returnString="EN";
			break;
		case "SG":
			returnString="EN";
			break;
		case "US":
			returnString="EN";
			break;
		case "CZ":
			returnString="CZ";
			break;
		case "NZ":
			returnString="EN";
			break;
		case "AU":
			returnString="EN";
			break;
		case "EN":
			returnString="EN";
			break;
		case "ES":
			returnString="ES";
			break;
		case "LA":
			returnString="LA";
			break;
		case "TW":
			returnString="TW";
			break;
		case "FR":
			returnString="FR";
			break;
		case "HK":
			returnString="HK";
			break;
		case "RU":
			returnString="RU";
			break;
		case "BR":
			returnString="BR";
			break;
		case "IT":
			returnString="IT";
			break;
		case "NL":
			returnString="NL";
			break;
		case "TH":
			returnString="TH";
			break;
		case "PL":
			returnString="PL";
			break;
		case "RO":
			returnString="RO";
			break;
		case "TR":
			returnString="TR";
			break;
		case "CN":
			returnString="CN";
			break;
		default:
			returnString="EN";
			break;
		}
		return returnString;
	}
	
	public Color32 ParseColor32(string sourceString)
	{
		// Substring removes one character from each end, and the rest must be four comma-separated
		// byte values: "(255,128,0,255)" gives r=255, g=128, b=0, a=255. Fewer than four parts
		// throws IndexOutOfRangeException, and a value that is not a number or lies outside 0 to
		// 255 makes byte.Parse throw.
		string subSourceString=sourceString.Substring(1,sourceString.Length-2);
		Color32 returnColor32;
		string[] word=subSourceString.Split(new Char[] {','});
		returnColor32.r = byte.Parse(word[0]);
		returnColor32.g = byte.Parse(word[1]);
		returnColor32.b = byte.Parse(word[2]);
		returnColor32.a = byte.Parse(word[3]);

		return returnColor32;
	}

	public void BackgroundSettings(Transform _background)
	{
	}

	/// <summary>
	/// Any non-null parsed output counts as success and sets isScorePosted; only a null output logs
	/// the error text.
	/// </summary>
	void SaveScoreCallback(IDictionary output, string text, string error, int responseCode)
	{
		if(output!=null)
		{
			Debug.Log("----------- SaveScoreCallback : ");
			isScorePosted=true;
		}
		else
		{
			Debug.Log("WWW Error from Server: "+error);
		}
	}

	#region Platform Specific

	/// <summary>
	/// Logs the frame rate on every call, and the SceneName battle-level properties call this on
	/// every read.
	/// </summary>
	public bool IsLowPerformanceDevice()
	{
		Debug.Log("Frame Rate: " + frameratePerformance);
		// Example: frameratePerformance of 50 returns true and sets lowdevice, so a later value of
		// 60 still returns true.
		if(frameratePerformance < 55 || lowdevice == true)
		{
			lowdevice = true;
			return true;
		}
		else
		{
			return false;
		}
	}

        public string gameVersionString
        {
                get { return gameVersionStringInternal; }
        }

	#endregion

	#region Leaderboard Specific

	/// <summary>
	/// Compares against the SceneName properties, which add a "Low" suffix once the device is
	/// flagged low. A stored "OrcLevel" therefore yields "Orcs" only while IsLowPerformanceDevice
	/// returns false, and when nothing matches the result is an empty string.
	/// </summary>
	public string GetCharacterLevelName()
	{
		string Levelname=string.Empty;
		if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed==HBTagManager.SceneName.dwarfLevel)
		{
			Levelname="Dwarves";
		}
		else if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed==HBTagManager.SceneName.elfLevel)
		{
			Levelname="Elves";
		}
		else if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed==HBTagManager.SceneName.humanLevel)
		{
			Levelname="Humans";
		}
		else if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed==HBTagManager.SceneName.orcLevel)
		{
			Levelname="Orcs";
		}
		return Levelname;
	}

	/// <summary>
	/// Walks root[language]["labels"]["you"]["label"] and upper-cases the result; a missing key
	/// anywhere on that path throws.
	/// </summary>
	public string GetLocalizationForYou()
	{
		string youString="you";

		IDictionary localizationRootDict=HBLocalizationDict;
		string language=Singleton<HBMonoDevelopSingleton>.Instance.ConvertCodeToWord(currentLanguage);
		IDictionary langDataDict=localizationRootDict[language] as IDictionary;
		IDictionary labelsDict=langDataDict["labels"] as IDictionary;
		IDictionary youRootDict=labelsDict["you"] as IDictionary;
		youString=Singleton<HBMonoDevelopSingleton>.Instance.UppercaseWholeString((string) youRootDict["label"]);
		return youString;
	}

	/// <summary>
	/// Reads root[language]["numbers"][rank as text], so rank 3 uses the key "3", and styles the
	/// text mesh from that entry's label, size, line spacing and colour values.
	/// </summary>
	public void GetLocalizationForRank(int rank,EasyFontTextMesh rankFont)
	{
		IDictionary localizationRootDict=HBLocalizationDict;
		string language=Singleton<HBMonoDevelopSingleton>.Instance.ConvertCodeToWord(currentLanguage);
		IDictionary langDataDict=localizationRootDict[language] as IDictionary;
		IDictionary rankingDict=langDataDict["numbers"] as IDictionary;
		IDictionary rankingretriveDict=rankingDict[rank.ToString()] as IDictionary;

		rankFont.Text=Singleton<HBMonoDevelopSingleton>.Instance.UppercaseWholeString((string) rankingretriveDict["label"]);

		// Parsed with the invariant culture, so "1.5" reads the same on devices whose locale uses
		// a comma as the decimal separator.
		rankFont.Size=float.Parse((string) rankingretriveDict["size"], System.Globalization.CultureInfo.InvariantCulture);
		rankFont.LineSpacing=float.Parse((string) rankingretriveDict["linespacing"], System.Globalization.CultureInfo.InvariantCulture);
		// "single" sets only the top colour, and "gradient" also sets the bottom colour from the
		// key spelled "colorButtom" in the data. Any other style leaves the mesh's fill style and
		// colours as they were.
		if((string) rankingretriveDict["colorstyle"]=="single")
		{
			rankFont.FillColorStyle=EasyFontTextMesh.FILL_COLOR_STYLE.single;
			rankFont.FontColorTop=Singleton<HBMonoDevelopSingleton>.Instance.ParseColor32((string) rankingretriveDict["colorTop"]);
		}
		else if((string) rankingretriveDict["colorstyle"]=="gradient")
		{
			rankFont.FillColorStyle=EasyFontTextMesh.FILL_COLOR_STYLE.gradient;
			rankFont.FontColorTop=Singleton<HBMonoDevelopSingleton>.Instance.ParseColor32((string) rankingretriveDict["colorTop"]);
			rankFont.FontColorBottom=Singleton<HBMonoDevelopSingleton>.Instance.ParseColor32((string) rankingretriveDict["colorButtom"]);
		}
	}

	/// <summary>
	/// Returns the raw template from victoryscoreshare or finalscoreshare; the caller replaces
	/// [SCORE] and [characterName] itself, as AfterLogInToFacebook does.
	/// </summary>
	public string GetLocalizationForShareScore(bool isVictoryShare)
	{
		IDictionary localizationRootDict=HBLocalizationDict;
		string language=Singleton<HBMonoDevelopSingleton>.Instance.ConvertCodeToWord(currentLanguage);
		IDictionary langDataDict=localizationRootDict[language] as IDictionary;
		IDictionary ScoreSectionDataDict=langDataDict["scoresharesection"] as IDictionary;
		IDictionary scoreDataDict=null;
		if(isVictoryShare)
		{
			scoreDataDict=ScoreSectionDataDict["victoryscoreshare"] as IDictionary;
		}
		else
		{
			scoreDataDict=ScoreSectionDataDict["finalscoreshare"] as IDictionary;
		}
		return (string) scoreDataDict["label"];
	}
	#endregion

	#region deviceSpecific

	//to Check whether the device is an iPhone 4 or not
	public bool CheckNotCompatibleDevice()
	{
		// Matches the hardware model that Unity reports, not the name the user gave the device.
		// Some models must match exactly and others only need to contain the text, so "iPhone3,1"
		// is caught by Contains("iPhone3").
		bool notCompatible=false;
		string deviceName=SystemInfo.deviceModel;

		if(deviceName.Equals("iPhone 4"))
		{
			notCompatible=true;
		}
		else if(deviceName.Contains("iPhone4"))
		{
			notCompatible=true;
		}
		else if(deviceName.Contains("iPhone3"))
		{
			notCompatible=true;
		}
		else if(deviceName.Contains("iPhone 3"))
		{
			notCompatible=true;
		}
		else if(deviceName.Equals("iPhone"))
		{
			notCompatible=true;
		}
		else if(deviceName.Equals("iPod1"))
		{
			notCompatible=true;
		}
		else if(deviceName.Equals("iPod2"))
		{
			notCompatible=true;
		}
		else if(deviceName.Equals("iPod3"))
		{
			notCompatible=true;
		}
		else if(deviceName.Equals("iPod4"))
		{
			notCompatible=true;
		}
		else
		{
			// Any model not listed ends here; the "iPhone" and "iPod1" to "iPod4" checks need
			// exact equality, so a model string such as "iPod4,1" also ends here.
			notCompatible=false;
		}

		return notCompatible;
	}

	#endregion
	#region Waiting Screen

	/// <summary>
	/// Reuses one waiting screen and sets its message on every call. A non-zero _waitTime schedules
	/// destruction after that many seconds, while 0 leaves the screen open until a call with false
	/// destroys it through the same coroutine with no delay.
	/// </summary>
	public void WaitingScreenActivate(bool _canActivate,string _message="",float _waitTime=0)
	{
		if(_canActivate)
		{
			if(waitingScreen==null)
			{
				// These names come from the SceneName properties, so on a device flagged low the
				// "Low" scene variants are the ones matched.
				if(Application.loadedLevelName==HBTagManager.SceneName.dwarfLevel ||
				   Application.loadedLevelName==HBTagManager.SceneName.elfLevel ||
				   Application.loadedLevelName==HBTagManager.SceneName.humanLevel ||
				   Application.loadedLevelName==HBTagManager.SceneName.orcLevel)
				{
					// In the four battle scenes an object tagged GameplayUI with an
					// HBGameplayUIController must exist, because the screen is parented under its
					// pause menu at local (0,0); elsewhere the screen stays at the root.
					GameObject gameplayInGameUI=GameObject.FindGameObjectWithTag(HBTagManager.TagName.gameplayUi);
					waitingScreen=(GameObject)Instantiate(Resources.Load<GameObject>(path_waitingScreen));
					waitingScreen.transform.parent=gameplayInGameUI.GetComponent<HBGameplayUIController>().onPauseMenu.transform;
					waitingScreen.transform.SetLocalPositionX(0f);
					waitingScreen.transform.SetLocalPositionY(0f);
				}
				else
				{
					waitingScreen=(GameObject)Instantiate(Resources.Load<GameObject>(path_waitingScreen));
				}
				waitingScreen.GetComponent<HBWaitingScreen>().SetMessage(_message);
				// Each call with a delay starts its own coroutine, and whichever finishes first
				// destroys the screen.
				if(_waitTime!=0)
				{
					StartCoroutine(WaitForSecondsWhenTimeScale(_waitTime,waitingScreen));													}
			}
			else
			{
				waitingScreen.GetComponent<HBWaitingScreen>().SetMessage(_message);
				if(_waitTime!=0)
				{
					StartCoroutine(WaitForSecondsWhenTimeScale(_waitTime,waitingScreen));
				}
			}
		}
		else
		{
			// After Destroy, Unity's overloaded == makes waitingScreen compare equal to null, so
			// the next activation builds a fresh screen.
			if(waitingScreen!=null)
			{
				StartCoroutine(WaitForSecondsWhenTimeScale(0,waitingScreen));
			}
		}
	}

	public void DisableWaitingScreen()
	{
		HBMonoDevelopSingleton.Instance.WaitingScreenActivate(false);
	}

	/// <summary>
	/// When timeScale is exactly 1 it uses scaled WaitForSeconds; otherwise it polls
	/// realtimeSinceStartup each frame, so the delay still passes while paused at timeScale 0.
	/// Example: a delay of 1 started at real time 10.0 destroys the object on the first frame at or
	/// after 11.0, and a delay of 0 on this branch destroys it without yielding.
	/// </summary>
	IEnumerator WaitForSecondsWhenTimeScale(float delay, GameObject destroyObject)
	{
		if(Time.timeScale == 1)
		{
			yield return new WaitForSeconds(delay);
		}
		else
		{
			float delayStartedRealTime = Time.realtimeSinceStartup;
			float resumeTimeRealTime = delayStartedRealTime + delay;
			while (Time.realtimeSinceStartup < resumeTimeRealTime)
			{
				yield return null;
			}
		}
		Destroy(destroyObject);
	}

	#endregion
	#region Facebook Methods
	/// <summary>
	/// Routes the login result by the loaded scene. The main menu and any scene not listed tell
	/// HBMainScreenOptions, while the level-complete scene either finishes a pending share or tells
	/// HBBattleCompleteLeaderboard. If FindObjectOfType finds no such screen it returns null, and
	/// the call on it then throws.
	/// </summary>
	public void AfterLogInToFacebook(bool _loggedIn)
	{
		if(Application.loadedLevelName==HBTagManager.SceneName.mainMenu)
		{
			HBMainScreenOptions optionScreen=FindObjectOfType(typeof(HBMainScreenOptions)) as HBMainScreenOptions;
			optionScreen.FacebookLoginCallback(_loggedIn);
		}
		else if(Application.loadedLevelName==HBTagManager.SceneName.levelComplete)
		{
			// A share that was still pending when login succeeded is posted now, and the flag is
			// cleared so the same share is not sent twice.
			if(_loggedIn && Singleton<HBMonoDevelopSingleton>.Instance.isFacebookSharingClicked)
			{
				string facebookShareString=GetLocalizationForShareScore(true);
				// "n0" formats with group separators and no decimals in the current culture, so
				// 12345 becomes "12,345" under an English culture.
				facebookShareString=facebookShareString.Replace("[SCORE]",Singleton<HBMonoDevelopSingleton>.Instance.finalscore.ToString("n0"));
				facebookShareString=facebookShareString.Replace("[characterName]",Singleton<HBMonoDevelopSingleton>.Instance.GetCharacterLevelName());
				Singleton<HBSocialManagerSingleton>.Instance.ShareScoreInFacebook(facebookShareString);
				Singleton<HBMonoDevelopSingleton>.Instance.isFacebookSharingClicked=false;

				// The score is also posted only when the social manager's location is not "ch" and
				// it reports an access token. Each battle scene maps to a fixed level ID, and a
				// scene that matches none of them posts nothing.
				if(Singleton<HBSocialManagerSingleton>.Instance.location != "ch" && Singleton<HBSocialManagerSingleton>.Instance.IsAccessTokenAvailable() == true)
				{
					if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed==HBTagManager.SceneName.elfLevel)
					{
						Singleton<HBSocialManagerSingleton>.Instance.PostScoreToServerForLevelID(3,Singleton<HBMonoDevelopSingleton>.Instance.finalscore);
					}
					else if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed==HBTagManager.SceneName.dwarfLevel)
					{
						Singleton<HBSocialManagerSingleton>.Instance.PostScoreToServerForLevelID(4,Singleton<HBMonoDevelopSingleton>.Instance.finalscore);
					}
					else if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed==HBTagManager.SceneName.humanLevel)
					{
						Singleton<HBSocialManagerSingleton>.Instance.PostScoreToServerForLevelID(1,Singleton<HBMonoDevelopSingleton>.Instance.finalscore);
					}
					else if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed==HBTagManager.SceneName.orcLevel)
					{
						Singleton<HBSocialManagerSingleton>.Instance.PostScoreToServerForLevelID(2,Singleton<HBMonoDevelopSingleton>.Instance.finalscore);
					}
				}
			}
			else
			{
				HBBattleCompleteLeaderboard completeScreen=FindObjectOfType(typeof(HBBattleCompleteLeaderboard)) as HBBattleCompleteLeaderboard;
				completeScreen.FacebookLoginCallback(_loggedIn);
			}
		}
		else
		{
			HBMainScreenOptions optionScreen=FindObjectOfType(typeof(HBMainScreenOptions)) as HBMainScreenOptions;
			optionScreen.FacebookLoginCallback(_loggedIn);
		}
	}
	#endregion


		#region Callback From Social Manager Singleton
//For All Score fb Information recieved
	public void GetAllLeaderboardScoreDetailsCallback(IDictionary responseMsgDict,bool _success)
	{
		// On success it stores the response and then tells the scene's leaderboard screen to use
		// it; on failure that screen's progress bar shows the server error. The two scene checks
		// are separate ifs, but no scene can match both names.
		if(Application.loadedLevelName==HBTagManager.SceneName.mainMenu)
		{
			GameObject mainMenuScreens=GameObject.Find("MainMenuScreens");
			if(_success==true)
			{
				dictionary_allLeaderboardScore=responseMsgDict;
				HBMainLeaderboardScreen mainLeaderboard=mainMenuScreens.GetComponent<HBMainScreenController>().s_Leaderboard.GetComponent<HBMainLeaderboardScreen>();
				mainLeaderboard.LoadLeaderboardWithAllScoreComplete();
			}
			else
			{
				HBMainLeaderboardScreen mainLeaderboard=mainMenuScreens.GetComponent<HBMainScreenController>().s_Leaderboard.GetComponent<HBMainLeaderboardScreen>();
				mainLeaderboard.progress_loadingbar.DecreaseProgressBar(HBTagManager.NetworkMessage.serverError,"ErrorInConnection",mainLeaderboard.gameObject);
			}
		}
		if(Application.loadedLevelName==HBTagManager.SceneName.levelComplete)
		{
			GameObject scoreMenu=GameObject.Find("ScoreMenu");
			if(_success==true)
			{
				dictionary_allLeaderboardScore=responseMsgDict;
				
				scoreMenu.GetComponent<HBResultScreen>().object_Leaderboard.GetComponent<HBBattleCompleteLeaderboard>().CheckForAllLeaderboardScoreCallback();
			}
			else
			{
				HBBattleCompleteLeaderboard ScoreScr=scoreMenu.GetComponent<HBResultScreen>().object_Leaderboard.GetComponent<HBBattleCompleteLeaderboard>();
				ScoreScr.NetworkError();
			}
		}
	}

	/// <summary>
	/// Same routing as the full-score callback; only the level-complete case adds the check that
	/// the leaderboard object is active before notifying it.
	/// </summary>
	public void GetTopTenLeaderboardScoreDetailsCallback(IDictionary responseMsgDict,bool _success)
	{
		if(Application.loadedLevelName==HBTagManager.SceneName.mainMenu)
		{
			GameObject mainMenuScreens=GameObject.Find("MainMenuScreens");
			if(_success==true)
			{
				dictionary_topTenLeaderboardScore=responseMsgDict;
				HBMainLeaderboardScreen mainLeaderboard=mainMenuScreens.GetComponent<HBMainScreenController>().s_Leaderboard.GetComponent<HBMainLeaderboardScreen>();
				mainLeaderboard.LeaderboardWithTopScoreOnComplete();
			}
			else
			{
				HBMainLeaderboardScreen mainLeaderboard=mainMenuScreens.GetComponent<HBMainScreenController>().s_Leaderboard.GetComponent<HBMainLeaderboardScreen>();
				mainLeaderboard.progress_loadingbar.DecreaseProgressBar(HBTagManager.NetworkMessage.serverError,"ErrorInConnection",mainLeaderboard.gameObject);
			}
		}
		if(Application.loadedLevelName==HBTagManager.SceneName.levelComplete)
		{
			GameObject scoreMenu=GameObject.Find("ScoreMenu");
			if(_success==true)
			{
				dictionary_topTenLeaderboardScore=responseMsgDict;
				HBBattleCompleteLeaderboard ScoreScr=scoreMenu.GetComponent<HBResultScreen>().object_Leaderboard.GetComponent<HBBattleCompleteLeaderboard>();
				if(ScoreScr.gameObject.activeInHierarchy==true)
				{
					ScoreScr.GetForTopTenLeaderboardCallback();
				}
			}
			else
			{
				HBBattleCompleteLeaderboard ScoreScr=scoreMenu.GetComponent<HBResultScreen>().object_Leaderboard.GetComponent<HBBattleCompleteLeaderboard>();
				ScoreScr.NetworkError();
			}
		}
	}


	/// <summary>
	/// Only the level-complete scene reacts: success and failure both go to
	/// HBBattleCompleteLeaderboard, with failure shown as "ErrorInScoreSubmit" on its progress bar,
	/// and in other scenes the result is dropped.
	/// </summary>
	public void PostScoreToServerCallback(bool _success)
	{
		if(Application.loadedLevelName==HBTagManager.SceneName.levelComplete)
		{
			GameObject scoreMenu=GameObject.Find("ScoreMenu");
			if(_success==true)
			{
				HBBattleCompleteLeaderboard ScoreScr=scoreMenu.GetComponent<HBResultScreen>().object_Leaderboard.GetComponent<HBBattleCompleteLeaderboard>();
				ScoreScr.PostScoreCallback();
			}
			else
			{
				HBBattleCompleteLeaderboard ScoreScr=scoreMenu.GetComponent<HBResultScreen>().object_Leaderboard.GetComponent<HBBattleCompleteLeaderboard>();
				ScoreScr.progress_loadingbar.DecreaseProgressBar(HBTagManager.NetworkMessage.serverError,"ErrorInScoreSubmit",ScoreScr.gameObject);
			}
		}
	}

	public void FacebookShareCallback()
	{ 
	}
		#endregion
	
	/// <summary>
	/// Waits in scaled time, so at timeScale 0 the 1.3-second wait never ends and the main menu is
	/// not loaded.
	/// </summary>
	IEnumerator GotoMainmenuScene()
	{
		yield return new WaitForSeconds(1.3f);
		Application.LoadLevel(HBTagManager.SceneName.mainMenu);
	}
}
