/*
 * Runs the loading screen between the menus and a level. It fills in the level's four character
 * icons and mission texts from the localization table, rotates tip panels with iTween, loads the
 * level named by HBMonoDevelopSingleton.sceneToLoad asynchronously while driving a progress bar,
 * and then swaps the bar for a play button. The object survives the load through
 * DontDestroyOnLoad, so after the new scene arrives it finds the tagged gameplay UI, parks that
 * scene's UI camera offscreen and waits for the click. The click scales and fades the button, tips
 * and background, then GameStart shows the mission banner, resets scores in the singleton, sets
 * canGamestart and destroys this object. Animations chain through iTween callbacks named by
 * string, so renaming any callback method breaks the chain.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Globalization;

///<summary>
/// This game object is to manage the triggers and states in the loading scene
///</summary>
public class HBLoadingScene : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the first loading scene object; other code can reach the running loading
    /// screen through it.
    /// </summary>
    public static HBLoadingScene Instance;
    public MeshRenderer backgroundImage;
    public GameObject playGameButton;
    public GameObject progressStatus;
    public GameObject gameplayMission;
    public GameObject autoCycleGameObjDesktop;
    public GameObject autoCycleGameObjMobile;
    public GameObject semiTransparentScreen;
    // character 1 sprite
    public tk2dSprite character1;
    // character 2 sprite
    public tk2dSprite character2;
    // character 3 sprite
    public tk2dSprite character3;
    // character 4 sprite
    public tk2dSprite character4;
    public EasyFontTextMesh character1Text;
    public EasyFontTextMesh character2Text;
    public EasyFontTextMesh character3Text;
    public EasyFontTextMesh character4Text;
    /// <summary>
    /// Tip panels cycled by MoveTipsDown and MoveTipsToCenterFromRight; only indices 0 to 2 are
    /// ever shown, because seqMission wraps at 3, so the array needs at least three entries.
    /// </summary>
    public GameObject[] objects_TipsDesktop;
    public GameObject[] objects_TipsMobile;
    /// <summary>
    /// Shows the truncated whole percent of progressValue, written by CustomizeProgressValue.
    /// </summary>
    public EasyFontTextMesh loadingPercentageText;
    public EasyFontTextMesh missionDescriptionDesktop;
    /// <summary>
    /// The only mission description target filled by DescriptionLocalization; it lives inside the
    /// tip panel named "Mission".
    /// </summary>
    public EasyFontTextMesh missionDescriptionMobile;
    /// <summary>
    /// Filled once in Start by GetGameplayMission and shown by DisplayGameMission after the play
    /// click.
    /// </summary>
    public EasyFontTextMesh gameplayMissionText;
    /// <summary>
    /// Driven inversely to progress: CustomizeProgressValue writes 1 minus progressValue, so 1 here
    /// means nothing loaded yet.
    /// </summary>
    public tk2dUIProgressBar progressValueBar;
    /// <summary>
    /// Assigned only when the streamed level is fully available; StartLoadingNextSceen yields on it
    /// before touching the new scene's objects.
    /// </summary>
    AsyncOperation sceneLoadingOperation;

    /// <summary>
    /// Loading fraction shown on screen, from 0 up to slightly past 1 after the eased finish in
    /// StartLoadingNextSceen.
    /// </summary>
    float progressValue = 0f;
    bool isLoadingDone = false;
    bool isWebPlayer = false;

    /// <summary>
    /// Copy of the singleton's sceneToLoad taken in Start; SetCharacterIcon and the loading
    /// coroutine read this copy.
    /// </summary>
    string loadscene = string.Empty;

    public SpriteRenderer[] sprite_Cloud;
	
    /// <summary>
    /// currentTipsShowing is the panel on screen or sliding out; newTipsShowing is the next panel
    /// sliding in from the right, promoted to current when the old one finishes hiding.
    /// </summary>
    GameObject currentTipsShowing, newTipsShowing;

    /// <summary>
    /// Both camera fields and _audiosource come from the loaded gameplay scene in
    /// GetGameplaySceneObject, so they stay null until loading completes and the play-click path
    /// depends on them.
    /// </summary>
    Transform camera_GameplayUi;
    Transform camera_background;
    AudioSource _audiosource;

    // tips or mission delay
    float tipsdelay = 1f;

    public float temp_speed1, temp_delay1, temp_speed2, temp_delay2;
    /// <summary>
    /// Index of the next tip panel to show; it is post-incremented after each pick and reset to 0
    /// once it reaches 3, so the order runs 0, 1, 2, 0 and so on.
    /// </summary>
    int seqMission = 0;

    void Awake()
    {
        // Frees assets left over from the previous scene before this screen builds its own.
        Resources.UnloadUnusedAssets();
        // The first instance registers itself; if one is already registered, that earlier object
        // is destroyed immediately rather than this one.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            DestroyImmediate(Instance.gameObject);
        }


    }

    /// <summary>
    /// iTween onupdate target: sets red, green and blue to the same value and leaves alpha alone,
    /// so 0 tints the background black and 1 gives a white tint.
    /// </summary>
    void BgDarkFadeIn(float _values)
    {
        Color color = backgroundImage.material.color;
        color.r = _values;
        color.b = _values;
        color.g = _values;
        backgroundImage.material.color = color;
    }


    void Start()
    {
        Hashtable darkenBgBackHash = new Hashtable();
        darkenBgBackHash.Add("from", 0);
        darkenBgBackHash.Add("to", 1);
        darkenBgBackHash.Add("speed", 1.5);
        darkenBgBackHash.Add("onupdate", "BgDarkFadeIn");
        darkenBgBackHash.Add("onupdatetarget", this.gameObject);
        darkenBgBackHash.Add("ignoretimescale", true);
        // Keeps this object alive through LoadLevelAsync so it can show the play button and
        // mission banner over the loaded level; DisplayGameMission destroys it at the end.
        DontDestroyOnLoad(this.gameObject);
        gameplayMission.SetActive(false);
        playGameButton.SetActive(false);
        progressStatus.SetActive(false);
        
        // The scene name must be copied before SetCharacterIcon runs, because that method compares
        // against the loadscene field.
        loadscene = Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad;
        Singleton<HBMonoDevelopSingleton>.Instance.isPreviousLoadingScene = true;
        // Held false until DisplayGameMission sets it true after the play click.
        Singleton<HBMonoDevelopSingleton>.Instance.canGamestart = false;

        // Setup order: icons and labels, then the first tip animation (which localizes the Mission
        // panel), then a 0% bar, then the gameplay mission text, and finally the bar slide that
        // starts the actual load on completion.
        SetCharacterIcon();
        MoveTipsDown();
        CustomizeProgressValue();
        GetGameplayMission();
        progressStatus.SetActive(true);
        MoveProgessBarDown();
    }

    ///<summary>
    ///Function for moving the tips
    ///</summary>
    void MoveTipsDown()
    {
        // Every mobile tip is briefly enabled at scale 1 and alpha 0 and then disabled, so each
        // starts hidden; the one named "Mission" gets its localized description while it is
        // enabled.
        int _seqTips = 0;

        foreach (GameObject tips in objects_TipsMobile)
        {
            tips.transform.localScale = new Vector3(1f, 1f, 1f);
            tips.SetActive(true);
            if (tips.name == "Mission")
                DescriptionLocalization();
            tips.GetComponent<HBFadeControl>().FadeAllAlphaColor(0f);
            tips.SetActive(false);
        }

        // Picks the first panel to show; with seqMission at 0 this shows index 0 and leaves
        // seqMission at 1.
        if (seqMission >= 3)
            seqMission = 0;
        currentTipsShowing = objects_TipsMobile[seqMission];
        seqMission++;
        currentTipsShowing.GetComponent<HBFadeControl>().FadeAllAlphaColor(0f);
        // Starts the panel above its resting height; the tween below drops it from y 70 to y 24
        // while fading it in, both after tipsdelay seconds.
        currentTipsShowing.transform.SetLocalPositionY(70f);

        Hashtable moveTipsDown = new Hashtable();
        moveTipsDown.Add("y", 24);
        moveTipsDown.Add("islocal", true);
        moveTipsDown.Add("speed", 50);
        moveTipsDown.Add("delay", tipsdelay);
        // On arrival OnCompleteShowTips starts the slide-out, which begins the loop that keeps
        // tips rotating until this object is destroyed.
        moveTipsDown.Add("oncomplete", "OnCompleteShowTips");
        moveTipsDown.Add("oncompletetarget", this.gameObject);
        moveTipsDown.Add("easetype", iTween.EaseType.easeOutQuad);
        moveTipsDown.Add("ignoretimescale", true);

        Hashtable valueToHash = new Hashtable();
        valueToHash.Add("from", 0);
        valueToHash.Add("to", 1);
        valueToHash.Add("speed", 2.5);
        valueToHash.Add("delay", tipsdelay);
        valueToHash.Add("onupdate", "FadeAllAlphaColor");
        valueToHash.Add("onupdatetarget", currentTipsShowing.gameObject);
        valueToHash.Add("ignoretimescale", true);

        // The fade runs on this object but calls FadeAllAlphaColor on the tip panel each frame
        // through onupdatetarget.
        iTween.ValueTo(this.gameObject, valueToHash);
        iTween.MoveTo(currentTipsShowing, moveTipsDown);
        currentTipsShowing.SetActive(true);
    }

    void OnCompleteShowTips()
    {
        // Called both after the first drop-in and after every slide-in from the right, which is
        // what repeats the cycle.
        MoveTipsToLeft();
    }

    /// <summary>
    /// After a 3 second hold, slides the current tip left to x -190 while fading it from 1 to 0;
    /// the tween's start fires MoveTipsLeftFromRight so the next tip enters while this one leaves.
    /// </summary>
    void MoveTipsToLeft()
    {
        Hashtable moveTipsHash = new Hashtable();
        moveTipsHash.Add("x", -190);
        moveTipsHash.Add("islocal", true);
        moveTipsHash.Add("speed", 180);
        moveTipsHash.Add("delay", 3);
        moveTipsHash.Add("onstart", "MoveTipsLeftFromRight");
        moveTipsHash.Add("onstarttarget", this.gameObject);
        moveTipsHash.Add("oncomplete", "OnCompleteHideTips");
        moveTipsHash.Add("oncompletetarget", this.gameObject);
        moveTipsHash.Add("easetype", iTween.EaseType.easeOutQuad);
        moveTipsHash.Add("ignoretimescale", true);

        Hashtable tipsHash = new Hashtable();
        tipsHash.Add("from", 1);
        tipsHash.Add("to", 0);
        tipsHash.Add("speed", 1);
        tipsHash.Add("delay", 3);
        tipsHash.Add("onupdate", "FadeAllAlphaColor");
        tipsHash.Add("onupdatetarget", currentTipsShowing.gameObject);
        tipsHash.Add("ignoretimescale", true);
        iTween.ValueTo(this.gameObject, tipsHash);

        iTween.MoveTo(currentTipsShowing, moveTipsHash);
    }

    void OnCompleteHideTips()
    {
        // Runs when the slide-out ends: the old panel is hidden and reset to alpha 0 so it can be
        // reused later in the cycle.
        currentTipsShowing.SetActive(false);
        currentTipsShowing.GetComponent<HBFadeControl>().FadeAllAlphaColor(0f);
        // Only the first drop-in waits the initial second; later use of MoveTipsDown would start
        // immediately.
        tipsdelay = 0f;
        if (newTipsShowing != null)
        {
            // Promotes the panel that slid in from the right, so the next MoveTipsToLeft call
            // moves the right panel.
            currentTipsShowing = newTipsShowing;
            newTipsShowing = null;
        }
    }

    void MoveTipsLeftFromRight()
    {
        StartCoroutine(MoveTipsToCenterFromRight());
    }

    IEnumerator MoveTipsToCenterFromRight()
    {
        // Defers the rest to the next frame after the slide-out tween has started.
        yield return 0;
        // Same wrap as MoveTipsDown: after showing index 2, seqMission is 3, resets to 0, and
        // index 0 comes next.
        if (seqMission >= 3)
            seqMission = 0;
        newTipsShowing = objects_TipsMobile[seqMission];
        seqMission++;
        newTipsShowing.GetComponent<HBFadeControl>().FadeAllAlphaColor(0f);
        // Places the incoming panel offscreen right at the tips' resting height, then after 1
        // second slides it to x 0 and fades it in; completion calls OnCompleteShowTips again.
        newTipsShowing.transform.SetLocalPositionX(190f);
        newTipsShowing.transform.SetLocalPositionY(24f);

        Hashtable moveTipsDown = new Hashtable();
        moveTipsDown.Add("x", 0);
        moveTipsDown.Add("islocal", true);
        moveTipsDown.Add("speed", 200);
        moveTipsDown.Add("delay", 1);
        moveTipsDown.Add("oncomplete", "OnCompleteShowTips");
        moveTipsDown.Add("oncompletetarget", this.gameObject);
        moveTipsDown.Add("easetype", iTween.EaseType.easeOutQuad);
        moveTipsDown.Add("ignoretimescale", true);

        Hashtable valueToHash = new Hashtable();
        valueToHash.Add("from", 0);
        valueToHash.Add("to", 1);
        valueToHash.Add("speed", 1.5);
        valueToHash.Add("delay", 1);

        valueToHash.Add("onupdate", "FadeAllAlphaColor");
        valueToHash.Add("onupdatetarget", newTipsShowing.gameObject);
        valueToHash.Add("ignoretimescale", true);
        iTween.ValueTo(this.gameObject, valueToHash);
        iTween.MoveTo(newTipsShowing, moveTipsDown);
        newTipsShowing.SetActive(true);
    }

    void MoveProgessBarDown()
    {
        // Starts the bar at y -34 hidden and drops it to -72 after 1.5 seconds; at speed 50 the 38
        // unit move takes about 0.76 seconds.
        progressStatus.transform.SetLocalPositionY(-34f);

        Hashtable moveProgressDown = new Hashtable();
        moveProgressDown.Add("y", -72);
        moveProgressDown.Add("islocal", true);
        moveProgressDown.Add("speed", 50);
        moveProgressDown.Add("delay", 1.5);
        moveProgressDown.Add("oncomplete", "OnCompleteMoveProgressBarDown");
        moveProgressDown.Add("oncompletetarget", this.gameObject);
        moveProgressDown.Add("easetype", iTween.EaseType.easeOutQuad);
        moveProgressDown.Add("ignoretimescale", true);

        Hashtable valueToHash = new Hashtable();
        valueToHash.Add("from", 0);
        valueToHash.Add("to", 1);
        valueToHash.Add("speed", 2.5);
        valueToHash.Add("delay", 1.5);
        valueToHash.Add("onupdate", "FadeAllAlphaColor");
        valueToHash.Add("onupdatetarget", progressStatus);
        valueToHash.Add("ignoretimescale", true);

        // The fade is attached to progressStatus itself and updates its own alpha through
        // FadeAllAlphaColor.
        iTween.ValueTo(progressStatus, valueToHash);
        iTween.MoveTo(progressStatus, moveProgressDown);
    }

    void OnCompleteMoveProgressBarDown()
    {
        // Shows an empty bar before loading begins, matching the inverse mapping in
        // CustomizeProgressValue.
        progressValueBar.Value = 1f;

        // Loading starts only once the bar has finished sliding in, roughly two and a quarter
        // seconds after Start.
        StartCoroutine(StartLoadingNextSceen());
    }

    IEnumerator OnStartMoveProgressBarDown()
    {
        yield return new WaitForSeconds(1.9f);

        ShowPlayButton();
    }

    ///<summary>
    ///Load the gameplay controller sceno from loading
    ///</summary>
    IEnumerator StartLoadingNextSceen()
    {

        // Waits until the level's data is streamed enough to load, holding the display at 10%
        // meanwhile.
        while (!Application.CanStreamedLevelBeLoaded(loadscene))
        {
            progressValue = 0.1f;
            yield return null;
        }

        // The async load is started only when the level is fully streamed (stream progress exactly
        // 1).
        if (Application.GetStreamProgressForLevel(loadscene) == 1)
        {
            PlayerPrefs.SetInt("LevelCompleted", 1);

            sceneLoadingOperation = Application.LoadLevelAsync(loadscene);

            // Mirrors the async progress into the bar each frame; on reaching 0.9 the loop hands
            // over to the eased finish below.
            while (!sceneLoadingOperation.isDone)
            {
                progressValue = sceneLoadingOperation.progress;
                CustomizeProgressValue();
                if (progressValue >= 0.9f)
                {
                    break;
                }
                yield return null;
            }
        }

        // Eases toward 1.05 rather than 1 so the value actually crosses 1 and the loop ends; for
        // example at 60 frames per second, from 0.9 one frame adds (1.05 - 0.9) times about 0.033,
        // roughly 0.005.
        while (progressValue < 1)
        {
            progressValue = Mathf.Lerp(progressValue, 1.05f, Time.deltaTime * 2);
            CustomizeProgressValue();
            yield return null;
        }

        // Waits for the load to complete so the new scene's objects exist before
        // GetGameplaySceneObject searches for them.
        yield return sceneLoadingOperation;
        GetGameplaySceneObject();
        ShowPlayButton();

    }

    void GetGameplaySceneObject()
    {
        // Needs the loaded level to contain an object tagged "GameplayUI" carrying an AudioSource
        // and an HBGameplayUIController.
        GameObject gameplayUIController = GameObject.FindGameObjectWithTag("GameplayUI");
        _audiosource = gameplayUIController.GetComponent<AudioSource>();
        camera_GameplayUi = gameplayUIController.GetComponent<HBGameplayUIController>().camera_gameplayUi;
        camera_background = gameplayUIController.GetComponent<HBGameplayUIController>().camera_background;
        camera_background.gameObject.SetActive(true);
        // Parks the gameplay UI camera at -1000, -1000 while the play button is shown;
        // DisplayGameMission moves it back to 0, 0.
        camera_GameplayUi.transform.SetLocalPositionX(-1000);
        camera_GameplayUi.transform.SetLocalPositionY(-1000);
    }

    void ShowPlayButton()
    {
        Debug.Log("ShowPlayButton");
        StopCoroutine("StartLoadingNextSceen");

        // The button is reset to alpha 0 and scale 1 before enabling, so it fades in cleanly and a
        // previous scale-up from StartGamePlay does not carry over.
        playGameButton.GetComponent<HBFadeControl>().FadeAllAlphaColor(0f);
        playGameButton.transform.localScale = new Vector3(1f, 1f, 1f);
        playGameButton.SetActive(true);

        // The button takes the bar's place: it drops from -34 to -72 while fading in, and the bar
        // drops on to -140 while fading out.
        playGameButton.transform.SetLocalPositionY(-34f);

        Hashtable moveButtonUp = new Hashtable();
        moveButtonUp.Add("y", -72);
        moveButtonUp.Add("islocal", true);
        moveButtonUp.Add("speed", 50);
        moveButtonUp.Add("easetype", iTween.EaseType.easeOutQuad);
        moveButtonUp.Add("ignoretimescale", true);

        Hashtable valueToHash = new Hashtable();
        valueToHash.Add("from", 0);
        valueToHash.Add("to", 1);
        valueToHash.Add("speed", 2.5);
        valueToHash.Add("onupdate", "FadeAllAlphaColor");
        valueToHash.Add("onupdatetarget", playGameButton);
        valueToHash.Add("ignoretimescale", true);
        iTween.ValueTo(playGameButton, valueToHash);
        iTween.MoveTo(playGameButton, moveButtonUp);

        Hashtable moveProgressDown = new Hashtable();
        moveProgressDown.Add("y", -140);
        moveProgressDown.Add("islocal", true);
        moveProgressDown.Add("speed", 50);
        moveProgressDown.Add("delay", 0);
        moveProgressDown.Add("easetype", iTween.EaseType.easeOutQuad);
        moveProgressDown.Add("ignoretimescale", true);

        Hashtable fadeProgress = new Hashtable();
        fadeProgress.Add("from", 1);
        fadeProgress.Add("to", 0);
        fadeProgress.Add("speed", 3.5);
        fadeProgress.Add("onupdate", "FadeAllAlphaColor");
        fadeProgress.Add("onupdatetarget", progressStatus);
        fadeProgress.Add("ignoretimescale", true);

        iTween.ValueTo(progressStatus, fadeProgress);
        iTween.MoveTo(progressStatus, moveProgressDown);
    }

    void CustomizeProgressValue()
    {
        // Example: progressValue 0.45 gives bar Value 0.55 and the text "45%"; the cast truncates,
        // so 0.999 shows "99%".
        progressValueBar.Value = 1 - progressValue;
        int _percent = (int)(progressValue * 100f);
        loadingPercentageText.Text = _percent.ToString() + '%';
    }

    void Update()
    {

    }

    /// <summary>
    /// start the game play button event
    /// </summary>
	void OnClickStartButton()
	{
		// Relies on camera_background being set by GetGameplaySceneObject; the child named
		// "Background" becomes bg, which FadeBackgroundColorDark writes to.
		foreach(Transform child in camera_background)
		{
			if(child.name == "Background")
			{
				bg = child;
			}
		}
		StartGamePlay();
    }

    Transform bg;
    void StartGamePlay()
    {
        // Disabling the collider keeps a second click from starting the sequence again while the
        // animations run.
        playGameButton.collider.enabled = false;
        Vector3 _scale = new Vector3(3f, 3f, 3f);
        Hashtable scaleUp = new Hashtable();
        scaleUp.Add("scale", _scale);
        scaleUp.Add("speed", 5);
        scaleUp.Add("easetype", iTween.EaseType.easeInOutQuad);
        // The button's scale-up to 3x is the tween whose completion calls GameStart, so the
        // handoff waits for it.
        scaleUp.Add("oncomplete", "GameStart");
        scaleUp.Add("oncompletetarget", this.gameObject);
        scaleUp.Add("ignoretimescale", true);


        Vector3 _scale2 = new Vector3(2f, 2f, 2f);
        Hashtable scaleDown = new Hashtable();
        scaleDown.Add("scale", _scale2);
        scaleDown.Add("speed", 3);
        scaleDown.Add("easetype", iTween.EaseType.easeInOutQuad);


        Hashtable fadeButton = new Hashtable();
        fadeButton.Add("from", 1);
        fadeButton.Add("to", 0);
        fadeButton.Add("speed", 1.5);
        fadeButton.Add("onupdate", "FadeAllAlphaColor");
        fadeButton.Add("onupdatetarget", playGameButton);
        fadeButton.Add("ignoretimescale", true);

        Hashtable fadeTips = new Hashtable();
        fadeTips.Add("from", 1);
        fadeTips.Add("to", 0);
        fadeTips.Add("speed", 1.5);
        fadeTips.Add("onupdate", "FadeAllAlphaColor");
        fadeTips.Add("onupdatetarget", currentTipsShowing.gameObject);
        fadeTips.Add("ignoretimescale", true);

        Hashtable fadeBackground = new Hashtable();
        fadeBackground.Add("from", 1);
        fadeBackground.Add("to", 0);
        fadeBackground.Add("speed", 2.5);
        // Fades bg from 1 to 0 through FadeBackgroundColorDark on this object.
        fadeBackground.Add("onupdate", "FadeBackgroundColorDark");
        fadeBackground.Add("onupdatetarget", this.gameObject);
        fadeBackground.Add("ignoretimescale", true);

        iTween.ValueTo(this.gameObject, fadeBackground);
        iTween.ScaleTo(playGameButton, scaleUp);
        iTween.ValueTo(playGameButton, fadeButton);
        iTween.ScaleTo(currentTipsShowing.gameObject, scaleDown);
        iTween.ValueTo(currentTipsShowing.gameObject, fadeTips);

        // A tip may be mid-slide from the right at click time; it gets the same shrink and fade so
        // no panel is left visible.
        if (newTipsShowing != null)
        {
            Hashtable fadeNewTips = new Hashtable();
            fadeNewTips.Add("from", 1);
            fadeNewTips.Add("to", 0);
            fadeNewTips.Add("speed", 1.5);
            fadeNewTips.Add("onupdate", "FadeAllAlphaColor");
            fadeNewTips.Add("onupdatetarget", newTipsShowing);
            fadeNewTips.Add("ignoretimescale", true);
            iTween.ScaleTo(newTipsShowing, scaleDown);
            iTween.ValueTo(newTipsShowing, fadeNewTips);
        }
    }

    void FadeBackgroundColorDark(float _value)
    {
		// Writes the same value into all four channels, so the background darkens and turns
		// transparent together; 0.5 gives (0.5, 0.5, 0.5, 0.5).
		bg.GetComponent<MeshRenderer>().material.color = new Color(_value, _value, _value, _value);

    }

    void GameStart()
    {
        // Hides the loading visuals that were layered over the gameplay scene before showing the
        // mission banner.
        camera_background.gameObject.SetActive(false);
        playGameButton.SetActive(false);
        currentTipsShowing.gameObject.SetActive(false);
        if (newTipsShowing != null)
            newTipsShowing.gameObject.SetActive(false);
        StartCoroutine(DisplayGameMission());

		// Log Event Mission Play
		HBFlurryManager.Instance.LogEvent("Mission_Play", false);
    }

    IEnumerator DisplayGameMission()
    {
        // Shows the mission banner from alpha 0 and plays the mission sound through the gameplay
        // scene's AudioSource.
        semiTransparentScreen.SetActive(false);
        gameplayMission.GetComponent<HBFadeControl>().FadeAllAlphaColor(0f);
        gameplayMission.SetActive(true);
        Hashtable fadeMissionHash = new Hashtable();
        fadeMissionHash.Add("from", 0);
        fadeMissionHash.Add("to", 1);
        fadeMissionHash.Add("speed", 1.5);
        fadeMissionHash.Add("onupdate", "FadeAllAlphaColor");
        fadeMissionHash.Add("onupdatetarget", gameplayMission);
        fadeMissionHash.Add("ignoretimescale", true);
        iTween.ValueTo(gameplayMission, fadeMissionHash);

        HBGameplaySoundController.instance.PlayGameplayMissonSound(_audiosource);
        // Only here is the game allowed to start; the gameplay UI camera returns to the origin and
        // background music replaces whatever the sound controller's source was playing.
        Singleton<HBMonoDevelopSingleton>.Instance.canGamestart = true;
        camera_GameplayUi.transform.SetLocalPositionX(0);
        camera_GameplayUi.transform.SetLocalPositionY(0);
        HBGameplaySoundController.instance.audiosource.Stop();
        HBGameplaySoundController.instance.PlayBackgroundGameplaySound();

		// Clears the score, health, play time and restart fields in the singleton before the level
		// starts.
		Singleton<HBMonoDevelopSingleton>.Instance.overallscore = 0;
		Singleton<HBMonoDevelopSingleton>.Instance.finalscore = 0;
		Singleton<HBMonoDevelopSingleton>.Instance.previousScore = 0;
		Singleton<HBMonoDevelopSingleton>.Instance.bonusscore = 0;
        Singleton<HBMonoDevelopSingleton>.Instance.remainingHealth = 0;
        Singleton<HBMonoDevelopSingleton>.Instance.totalTimePlayed = 0;
        Singleton<HBMonoDevelopSingleton>.Instance.isGameRestarted = false;
	
        // Waits the mission clip's length when muteVolume is true and 3 seconds otherwise, then
        // removes this object, which also ends its coroutines and the tip loop.
        if (Singleton<HBMonoDevelopSingleton>.Instance.muteVolume)
            yield return new WaitForSeconds(HBGameplaySoundController.instance.gameplayMission.length);
        else
            yield return new WaitForSeconds(3f);
        Destroy(this.gameObject, 0.1f);
    }

    void DescriptionLocalization()
    {
        // Walks the localization table: language name, then "character", then
        // "missionDescription", then a race key; dwarves is the default when sceneToLoad matches
        // none of the four levels.
        IDictionary languageDict = Singleton<HBMonoDevelopSingleton>.Instance.HBLocalizationDict;
        IDictionary languageData = languageDict[Singleton<HBMonoDevelopSingleton>.Instance.ConvertCodeToWord(Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage)] as IDictionary;
        IDictionary character = languageData["character"] as IDictionary;
        IDictionary missionDescription = character["missionDescription"] as IDictionary;
        IDictionary missionDescriptionValue = missionDescription["dwarves"] as IDictionary;

        if (Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad == HBTagManager.SceneName.dwarfLevel)
        {
            missionDescriptionValue = missionDescription["dwarves"] as IDictionary;
        }
        else if (Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad == HBTagManager.SceneName.elfLevel)
        {
            missionDescriptionValue = missionDescription["elves"] as IDictionary;
        }
        else if (Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad == HBTagManager.SceneName.humanLevel)
        {
            missionDescriptionValue = missionDescription["humans"] as IDictionary;
        }
        else if (Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad == HBTagManager.SceneName.orcLevel)
        {
            missionDescriptionValue = missionDescription["orcs"] as IDictionary;
        }

        string _text = Singleton<HBMonoDevelopSingleton>.Instance.UppercaseWholeString((string)missionDescriptionValue["label"]);
        // Localized labels mark line breaks with a literal backslash followed by N; for example
        // "ONE\NTWO" becomes two lines.
        if (_text.Contains("\\N"))
        {
            _text = _text.Replace("\\N", "\n");
        }
        // Writes only to the mobile mission text, which sits in the tip panel named "Mission".
        EasyFontTextMesh _missionDescription = missionDescriptionMobile;
        _missionDescription.Text = _text;
        // Size and linespacing are stored as strings with a decimal point, read the same in every
        // culture.
        _missionDescription.Size = float.Parse((string)missionDescriptionValue["size"], CultureInfo.InvariantCulture);
        _missionDescription.LineSpacing = float.Parse((string)missionDescriptionValue["linespacing"], CultureInfo.InvariantCulture);
        _missionDescription.FontColorTop = Singleton<HBMonoDevelopSingleton>.Instance.ParseColor32((string)missionDescriptionValue["colorTop"]);
    }

    void GetGameplayMission()
    {
        // Same lookup path as DescriptionLocalization, but reading "gameStartDescription" to fill
        // the banner shown after the play click.
        IDictionary languageDict = Singleton<HBMonoDevelopSingleton>.Instance.HBLocalizationDict;
        IDictionary languageData = languageDict[Singleton<HBMonoDevelopSingleton>.Instance.ConvertCodeToWord(Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage)] as IDictionary;
        IDictionary character = languageData["character"] as IDictionary;
        IDictionary missionDescription = character["missionDescription"] as IDictionary;
        IDictionary gameStart = character["gameStartDescription"] as IDictionary;
        IDictionary gameStartvalue = gameStart["dwarves"] as IDictionary;

        if (Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad == HBTagManager.SceneName.dwarfLevel)
        {
            gameStartvalue = gameStart["dwarves"] as IDictionary;
        }
        else if (Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad == HBTagManager.SceneName.elfLevel)
        {
            gameStartvalue = gameStart["elves"] as IDictionary;
        }
        else if (Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad == HBTagManager.SceneName.humanLevel)
        {
            gameStartvalue = gameStart["humans"] as IDictionary;
        }
        else if (Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad == HBTagManager.SceneName.orcLevel)
        {
            gameStartvalue = gameStart["orcs"] as IDictionary;
        }

        // Label is uppercased, then the literal backslash-N markers become real line breaks.
        string _text1 = Singleton<HBMonoDevelopSingleton>.Instance.UppercaseWholeString((string)gameStartvalue["label"]);


        if (_text1.Contains("\\N"))
        {
            _text1 = _text1.Replace("\\N", "\n");
        }

        gameplayMissionText.Text = _text1;
        // Size and linespacing are parsed with the invariant culture, as in
        // DescriptionLocalization.
        gameplayMissionText.Size = float.Parse((string)gameStartvalue["size"], CultureInfo.InvariantCulture);
        gameplayMissionText.LineSpacing = float.Parse((string)gameStartvalue["linespacing"], CultureInfo.InvariantCulture);
        gameplayMissionText.FontColorTop = Singleton<HBMonoDevelopSingleton>.Instance.ParseColor32((string)gameStartvalue["colorTop"]);
    }

    void SetCharacterIcon()
    {
        // Each level sets four sprite names and four localization keys; outside dwarves they
        // differ, such as sprite "elf_hero" with key "thranduil". With no matching level the icons
        // and labels keep their scene defaults.
        if (loadscene == HBTagManager.SceneName.dwarfLevel)
        {
            character1.SetSprite("thorin");
            CharacterIconManager("thorin", character1Text);
            character2.SetSprite("balin");
            CharacterIconManager("balin", character2Text);
            character3.SetSprite("kili");
            CharacterIconManager("kili", character3Text);
            character4.SetSprite("fili");
            CharacterIconManager("fili", character4Text);
        }
        // Elf Characters
        else if (loadscene == HBTagManager.SceneName.elfLevel)
        {
            character1.SetSprite("elf_hero");
            CharacterIconManager("thranduil", character1Text);
            character2.SetSprite("elf_1");
            CharacterIconManager("elf1", character2Text);
            character3.SetSprite("elf_2");
            CharacterIconManager("elf2", character3Text);
            character4.SetSprite("elf_3");
            CharacterIconManager("elf3", character4Text);

        }
        // Human Characters
        else if (loadscene == HBTagManager.SceneName.humanLevel)
        {
            character1.SetSprite("human_hero");
            CharacterIconManager("bard", character1Text);
            character2.SetSprite("human1");
            CharacterIconManager("soldier1", character2Text);
            character3.SetSprite("human2");
            CharacterIconManager("soldier2", character3Text);
            character4.SetSprite("human3");
            CharacterIconManager("soldier3", character4Text);

        }
        // Orc Characters
        else if (loadscene == HBTagManager.SceneName.orcLevel)
        {
            character1.SetSprite("orc_hero");
            CharacterIconManager("bolg", character1Text);
            character2.SetSprite("orc_1");
            CharacterIconManager("orc1", character2Text);
            character3.SetSprite("orc_2");
            CharacterIconManager("orc2", character3Text);
            character4.SetSprite("orc_3");
            CharacterIconManager("orc3", character4Text);

        }
    }

    /// <summary>
    /// Fills one character label from "charactervariations" under the current language using
    /// characterkey; the label is uppercased and size parsed with the invariant culture.
    /// </summary>
    void CharacterIconManager(string characterkey, EasyFontTextMesh _charactername)
    {
        IDictionary languageDict = Singleton<HBMonoDevelopSingleton>.Instance.HBLocalizationDict;
        string language = Singleton<HBMonoDevelopSingleton>.Instance.ConvertCodeToWord(Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage);
        IDictionary languageData = languageDict[language] as IDictionary;
        IDictionary characterVariationKey = languageData["charactervariations"] as IDictionary;
        IDictionary characters = characterVariationKey[characterkey] as IDictionary;

        _charactername.Text = Singleton<HBMonoDevelopSingleton>.Instance.UppercaseWholeString((string)characters["label"]);
        _charactername.Size = float.Parse((string)characters["size"], CultureInfo.InvariantCulture);

        // "single" sets one top color; "gradient" also reads the bottom color from the
        // "colorButtom" key. Any other colorstyle leaves the fill style and colors as they were.
        if ((string)characters["colorstyle"] == "single")
        {
            _charactername.FillColorStyle = EasyFontTextMesh.FILL_COLOR_STYLE.single;
            _charactername.FontColorTop = Singleton<HBMonoDevelopSingleton>.Instance.ParseColor32((string)characters["colorTop"]);
        }
        else if ((string)characters["colorstyle"] == "gradient")
        {
            _charactername.FillColorStyle = EasyFontTextMesh.FILL_COLOR_STYLE.gradient;
            _charactername.FontColorTop = Singleton<HBMonoDevelopSingleton>.Instance.ParseColor32((string)characters["colorTop"]);
            _charactername.FontColorBottom = Singleton<HBMonoDevelopSingleton>.Instance.ParseColor32((string)characters["colorButtom"]);
        }
		
    }
}
