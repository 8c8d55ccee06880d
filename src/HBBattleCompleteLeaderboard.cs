/*
 * Runs the leaderboard screen shown after a battle. On start it slides the played army's column
 * button to the left, checks connectivity, requests all four armies' scores, and then requests the
 * top-ten list for one army. Results come back through the public callback methods, which read
 * HBMonoDevelopSingleton's dictionaries and drive the next step. Update raises NetworkError if 20
 * seconds pass while a request is pending. iTween chains the animations by naming callback methods
 * as strings, so renaming any of those private methods breaks the chain. buttonToTrans and
 * graphicsName mark the army currently shown, and buttonClicked chooses what happens when the hide
 * animation ends: main menu, replay, or a random next battle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HBBattleCompleteLeaderboard : MonoBehaviour {	
		
	public EasyFontTextMesh text_YourFinalScoreIs, text_YourScoreIsPosted, text_LoginToPostScore;
	public tk2dUIMask d_MaskLeft, d_MaskRight;
	public tk2dSprite sprite_shareSuccess, sprite_shareUnsuccess;
	public HBProgressiveLoadingBar progress_loadingbar;
	
	public GameObject button_ShareLb, button_Login, button_back, button_close;
	
	public GameObject character_bg;
	
	/// <summary>
	/// object_TopTenScores, object_ScoreDisplay and object_AllButtons are the panels that slide on
	/// and off screen by local position. SetAllAssets gives their off-screen resting positions.
	/// </summary>
	public GameObject object_Leaderboard, object_GotHigerscore, object_NoHigerscore, object_TopTenScores, object_ScoreDisplay, object_AllButtons, object_Collider;
	
	public GameObject bg_leaderboard;
	
	public Color goldColor;
	
	/// <summary>
	/// One entry per army. characterName is lowercase ("elves", "dwarves", "humans", "orcs") and is
	/// compared with GetCharacterNameFromScene. The parent of characterObject is that army's column
	/// button, and rankPosition (1-4, set by ShowScore) picks the row height.
	/// </summary>
	public HigerscoreClass[] characterHigherscore;
	/// <summary>
	/// Row i displays leaderboard entry i, so this array needs at least as many rows as the server
	/// list has entries. Otherwise the index throws.
	/// </summary>
	public Top10ScoresClass[] top10HigherScore;
	
	public tk2dSprite[] sprite_CharacterArray;
	
	public Material profilePicMaterial, profilePicMaterialYou;
	
	/// <summary>
	/// Set on the first Escape press and never cleared here, so the hardware back key can start the
	/// main-menu exit only once.
	/// </summary>
	private bool isAndBackbuttonClicked;
	
	/// <summary>
	/// Counts seconds only while canStartCallbackTimer is true. Each request sets that flag, and
	/// each matching callback clears it and zeroes this value.
	/// </summary>
	private float callbacktimer;
	
	private bool canStartCallbackTimer;
	/// <summary>
	/// Becomes true only in OnCompleteLoading, so Escape does nothing while the board is still
	/// loading.
	/// </summary>
	private bool canUseBackButton;
	
	public float temp_speed1, temp_delay1, temp_speed2, temp_delay2;
	public iTween.EaseType temp_easetype1 = iTween.EaseType.easeInOutQuad, temp_easetype2 = iTween.EaseType.easeOutExpo;
	/// <summary>
	/// Name of the graphics sprite of the army currently shown, made by swapping "Button" for
	/// "Graphics" in a child name, e.g. "elvesButton" becomes "elvesGraphics".
	/// FadeInColorAllSprites leaves that sprite alone, and also any army whose name this string
	/// contains.
	/// </summary>
	private string graphicsName = string.Empty;
	
	/// <summary>
	/// The column button currently slid to the left. The hide tweens and OnUpdateFadeOutColorSecond
	/// act on it.
	/// </summary>
	private GameObject buttonToTrans;
	
	private Vector3 previousCharacterButtonPos;
	
	/// <summary>
	/// Set only by ShowSingleLeaderboardSecondMethod. OnStartMove and OnEndMove move only the row
	/// whose parent is this object.
	/// </summary>
	private GameObject currentClickedChar;
	
	public enum Editor_Scene {
		Dwarves, Elves, Humans, Orcs
	}
	
	/// <summary>
	/// Both are filled once, in CheckTopHigherScores, from the leaderboard entry that carries the
	/// "self" key.
	/// </summary>
	private int topscore, youscore;
	
	/// <summary>
	/// buttonClicked selects the action in OnCompleteHideSingleLeaderboard.
	/// leaderboardButtonClicked stays empty until an army button is clicked, and its value makes
	/// OnCompleteLoading choose between the two show paths.
	/// </summary>
	private string buttonClicked = string.Empty, leaderboardButtonClicked = string.Empty;
	
	/// <summary>
	/// Makes CheckTopHigherScores run once per screen, so later army leaderboards leave the
	/// final-score text and the higher-score panels as first set.
	/// </summary>
	private bool doneCheckingScore;
	
	private bool isSuccess;
	private bool isloggedIn;
	/// <summary>
	/// Blocks further army-button clicks until OnClickAllArmiesButtom clears it.
	/// </summary>
	private bool isSingleLeaderboard;
	
	private Vector3 previousButtonPosition; 
	
	public bool editor_ForTesting = true;
	
	/// <summary>
	/// Saved per-army scores read by CheckForLocalScore. A missing key leaves 0. They are sent
	/// along with each top-ten request.
	/// </summary>
	private int humanScoreLocal, orcsScoreLocal, elvesScoreLocal, dwarvesScoreLocal;
	public Editor_Scene editor_scene;
	
	/// <summary>
	/// previousSceneInt and sceneAlreadyPlayed number the armies 1 dwarves, 2 elves, 3 humans, 4
	/// orcs. This differs from the server level IDs (1 humans, 2 orcs, 3 elves, 4 dwarves) used in
	/// the requests.
	/// </summary>
	private int previousSceneInt;
	private List<int> sceneAlreadyPlayed;
	
	/// <summary>
	/// Number of profile-picture downloads still running. ShowTopHigherScores raises it,
	/// SetProfileImage lowers it, and WaitTillImageLoad waits for zero.
	/// </summary>
	private int photouploadCount;
	
	private void OnEnable() {
		Debug.Log(ShareScoreMessage());
		button_back.SetActive(false);
		button_close.SetActive(false);
		// Starts the background fully transparent, so the 0-to-1 fade begun in
		// ShowFirstTransactions is visible.
		bg_leaderboard.GetComponent<HBFadeControl>().FadeAllAlphaColor(0f);
		// Army buttons cannot be clicked while loading. OnCompleteFadeInColor and
		// ShowSingleLeaderboardSecondMethod later toggle these same colliders.
		foreach (tk2dSprite sprite in sprite_CharacterArray) {
			if (sprite.transform.parent.GetComponent<BoxCollider>()) {
				sprite.transform.parent.GetComponent<BoxCollider>().enabled = false;
			}
		}
		object_NoHigerscore.SetActive(false);
		object_GotHigerscore.SetActive(false);
		object_Leaderboard.SetActive(false);
		sprite_shareSuccess.gameObject.SetActive(false);
		sprite_shareUnsuccess.gameObject.SetActive(false);
		SetDepthMaskSize();
	}
	
	/*
	 * Main methods
	 */
	private void Start() {
		ShowFirstTransactions();
		
		progress_loadingbar.StartProgressBar();
		// The string names LoadLeaderboard, the method on this object that takes the connectivity
		// result as a bool.
		StartCoroutine(Singleton<HBSocialManagerSingleton>.Instance.CheckInternetConnection(gameObject, "LoadLeaderboard"));
		
		// The local scores are read later, when GetForTopTenLeaderboard or
		// LoadLeaderboardTopInternetCheck sends its request.
		CheckForLocalScore();
	}
	
	/// <summary>
	/// When online, this starts the 20-second watchdog and requests all four armies' scores. The
	/// data then sits in dictionary_allLeaderboardScore, which CheckForAllLeaderboardScoreCallback
	/// reads.
	/// </summary>
	private void LoadLeaderboard(bool _isActive) {
		Debug.Log("Internet "+_isActive);
		if (_isActive) {
			progress_loadingbar.ContinueProgressBarOne();
			canStartCallbackTimer = true;
			Singleton<HBSocialManagerSingleton>.Instance.GetAllLeaderboardScoreDetails();
		} else {
			button_close.SetActive(true);
			// With no connection, the close button is the only way out. The progress bar gets a
			// message key and the name ErrorInConnection as its callback.
			progress_loadingbar.DecreaseProgressBar("NointernetConnection", "ErrorInConnection", gameObject);
		}
	}
	
	private void Update() {
		if (canStartCallbackTimer) {
			callbacktimer += Time.deltaTime;
		}
		
		// The timer keeps counting until a callback resets it, so the check can repeat every 20
		// seconds. NetworkError runs only if the loading bar is still active at that moment.
		if (callbacktimer >= 20f) {
			callbacktimer = 0f;
			
			if (progress_loadingbar.gameObject.activeInHierarchy) {
				NetworkError();
			}
		}
		
		// The back key acts only after loading has finished, and only once.
		if (Input.GetKeyUp(KeyCode.Escape)) {
			if (canUseBackButton) {
				if (isAndBackbuttonClicked) {
					return;
				}
				
				isAndBackbuttonClicked = true;
				
				OnClickMainMenuButtom();
			}
		}
	}
	
	private void ShowFirstTransactions() {
		foreach (HigerscoreClass characterLeaderboard in characterHigherscore) {
			// Only the row of the army just played matches. If GetCharacterNameFromScene returns
			// empty, nothing matches and buttonToTrans keeps its previous value.
			if (characterLeaderboard.characterName == GetCharacterNameFromScene()) {
				buttonToTrans = characterLeaderboard.characterObject.transform.parent.gameObject;
				foreach (Transform child in buttonToTrans.transform) {
					if (child.name.Contains("Button")) {
						graphicsName = child.name;
						graphicsName = graphicsName.Replace("Button", "Graphics");
					}
				}
			}
		}
		
		Hashtable parameter = new Hashtable();
		// -363.2 is the leftmost column x, the same value GetCharacterButtonPosition gives for
		// "Elves".
		parameter["x"] = -363.2;
		parameter["speed"] = 500;
		parameter["delay"] = 0.2;
		parameter["islocal"] = true;
		parameter["easetype"] = iTween.EaseType.easeOutQuad;
		
		Hashtable parameterColor = new Hashtable();
		parameterColor["from"] = 0;
		parameterColor["to"] = 1;
		parameterColor["time"] = 1;
		// iTween passes each value from 0 to 1, over one second, to FadeAllAlphaColor on
		// bg_leaderboard.
		parameterColor["onupdate"] = "FadeAllAlphaColor";
		parameterColor["onupdatetarget"] = bg_leaderboard;
		
		iTween.MoveTo(buttonToTrans, parameter);
		iTween.ValueTo(bg_leaderboard, parameterColor);
	}
	
	public void NetworkError() {
		progress_loadingbar.DecreaseProgressBar("ServerError", "ErrorInConnection", gameObject);
		button_close.SetActive(true);
	}
	
	private void ErrorInConnection() {
		Debug.Log("ErrorInConnection");
	}
	
	/// <summary>
	/// Used as the failure callback in LoadLeaderboardTopInternetCheck. It waits 1.3 seconds before
	/// returning to the main menu.
	/// </summary>
	private void ErrorInScoreSubmit() {
		StartCoroutine(GotoMainmenuScene());
	}
	
	private IEnumerator GotoMainmenuScene() {
        yield return new WaitForSeconds(1.3f);
		Application.LoadLevel("MainMenu");
	}
	
	/// <summary>
	/// Stops the watchdog, reads rank and score for all four armies, lays out their rows, and then
	/// asks for the top-ten list of the army just played.
	/// </summary>
	public void CheckForAllLeaderboardScoreCallback() {
		canStartCallbackTimer = false;
		callbacktimer = 0f;
		
		// Each value is formatted to text and then parsed, so any boxed number that prints as an
		// integer converts. A decimal form such as "12.5" would throw.
		double finalScore = double.Parse(string.Format("{0}", Singleton<HBMonoDevelopSingleton>.Instance.dictionary_allLeaderboardScore["totalScore"]));
		
		// Key "1" is humans, "2" orcs, "3" elves and "4" dwarves. These are the same IDs passed to
		// GetLeaderboardScoresForLevel and PostScoreToServerForLevelID.
		IDictionary humanCharacter = (IDictionary)Singleton<HBMonoDevelopSingleton>.Instance.dictionary_allLeaderboardScore["1"];
		IDictionary orcsCharacter = (IDictionary)Singleton<HBMonoDevelopSingleton>.Instance.dictionary_allLeaderboardScore["2"];
		IDictionary elfCharacter = (IDictionary)Singleton<HBMonoDevelopSingleton>.Instance.dictionary_allLeaderboardScore["3"];
		IDictionary dwarfCharacter = (IDictionary)Singleton<HBMonoDevelopSingleton>.Instance.dictionary_allLeaderboardScore["4"];
		
		int humanScore = int.Parse(string.Format("{0}", humanCharacter["score"]));
		int orcsScore = int.Parse(string.Format("{0}", orcsCharacter["score"]));
		int elfScore = int.Parse(string.Format("{0}", elfCharacter["score"]));
		int dwarfScore = int.Parse(string.Format("{0}", dwarfCharacter["score"]));
		
		int humanRank = int.Parse(string.Format("{0}", humanCharacter["rank"]));
		int orcsRank = int.Parse(string.Format("{0}", orcsCharacter["rank"]));
		int elfRank = int.Parse(string.Format("{0}", elfCharacter["rank"]));
		int dwarfRank = int.Parse(string.Format("{0}", dwarfCharacter["rank"]));
		
		// ShowScore stores each rankPosition, which GetRankPosition and the later move steps read.
		ShowScore("elves", elfRank, elfScore);
		ShowScore("dwarves", dwarfRank, dwarfScore);
		ShowScore("humans", humanRank, humanScore);
		ShowScore("orcs", orcsRank, orcsScore);
		
		GetForTopTenLeaderboard(GetCharacterNameFromScene());
	}
	
	/// <summary>
	/// Maps the lowercase army name to its server level ID and sends that army's saved local score.
	/// Any other name sends nothing, but the timer still starts, so NetworkError follows after 20
	/// seconds if the bar is still shown.
	/// </summary>
	private void GetForTopTenLeaderboard(string _sceneName) {
		progress_loadingbar.ContinueProgressBarTwo();
		canStartCallbackTimer = true;
		
		if (_sceneName == "elves") {
			Singleton<HBSocialManagerSingleton>.Instance.GetLeaderboardScoresForLevel(3, elvesScoreLocal);
		} else if (_sceneName == "dwarves") {
			Singleton<HBSocialManagerSingleton>.Instance.GetLeaderboardScoresForLevel(4, dwarvesScoreLocal);
		} else if (_sceneName == "humans") {
			Singleton<HBSocialManagerSingleton>.Instance.GetLeaderboardScoresForLevel(1, humanScoreLocal);
		} else if (_sceneName == "orcs") {
			Singleton<HBSocialManagerSingleton>.Instance.GetLeaderboardScoresForLevel(2, orcsScoreLocal);
		}
	}
	
	public void GetForTopTenLeaderboardCallback() {
		canStartCallbackTimer = false;
		callbacktimer = 0;
		
		progress_loadingbar.ContinueProgressBarTwo();
		
		// CheckTopHigherScores runs first and picks the got-higher-score or no-higher-score panel.
		// ShowTopHigherScores then fills the rows and starts the picture downloads that
		// WaitTillImageLoad waits on.
		CheckTopHigherScores();
		ShowTopHigherScores();
		
		
		StartCoroutine(WaitTillImageLoad());
	}
	
	/// <summary>
	/// Checks once per frame. If no download was started, the loop is skipped and the bar completes
	/// at once.
	/// </summary>
	private IEnumerator WaitTillImageLoad() {
		while(photouploadCount > 0)
			yield return 0;
		
		progress_loadingbar.ContinueProgressBarFinal("OnCompleteLoading", gameObject);

	}

	private void OnCompleteLoading() {
		object_Leaderboard.SetActive(true);
		
		// An empty value means the first load for the army just played. Otherwise an army button
		// started this load and the selection animation runs instead.
		if (leaderboardButtonClicked == string.Empty) {
			ShowSingleLeaderboard();
		} else {
			ShowSingleLeaderboardSecondMethod();
		}
		
		canUseBackButton = true;
	}
	
	/// <summary>
	/// Puts every panel and row back at its off-screen position with full alpha. It is called after
	/// the hide tweens, just before the scene changes.
	/// </summary>
	private void SetAllAssets() {
		foreach (HigerscoreClass charScore in characterHigherscore) {
			charScore.characterObject.transform.parent.transform.SetLocalPositionX(-600);
			charScore.characterObject.transform.SetLocalPositionY(-400);
		}
		
		object_TopTenScores.transform.SetLocalPositionX(-840);
		object_ScoreDisplay.transform.SetLocalPositionY(360);
		object_AllButtons.transform.SetLocalPositionY(-30);
		
		OnUpdateFadeOutColorFirst(1);
		OnUpdateFadeOutColorSecond(1);
	}

	/// <summary>
	/// Maps the stored rankPosition of the named army to its row y: 1 gives -85, 2 gives -134, 3
	/// gives -181, 4 gives -229. An unknown name or rank gives 0.
	/// </summary>
	public float GetRankPosition(string _level) {
		float posy = 0;
		foreach (HigerscoreClass charScore in characterHigherscore) {
			if (charScore.characterName == _level) {
				if (charScore.rankPosition == 1) {
					posy = -85;
				} else if (charScore.rankPosition == 2) {
					posy = -134;
				} else if (charScore.rankPosition == 3) {
					posy = -181;
				} else if (charScore.rankPosition == 4) {
					posy = -229;
				}
			}
		}
		return posy;
	}
	
	/// <summary>
	/// Shows the played army's leaderboard. Its row is kept at y -400 while the other rows
	/// reappear, and the panels slide in on staggered delays: score display at once, top ten at 0.4
	/// s, the row at 1.3 s, the buttons at 1.7 s.
	/// </summary>
	private void ShowSingleLeaderboard() {
		GameObject buttonCharacter = null;
		foreach (HigerscoreClass charScore in characterHigherscore) {
			if (charScore.characterName == GetCharacterNameFromScene()) {
				buttonToTrans = charScore.characterObject.transform.parent.gameObject;
				buttonCharacter = charScore.characterObject;
				buttonCharacter.transform.SetLocalPositionY(-400);
				buttonCharacter.SetActive(true);
				foreach (Transform child in buttonToTrans.transform) {
					if (child.name.Contains("Button")) {
						graphicsName = child.name;
						graphicsName = graphicsName.Replace("Button", "Graphics");
					}
				}
			} else {
				// ShowScore deactivated every row, so they are switched back on here.
				charScore.characterObject.SetActive(true);
			}
		}
		
		Hashtable parameterScoreDisplay = new Hashtable();
		parameterScoreDisplay["y"] = 290;
		parameterScoreDisplay["speed"] = 200;
		parameterScoreDisplay["islocal"] = true;
		parameterScoreDisplay["easetype"] = iTween.EaseType.easeOutQuad;
		
		Hashtable parameterTop10Score = new Hashtable();
		parameterTop10Score["x"] = 118;
		parameterTop10Score["speed"] = 1300;
		parameterTop10Score["delay"] = 0.4;
		parameterTop10Score["islocal"] = true;
		parameterTop10Score["easetype"] = iTween.EaseType.easeOutQuad;
		
		float getrank = GetRankPosition(GetCharacterNameFromScene());
		
		// Rows ranked 3 or 4 would land under the panel, so they stop higher, at -115. For
		// example, rank 4 gives -229, which is replaced by -115.
		if (getrank == -181 || getrank == -229) {
			getrank = -115;
		}
		
		Hashtable parameterRankButton = new Hashtable();
		parameterRankButton["y"] = getrank;
		parameterRankButton["speed"] = 400;
		parameterRankButton["delay"] = 1.3;
		parameterRankButton["islocal"] = true;
		parameterRankButton["easetype"] = iTween.EaseType.easeOutQuad;
		
		Hashtable parameterRankButton2 = new Hashtable();
		parameterRankButton2["y"] = 82.8;
		parameterRankButton2["speed"] = 400;
		parameterRankButton2["delay"] = 1.7;
		parameterRankButton2["islocal"] = true;
		parameterRankButton2["easetype"] = iTween.EaseType.easeOutQuad;
		// iTween calls this method by name on gameObject when the button panel stops moving.
		parameterRankButton2["oncomplete"] = "OnCompleteShowSingleLeaderboard";
		parameterRankButton2["oncompletetarget"] = gameObject;
		
		iTween.MoveTo(object_ScoreDisplay, parameterScoreDisplay);
		iTween.MoveTo(object_TopTenScores, parameterTop10Score);
		iTween.MoveTo(buttonCharacter, parameterRankButton);
		iTween.MoveTo(object_AllButtons, parameterRankButton2);
	}
	
	private void OnCompleteShowSingleLeaderboard() {
	}
	
	/// <summary>
	/// Reverses the show animations and fades all panels, the background and the close button to 0.
	/// When the top-ten panel finishes moving, OnCompleteHideSingleLeaderboard performs the action
	/// stored in buttonClicked.
	/// </summary>
	private void HideSingleLeaderboard() {
		Hashtable parameterScoreDisplay = new Hashtable();
		parameterScoreDisplay["y"] = 360;
		parameterScoreDisplay["speed"] = 200;
		parameterScoreDisplay["islocal"] = true;
		parameterScoreDisplay["easetype"] = iTween.EaseType.easeOutQuad;
		
		Hashtable parameterRankButton = new Hashtable();
		parameterRankButton["y"] = -30;
		parameterRankButton["speed"] = 200;
		parameterRankButton["islocal"] = true;
		parameterRankButton["easetype"] = iTween.EaseType.easeOutQuad;
		
		Hashtable parameterCharButton = new Hashtable();
		parameterCharButton["x"] = -600;
		parameterCharButton["speed"] = 500;
		parameterCharButton["delay"] = 0.15;
		parameterCharButton["islocal"] = true;
		parameterCharButton["easetype"] = iTween.EaseType.easeOutQuad;
		
		Hashtable parameterTop10Score = new Hashtable();
		// Leaves to the right (+840), whereas SetAllAssets parks the panel on the left (-840).
		parameterTop10Score["x"] = 840;
		parameterTop10Score["speed"] = 800;
		parameterTop10Score["delay"] = 0.15;
		parameterTop10Score["islocal"] = true;
		parameterTop10Score["easetype"] = iTween.EaseType.easeOutQuad;
		parameterTop10Score["oncomplete"] = "OnCompleteHideSingleLeaderboard";
		parameterTop10Score["oncompletetarget"] = gameObject;
		
		Hashtable parameter1 = new Hashtable();
		parameter1["from"] = 1;
		parameter1["to"] = 0;
		parameter1["speed"] = 6;
		parameter1["onupdate"] = "OnUpdateFadeOutColorFirst";
		parameter1["onupdatetarget"] = gameObject;
		
		Hashtable parameter2 = new Hashtable();
		parameter2["from"] = 1;
		parameter2["to"] = 0;
		parameter2["speed"] = 6.5;
		parameter2["delay"] = 0.2;
		parameter2["onupdate"] = "OnUpdateFadeOutColorSecond";
		parameter2["onupdatetarget"] = gameObject;
		
		Hashtable parameterFadeOutBg = new Hashtable();
		parameterFadeOutBg["from"] = 1;
		parameterFadeOutBg["to"] = 0;
		parameterFadeOutBg["time"] = 0.8;
		parameterFadeOutBg["onupdate"] = "FadeAllAlphaColor";
		parameterFadeOutBg["onupdatetarget"] = bg_leaderboard;
		
		Hashtable parameterFadeOutClose = new Hashtable();
		parameterFadeOutClose["from"] = 1;
		parameterFadeOutClose["to"] = 0;
		parameterFadeOutClose["time"] = 0.8;
		parameterFadeOutClose["onupdate"] = "FadeAllAlphaColor";
		parameterFadeOutClose["onupdatetarget"] = button_close;
		
		iTween.MoveTo(object_ScoreDisplay, parameterScoreDisplay);
		iTween.MoveTo(object_AllButtons, parameterRankButton);
		iTween.MoveTo(buttonToTrans, parameterCharButton);
		iTween.MoveTo(object_TopTenScores, parameterTop10Score);
		
		// Two fades with different speeds and a 0.2 s delay make the buttons and score display
		// fade before the top ten and the army column.
		iTween.ValueTo(gameObject, parameter1);
		iTween.ValueTo(gameObject, parameter2);
		
		iTween.ValueTo(bg_leaderboard, parameterFadeOutBg);
		iTween.ValueTo(button_close, parameterFadeOutClose);
	}
	
	private void OnCompleteHideSingleLeaderboard() {
		SetAllAssets();
		
		if (buttonClicked == "mainmenuButton") {
			Application.LoadLevel("MainMenu");
		} else if (buttonClicked == "replayButton") {
			// Replay reloads the scene recorded as previously played.
			Application.LoadLevel(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed);
		} else if (buttonClicked == "nextBattleButton") {
			GotoNextBattle();
		}
		
		// Cleared so that a later hide does not repeat the same action.
		buttonClicked = string.Empty;
	}
	
	/// <summary>
	/// Only grandchildren of the buttons and score panels are faded. Sprites or text placed
	/// directly under those panels keep their alpha.
	/// </summary>
	private void OnUpdateFadeOutColorFirst(float _value) {
		
		foreach (Transform child in object_AllButtons.transform) {
			foreach (Transform _child in child) {
				if (_child.GetComponent<tk2dSprite>()) {
					_child.GetComponent<tk2dSprite>().SetSpriteColorAlpha(_value);
				}
				if (_child.GetComponent<EasyFontTextMesh>()) {
					_child.GetComponent<EasyFontTextMesh>().SetEasyFontColorAlpha(_value);
				}
			}
		}
		
		foreach (Transform child in object_ScoreDisplay.transform) {
			foreach (Transform _child in child) {
				if (_child.GetComponent<tk2dSprite>()) {
					_child.GetComponent<tk2dSprite>().SetSpriteColorAlpha(_value);
				}
				if (_child.GetComponent<EasyFontTextMesh>()) {
					_child.GetComponent<EasyFontTextMesh>().SetEasyFontColorAlpha(_value);
				}
			}
		}
	}
	
	private void OnUpdateFadeOutColorSecond(float _value) {
		
		foreach (Transform child in object_TopTenScores.transform) {
			if (child.GetComponent<tk2dSprite>()) {
				child.GetComponent<tk2dSprite>().SetSpriteColorAlpha(_value);
			}
			if (child.GetComponent<EasyFontTextMesh>()) {
				child.GetComponent<EasyFontTextMesh>().SetEasyFontColorAlpha(_value);
			}
		}
		
		foreach (Transform child in buttonToTrans.transform) {
			foreach (Transform _child in child) {
				if (_child.GetComponent<tk2dSprite>()) {
					_child.GetComponent<tk2dSprite>().SetSpriteColorAlpha(_value);
				}
				if (_child.GetComponent<EasyFontTextMesh>()) {
					_child.GetComponent<EasyFontTextMesh>().SetEasyFontColorAlpha(_value);
				}
			}
		}
		
		foreach (Top10ScoresClass eachListObj in top10HigherScore) {
			foreach (Transform child in eachListObj.listObject.transform) {
				if (child.GetComponent<tk2dSprite>()) {
					child.GetComponent<tk2dSprite>().SetSpriteColorAlpha(_value);
				}
				// Rows named "Line" are faded as sprites. Any other child with a material, such as
				// the profile icon, is faded through its material, which is where the downloaded
				// texture was placed.
				if (child.GetComponent<MeshRenderer>() && child.GetComponent<MeshRenderer>().material) {
					if (child.name == "Line") {
						child.GetComponent<tk2dSprite>().SetSpriteColorAlpha(_value);	
					} else {
						child.GetComponent<MeshRenderer>().material.SetMaterialColorAlpha(_value);
					}
				}
			}	
		}
		
		foreach (Transform child in button_ShareLb.transform) {
				if (child.GetComponent<tk2dSprite>()) {
					child.GetComponent<tk2dSprite>().SetSpriteColorAlpha(_value);
				}
				if (child.GetComponent<EasyFontTextMesh>()) {
					child.GetComponent<EasyFontTextMesh>().SetEasyFontColorAlpha(_value);
				}
			}
		
		foreach (Transform child in button_Login.transform) {
				if (child.GetComponent<tk2dSprite>()) {
					child.GetComponent<tk2dSprite>().SetSpriteColorAlpha(_value);
				}
				if (child.GetComponent<EasyFontTextMesh>()) {
					child.GetComponent<EasyFontTextMesh>().SetEasyFontColorAlpha(_value);
				}
			}
	} 
	
	/// <summary>
	/// Starts the return from a single army's board to the all-armies view: the buttons drop to -30
	/// and the top-ten panel leaves to the left. The chain continues in
	/// OnCompleteMoveTopTenScoreToLeft.
	/// </summary>
	private void MoveTopTenScoreToLeft() {
		Hashtable parameterScoreDisplay = new Hashtable();
		parameterScoreDisplay["y"] = -30;
		parameterScoreDisplay["speed"] = 200;
		parameterScoreDisplay["islocal"] = true;
		parameterScoreDisplay["easetype"] = iTween.EaseType.easeOutQuad;
		
		Hashtable parameterTop10Score = new Hashtable();
		// No islocal is set on this tween, so iTween reads x = -840 in its default space rather
		// than the local space used by the other moves.
		parameterTop10Score["x"] = -840;
		parameterTop10Score["speed"] = 1300;
		parameterTop10Score["easetype"] = iTween.EaseType.easeInOutQuad;
		parameterTop10Score["oncomplete"] = "OnCompleteMoveTopTenScoreToLeft";
		parameterTop10Score["oncompletetarget"] = gameObject;
		
		iTween.MoveTo(object_AllButtons, parameterScoreDisplay);
		iTween.MoveTo(object_TopTenScores, parameterTop10Score);
	}
	
	private void OnCompleteMoveTopTenScoreToLeft() {
		Hashtable parameter = new Hashtable();
		Debug.Log("OnCompleteMoveTopTenScoreToLeft");
		// GetCharacterButtonPosition expects the capitalised names "Elves", "Dwarves", "Humans"
		// and "Orcs". Any other button name sends the button to x 0.
		parameter["x"] = GetCharacterButtonPosition(buttonToTrans.name);
		parameter["islocal"] = true;
		parameter["speed"] = 1000;
		parameter["easetype"] = iTween.EaseType.easeOutQuad;
		parameter["oncomplete"] = "OnCompleteButtonMoveToOriginalPos";
		parameter["oncompletetarget"] = gameObject;
		
		iTween.MoveTo(buttonToTrans, parameter);
		
		// Restores a lifted rank-3 or rank-4 row 0.2 s into the slide, after the row has started
		// moving.
		Invoke("OnEndMove", 0.2f);
		
		// Hides the other armies at once, so they can fade back in after the button reaches its
		// column.
		FadeInColorAllSprites(0);
	}
	
	private void OnEndMove() {
		foreach (HigerscoreClass charScore in characterHigherscore) {
			// Matches only after ShowSingleLeaderboardSecondMethod has set currentClickedChar.
			// Rows shown by the first path are reset later by OnCompleteButtonMoveToOriginalPos.
			if (charScore.characterObject.transform.parent.gameObject == currentClickedChar) {
				if (charScore.rankPosition == 3) {
					charScore.characterObject.transform.SetLocalPositionY(-181);
				} else if (charScore.rankPosition == 4) {
					charScore.characterObject.transform.SetLocalPositionY(-229);
				}
			}
		}
	}
	
	private void OnCompleteButtonMoveToOriginalPos() {
		foreach (Transform child in character_bg.transform) {
			// Snaps every column under character_bg to its fixed x by child name, undoing any
			// slide.
			child.SetLocalPositionX(GetCharacterButtonPosition(child.name));
		}
		
		// Places every row at its rank height, which also undoes the -115 lift.
		foreach (HigerscoreClass charScore in characterHigherscore) {
				if (charScore.rankPosition == 1) {
					charScore.characterObject.transform.SetLocalPositionY(-85);
				} else if (charScore.rankPosition == 2) {
					charScore.characterObject.transform.SetLocalPositionY(-134);
				} else if (charScore.rankPosition == 3) {
					charScore.characterObject.transform.SetLocalPositionY(-181);
				} else if (charScore.rankPosition == 4) {
					charScore.characterObject.transform.SetLocalPositionY(-229);
				}
		}
		
		Hashtable parameter = new Hashtable();
		parameter["from"] = 0;
		parameter["to"] = 1;
		// Fades the other armies back in from 0 to 1. When the fade ends, the army buttons become
		// clickable again.
		parameter["speed"] = 3.5;
		parameter["onupdate"] = "FadeInColorAllSprites";
		parameter["onupdatetarget"] = gameObject;
		parameter["oncomplete"] = "OnCompleteFadeInColor";
		parameter["oncompletetarget"] = gameObject;
		
		iTween.ValueTo(gameObject, parameter);
		
	}
	
	private void OnCompleteFadeInColor() {
		foreach (tk2dSprite sprite in sprite_CharacterArray) {
			sprite.transform.parent.GetComponent<BoxCollider>().enabled = true;
		}
	}
	
	/// <summary>
	/// Sets the alpha of every army except the one being shown. Called by iTween with each tween
	/// value and directly with 0.
	/// </summary>
	private void FadeInColorAllSprites(float _value) {
		foreach (tk2dSprite sprite in sprite_CharacterArray) {
			if (sprite.name != graphicsName) {
				Debug.Log(graphicsName);
				sprite.SetSpriteColorAlpha(_value);
			}
		}
		
		foreach (HigerscoreClass charScore in characterHigherscore) {
			// The match is a substring check against graphicsName. For example, "orcsGraphics"
			// contains "orcs", so the orcs row keeps its alpha.
			if (!graphicsName.Contains(charScore.characterName)) {
				Debug.Log(charScore.characterName);
				charScore.characterObject.GetComponent<tk2dSprite>().SetSpriteColorAlpha(_value);
				charScore.higherscore.SetEasyFontColorAlpha(_value);
				charScore.rank.SetEasyFontColorAlpha(_value);
				charScore.rankText.SetEasyFontColorAlpha(_value);
				charScore.nameText.SetEasyFontColorAlpha(_value);
			}
		}
	}
	
	/// <summary>
	/// Shows the leaderboard of a clicked army. It locks the buttons, fades the other armies out,
	/// slides the clicked column to the left, lifts its row if needed, and then brings in the top
	/// ten and the buttons.
	/// </summary>
	private void ShowSingleLeaderboardSecondMethod() {
		// For example, "orcsButton" becomes "orcsGraphics", which FadeInColorAllSprites then
		// skips.
		graphicsName = leaderboardButtonClicked.Replace("Button", "Graphics");
		
		foreach (tk2dSprite sprite in sprite_CharacterArray) {
			sprite.transform.parent.GetComponent<BoxCollider>().enabled = false;
		}
		
		Hashtable parameterFadeAllSpriteColor = new Hashtable();
		parameterFadeAllSpriteColor["from"] = 1;
		parameterFadeAllSpriteColor["to"] = 0;
		parameterFadeAllSpriteColor["speed"] = 2.1;
		parameterFadeAllSpriteColor["delay"] = 0.5;
		parameterFadeAllSpriteColor["onupdate"] = "FadeInColorAllSprites";
		parameterFadeAllSpriteColor["onupdatetarget"] = gameObject;
		
		Hashtable parameterCharButtonToLeft = new Hashtable();
		foreach (HigerscoreClass charScore in characterHigherscore) {
			// Only a row whose name appears in graphicsName is chosen. If none matches,
			// currentClickedChar keeps its earlier value.
			if (graphicsName.Contains(charScore.characterName)) {
				currentClickedChar = charScore.characterObject.transform.parent.gameObject;
				previousCharacterButtonPos = currentClickedChar.transform.localPosition;
			}
		}
		
		currentClickedChar.transform.SetLocalPositionZ(-1);
		
		parameterCharButtonToLeft["x"] = -363.2;
		parameterCharButtonToLeft["islocal"] = true;
		parameterCharButtonToLeft["speed"] = 800;
		parameterCharButtonToLeft["delay"] = 0.5;
		parameterCharButtonToLeft["easetype"] = iTween.EaseType.easeOutQuad;
		parameterCharButtonToLeft["oncomplete"] = "OnCompleteCharButtonToLeft";
		parameterCharButtonToLeft["oncompletetarget"] = gameObject;

		
		iTween.ValueTo(gameObject, parameterFadeAllSpriteColor);
		iTween.MoveTo(currentClickedChar, parameterCharButtonToLeft);
		// The panel is snapped left so that OnCompleteCharButtonToLeft can slide it in from off
		// screen.
		object_TopTenScores.transform.SetLocalPositionX(-840);
		
		// Lifts the row 0.6 s in, just after the slide begins.
		Invoke("OnStartMove", 0.6f);
	}
	
	private void OnStartMove() {
		foreach (HigerscoreClass charScore in characterHigherscore) {
			if (charScore.characterObject.transform.parent.gameObject == currentClickedChar) {
				// Uses the same -115 lift that ShowSingleLeaderboard applies to low ranks.
				if (charScore.rankPosition == 3 || charScore.rankPosition == 4) {
					charScore.characterObject.transform.SetLocalPositionY(-115);
				}
			}
		}
	}
	
	private void OnCompleteCharButtonToLeft() {
		Hashtable parameterTop10Score = new Hashtable();
		// Stops at x 121, slightly right of the 118 used in ShowSingleLeaderboard.
		parameterTop10Score["x"] = 121;
		parameterTop10Score["islocal"] = true;
		parameterTop10Score["speed"] = 1000;
		parameterTop10Score["easetype"] = iTween.EaseType.easeOutQuad;
		parameterTop10Score["oncomplete"] = "OnCompleteTopTenScoreToCenter";
		parameterTop10Score["oncompletetarget"] = gameObject;
		
		Hashtable parameter = new Hashtable();

		parameter["y"] = 82.8;
		parameter["speed"] = 400;
		parameter["delay"] = 0.2;
		parameter["islocal"] = true;
		parameter["easetype"] = iTween.EaseType.easeOutQuad;
		parameter["oncomplete"] = "OnCompleteShowSingleLeaderboard";
		parameter["oncompletetarget"] = gameObject;
		
		iTween.MoveTo(object_TopTenScores, parameterTop10Score);
		iTween.MoveTo(object_AllButtons, parameter);
	}
	
	private void OnCompleteTopTenScoreToCenter() {
	}
	
	/// <summary>
	/// Returns the fixed local x of each army's column, about 240 apart, from -363.2 to 356.9. Any
	/// other name returns 0.
	/// </summary>
	private float GetCharacterButtonPosition(string _charName){
		float pos = 0;
		
		if (_charName == "Elves") {
			pos = -363.2f;
		} else if (_charName == "Dwarves") {
			pos = -122.3f;
		} else if (_charName == "Humans") {
			pos = 117.14f;
		} else if (_charName == "Orcs") {
			pos = 356.9f;
		}
		
		return pos;
	}
	
	/// <summary>
	/// Finds the player's own entry and shows either the higher-score panel (rank 1) or the
	/// no-higher-score panel with the scores filled in.
	/// </summary>
	private void CheckTopHigherScores() {
		if (doneCheckingScore) {
			return;
		}
		
		doneCheckingScore = true;
		
		int topscoreRank = 0;

		string leaderboardType = (string)Singleton<HBMonoDevelopSingleton>.Instance.dictionary_topTenLeaderboardScore["leaderboardType"];
		
		IList leaderboardData = (IList)Singleton<HBMonoDevelopSingleton>.Instance.dictionary_topTenLeaderboardScore["leaderboardData"];
		
		foreach (IDictionary eachDict in leaderboardData) {
			if (int.Parse(string.Format("{0}", eachDict["normal_rank"])) == 1) {
			}
			
			// Only the player's own entry has a "self" key. Without one, topscoreRank stays 0 and
			// the no-higher-score branch runs with topscore 0.
			if (eachDict.Contains("self")) {
				topscore = int.Parse(string.Format("{0}", eachDict["score"]));
				topscoreRank = int.Parse(string.Format("{0}", eachDict["normal_rank"]));
				youscore = int.Parse(string.Format("{0}", eachDict["score"]));
			}
		}
		
		if (topscoreRank == 1) {
			object_NoHigerscore.SetActive(false);
			object_GotHigerscore.SetActive(true);
			
			// For the "ch" leaderboard type, the login prompt is left as it was.
			if (leaderboardType != "ch") {
				if (Singleton<HBSocialManagerSingleton>.Instance.IsAccessTokenAvailable()) {
					text_LoginToPostScore.GetComponent<MeshRenderer>().enabled = false;
				} else {
					text_LoginToPostScore.GetComponent<MeshRenderer>().enabled = true;
				}
			}
			
		} else {
			object_NoHigerscore.SetActive(true);
			object_GotHigerscore.SetActive(false);
			
			string finalText = text_YourFinalScoreIs.Text;
			// "n0" adds group separators with no decimals, e.g. 12345 becomes "12,345" in an
			// English culture. This replaces the placeholders in the current text, so it only
			// works the first time, which doneCheckingScore ensures.
			finalText = finalText.Replace("[SCORE]", Singleton<HBMonoDevelopSingleton>.Instance.finalscore.ToString("n0"));
			// topscore holds the player's own leaderboard score, taken from the "self" entry.
			finalText = finalText.Replace("[TOPSCORE]", topscore.ToString("n0"));
			text_YourFinalScoreIs.Text = finalText;
			text_YourFinalScoreIs.GetComponent<MeshRenderer>().enabled = true;
		}
	}
	
	/// <summary>
	/// Swaps the login prompt for the posted-score message.
	/// </summary>
	public void PostScoreCallback() {
		text_LoginToPostScore.GetComponent<MeshRenderer>().enabled = false;
		text_YourScoreIsPosted.GetComponent<MeshRenderer>().enabled = true;
	}
	
	/// <summary>
	/// Returns the lowercase army name used for characterName matching. Any other scene gives an
	/// empty string, which matches no row.
	/// </summary>
	public string GetCharacterNameFromScene() {
		string sceneName = string.Empty;
		
		if (Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == HBTagManager.SceneName.dwarfLevel) {
			sceneName = "dwarves";
		} else if (Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == HBTagManager.SceneName.elfLevel) {
			sceneName = "elves";
		} else if (Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == HBTagManager.SceneName.humanLevel) {
			sceneName = "humans";
		} else if (Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == HBTagManager.SceneName.orcLevel) {
			sceneName = "orcs";
		}
		
		return sceneName;
	}
	
	/// <summary>
	/// Lays out one army's row from its server rank and score and records rankPosition for later
	/// moves. Rows are left inactive here, and ShowSingleLeaderboard activates them.
	/// </summary>
	private void ShowScore(string _character, int _rank, int _scores) {
		foreach(HigerscoreClass higherScoreClass in characterHigherscore) {
			if (higherScoreClass.characterName == _character) {
				// A score of zero or less hides the row's texts and treats it as rank 4.
				if (_scores <= 0) {
					higherScoreClass.rankPosition = 4;
					higherScoreClass.higherscore.GetComponent<MeshRenderer>().enabled = false;
					higherScoreClass.rank.GetComponent<MeshRenderer>().enabled = false;
					higherScoreClass.rankText.GetComponent<MeshRenderer>().enabled = false;
					higherScoreClass.characterObject.SetActive(false);
					higherScoreClass.characterObject.transform.SetLocalPositionY(-229.1f);
					higherScoreClass.characterObject.GetComponent<MeshRenderer>().enabled = false;
				} else {
					// These heights (-83, -134, -179.5, -229.1) are close to, but not the same as,
					// those in GetRankPosition. OnCompleteButtonMoveToOriginalPos later snaps rows
					// to the GetRankPosition values.
					if (_rank == 1) {
						Singleton<HBMonoDevelopSingleton>.Instance.GetLocalizationForRank(1, higherScoreClass.rank);
						higherScoreClass.rankPosition = 1;
						higherScoreClass.characterObject.SetActive(false);
						higherScoreClass.characterObject.transform.SetLocalPositionY(-83f);
					} else if (_rank == 2) {
						Singleton<HBMonoDevelopSingleton>.Instance.GetLocalizationForRank(2, higherScoreClass.rank);
						higherScoreClass.rankPosition = 2;
						higherScoreClass.characterObject.SetActive(false);
						higherScoreClass.characterObject.transform.SetLocalPositionY(-134f);
					} else if (_rank == 3) {
						Singleton<HBMonoDevelopSingleton>.Instance.GetLocalizationForRank(3, higherScoreClass.rank);
						higherScoreClass.rankPosition = 3;
						higherScoreClass.characterObject.SetActive(false);
						higherScoreClass.characterObject.transform.SetLocalPositionY(-179.5f);
					} else if (_rank == 4) {
						Singleton<HBMonoDevelopSingleton>.Instance.GetLocalizationForRank(4, higherScoreClass.rank);
						higherScoreClass.rankPosition = 4;
						higherScoreClass.characterObject.SetActive(false);
						higherScoreClass.characterObject.transform.SetLocalPositionY(-229.1f);
					}
					// Any positive score updates the text. A rank outside 1 to 4 leaves
					// rankPosition and the rank text unchanged.
					higherScoreClass.higherscore.Text = _scores.ToString("n0");
					
				}
			}
		}
	}
	 
	/// <summary>
	/// Fills one row per leaderboard entry, colours the player's entry gold, starts the
	/// profile-picture downloads, and positions the share and login buttons on the player's row.
	/// </summary>
	private void ShowTopHigherScores() {
		
		// Starts at the share button's own position and becomes the player's row position once
		// that row is reached. It is applied to both buttons on every pass.
		Vector3 lastPos = button_ShareLb.transform.localPosition;

		string leaderboardType = (string)Singleton<HBMonoDevelopSingleton>.Instance.dictionary_topTenLeaderboardScore["leaderboardType"];
		IList leaderboardData = (IList)Singleton<HBMonoDevelopSingleton>.Instance.dictionary_topTenLeaderboardScore["leaderboardData"];
		
		//hide all
		foreach (Top10ScoresClass top10Objects in top10HigherScore) {
			top10Objects.listObject.SetActive(false);
		}
		
		for (int i = 0; i < leaderboardData.Count; i++) {
			
			// Other leaderboard types reset the row and score positions, while the "ch" type keeps
			// the layout and hides the names.
			if (leaderboardType != "ch") {
				top10HigherScore[i].listObject.transform.parent.localPosition = new Vector3(0, 0, 0);
				top10HigherScore[i].score.transform.localPosition = new Vector3(167, 120, 0);
			}

			IDictionary eachDict = (IDictionary)leaderboardData[i];
			
			if (leaderboardType != "ch") {
				top10HigherScore[i].name.Text = eachDict["name"].ToString();
			} else {
				top10HigherScore[i].name.GetComponent<MeshRenderer>().enabled = false;
			}
			
			// Rows are numbered by list position. For example, the third entry shows "3".
			top10HigherScore[i].sino.Text = (i+1).ToString();

			int _score = int.Parse(string.Format("{0}", eachDict["score"]));
			top10HigherScore[i].score.Text = _score.ToString("n0");
			
			top10HigherScore[i].icon.GetComponent<MeshRenderer>().enabled = true;
			top10HigherScore[i].icon.GetComponent<MeshRenderer>().material = profilePicMaterial;
			
			if (eachDict.Contains("self")) {
				top10HigherScore[i].name.Text = Singleton<HBMonoDevelopSingleton>.Instance.GetLocalizationForYou();
				top10HigherScore[i].name.GetComponent<MeshRenderer>().enabled = true;
				top10HigherScore[i].name.FontColorTop = goldColor;
				top10HigherScore[i].sino.FontColorTop = goldColor;
				top10HigherScore[i].score.FontColorTop = goldColor;
				// Stored so the share and login buttons sit on the player's own row.
				lastPos.y = top10HigherScore[i].listObject.transform.localPosition.y;
				
				top10HigherScore[i].icon.GetComponent<MeshRenderer>().material = profilePicMaterialYou;
				
				top10HigherScore[i].name.RefreshMeshEditor();
			} else {
				top10HigherScore[i].name.FontColorTop = Color.white;
				top10HigherScore[i].sino.FontColorTop = Color.white;
				top10HigherScore[i].score.FontColorTop = Color.white;
			}
			
			object fbid = eachDict["facebook_id"];
			
			if (fbid == null) {
				Debug.LogError("FBID is null ");
			} else {
				// The cast unboxes the value, so it has to be a boxed long. Any other numeric type
				// throws InvalidCastException.
				long id = (long)eachDict["facebook_id"];
				Debug.Log(id);
				
				string path = "http://graph.facebook.com/" + id + "/picture?type=square&width=200&redirect=true";
				
				// Counted before the coroutine starts, so WaitTillImageLoad cannot finish while
				// this picture is still downloading.
				photouploadCount++;
				
				StartCoroutine(SetProfileImage(path, top10HigherScore[i].icon));
			}
			
			// An eleventh entry (index 10) for the player shows the real rank instead of 11. For
			// example, a player ranked 57 shows "57".
			if (eachDict.Contains("self") && i == 10) {
				int _normalRank = int.Parse(string.Format("{0}", eachDict["normal_rank"]));
				top10HigherScore[i].sino.Text = _normalRank.ToString();
			}
			
			top10HigherScore[i].listObject.SetActive(true);
			
			// The "ch" leaderboard type never shows share or login.
			if (leaderboardType == "ch") {
				button_ShareLb.SetActive(false);
				button_Login.SetActive(false);
			} else {
				button_ShareLb.transform.localPosition = lastPos;
				button_Login.transform.localPosition = lastPos;
				if (eachDict.Contains("self")) {
					// A positive own score offers sharing when an access token exists, and login
					// otherwise. A score of zero or less shows neither.
					if (_score > 0) {
						if (Singleton<HBSocialManagerSingleton>.Instance.IsAccessTokenAvailable()) {
							button_ShareLb.SetActive(true);
							button_Login.SetActive(false);
							text_YourScoreIsPosted.GetComponent<MeshRenderer>().enabled = true;
						} else {
							button_ShareLb.SetActive(false);
							button_Login.SetActive(true);
						}
					} else {
						
						button_ShareLb.SetActive(false);
						button_Login.SetActive(false);
					}
				}
			}
			
		}
		
	}
	
	/// <summary>
	/// The string names ShareLeaderboardScore, which takes the connectivity result.
	/// </summary>
	private void OnClickShareLBButtom() {
		progress_loadingbar.StartProgressBar();
		StartCoroutine(Singleton<HBSocialManagerSingleton>.Instance.CheckInternetConnection(gameObject, "ShareLeaderboardScore"));
	}
	
	/// <summary>
	/// With no connection, the bar runs FacebookCallbackDeActiveObject on its own object, not on
	/// this screen.
	/// </summary>
	private void ShareLeaderboardScore(bool _isActive) {
		if (_isActive) {
			progress_loadingbar.ContinueProgressBarOne();
			Singleton<HBSocialManagerSingleton>.Instance.ShareScoreInFacebook(ShareScoreMessage());
			HBFlurryManager.Instance.LogEvent("Leaderboard_FBShare_HighScore", false);
		} else {
			progress_loadingbar.DecreaseProgressBar("NointernetConnection", "FacebookCallbackDeActiveObject", progress_loadingbar.gameObject);
		}
	}
	
	/// <summary>
	/// Fills the localized template's [SCORE] with the final score, grouped as in 12,345, and
	/// [characterName] with the level name.
	/// </summary>
	private string ShareScoreMessage() {
		string leaderboardShareMessage = Singleton<HBMonoDevelopSingleton>.Instance.GetLocalizationForShareScore(true);
		leaderboardShareMessage = leaderboardShareMessage.Replace("[SCORE]", Singleton<HBMonoDevelopSingleton>.Instance.finalscore.ToString("n0"));
		leaderboardShareMessage = leaderboardShareMessage.Replace("[characterName]", Singleton<HBMonoDevelopSingleton>.Instance.GetCharacterLevelName());
		
		return leaderboardShareMessage;
	}
	
	/// <summary>
	/// The result is kept in isSuccess because the progress bar later calls
	/// FacebookCallFromProgress by name, without arguments.
	/// </summary>
	public void FacebookShareResponse(bool _isSuccess) {
		isSuccess = _isSuccess;
		progress_loadingbar.ContinueProgressBarFinal("FacebookCallFromProgress", gameObject);
}

	private void FacebookCallFromProgress() {
		ShareResponse(isSuccess);
	}

	private void ShareResponse(bool isSuccess) {
		
		if (isSuccess) {
			sprite_shareSuccess.gameObject.SetActive(true);
			sprite_shareUnsuccess.gameObject.SetActive(false);
		} else {
			sprite_shareSuccess.gameObject.SetActive(false);
			sprite_shareUnsuccess.gameObject.SetActive(true);
		}
	}
 
	/*
	 * Facebook login method
	 * */
	
	private void OnClickLoginButton() {
		progress_loadingbar.StartProgressBar();
		StartCoroutine(Singleton<HBSocialManagerSingleton>.Instance.CheckInternetConnection(gameObject, "FacebookLogin"));
	}
	
	/// <summary>
	/// Same connectivity pattern as sharing. Success starts the login, and the result arrives at
	/// FacebookLoginCallback.
	/// </summary>
	private void FacebookLogin(bool _isActive) {
		if (_isActive) {
			progress_loadingbar.ContinueProgressBarOne();
			Singleton<HBSocialManagerSingleton>.Instance.Login();
		} else {
			progress_loadingbar.DecreaseProgressBar("NointernetConnection", "FacebookCallbackDeActiveObject", progress_loadingbar.gameObject);
		}
	}
	
	/// <summary>
	/// Called after the login attempt. FacebookLoginSuccess runs only when the login succeeded.
	/// </summary>
	public void FacebookLoginCallback(bool _isLoggedIn) {
		isloggedIn = _isLoggedIn;
		progress_loadingbar.ContinueProgressBarFinal("FacebookCallbackFromProgress", gameObject);
	}
	
	private void FacebookCallbackFromProgress() {
		if (isloggedIn) {
			FacebookLoginSuccess();
		}
		// The bar is hidden whether the login succeeded or not.
		progress_loadingbar.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Posts the final score under the played army's server level ID (elves 3, dwarves 4, humans 1,
	/// orcs 2) and then offers the share button.
	/// </summary>
	public void FacebookLoginSuccess() {
		if(GetCharacterNameFromScene() == "elves") {
			Singleton<HBSocialManagerSingleton>.Instance.PostScoreToServerForLevelID(3, Singleton<HBMonoDevelopSingleton>.Instance.finalscore);
		} else if(GetCharacterNameFromScene() == "dwarves") {
			Singleton<HBSocialManagerSingleton>.Instance.PostScoreToServerForLevelID(4, Singleton<HBMonoDevelopSingleton>.Instance.finalscore);
		} else if(GetCharacterNameFromScene() == "humans") {
			Singleton<HBSocialManagerSingleton>.Instance.PostScoreToServerForLevelID(1, Singleton<HBMonoDevelopSingleton>.Instance.finalscore);
		} else if(GetCharacterNameFromScene() == "orcs") {
			Singleton<HBSocialManagerSingleton>.Instance.PostScoreToServerForLevelID(2, Singleton<HBMonoDevelopSingleton>.Instance.finalscore);
		}
		
		button_ShareLb.SetActive(true);
		button_Login.SetActive(false);
	}
	
	/*
	 * Button events
	 * */
	
	private void OnClickReplayButtom() {
	
		// Only records the choice. The scene loads after the hide animation, in
		// OnCompleteHideSingleLeaderboard.
		buttonClicked = "replayButton";
		HideSingleLeaderboard();
		HBFlurryManager.Instance.LogEvent("Leaderboard_Replay", false);
	}
	
	private void OnClickMainMenuButtom() {
		
		buttonClicked = "mainmenuButton";
		HideSingleLeaderboard();
		
		HBFlurryManager.Instance.LogEvent("Leaderboard_MainMenu", false);
	}

	/// <summary>
	/// Opens one army's leaderboard from its column button. Button names are the lowercase army
	/// name plus "Button", e.g. "humansButton".
	/// </summary>
	private void OnClickShowLeaderboard(tk2dUIItem _button) {
		
		if (isSingleLeaderboard) {
			return;
		}
		
		isSingleLeaderboard = true;
		
		string characterName = _button.transform.name;
		// For example, "humansButton" becomes "humans", which matches that army's characterName.
		characterName = characterName.Replace("Button", string.Empty);
		foreach (HigerscoreClass charButton in characterHigherscore) {
			if (charButton.characterName == characterName) {
				buttonToTrans = charButton.characterObject.transform.parent.gameObject;
			}
		}
	
		
		// Setting this makes OnCompleteLoading take the selection path,
		// ShowSingleLeaderboardSecondMethod.
		leaderboardButtonClicked = _button.transform.name;
			
		progress_loadingbar.StartProgressBar();
		StartCoroutine(Singleton<HBSocialManagerSingleton>.Instance.CheckInternetConnection(gameObject, "LoadLeaderboardTopInternetCheck"));
	}

	/// <summary>
	/// Requests the clicked army's top ten under its server level ID. A button name that matches
	/// none of the four sends nothing, although the watchdog still starts.
	/// </summary>
	private void LoadLeaderboardTopInternetCheck(bool _isActive) {
		Debug.Log("Internet "+_isActive);
		if (_isActive) {
			progress_loadingbar.ContinueProgressBarOne();
			canStartCallbackTimer = true;
			if (leaderboardButtonClicked == "elvesButton") {
				Singleton<HBSocialManagerSingleton>.Instance.GetLeaderboardScoresForLevel(3, elvesScoreLocal);
			} else if(leaderboardButtonClicked == "dwarvesButton") {
				Singleton<HBSocialManagerSingleton>.Instance.GetLeaderboardScoresForLevel(4, dwarvesScoreLocal);
			} else if(leaderboardButtonClicked == "humansButton") {
				Singleton<HBSocialManagerSingleton>.Instance.GetLeaderboardScoresForLevel(1, humanScoreLocal);
			} else if(leaderboardButtonClicked == "orcsButton") {
				Singleton<HBSocialManagerSingleton>.Instance.GetLeaderboardScoresForLevel(2, orcsScoreLocal);
			}
		} else {
			// With no connection, the bar calls ErrorInScoreSubmit, which returns to the main
			// menu.
			progress_loadingbar.DecreaseProgressBar("NointernetConnection", "ErrorInScoreSubmit", gameObject);
		}
	}
	
	private void CheckForLocalScore() {
		if (PlayerPrefs.HasKey("DwarvesScore")) {
			dwarvesScoreLocal = PlayerPrefs.GetInt("DwarvesScore");
		}
		
		if (PlayerPrefs.HasKey("ElvesScore")) {
			elvesScoreLocal = PlayerPrefs.GetInt("ElvesScore");
		}
		
		if (PlayerPrefs.HasKey("HumansScore")) {
			humanScoreLocal = PlayerPrefs.GetInt("HumansScore");
		}
		
		if (PlayerPrefs.HasKey("OrcsScore")) {
			orcsScoreLocal = PlayerPrefs.GetInt("OrcsScore");
		}
	}
	
	/// <summary>
	/// Slides the selected army's column to the leftmost x and offsets character_bg by about 240
	/// per army, the same spacing as the columns. The old column position is kept in
	/// previousButtonPosition.
	/// </summary>
	private void SetCharacterBackground(string _characterSelected) {
		
		foreach (HigerscoreClass charScores in characterHigherscore) {
			if (charScores.characterName == _characterSelected) {
				previousButtonPosition = charScores.characterObject.transform.parent.localPosition;
				charScores.characterObject.transform.parent.SetLocalPositionX(-363.2f);
			}
		}
		if (_characterSelected == "elves") {
			character_bg.transform.localPosition = new Vector3(3f, 230f, 50f);
		} else if (_characterSelected == "dwarves") {
			character_bg.transform.localPosition = new Vector3(-235f, 230f, 50f);
		} else if (_characterSelected == "humans") {
			character_bg.transform.localPosition = new Vector3(-476f, 230f, 50f);
		} else if (_characterSelected == "orcs") {
			character_bg.transform.localPosition = new Vector3(-715f, 230f, 50f);
		}
		
		object_Leaderboard.SetActive(true);
	}
	
	/// <summary>
	/// Only records the choice. GotoNextBattle runs after the hide animation.
	/// </summary>
	private void OnClickNextBattleButtom() {
		
		buttonClicked = "nextBattleButton";
		HideSingleLeaderboard();
		
		HBFlurryManager.Instance.LogEvent("Leaderboard_NextBattle", false);
	}
	
	private void GotoNextBattle() {
		
		// Starts a fresh list containing the army just played, in the 1 dwarves, 2 elves, 3
		// humans, 4 orcs numbering.
		sceneAlreadyPlayed = new List<int>();
		
		if (Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == HBTagManager.SceneName.elfLevel) {
			sceneAlreadyPlayed.Add(2);
			previousSceneInt = 2;
		} else if (Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == HBTagManager.SceneName.dwarfLevel) {
			sceneAlreadyPlayed.Add(1);
			previousSceneInt = 1;
		} else if (Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == HBTagManager.SceneName.humanLevel) {
			sceneAlreadyPlayed.Add(3);
			previousSceneInt = 3;
		} else if (Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == HBTagManager.SceneName.orcLevel) {
			sceneAlreadyPlayed.Add(4);
			previousSceneInt = 4;
		}
		
		StartCoroutine(RandomNextScene());
	}
	
	/// <summary>
	/// Adds every army with a saved score, then picks a random army from 1 to 4 and writes it to
	/// sceneToLoad before loading LoadingScene. Each re-roll waits one frame.
	/// </summary>
	private IEnumerator RandomNextScene() {
		
		// The previous army is skipped because it is already in the list, so no number appears
		// twice.
		if (PlayerPrefs.HasKey("DwarvesScore") && previousSceneInt != 1) {
			sceneAlreadyPlayed.Add(1);
		}
		
		if (PlayerPrefs.HasKey("ElvesScore") && previousSceneInt != 2) {
			sceneAlreadyPlayed.Add(2);
		}
		
		if (PlayerPrefs.HasKey("HumansScore") && previousSceneInt != 3) {
			sceneAlreadyPlayed.Add(3);
		}
		
		if (PlayerPrefs.HasKey("OrcsScore") && previousSceneInt != 4) {
			sceneAlreadyPlayed.Add(4);
		}
		
		
		// Random.Range with integers excludes the upper bound, so this gives 1 to 4.
		int randomNumber = Random.Range(1, 5);
		// With all four armies listed, any army except the previous one is allowed. For example,
		// previous 2 re-rolls until it gets 1, 3 or 4.
		if (sceneAlreadyPlayed.Count >= 4) {
			while (randomNumber == previousSceneInt) {
				randomNumber = Random.Range(1, 5);
				yield return null;
			}
		} else {
			// Otherwise only unlisted armies qualify. For example, previous elves (2) plus a saved
			// DwarvesScore gives {2, 1}, so rolls repeat until 3 or 4 comes up.
			bool isSceneAlreadyPlayed = false;
			foreach (int check in sceneAlreadyPlayed) {
				if (check == randomNumber) {
					isSceneAlreadyPlayed = true;
					break;
				}
			}
			
			while (isSceneAlreadyPlayed) {
				randomNumber = Random.Range(1, 5);
				
				foreach (int check in sceneAlreadyPlayed) {
					if (check == randomNumber) {
						isSceneAlreadyPlayed = true;
						break;
					} else {
						isSceneAlreadyPlayed = false;
					}
				}
				yield return null;
			}
		}
		
		if (randomNumber == 1) {
			Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad = HBTagManager.SceneName.dwarfLevel;
		} else if (randomNumber == 2) {
			Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad = HBTagManager.SceneName.elfLevel;
		} else if (randomNumber == 3) {
			Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad = HBTagManager.SceneName.humanLevel;
		} else if (randomNumber == 4) {
			Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad = HBTagManager.SceneName.orcLevel;
		}
		
		Application.LoadLevel("LoadingScene");
		
		yield return null;
	}
	
	/// <summary>
	/// Clearing isSingleLeaderboard allows another army button to be clicked.
	/// </summary>
	private void OnClickAllArmiesButtom() {
		MoveTopTenScoreToLeft();
		isSingleLeaderboard = false;
		
		HBFlurryManager.Instance.LogEvent("Leaderboard_ViewAllArmies", false);
	}
	
	/*
	 * Utility
	 * */
	
	private IEnumerator SetProfileImage(string _path, Transform _meshRender) {		
		// Downloads one profile picture into a 200x200 RGBA32 texture and puts it on the row
		// icon's material.
		WWW request = new WWW(_path);
		
		Texture2D texture = new Texture2D(200, 200, TextureFormat.RGBA32, true);
		Debug.Log(texture.width+" "+texture.height);
		
		yield return request;
		
		string leaderboardType = (string)Singleton<HBMonoDevelopSingleton>.Instance.dictionary_topTenLeaderboardScore["leaderboardType"];
		// For the "ch" type, or when the request failed, the texture is destroyed and the icon
		// keeps profilePicMaterial.
		if (leaderboardType != "ch") {
			if (request.error == null) {
				Debug.Log("SetProfile true");
				request.LoadImageIntoTexture(texture);
				_meshRender.renderer.material.mainTexture = texture;
			} else {
				Destroy(texture);
			}
		} else {
			Destroy(texture);
		}
		request.Dispose();
		
		// Every path reaches this decrement, which lets WaitTillImageLoad finish.
		photouploadCount--;
	}
	
	private void SetDepthMaskSize() {
		// The masks are scaled to the screen size in pixels, with 20 extra units of height.
		d_MaskLeft.transform.localScale = new Vector3(Screen.width, Screen.height+20, 1);
		d_MaskRight.transform.localScale = new Vector3(Screen.width, Screen.height+20, 1);
	}
	
	/// <summary>
	/// Hides the loading bar and returns to the main menu without running the hide animation.
	/// </summary>
	private void OnClickCloseButton() {
		progress_loadingbar.gameObject.SetActive(false);
		Application.LoadLevel("MainMenu");
	}
}
