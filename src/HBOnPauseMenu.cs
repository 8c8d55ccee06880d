/*
 * Drives the in-game pause overlay: on enable it shows the pause panel, fades it and the top frame
 * in and moves the tk2d camera away, and each button handler fades the current panel out, waits in
 * real time, then switches panels, resumes play or reloads a scene. Every iTween fade is a ValueTo
 * that calls FadeAllAlphaColor on its target with ignoretimescale set, so it runs while the game
 * is paused. Two WaitForSecondsTimeScale coroutines carry out the switch once the fade time has
 * passed in real seconds: one for opening a sub-panel or resuming, one for leaving a sub-panel or
 * confirming. interface_active and the controller's isAndBackbuttonClicked flag record which panel
 * is up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HBOnPauseMenu : MonoBehaviour
{
	/// <summary>
	/// Panel most recently passed to ActivateInterface; OnClickCloseButton reads it to pick which
	/// panel to fade out.
	/// </summary>
	public HBOnPauseMenu.ActiveInterface interface_active;
	public HBGameplayUIController gameplayUIcontroller;
	public GameObject interface_PauseMenu;
	public GameObject interface_ConfirmRestart;
	public GameObject interface_ConfirmMainmenu;
	public GameObject interface_TopFrame;
	public GameObject interface_ControlsDesktop;
	public GameObject interface_ControlsMobile;
	public GameObject interface_Options;
	/// <summary>
	/// Moved to (1000,1000,-20) when the menu opens and back to (0,0,-20) when play resumes.
	/// </summary>
	public GameObject camera_tk2dcamera;
	/// <summary>
	/// Four portrait sprites and four name labels, filled per level by SetCharacterIcon.
	/// </summary>
	public tk2dSprite character1;
	public tk2dSprite character2;
	public tk2dSprite character3;
	public tk2dSprite character4;
	public EasyFontTextMesh character1Text;
	public EasyFontTextMesh character2Text;
	public EasyFontTextMesh character3Text;
	public EasyFontTextMesh character4Text;
	
	/// <summary>
	/// One value per panel; ActivateInterface enables only the panel matching the value, so None
	/// hides all six.
	/// </summary>
	public enum ActiveInterface{
		
		PauseMenu,
		ConfirmRestart,
		ControlsDesktop,
		ControlsMobile,
		Options,
		None,
		ConfirmMainmenu,

	}
	//popup fadein time
	public float fadeinTime = 2f;
	private bool isAndBackbuttonClicked;
	//called when instant level refresh
	void Awake()
	{
		// Starts at alpha 0, matching the "from" value of the fade-in started in OnEnable.
		this.GetComponent<HBFadeControl> ().FadeAllAlphaColor (0);
	}

	void OnEnable ()
	{
		ActivateInterface(HBOnPauseMenu.ActiveInterface.PauseMenu);
		iTween.ValueTo(this.gameObject,FadeColorHash(true, gameObject));
		//fading the background frame
		iTween.ValueTo(this.gameObject,FadeColorHash(true, interface_TopFrame));

		// Paired with the move back to (0,0,-20) in the PauseMenu branch of the first
		// WaitForSecondsTimeScale.
		camera_tk2dcamera.transform.localPosition = new Vector3 (1000, 1000, -20);
		// Cleared each time the menu opens; only showing a sub-panel sets it true.
		gameplayUIcontroller.isAndBackbuttonClicked = false;
	}

	/// <summary>
	/// Builds ValueTo arguments tweening 0 to 1 (in) or 1 to 0 (out) over fadeinTime; iTween sends
	/// each tweened value to FadeAllAlphaColor on fadeinObject, so the target must carry a
	/// component with that method.
	/// </summary>
	Hashtable FadeColorHash(bool canFadeIn, GameObject fadeinObject){
		Hashtable valueto = new Hashtable ();
		//increase the alphavalue
		if (canFadeIn) {
			valueto ["from"] = 0;
			valueto ["to"] = 1;
	
		}
		//decrease the alphavalue
		else {
			valueto ["from"] = 1;
			valueto ["to"] = 0;
			
		}
		valueto ["time"] = fadeinTime; //fadein time
		valueto ["onupdate"] = "FadeAllAlphaColor";//calls FadeAllAlpha Color in HBFadeControl script
		valueto ["onupdatetarget"] = fadeinObject;//the game object to fadein
		valueto ["ignoretimescale"] = true;//enables iTween without sacrifying pause
		return valueto;
	}

	/// <summary>
	/// Start runs once, on the first enable, so the icons are set once per scene load, not each
	/// time the menu opens.
	/// </summary>
	void Start () {
		SetCharacterIcon();
	}

	/// <summary>
	/// Clears the back-button flag and calls OnFadeComplete(true), the same call each coroutine
	/// makes once its transition is done.
	/// </summary>
	void OnDisable ()
	{
		gameplayUIcontroller.isAndBackbuttonClicked = false;
		this.GetComponent<HBFadeControl> ().OnFadeComplete(true);
	}

	void Update () {
		//for back button for android controls
		if (Input.GetKeyUp (KeyCode.Escape) && Singleton<HBMonoDevelopSingleton>.Instance.canGamestart) {
			// Escape is handled only while the singleton's canGamestart is set; it backs out of
			// whichever sub-panel is showing, and does nothing while only the pause panel itself
			// is up.
			if(interface_ControlsMobile.activeInHierarchy||interface_ControlsDesktop.activeInHierarchy){
				OnClickCloseButton ();
			}
			else if(interface_ConfirmRestart.activeInHierarchy){
				OnClickRestartCancelButton();
			}
			else if(interface_Options.activeInHierarchy){
				OnClickCloseButton();
			}else if(interface_ConfirmMainmenu.activeInHierarchy){
				OnClickMainmenuCancelButton();
			}
		}

	}

	/// <summary>
	/// Records the choice and enables exactly the matching one of the six panels, disabling the
	/// rest; the top frame is not touched here.
	/// </summary>
	void ActivateInterface(ActiveInterface _currentInterface){
		interface_active = _currentInterface;
		interface_PauseMenu.SetActive (ActiveInterface.PauseMenu == _currentInterface);
		interface_ConfirmRestart.SetActive (ActiveInterface.ConfirmRestart == _currentInterface);
		interface_ConfirmMainmenu.SetActive (ActiveInterface.ConfirmMainmenu == _currentInterface);

		interface_ControlsDesktop.SetActive (ActiveInterface.ControlsDesktop == _currentInterface);
		interface_ControlsMobile.SetActive (ActiveInterface.ControlsMobile == _currentInterface);
		interface_Options.SetActive (ActiveInterface.Options == _currentInterface);
	}

	//when press resume button
	public void OnClickResumButton(){
		Debug.Log ("Resume Button Clicked");
		// Fades the menu and the frame out together; with the default fadeinTime of 2 the
		// coroutine acts after 2 + 0.02 = 2.02 real seconds, just after both 2-second tweens have
		// run.
		iTween.ValueTo(this.gameObject,FadeColorHash(false, gameObject));
		//fade out the background
		iTween.ValueTo(this.gameObject,FadeColorHash(false, this.interface_TopFrame));
		StartCoroutine(WaitForSecondsTimeScale(fadeinTime+0.02f, HBOnPauseMenu.ActiveInterface.PauseMenu));

	}
	//when press controls button
	void OnClickControlsButton ()
	{
		// Opening a sub-panel takes the same steps in each handler: fade the pause menu out, call
		// OnFadeComplete(false), reset the target panel to alpha 0 so its later fade-in starts
		// from transparent, then show it after fadeinTime + 0.02 seconds.
		Debug.Log ("Controls Button Clicked");
		iTween.ValueTo(this.gameObject,FadeColorHash(false, gameObject));
		//wait until the fading is complete then reset all the properties from fading
		this.GetComponent<HBFadeControl> ().OnFadeComplete (false);
		//reset the alpha color of intended controls
		interface_ControlsMobile.transform.GetComponent<HBFadeControl>().FadeAllAlphaColor(0);
		StartCoroutine (WaitForSecondsTimeScale (fadeinTime + 0.02f, HBOnPauseMenu.ActiveInterface.ControlsMobile));

	}

	//temporarily pause on-pause menu system
	IEnumerator WaitForSecondsTimeScale(float delay, HBOnPauseMenu.ActiveInterface selectedInterface)
	{
		//record the time when the function is called
		float delayStartedRealTime = Time.realtimeSinceStartup;
		//get the final time where the function should be resumed
		float resumeTimeRealTime = delayStartedRealTime + delay;
		// using WaitForSeconds will not work
		// as value used is Time.timeScale dependent )
		//while it's not time to resume function,
		while (Time.realtimeSinceStartup < resumeTimeRealTime)
		{
			// Yields one frame at a time; realtimeSinceStartup keeps advancing even when
			// Time.timeScale is 0.
			yield return null;
		}
		
		// Resuming unpauses and hides the menu; every other case marks a sub-panel as open via
		// isAndBackbuttonClicked, switches to it and fades it in from the alpha 0 its caller set.
		switch (selectedInterface) {
		case HBOnPauseMenu.ActiveInterface.PauseMenu:
			this.gameplayUIcontroller.joystickScript.isActivated = true;
			// restore the time scale
			Time.timeScale = 1f;
			//move the camera to previous position
			camera_tk2dcamera.transform.localPosition = new Vector3 (0, 0, -20);
			// Disabling the object runs OnDisable, which clears the back-button flag again and
			// calls OnFadeComplete(true).
			this.gameObject.SetActive(false);

			// Enable the floating arrow
			HBArrowHandler.ToggleArrowVisibility(true);
			break;
		case HBOnPauseMenu.ActiveInterface.ControlsMobile:
			gameplayUIcontroller.isAndBackbuttonClicked = true;
			ActivateInterface (HBOnPauseMenu.ActiveInterface.ControlsMobile);
			iTween.ValueTo(this.gameObject,FadeColorHash(true, interface_ControlsMobile));

			break;
		case HBOnPauseMenu.ActiveInterface.ControlsDesktop:
			gameplayUIcontroller.isAndBackbuttonClicked = true;
			ActivateInterface (HBOnPauseMenu.ActiveInterface.ControlsDesktop);
			iTween.ValueTo(this.gameObject,FadeColorHash(true, interface_ControlsDesktop));
			
			break;
		case HBOnPauseMenu.ActiveInterface.Options:
			gameplayUIcontroller.isAndBackbuttonClicked = true;
			ActivateInterface (HBOnPauseMenu.ActiveInterface.Options);
			iTween.ValueTo(this.gameObject,FadeColorHash(true,interface_Options));
			
			break;
		case HBOnPauseMenu.ActiveInterface.ConfirmRestart:
			gameplayUIcontroller.isAndBackbuttonClicked = true;
			ActivateInterface (HBOnPauseMenu.ActiveInterface.ConfirmRestart);
			iTween.ValueTo (this.gameObject, FadeColorHash (true, interface_ConfirmRestart));
			break;
		case HBOnPauseMenu.ActiveInterface.ConfirmMainmenu:
			gameplayUIcontroller.isAndBackbuttonClicked = true;
			ActivateInterface (HBOnPauseMenu.ActiveInterface.ConfirmMainmenu);
			iTween.ValueTo (this.gameObject, FadeColorHash (true, interface_ConfirmMainmenu));
			
			break;

		}
		// Runs after every case, pairing with the OnFadeComplete(false) made by the sub-panel
		// handlers before the wait.
		this.GetComponent<HBFadeControl> ().OnFadeComplete (true);

	}
	//press options button
	void OnClickOptionsButton ()
	{
		Debug.Log ("Options Button Clicked");
		iTween.ValueTo(this.gameObject,FadeColorHash(false, gameObject));
		this.GetComponent<HBFadeControl> ().OnFadeComplete (false);
		interface_Options.transform.GetComponent<HBFadeControl>().FadeAllAlphaColor(0);
		StartCoroutine (WaitForSecondsTimeScale (fadeinTime + 0.02f, HBOnPauseMenu.ActiveInterface.Options));

	}

	void OnClickRestartButton ()
	{
		Debug.Log ("Restart button clicked");
		iTween.ValueTo(this.gameObject,FadeColorHash(false, gameObject));
		this.GetComponent<HBFadeControl> ().OnFadeComplete (false);
		interface_ConfirmRestart.transform.GetComponent<HBFadeControl>().FadeAllAlphaColor(0);
		StartCoroutine (WaitForSecondsTimeScale (fadeinTime + 0.02f, HBOnPauseMenu.ActiveInterface.ConfirmRestart));
	
	}
	
	void OnClickMainmenuButton ()
	{
		iTween.ValueTo(this.gameObject,FadeColorHash(false, gameObject));
		this.GetComponent<HBFadeControl> ().OnFadeComplete (false);
		interface_ConfirmMainmenu.transform.GetComponent<HBFadeControl>().FadeAllAlphaColor(0);
		StartCoroutine (WaitForSecondsTimeScale (fadeinTime + 0.02f, HBOnPauseMenu.ActiveInterface.ConfirmMainmenu));

	}

	//press restart button
	void OnClickRestartConfirmButton ()
	{
		// Confirming only fades the dialog out here; the second WaitForSecondsTimeScale does the
		// reload once the wait ends.
		Debug.Log ("Restart Confirm button clicked");
		iTween.ValueTo(this.gameObject,FadeColorHash(false, interface_ConfirmRestart));
		StartCoroutine(WaitForSecondsTimeScale(HBOnPauseMenu.ActiveInterface.ConfirmRestart));

	}


	void OnClickRestartCancelButton ()
	{
		Debug.Log ("Restart Cancel button clicked");
		iTween.ValueTo(this.gameObject,FadeColorHash(false, interface_ConfirmRestart));
		// Cancel goes back through the PauseMenu case of the second coroutine, which reactivates
		// the pause panel and fades it in.
		this.GetComponent<HBFadeControl> ().OnFadeComplete (false);
		StartCoroutine(WaitForSecondsTimeScale(HBOnPauseMenu.ActiveInterface.PauseMenu));
	
	}

	//press mainmenu
	void OnClickMainmenuConfirmButton ()
	{
		Debug.Log ("Mainmenu Confirm button clicked");
		iTween.ValueTo(this.gameObject,FadeColorHash(false, interface_ConfirmMainmenu));
		StartCoroutine(WaitForSecondsTimeScale(HBOnPauseMenu.ActiveInterface.ConfirmMainmenu));

	}

	void OnClickMainmenuCancelButton ()
	{
		iTween.ValueTo(this.gameObject,FadeColorHash(false, interface_ConfirmMainmenu));
		this.GetComponent<HBFadeControl> ().OnFadeComplete (false);
		StartCoroutine(WaitForSecondsTimeScale(HBOnPauseMenu.ActiveInterface.PauseMenu));
	}
	//press close button
	void OnClickCloseButton ()
	{
		//close the options or controls interface
		if (interface_active == ActiveInterface.ControlsMobile || interface_active == ActiveInterface.ControlsDesktop) {
			//set the alphavalue of controls pages
			iTween.ValueTo(this.gameObject,FadeColorHash(false,interface_ControlsMobile));
		
		}
		else if (interface_active == ActiveInterface.Options) {
			iTween.ValueTo(this.gameObject,FadeColorHash(false,interface_Options));
			
		}
		// Whichever sub-panel was open, closing ends by reshowing the pause panel after fadeinTime
		// + 0.02 seconds.
		this.GetComponent<HBFadeControl> ().OnFadeComplete (false);
		StartCoroutine(WaitForSecondsTimeScale(HBOnPauseMenu.ActiveInterface.PauseMenu));
	}

	/// <summary>
	/// Handles leaving a sub-panel: waits fadeinTime plus a small offset in real time, then shows
	/// the pause panel again, reloads the current scene or loads MainMenu.
	/// </summary>
	IEnumerator WaitForSecondsTimeScale(HBOnPauseMenu.ActiveInterface activenterface)
	{
		float delay = 0.02f;
		// Confirm actions wait less: with fadeinTime 2 the wait is 2 - 0.1 = 1.9 s, so the scene
		// load starts before the 2-second fade-out tween ends, while returning to the pause panel
		// waits 2.02 s.
		if (activenterface == HBOnPauseMenu.ActiveInterface.ConfirmMainmenu || activenterface == HBOnPauseMenu.ActiveInterface.ConfirmRestart) {
			delay = -0.1f;
		}
		//record the time when the function is called
		float delayStartedRealTime = Time.realtimeSinceStartup;
		//get the final time where the function should be resumed
		float resumeTimeRealTime = delayStartedRealTime + (fadeinTime+delay);
		// using WaitForSeconds will not work
		// as value used is Time.timeScale dependent )
		//while it's not time to resume function,
		while (Time.realtimeSinceStartup < resumeTimeRealTime)
		{
			yield return null;
		}
		// Called before the switch here, unlike the other coroutine, so in the confirm cases it
		// runs before the scene load.
		this.GetComponent<HBFadeControl> ().OnFadeComplete (true);
		switch (activenterface) {
		case HBOnPauseMenu.ActiveInterface.PauseMenu:
			//activates the pause menu
			ActivateInterface(HBOnPauseMenu.ActiveInterface.PauseMenu);
			iTween.ValueTo(this.gameObject,FadeColorHash(true, gameObject));
			// Cleared because the pause panel, not a sub-panel, is now showing.
			this.gameplayUIcontroller.isAndBackbuttonClicked = false;
			break;
		case HBOnPauseMenu.ActiveInterface.ConfirmRestart:
			//restart the game
			Time.timeScale = 1f;
			// This is to set course select to go to level select instead of credit
			PlayerPrefs.SetInt("LevelCompleted", 1);

			//rollback the state of bonus coinem that it can be recollected.
			Singleton<HBMonoDevelopSingleton>.Instance.isBonusCoinCollected = false;
			// Reloads the running scene by name; Time.timeScale carries across scene loads, which
			// is why it is set to 1 before this.
			Application.LoadLevel(Application.loadedLevelName);
			Singleton<HBMonoDevelopSingleton>.Instance.isGameRestarted = false; // This placed here to not destory previous scene's coroutine method.
			//stop the playing bgm before restarting
			HBGameplaySoundController.instance.audiosource.Stop();
			break;

		//got to main menu
		case HBOnPauseMenu.ActiveInterface.ConfirmMainmenu:
			// Reset for the same reason as on restart, since timeScale carries over into MainMenu.
			Time.timeScale = 1f;
			Application.LoadLevel("MainMenu");
			break;
		}

		

	}

	//set character icons in options
	void SetCharacterIcon(){
		// Picks sprite names and localization keys by the loaded scene's name; a scene matching
		// none of the four leaves the sprites and labels as they are in the scene.
		if (Application.loadedLevelName == HBTagManager.SceneName.dwarfLevel) {
			character1.SetSprite("thorin");CharacterIconManager("thorin",character1Text);
			character2.SetSprite("balin");CharacterIconManager("balin",character2Text);
			character3.SetSprite("kili");CharacterIconManager("kili",character3Text);
			character4.SetSprite("fili");CharacterIconManager("fili",character4Text);
		}
		else if(Application.loadedLevelName == HBTagManager.SceneName.elfLevel){
			character1.SetSprite("elf_hero");CharacterIconManager("thranduil",character1Text);
			character2.SetSprite("elf_1");CharacterIconManager("elf1",character2Text);
			character3.SetSprite("elf_2");CharacterIconManager("elf2",character3Text);
			character4.SetSprite("elf_3");CharacterIconManager("elf3",character4Text);
		}
		else if(Application.loadedLevelName == HBTagManager.SceneName.humanLevel){
			character1.SetSprite("human_hero");CharacterIconManager("bard",character1Text);
			character2.SetSprite("human1");CharacterIconManager("soldier1",character2Text);
			character3.SetSprite("human2");CharacterIconManager("soldier2",character3Text);
			character4.SetSprite("human3");CharacterIconManager("soldier3",character4Text);
		}
		else if(Application.loadedLevelName == HBTagManager.SceneName.orcLevel){
			character1.SetSprite("orc_hero");CharacterIconManager("bolg",character1Text);
			character2.SetSprite("orc_1");CharacterIconManager("orc1",character2Text);
			character3.SetSprite("orc_2");CharacterIconManager("orc2",character3Text);
			character4.SetSprite("orc_3");CharacterIconManager("orc3",character4Text);
		}

	}

	/// <summary>
	/// Walks the localization data: current language name, then charactervariations, then
	/// characterkey, and copies the uppercased label, the size and the colors into the text mesh.
	/// Each level is cast with as, so a level that is not an IDictionary becomes null and the next
	/// index throws.
	/// </summary>
	void CharacterIconManager(string characterkey, EasyFontTextMesh _charactername){
		IDictionary HBLocalizationDict = Singleton<HBMonoDevelopSingleton>.Instance.HBLocalizationDict;
		string currentlanguage = Singleton<HBMonoDevelopSingleton>.Instance.ConvertCodeToWord(Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage);
		IDictionary selectedlanguage = HBLocalizationDict[currentlanguage] as IDictionary;
		IDictionary charactergroup = selectedlanguage["charactervariations"] as IDictionary;
		IDictionary selectedCharacter = charactergroup[characterkey] as IDictionary;
		_charactername.Text = Singleton<HBMonoDevelopSingleton>.Instance.UppercaseWholeString((string)selectedCharacter["label"]);
		// Size is stored as a string with a decimal point, read the same in every culture.
		_charactername.Size = float.Parse((string)selectedCharacter["size"], System.Globalization.CultureInfo.InvariantCulture);
		// Only "single" and "gradient" are handled; any other colorstyle leaves the mesh's fill
		// style and colors unchanged.
		if ((string)selectedCharacter ["colorstyle"] == "single") {
			_charactername.FillColorStyle = EasyFontTextMesh.FILL_COLOR_STYLE.single;

			_charactername.FontColorTop = Singleton<HBMonoDevelopSingleton>.Instance.ParseColor32 ((string)selectedCharacter ["colorTop"]);

		} else if ((string)selectedCharacter ["colorstyle"] == "gradient") {
			_charactername.FillColorStyle = EasyFontTextMesh.FILL_COLOR_STYLE.gradient;

			_charactername.FontColorTop = Singleton<HBMonoDevelopSingleton>.Instance.ParseColor32 ((string)selectedCharacter ["colorTop"]);
			// The bottom color is read from the key spelled "colorButtom", which the localization
			// data must use.
			_charactername.FontColorBottom = Singleton<HBMonoDevelopSingleton>.Instance.ParseColor32 ((string)selectedCharacter ["colorButtom"]);
		}
	}

}
