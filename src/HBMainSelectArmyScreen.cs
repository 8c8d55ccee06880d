/*
 * Runs the army-selection screen. Each enable and disable resets names and scores to invisible and
 * turns off character and back colliders, then an animator trigger starts the screen.
 * MoveInTransactionComplete fades in the visible scores with staggered delays and counts their
 * completion callbacks; only when all have arrived are the colliders enabled. Picking an army, or
 * Back by button or Escape, fires another trigger and fades everything out. Half a second later
 * CloseScreen returns to the main screen or loads LoadingScene, as decided by isBackButtonClicked.
 */
using UnityEngine;
using System.Collections;

public class HBMainSelectArmyScreen : MonoBehaviour {
	public Transform [] characterArray;
	public Transform [] characterNameArray;
	public Transform [] characterScoreArray;
	public Transform button_back;
	public EasyFontTextMesh text_selectyourArmy;
	public HBMainScreenController script_MainScreenController;

	[SerializeField]
	private Animator animator;
	bool canLoadLoadingScene;

	public float fadeInSpeed = 0.5f;
	public float fadeOutSpeed = 0.8f;
	public float fadeOutDelay = 0.2f;
	/// <summary>
	/// Blocks repeated Escape presses until EnableBackButton clears it one second later.
	/// </summary>
	private bool isAndBackbuttonClicked;
	/// <summary>
	/// Number of score fade-ins started, compared with countCallback to know when every fade has
	/// finished.
	/// </summary>
	private int countCallbackStart;
	private int countCallback;
	/// <summary>
	/// Set only by the back path, and read by CloseScreen to choose between closing the screen and
	/// loading the battle.
	/// </summary>
	private bool isBackButtonClicked;
	/// <summary>
	/// Index into characterArray of the army whose name is shown; starts at 0.
	/// </summary>
	private int currentCharacter;
	void Awake() {
		RestAllObjects();	
	}

	void OnEnable() {
		RestAllObjects();
		animator.SetTrigger("StartTransaction");
	}

	void RestAllObjects() {
		text_selectyourArmy.transform.SetLocalPositionY(298);
		characterArray[0].parent.transform.SetLocalPositionY(-38.9f);

		foreach (Transform t in characterArray) {
			t.GetComponent<tk2dSprite> ().SetSpriteColorAlpha (0);
			// Colliders stay off until the fade-in completes, so nothing can be tapped
			// mid-animation.
			t.collider.enabled = false;
		}

		foreach(Transform t in characterNameArray) {
			t.GetComponent<HBFadeControl>().FadeAllAlphaColor(0);
		}
		foreach(Transform t in characterScoreArray) {

			EasyFontTextMesh scoreTextMesh = t.GetChild(0).GetComponent<EasyFontTextMesh>();
			int scoreVal = CheckForScore(t.GetChild(0).name);
			// Reactivated first so a holder hidden by an earlier zero score or by CloseScreen can
			// show again once a score exists.
			t.gameObject.SetActive(true);
			if(scoreVal == 0)
			{
				t.gameObject.SetActive(false);
			}
			else{
				// The "n0" format adds group separators with no decimals, e.g. 12345 becomes
				// "12,345" under a comma-grouping culture.
				scoreTextMesh.Text =scoreVal.ToString("n0");
			}
			t.GetComponent<HBFadeControl>().FadeAllAlphaColor(0);
		}
		
		button_back.gameObject.SetActive(true);
		button_back.collider.enabled= false;
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if(isAndBackbuttonClicked){
				return;
			}
			isAndBackbuttonClicked = true;
			OnClickBackButton();
			Invoke("EnableBackButton",1f);
		}
	}

	void EnableBackButton() {
		isAndBackbuttonClicked = false;
	}

	void CharacterNameFadeIn(string _charactertype ) {
		Hashtable fadeParms = new Hashtable ();
		fadeParms ["from"] = 0;
		fadeParms ["to"] = 1;
		fadeParms ["speed"] = fadeInSpeed;
		fadeParms ["onupdate"] = "FadeAllAlphaColor";
		

		// The lowercased transform name picks the name label; a name outside these four fades
		// nothing in.
		switch (_charactertype) {
		case "elves":
			fadeParms ["onupdatetarget"] = characterNameArray[0].gameObject;
			iTween.ValueTo(characterNameArray[0].gameObject,fadeParms);
			break;
		case "dwarves":
			fadeParms ["onupdatetarget"] = characterNameArray[1].gameObject;
			iTween.ValueTo(characterNameArray[1].gameObject,fadeParms);
			break;
		case "humans":
			fadeParms ["onupdatetarget"] = characterNameArray[2].gameObject;
			iTween.ValueTo(characterNameArray[2].gameObject,fadeParms);
			break;
		case "orcs":
			fadeParms ["onupdatetarget"] = characterNameArray[3].gameObject;
			iTween.ValueTo(characterNameArray[3].gameObject,fadeParms);
			break;
		}
	}

	/// <summary>
	/// Called by HBSwipeDetect: steps the chosen army forward (true) or back through
	/// characterArray, wrapping round, and fades in that army's name.
	/// </summary>
	public void ChangeCharacter(bool _isNext) {
		// Adding Length-1 instead of subtracting 1 keeps the left side non-negative. With 4
		// armies, going back from 0 gives (0+3)%4=3, and going forward from 3 gives 4%4=0.
		currentCharacter = (currentCharacter + (_isNext ? 1 : characterArray.Length - 1)) % characterArray.Length;
		// Running tweens are stopped and every name zeroed, so only the newly chosen name fades
		// in.
		foreach(Transform t in characterNameArray) {
			iTween.Stop(t.gameObject);
			t.GetComponent<HBFadeControl>().FadeAllAlphaColor(0);
		}
		CharacterNameFadeIn(characterArray[currentCharacter].name.ToLower());
	}

	void MoveInTransactionComplete() {
		Hashtable fadeParms = new Hashtable ();
		fadeParms ["from"] = 0;
		fadeParms ["to"] = 1;
		fadeParms ["speed"] = fadeOutSpeed;
		fadeParms ["onupdate"] = "FadeAllAlphaColor";
		// Each visible score starts 0.2 s after the previous one: 0.2, 0.4, 0.6 and so on.
		float delay = 0.2f;
		foreach(Transform t in characterScoreArray) {
			if(t.gameObject.activeInHierarchy){
				countCallbackStart++;
				Debug.Log("countCallbackStart " + countCallbackStart);
				fadeParms ["delay"] = delay;
				fadeParms ["onupdatetarget"] = t.gameObject;
				fadeParms ["oncomplete"] = "OnCompleteFadeInTrans";
				fadeParms ["oncompletetarget"] = gameObject;
				iTween.ValueTo(t.gameObject,fadeParms);
				delay+=0.2f;
			}
		}
		// When no score is visible no callback will ever arrive, so one is simulated to still
		// enable the colliders.
		if(countCallbackStart == 0){
			countCallbackStart = 1;
			OnCompleteFadeInTrans();
		}
	}

	void OnCompleteFadeInTrans() {
		countCallback ++;
		// Only the last callback enables input and resets both counters for the next showing.
		if(countCallback == countCallbackStart) {
			Debug.Log("countCallback " + countCallback);
			countCallbackStart = 0;
			countCallback = 0;
			foreach (Transform t in characterArray) {
				t.collider.enabled = true;
			}
			
			button_back.collider.enabled= true;
		}
	}

	void CharacterNameFadeOut() {
		foreach (Transform t in characterArray) {
			// Colliders go off first so no army can be picked while the screen fades out.
			t.collider.enabled = false;
		}
		Hashtable fadeParms = new Hashtable ();
		fadeParms ["from"] = 1;
		fadeParms ["to"] = 0;
		fadeParms ["speed"] = fadeOutSpeed;
		fadeParms ["delay"] = fadeOutDelay;
		fadeParms ["onupdate"] = "FadeAllAlphaColor";

		foreach(Transform t in characterNameArray) {
			iTween.Stop(t.gameObject);
			fadeParms["onupdatetarget"] = t.gameObject;
			iTween.ValueTo(t.gameObject,fadeParms);
		}

		foreach(Transform t in characterScoreArray) {
			if(t.gameObject.activeInHierarchy){
				
				iTween.Stop(t.gameObject);
				fadeParms["onupdatetarget"] = t.gameObject;
				iTween.ValueTo(t.gameObject,fadeParms);
			}
		}

		Invoke ("CloseScreen",0.5f);


	}

	void CloseScreen() {
		// The counters are cleared in case the screen closes before all fade-in callbacks have
		// arrived.
		countCallbackStart = 0;
		countCallback = 0;
		// On the back path the score holders are deactivated and zeroed here; RestAllObjects
		// reactivates those with scores on the next enable.
		if (isBackButtonClicked) {
			isBackButtonClicked = false;
			script_MainScreenController.OnClickCloseButton();
			foreach(Transform t in characterScoreArray) {
				t.gameObject.SetActive(false);
				iTween.Stop(t.gameObject);
				t.GetComponent<HBFadeControl>().FadeAllAlphaColor(0);
			}
		}
		else {
			// sceneToLoad was set in OnClickSelectArmyButton, so the loading scene knows which
			// level to open.
			Application.LoadLevel ("LoadingScene");
		}

	}

	void OnClickBackButton() {
		isBackButtonClicked = true;
		button_back.gameObject.SetActive (false);
		animator.SetTrigger ("EndTransaction");

		CharacterNameFadeOut ();
	}

	/// <summary>
	/// Stays true after the first army choice, so further taps are ignored until ButtonClicked
	/// clears it.
	/// </summary>
	bool isButtonClicked;

	void OnClickSelectArmyButton(tk2dUIItem button) {
		if (isButtonClicked) {
			return;
		}
		
		isButtonClicked = true;
		// A button name outside these cases leaves sceneToLoad unchanged, but the screen still
		// closes and loads LoadingScene.
		switch (button.name) {
		case "Elves":
			Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad = HBTagManager.SceneName.elfLevel;
			HBFlurryManager.Instance.LogEvent("SelectArmy_ElvesBegin",false);
			break;
		case "Dwarves":
			Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad = HBTagManager.SceneName.dwarfLevel;
			HBFlurryManager.Instance.LogEvent("SelectArmy_DwarvesBegin",false);
			break;
		case "Humans":
			Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad = HBTagManager.SceneName.humanLevel;
			HBFlurryManager.Instance.LogEvent("SelectArmy_HumansBegin",false);
			break;
		case "Orcs":
			Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad = HBTagManager.SceneName.orcLevel;
			HBFlurryManager.Instance.LogEvent("SelectArmy_OrcsBegin",false);
			break;
		}

		button_back.gameObject.SetActive (false);

		animator.SetTrigger ("BeginBattle");

		CharacterNameFadeOut ();
	}
	void ButtonClicked() {
		isButtonClicked = false;
	}
	
	/// <summary>
	/// Maps a score holder's child name to its PlayerPrefs key; the holder named HumanScore reads
	/// the key HumansScore. A missing key or unknown name returns 0, which makes RestAllObjects
	/// hide that holder.
	/// </summary>
	int CheckForScore(string _transformName) {
		int scoreVal = 0;
		if(_transformName == "DwarvesScore") {
			if(PlayerPrefs.HasKey("DwarvesScore")){
				
				scoreVal = PlayerPrefs.GetInt("DwarvesScore");
			}
		}
		else if(_transformName == "ElvesScore") {
			if(PlayerPrefs.HasKey("ElvesScore")){
				
				scoreVal = PlayerPrefs.GetInt("ElvesScore");
			}
		}
		else if(_transformName == "HumanScore") {
			if(PlayerPrefs.HasKey("HumansScore")){
				
				scoreVal = PlayerPrefs.GetInt("HumansScore");			
			}
		}
		else if(_transformName == "OrcsScore") {
			if(PlayerPrefs.HasKey("OrcsScore")){
				
				scoreVal = PlayerPrefs.GetInt("OrcsScore");
			}
		}
		return scoreVal;		
	}

	void OnDisable() {
		// Resetting on disable means the screen always starts hidden and non-interactive when it
		// is shown again.
		RestAllObjects();
	}
}
