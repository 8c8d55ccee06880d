/*
 * Runs the in-battle HUD: the score text, four character-switch buttons, pause handling, the
 * special-attack glow and meter, the combo counter, and the end-of-battle flow. Start binds
 * players to the switch buttons, registers this controller with HBBattleManager and sets a fixed
 * mobile layout. Update polls Escape and advances the combo timer each frame. A character switch
 * is a chain of iTween callbacks called by name (scale, then move, then scale back) that share
 * playerInControl and isSwiping. State that must outlive a scene load, such as score, time played,
 * remaining health and the restart flag, is kept in the HBMonoDevelopSingleton instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HBGameplayUIController : MonoBehaviour
{
    public EasyFontTextMesh scoresText;
    public EasyFontTextMesh combo_ValueText;
    public EasyFontTextMesh versionString;

    public Transform camera_gameplayUi;
    public Transform camera_background;

    public GameObject uI_SwitchWarning;
    public GameObject uI_SwitchWarningMask;

    public GameObject uI_HeroJoinsPopup;
    public GameObject uI_HeroJoinsPopupMask;

    public GameObject uI_PauseItemsWeb;
    public GameObject uI_PauseItemsMobile;

    public GameObject uI_TouchController;

    public GameObject uI_BattleLost;
    public GameObject uI_BattleWon;
    public GameObject uI_ScoreFrame;

    public SpecialAttackType specialAttackType = SpecialAttackType.MaceAttack;

    /// <summary>
    /// This is the switch-button GameObject standing for the controlled character, not the
    /// character itself. SetPlayerToButton sets it and SwitchComplete swaps it, and its
    /// HBPlayerIndicator receives the special-attack progress.
    /// </summary>
    public GameObject playerInControl;

    public GameObject specialattack_meshDesktop;
    public GameObject specialattack_meshMobile;
    public GameObject specialattack_swordSlashDesktop;
    public GameObject specialattack_swordSlashMobile;
    public GameObject specialattack_arrowDesktop;
    public GameObject specialattack_arrowMobile;
    public GameObject specialattack_BardMashDesktop;
    public GameObject specialattack_BardMashMobile;
    public SpriteRenderer specialattack_glowEffects;
    public GameObject combo_FrameButton;

    public tk2dUIProgressBar arrowStrikeBarDesktop;
    public tk2dUIProgressBar arrowStrikeBarMobile;

    //attack meters
    public tk2dUIProgressBar meshAttackMeterDesktop;
    public tk2dUIProgressBar slashAttackMeterDesktop;
    public tk2dUIProgressBar arrowAttackMeterDesktop;

    public tk2dUIProgressBar meshAttackMeterMobile;
    public tk2dUIProgressBar slashAttackMeterMobile;
    public tk2dUIProgressBar arrowAttackMeterMobile;

    public tk2dSprite ui_specialAttack;
    /// <summary>
    /// The code indexes slots 0 to 3, so it needs at least four entries. Slot 0 is the full-size
    /// active slot at start, slots 1 and 2 hold helpers, and slot 3 holds the hero.
    /// </summary>
    public tk2dUIItem[] playerSwitchButton;
    public tk2dUIToggleButton switchFullscreen;
    public float specialAttack;
    public tk2dUIToggleButton soundToggleButton;
    public HBOnPauseMenu onPauseMenu;
    public HBTutorial tutorialContols;
    public EasyJoystick joystickScript;

    public Animator combo_AnimatoreBtn;
    /// <summary>
    /// CheckForComboAttack reads this flag once and clears it.
    /// </summary>
    public bool isGotHit;

    /// <summary>
    /// Seconds since the second combo hit. It only grows while combo_IsStart is true and decides
    /// the fade delay in FadeOutAfterSeconds.
    /// </summary>
    private float combo_StartTimeCount;
    /// <summary>
    /// Seconds since the last counted hit while doComboTimerOn is set. At 3 s the combo resets.
    /// </summary>
    private float combo_TimeCount;
    /// <summary>
    /// Starts at 1, so the first counted hit already shows "2". After a reset it drops to 0, and
    /// two hits are then needed before anything shows.
    /// </summary>
    private int combo_hitCount = 1;
    public int GetComboHit
    {
        get
        {
            return this.combo_hitCount;
        }
    }

    private int totalScores;


    private bool doComboTimerOn;
    private bool combo_IsStart;

    /// <summary>
    /// Set while a switch animation chain runs, so further switch taps are ignored. SwitchComplete
    /// clears it.
    /// </summary>
    private bool isSwiping;

    public AudioSource audiosource;

    /// <summary>
    /// While this is true, Update ignores Escape. This class only ever sets it to true.
    /// </summary>
    public bool isAndBackbuttonClicked;

    /// <summary>
    /// Used as the iTween speed of the glow fade in SpecialAttackEnd.
    /// </summary>
    public float temp_dadsadsad = 0.5f;

    private void Awake()
    {
        // Finds the label by absolute hierarchy path. If it is not there, the inspector-assigned
        // versionString is left untouched.
        GameObject _versionObject = GameObject.Find("/HBUI/Gameplay/Anchor (LowerLeft)/Version");
        if (_versionObject != null)
        {
            this.versionString = _versionObject.GetComponent<EasyFontTextMesh>();
            this.versionString.Text = "v" + Singleton<HBMonoDevelopSingleton>.Instance.gameVersionString;
        }
    }

    void Start()
    {
        audiosource = this.GetComponent<AudioSource>();


        // Must run first, since it sets playerInControl, which later special-attack and switch
        // code depend on.
        this.SetPlayerToButton();

        // When coming back from a loading scene, the background camera is shown without its
        // directional light and the gameplay UI camera is moved off to -1000. The loading flags
        // are cleared, and canGamestart is not set here.
        if (Singleton<HBMonoDevelopSingleton>.Instance.isPreviousLoadingScene)
        {
            foreach (Transform child in this.camera_background)
            {
                if (child.name == "Directional light")
                {
                    child.gameObject.SetActive(false);
                }
            }
            this.camera_background.gameObject.SetActive(true);
            this.camera_gameplayUi.transform.SetLocalPositionX(-1000f);
            this.camera_gameplayUi.transform.SetLocalPositionY(-1000f);
            Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad = string.Empty;
            Singleton<HBMonoDevelopSingleton>.Instance.isPreviousLoadingScene = false;
        }
        else
        {
            HBGameplaySoundController.instance.PlayBackgroundGameplaySound();
            this.camera_gameplayUi.transform.SetLocalPositionX(0f);
            this.camera_gameplayUi.transform.SetLocalPositionY(0f);
            // canGamestart gates both Escape pausing in Update and the automatic pause in
            // OnApplicationPause.
            Singleton<HBMonoDevelopSingleton>.Instance.canGamestart = true;
        }

        //for game restart by attempting again
        if (Singleton<HBMonoDevelopSingleton>.Instance.isGameRestarted)
        {
            HBScoreManager.instance.totalTimePlayed = Singleton<HBMonoDevelopSingleton>.Instance.totalTimePlayed;
            HBScoreManager.instance.ScoreAfterAttemptMade(Singleton<HBMonoDevelopSingleton>.Instance.overallscore);
            this.UpdateScore(Singleton<HBMonoDevelopSingleton>.Instance.overallscore);
        }

        // Registers this controller so the battle manager can call back into it, for example
        // GameOver.
        HBBattleManager.instance.gameplayUiController = this;
        this.onPauseMenu.gameObject.SetActive(false);
        this.combo_ValueText.Text = "0";

        this.HBUISettings();
    }

    private void HBUISettings()
    {

        // Fixed mobile layout: web pause items are hidden, mobile pause items and touch controls
        // are shown, and both result banners start hidden.
        AllignCharacterSwitchUI();
        this.uI_ScoreFrame.transform.localScale = new Vector3(1f, 1f, 1f);
        this.uI_ScoreFrame.transform.SetLocalPositionY(-33.3f);
        this.uI_PauseItemsWeb.SetActive(false);
        this.uI_PauseItemsMobile.SetActive(true);
        this.uI_TouchController.SetActive(true);
        this.uI_BattleLost.SetActive(false);
        this.uI_BattleWon.SetActive(false);

    }

    /// <summary>
    /// Hard-coded layout. Slot 0 is at full scale and slots 1 to 3 are at 0.6, the same scales the
    /// switch animation uses for inactive and active slots.
    /// </summary>
    private void AllignCharacterSwitchUI()
    {
        this.playerSwitchButton[0].transform.localScale = new Vector3(1f, 1f, 1f);
        this.playerSwitchButton[0].transform.localPosition = new Vector3(95.7f, -81.9f, 53);

        this.playerSwitchButton[1].transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        this.playerSwitchButton[1].transform.localPosition = new Vector3(181.72f, -167.77f, 70);

        this.playerSwitchButton[2].transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        this.playerSwitchButton[2].transform.localPosition = new Vector3(92.2f, -204.2f, 70);

        this.playerSwitchButton[3].transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        this.playerSwitchButton[3].transform.localPosition = new Vector3(216.9f, -80.7f, 70);

        this.uI_SwitchWarning.transform.localScale = new Vector3(1f, 1f, 1f);
        this.uI_SwitchWarning.transform.localPosition = new Vector3(-17.9f, -167.9f, 75);
        this.uI_SwitchWarningMask.transform.localPosition = new Vector3(-14.1f, -151.3f, 75);

        this.uI_HeroJoinsPopup.transform.localScale = new Vector3(1f, 1f, 1f);
        this.uI_HeroJoinsPopup.transform.localPosition = new Vector3(-79f, -80.56f, 55);
        this.uI_HeroJoinsPopupMask.transform.localPosition = new Vector3(-147f, -80.56f, 58);
    }


    void Update()
    {
        // Escape toggles pause: it resumes when the pause menu is open and pauses otherwise.
        if (Input.GetKeyUp(KeyCode.Escape) && Singleton<HBMonoDevelopSingleton>.Instance.canGamestart)
        {
            if (isAndBackbuttonClicked)
            {
                return;
            }

            isAndBackbuttonClicked = true;
            if (this.onPauseMenu.gameObject.activeInHierarchy)
            {
                this.onPauseMenu.OnClickResumButton ();
            }
            else
            {
                this.OnClickPauseButton ();
            }
        }

        // Runs on Time.deltaTime, so the combo timer stands still while Time.timeScale is 0 during
        // pause.
        this.OnUpdateCheckComboTimer ();
    }

    /// <summary>
    /// Unity calls this when the app is paused or resumed. Pausing opens the pause menu only if the
    /// game has started. On resume nothing happens, so the player leaves the pause menu by hand.
    /// </summary>
    private void OnApplicationPause(bool _isPaused)
    {
        if (_isPaused)
        {
            print ("paused");
            if (Singleton<HBMonoDevelopSingleton>.Instance.canGamestart)
            {
                this.OnClickPauseButton ();
            }
        }
        else
        {
            print ("resumed");
        }
    }

    public void UpdateScore(int totalscores)
    {
        // "n0" adds group separators and no decimals. The font is 25 for up to 7 characters and
        // grows by 2 for each extra one. For example, 1234567 gives "1,234,567", which is 9
        // characters, so the size is 25 + 2*2 = 29.
        string _scoreString = totalscores.ToString("n0");
        float _scoreSize = 25f;
        float changeableSize = _scoreSize;
        if (_scoreString.Length > 7)
        {
            int charecterIncrements = _scoreString.Length - 7;
            //increase 2 every time character increases.
            changeableSize = changeableSize + (charecterIncrements * 2);
        }
        this.scoresText.Size = changeableSize;
        this.scoresText.Text = _scoreString;
    }

    private void OnClickPlayerSwitchButton(KeyCode _keyCode)
    {
        // Every button whose indicator keyCode matches is passed on to OnClickSwitchAvatar.
        foreach (tk2dUIItem item in playerSwitchButton)
        {
            if (item.GetComponent<HBPlayerIndicator>().keyCode == _keyCode)
            {
                this.OnClickSwitchAvatar (item);
            }
        }
    }

    public void GameplayScores(int addscore)
    {
    }

    bool isSwitchingCharacterLocked;

    /// <summary>
    /// While locked, OnClickSwitchAvatar returns at once. OnCompleteSpecialAttackEnd unlocks it.
    /// </summary>
    public void LockSwitchingMode(bool _isLock)
    {
        this.isSwitchingCharacterLocked = _isLock;
    }

    /// <summary>
    /// A true argument means the battle was won. On a win the wait is 40% of the victory clip, so a
    /// 5 s clip gives 5 - 3 = 2 s. On a loss the lost banner appears after 1.5 s. The wait comes
    /// from PlayerPrefs "BattleLossWaitTime"; if that key is missing, the loss waits 4 s and stores
    /// 3, so later losses wait 3 s.
    /// </summary>
    public void GameOver(bool _gameOver)
    {

        float _waitForSeconds = 3f;
        if (_gameOver)
        {
            this.uI_BattleWon.SetActive(true);
            _waitForSeconds = HBGameplaySoundController.instance.battleEndVictory.length - (HBGameplaySoundController.instance.battleEndVictory.length * 0.6f);
        }
        else
        {
            StartCoroutine (BattleLostWaitForSeconds());
            if (PlayerPrefs.HasKey ("BattleLossWaitTime"))
            {
                _waitForSeconds = PlayerPrefs.GetFloat ("BattleLossWaitTime");
            }
            else
            {
                _waitForSeconds = 4f;
                PlayerPrefs.SetFloat ("BattleLossWaitTime", 3f);
            }
        }
        StartCoroutine (BattleCompleteWaitForSeconds(_gameOver, _waitForSeconds));
    }

    public float battleLossWaitingTime = 3f;
    private IEnumerator BattleLostWaitForSeconds()
    {
        yield return new WaitForSeconds (1.5f);
        this.uI_BattleLost.SetActive(true);
    }
    /// <summary>
    /// Stores the time played and sets isGameRestarted before reloading the same scene, so the next
    /// Start restores the time and overallscore.
    /// </summary>
    private void RestartLevel()
    {
        Singleton<HBMonoDevelopSingleton>.Instance.totalTimePlayed = HBScoreManager.instance.totalTimePlayed;
        Singleton<HBMonoDevelopSingleton>.Instance.isCheckPointSaveNeedToBeReset = false;
        Singleton<HBMonoDevelopSingleton>.Instance.isGameRestarted = true;
        Application.LoadLevel(Application.loadedLevelName);
    }

    /// <summary>
    /// Runs after the GameOver delay. A win computes health totals, logs analytics, stores results
    /// in the singleton and loads LevelComplete. A loss restarts the level.
    /// </summary>
    private IEnumerator BattleCompleteWaitForSeconds(bool _isBattleWon, float _waitTime)
    {
        yield return new WaitForSeconds (_waitTime);
        if (_isBattleWon)
        {
            float lefthealth = 0f;
            float totalhealth = 0f;

            // Adds up current and maximum health over all four slots, the hero slot included. Each
            // indicator must therefore reference a player that has HBGenericPlayerHealth.
            foreach (tk2dUIItem _button in playerSwitchButton)
            {
                Transform _buttonPlayer = _button.GetComponent<HBPlayerIndicator>().player;
                lefthealth = lefthealth + _buttonPlayer.GetComponent<HBGenericPlayerHealth>().totalHealth;
                totalhealth = totalhealth + _buttonPlayer.GetComponent<HBGenericPlayerHealth>().totalHealthOfPlayer;
            }

            // The "Level" parameter is added only for the four known battle scenes. In any other
            // scene the event is logged with an empty dictionary.
            Dictionary<string, string> flurryEventDict = new Dictionary<string, string> ();
            if (Application.loadedLevelName == HBTagManager.SceneName.dwarfLevel)
            {
                flurryEventDict.Add ("Level", "Dwarves");
            }
            else if (Application.loadedLevelName == HBTagManager.SceneName.elfLevel)
            {
                flurryEventDict.Add ("Level", "Elves");
            }
            else if (Application.loadedLevelName == HBTagManager.SceneName.humanLevel)
            {
                flurryEventDict.Add ("Level", "Humans");
            }
            else if (Application.loadedLevelName == HBTagManager.SceneName.orcLevel)
            {
                flurryEventDict.Add ("Level", "Orcs");
            }
			
            HBFlurryManager.Instance.LogEvent ("LevelWon_Victory", flurryEventDict, false);
            Singleton<HBMonoDevelopSingleton>.Instance.isGameRestarted = false;
            Singleton<HBMonoDevelopSingleton>.Instance.remainingHealth = lefthealth;
            Singleton<HBMonoDevelopSingleton>.Instance.actualTotalHealth = totalhealth;
            Singleton<HBMonoDevelopSingleton>.Instance.totalTimePlayed = HBScoreManager.instance.totalTimePlayed;
            Application.LoadLevel("LevelComplete");
            // SaveScoreInLocal picks the PlayerPrefs key and server level ID from
            // scenePreviouslyPlayed, so it must be set before that call.
            Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed = Application.loadedLevelName;
            Singleton<HBMonoDevelopSingleton>.Instance.isBonusCoinCollected = false;
            this.SaveScoreInLocal ();
        }
        else
        {
            this.RestartLevel();
        }
        
    }

    /// <summary>
    /// The final score is overallscore, plus 100 per whole percent of health left, plus 100 per
    /// whole second under maxBonusTotalTime. For example, 5000 points with 150 of 200 health (75%)
    /// gives +7500. A max of 300 s and 240.5 s played gives floor(59.5) = 59 seconds, so +5900, for
    /// 18400 in total.
    /// </summary>
    void SaveScoreInLocal()
    {
        float maxBonustotalTime = Singleton<HBMonoDevelopSingleton>.Instance.maxBonusTotalTime;
        int previousScore = 0;
        int score = Singleton<HBMonoDevelopSingleton>.Instance.overallscore;
        float remaininghealth = Singleton<HBMonoDevelopSingleton>.Instance.remainingHealth;
        float actualtotaltHealth = Singleton<HBMonoDevelopSingleton>.Instance.actualTotalHealth;

        //get percentage of rimaining healt.
        int percentageHealthRemaining = Mathf.FloorToInt ((remaininghealth / actualtotaltHealth) * 100f);
        score = score + Mathf.FloorToInt (percentageHealthRemaining * 100);

        //get difference of time limit with actual time.
        if (Singleton<HBMonoDevelopSingleton>.Instance.totalTimePlayed <= maxBonustotalTime)
        {
            int differenceInStages = Mathf.FloorToInt (maxBonustotalTime - Singleton<HBMonoDevelopSingleton>.Instance.totalTimePlayed);
            score = score + (differenceInStages * 100);
        }
        Singleton<HBMonoDevelopSingleton>.Instance.finalscore = score;

        // Each level keeps its best score under its own key. previousScore stays 0 when there is
        // no key, and the stored value is replaced only by a higher score.
        if (Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == HBTagManager.SceneName.dwarfLevel)
        {
            if (PlayerPrefs.HasKey ("DwarvesScore"))
                previousScore = PlayerPrefs.GetInt ("DwarvesScore");
            if (previousScore < score)
                PlayerPrefs.SetInt ("DwarvesScore", score);
        }
        else if (Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == HBTagManager.SceneName.elfLevel)
        {
            if (PlayerPrefs.HasKey ("ElvesScore"))
                previousScore = PlayerPrefs.GetInt ("ElvesScore");
            if (previousScore < score)
                PlayerPrefs.SetInt ("ElvesScore", score);
        } else if (Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == HBTagManager.SceneName.humanLevel)
        {
            if (PlayerPrefs.HasKey ("HumansScore"))
                previousScore = PlayerPrefs.GetInt ("HumansScore");
            if (previousScore < score)
                PlayerPrefs.SetInt ("HumansScore", score);
        }
        else if (Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == HBTagManager.SceneName.orcLevel)
        {
            if (PlayerPrefs.HasKey ("OrcsScore"))
                previousScore = PlayerPrefs.GetInt ("OrcsScore");
            if (previousScore < score)
                PlayerPrefs.SetInt ("OrcsScore", score);
        }
        Singleton<HBMonoDevelopSingleton>.Instance.previousScore = previousScore;

        //for online score
        if (Singleton<HBSocialManagerSingleton>.Instance.location != "ch")
        {
            if (Singleton<HBSocialManagerSingleton>.Instance.IsAccessTokenAvailable())
            {
                if (Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == HBTagManager.SceneName.elfLevel)
                {
                    Singleton<HBSocialManagerSingleton>.Instance.PostScoreToServerForLevelID (3, Singleton<HBMonoDevelopSingleton>.Instance.finalscore);
                }
                else if (Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == HBTagManager.SceneName.dwarfLevel)
                {
                    Singleton<HBSocialManagerSingleton>.Instance.PostScoreToServerForLevelID (4, Singleton<HBMonoDevelopSingleton>.Instance.finalscore);
                }
                else if (Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == HBTagManager.SceneName.humanLevel)
                {
                    Singleton<HBSocialManagerSingleton>.Instance.PostScoreToServerForLevelID (1, Singleton<HBMonoDevelopSingleton>.Instance.finalscore);
                }
                else if (Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == HBTagManager.SceneName.orcLevel)
                {
                    Singleton<HBSocialManagerSingleton>.Instance.PostScoreToServerForLevelID (2, Singleton<HBMonoDevelopSingleton>.Instance.finalscore);
                }
            }
        }
    }

    /// <summary>
    /// Handles a tap on a switch slot. The tapped slot flies to the active slot's world position
    /// while the active slot shrinks to 0.6. When the shrink ends, SwitchScaledInComplete moves the
    /// old slot to the tapped slot's old place. When the fly ends, OnSwitchComplete scales the
    /// tapped slot up and then SwitchComplete swaps playerInControl.
    /// </summary>
    private void OnClickSwitchAvatar(tk2dUIItem buttonName)
    {
        if (this.isSwitchingCharacterLocked)
        {
            return;
        }

        // The hero slot cannot be chosen until the hero has entered the scene.
        if (buttonName.transform.GetComponent<HBPlayerIndicator>().player == HBPlayerManager.instance.heroCharecter &&
            !HBPlayerManager.instance.GetComponent<HBPlayerManager>().heroEnteredTheGameScene)
        {
            return;
        }
        // The analytics event and tutorial call run even if the checks below then skip the switch,
        // for example when a switch is already running or the active slot was tapped again.
        HBFlurryManager.Instance.LogEvent("Play_SwitchCharacter", false);
        this.tutorialContols.SwitchYourArmyScreenBackFromSwitch();
        if (buttonName.transform.GetComponent<HBPlayerIndicator>().player != null && !(this.isSwiping) && buttonName.gameObject != this.playerInControl)
        {
            this.isSwiping = true;
            var _playerIndicatorScale = new Vector3(0.6f, 0.6f, 0.6f);
            Vector3 _inControlPosition = this.playerInControl.transform.position;
            Hashtable _hash = new Hashtable();
            _hash["scale"] = _playerIndicatorScale;
            _hash["time"] = this.swipeScaleSpeed;
            _hash["easetype"] = iTween.EaseType.linear;
            _hash["oncomplete"] = "SwitchScaledInComplete";
            _hash["oncompletetarget"] = this.gameObject;
            // The tapped slot's local position is captured before it starts moving, so the old
            // slot can take its place.
            _hash["oncompleteparams"] = buttonName.transform.localPosition;

            Hashtable _moveHash = new Hashtable();
            _moveHash["position"] = _inControlPosition;
            _hash["islocal"] = true;
            _moveHash["speed"] = this.swipeMoveSpeed;
            _moveHash["easetype"] = iTween.EaseType.easeInSine;
            _moveHash["oncomplete"] = "OnSwitchComplete";
            _moveHash["oncompletetarget"] = this.gameObject;
            _moveHash["oncompleteparams"] = buttonName.gameObject;

            iTween.ScaleTo(this.playerInControl, _hash);
            iTween.MoveTo(buttonName.gameObject, _moveHash);


            buttonName.gameObject.GetComponent<HBPlayerIndicator>().PlayerIsSwitching();

            // Control passes to the new character at once; the slot animation only catches up
            // visually.
            HBPlayerManager.instance.SwitchtoUserControlledPlayer(buttonName.gameObject.GetComponent<HBPlayerIndicator>().player);
        }
    }

    public float swipeScaleSpeed = 10f;
    public float swipeMoveSpeed = 50f;
    /// <summary>
    /// Called by iTween by name when the active slot has shrunk. It moves that slot, in local
    /// space, to the tapped slot's old position.
    /// </summary>
    private void SwitchScaledInComplete(Vector3 helperPosition)
    {
        Hashtable _moveHash = new Hashtable();
        _moveHash["position"] = helperPosition;
        _moveHash["islocal"] = true;
        _moveHash["speed"] = this.swipeMoveSpeed;
        _moveHash["easetype"] = iTween.EaseType.easeInSine;
        iTween.MoveTo(this.playerInControl, _moveHash);
    }

    /// <summary>
    /// Called by iTween by name when the tapped slot reaches the active spot. It scales that slot
    /// back to full size and then chains to SwitchComplete.
    /// </summary>
    private void OnSwitchComplete(GameObject helper)
    {
        var _playerIndicatorScale = new Vector3(1f, 1f, 1f);

        Hashtable _hash = new Hashtable();
        _hash["scale"] = _playerIndicatorScale;
        _hash["time"] = this.swipeScaleSpeed;
        _hash["easetype"] = iTween.EaseType.linear;
        _hash["oncomplete"] = "SwitchComplete";
        _hash["oncompletetarget"] = this.gameObject;
        _hash["oncompleteparams"] = helper;
        iTween.ScaleTo(helper, _hash);
    }

    /// <summary>
    /// Last step of the switch chain. Both indicators learn the new controlled transform, and the
    /// old one gets HealthGenerationPoint. The health sprite is shown only on the now-inactive
    /// slot, and clearing isSwiping lets the next switch start.
    /// </summary>
    private void SwitchComplete(GameObject helper)
    {
        GameObject _oldPlayer = this.playerInControl;
        this.playerInControl = helper;
        this.playerInControl.GetComponent<HBPlayerIndicator>().PlayerSwitched(this.playerInControl.transform);
        _oldPlayer.GetComponent<HBPlayerIndicator>().PlayerSwitched(this.playerInControl.transform);
        _oldPlayer.GetComponent<HBPlayerIndicator>().HealthGenerationPoint();
        this.playerInControl.GetComponent<HBPlayerIndicator>().EnableHealthSprite(false);
        _oldPlayer.GetComponent<HBPlayerIndicator>().EnableHealthSprite(true);
        this.isSwiping = false;
    }

    /// <summary>
    /// The hero goes to slot 3 and is hidden until MainCharacterJoined. Helpers are placed by the
    /// digit in playername: "3" goes to slot 0 and becomes the controlled slot, "2" to slot 1 and
    /// "1" to slot 2. The digits are tested in that order, so a name with both "3" and "1" lands in
    /// slot 0. Without a "3" helper, playerInControl keeps its inspector value.
    /// </summary>
    public void SetPlayerToButton()
    {
        if (HBPlayerManager.instance.heroCharecter)
        {
            this.playerSwitchButton[3].transform.GetComponent<HBPlayerIndicator>().isMainPlayer = true;
            this.playerSwitchButton[3].transform.GetComponent<HBPlayerIndicator>().player = HBPlayerManager.instance.heroCharecter;
            HBPlayerManager.instance.heroCharecter.gameObject.SetActive(false);
        }

        foreach (Transform _helpers in HBPlayerManager.instance.helperPlayerGroup)
        {
            string _playername = _helpers.GetComponent<HBPlayerSwitchController>().playername;
            if (_playername.Contains ("3"))
            {
                this.playerSwitchButton[0].transform.GetComponent<HBPlayerIndicator>().player = _helpers;
                this.playerSwitchButton[0].gameObject.SetActive(true);
                this.playerInControl = this.playerSwitchButton[0].transform.gameObject;

                this.playerSwitchButton[0].GetComponent<HBPlayerIndicator>().EnableHealthSprite(false);

            }
            else if (_playername.Contains ("2"))
            {
                this.playerSwitchButton[1].transform.GetComponent<HBPlayerIndicator>().player = _helpers;
                this.playerSwitchButton[1].gameObject.SetActive(true);
            }
            else if (_playername.Contains ("1"))
            {
                this.playerSwitchButton[2].transform.GetComponent<HBPlayerIndicator>().player = _helpers;
                this.playerSwitchButton[2].gameObject.SetActive(true);
            }
        }

        foreach (tk2dUIItem _button in this.playerSwitchButton)
        {
            _button.transform.GetComponent<HBPlayerIndicator>().PlayerSwitched(this.playerInControl.transform);
        }
    }

    /// <summary>
    /// Shows the hero slot and tries to switch to it, subject to the guards in OnClickSwitchAvatar.
    /// The tutorial popup then waits for any running switch to finish and is skipped after a
    /// restart.
    /// </summary>
    public void MainCharacterJoined(Transform player)
    {
        this.playerSwitchButton[3].gameObject.SetActive(true);
        this.OnClickSwitchAvatar (this.playerSwitchButton[3]);
        if (!Singleton<HBMonoDevelopSingleton>.Instance.isGameRestarted)
            StartCoroutine (this.WaitForSwitchingButton());
    }

    private IEnumerator WaitForSwitchingButton()
    {
        while (this.isSwiping)
            yield return null;

        this.tutorialContols.PopUpScreen(HBTutorial.TutorialControlScreen.HeroHasJoined);
    }

    /// <summary>
    /// Maps 0–100 to 0–1, so 45 becomes 0.45, on the controlled slot's indicator. It is ignored
    /// once the game is over.
    /// </summary>
    public void FillSpecialAttackProgress(int _value)
    {
        if (Singleton<HBMonoDevelopSingleton>.Instance.isGameOver)
        {
            return;
        }
        float _fillAmount = (_value * 1f) / 100f;
        this.playerInControl.GetComponent<HBPlayerIndicator>().SpecialAttackProgress(_fillAmount);
    }

    /// <summary>
    /// Shows arrows again and fades the glow alpha from 1 to 0, ignoring timescale. Switching stays
    /// locked until that fade completes.
    /// </summary>
    public void SpecialAttackEnd()
    {
        HBArrowHandler.ToggleArrowVisibility(true);
        Hashtable _hash = new Hashtable();
        _hash["from"] = 1;
        _hash["to"] = 0;
        _hash["speed"] = this.temp_dadsadsad;
        _hash["onupdate"] = "SpecialAttackCameraGlowAlpha";
        _hash["onupdatetarget"] = this.gameObject;
        _hash["oncomplete"] = "OnCompleteSpecialAttackEnd";
        _hash["oncompletetarget"] = this.gameObject;
        _hash["ignoretimescale"] = true; //this is to make sure the special attack effect plays completely
        iTween.ValueTo(this.specialattack_glowEffects.gameObject, _hash);
    }

    /// <summary>
    /// iTween onupdate target, called by name with each value between 1 and 0.
    /// </summary>
    void SpecialAttackCameraGlowAlpha(float _value)
    {
        this.specialattack_glowEffects.SetSpriteRendererColorAlpha(_value);
    }

    void OnCompleteSpecialAttackEnd()
    {
        this.specialattack_glowEffects.gameObject.SetActive(false);
        this.LockSwitchingMode(false);
    }

    /// <summary>
    /// Swaps the sprite and switches the collider on the sprite's parent, so the special button can
    /// only be tapped when ready.
    /// </summary>
    public void SpecialAttackReady(bool _isReady)
    {
        if (_isReady)
        {
            ui_specialAttack.SetSprite("specialActive");
            ui_specialAttack.transform.parent.GetComponent<Transform>().collider.enabled = true;
        }
        else
        {
            ui_specialAttack.SetSprite("specialDeactive");
            ui_specialAttack.transform.parent.GetComponent<Transform>().collider.enabled = false;
        }
    }

    /// <summary>
    /// Unlike RestartLevel, this does not set isGameRestarted, so the score and time are not
    /// restored after the reload.
    /// </summary>
    private void OnClickRestartButton()
    {
        Application.LoadLevel(Application.loadedLevelName);
    }

    /// <summary>
    /// Does nothing once the main player is killed. Setting Time.timeScale to 0 stops all deltaTime
    /// and WaitForSeconds timing, and the joystick and arrows are turned off while the menu is
    /// open.
    /// </summary>
    private void OnClickPauseButton()
    {
        Debug.Log("Pause button clicked");
        if (HBPlayerManager.instance.mainPlayerCharecter.GetComponent<HBGenericPlayerController>().isGotKilled)
        {
            return;
        }

        HBArrowHandler.ToggleArrowVisibility(false);
        this.joystickScript.isActivated = false;
        Time.timeScale = 0f;
        this.onPauseMenu.gameObject.SetActive(true);
        HBFlurryManager.Instance.LogEvent("Play_Pause", false);
    }
		
    /// <summary>
    /// The mute state is applied 0.1 s later through Invoke. The click sound plays only when the
    /// toggle is turning sound back on.
    /// </summary>
    private void OnClickSoundButton(tk2dUIToggleButton buttonState)
    {
        Debug.Log("Sound Button clicked");
        ismute = buttonState.IsOn;
        Invoke("MuteAfetFewSeconds", 0.1f);
        if (!buttonState.IsOn)
        {
            HBGameplaySoundController.instance.PlayButtonClickSound();
        }
    }

    bool ismute;

    private void MuteAfetFewSeconds()
    {
        Singleton<HBMonoDevelopSingleton>.Instance.SoundSettingMute(this.ismute);
        HBGameplaySoundController.instance.audiosource.mute = ismute;
    }
		
    private void OnClickSwitchScreenButton(tk2dUIToggleButton buttonState)
    {
        Debug.Log("Switch Screen Size Button Click");
        if (Screen.fullScreen)
        {
            // Leaving full screen sets a fixed 953×535 window. Returning uses the singleton's
            // fullScreenResolution, read from the screen when the game starts.
            Screen.SetResolution(953, 535, false);
        }
        else
        {
            Screen.SetResolution(Singleton<HBMonoDevelopSingleton>.Instance.fullScreenResolution.width, Singleton<HBMonoDevelopSingleton>.Instance.fullScreenResolution.height, true);
        }
    }

    /// <summary>
    /// A pending hit flag counts as one combo hit and is cleared. Without the flag, the combo is
    /// reset.
    /// </summary>
    public void CheckForComboAttack()
    {
        if (isGotHit)
        {
            isGotHit = false;
            ComboAttackGotHit(true);
        }
        else
        {
            ComboAttackGotHit(false);
        }
    }

    /// <summary>
    /// While the timer runs, 3 s without a new hit resets the combo. When the timer is off and
    /// reset, and the frame is still at full scale, a fade-out is started.
    /// </summary>
    private void OnUpdateCheckComboTimer()
    {
        if (doComboTimerOn)
        {
            combo_TimeCount += Time.deltaTime * 1;
            if (combo_TimeCount >= 3)
            {
                doComboTimerOn = false;
                combo_TimeCount = 0;
                ComboAttackGotHit(false);
            }
        }
        else if (combo_TimeCount == 0 && combo_FrameButton.transform.localScale == Vector3.one)
        {
            StartCoroutine(FadeOutAfterSeconds());
        }

        if (combo_IsStart)
        {
            combo_StartTimeCount += Time.deltaTime * 1;
        }
    }

    /// <summary>
    /// Trace: the count starts at 1, and the first hit makes it 2, starts the start timer and shows
    /// "2". The next hit makes it 3 and ends combo_IsStart. A miss or timeout sets the count to 0
    /// and fades the frame if visible. The first hit after a reset gives 1 and returns early with
    /// nothing shown.
    /// </summary>
    public void ComboAttackGotHit(bool _isHitToEnemy)
    {
        if (_isHitToEnemy)
        {
            combo_hitCount++;
            doComboTimerOn = true;
            combo_TimeCount = 0;
            if (combo_hitCount == 1)
            {
                return;
            }
            else if (combo_hitCount == 2)
            {
                combo_IsStart = true;
                combo_StartTimeCount = 0;
            }
            else if (combo_hitCount >= 2)
            {
                combo_IsStart = false;
            }
        }
        else
        {
            if (combo_hitCount == 0)
                return;
            else
            {
                combo_hitCount = 0;
            }
        }

        if (combo_hitCount <= 1)
        {   //Disable objs
            if (combo_FrameButton.transform.localScale != Vector3.zero)
            {
                StartCoroutine(FadeOutAfterSeconds());
            }
        }
        else
        {   //activate objs
            combo_ValueText.Text = combo_hitCount.ToString();
            combo_AnimatoreBtn.SetBool("ScaleComboBtn", true);
            StartCoroutine(DisableAnimatorAfterSeconds("ScaleComboBtn"));
        }
    }

    /// <summary>
    /// If the combo breaks at exactly two hits within 1.5 s of the second, the "2" stays for 1 s
    /// before fading. Otherwise it fades at once.
    /// </summary>
    IEnumerator FadeOutAfterSeconds()
    {
        float waitTime = 0;
        if (combo_IsStart)
        {
            if (combo_StartTimeCount < 1.5f)
            {
                waitTime = 1;
            }
            else
            {
                waitTime = 0;
            }
        }
        else
        {
            waitTime = 0;
        }
        yield return new WaitForSeconds(waitTime);
        combo_AnimatoreBtn.SetBool("ScaleComboBtnFade", true);
        StartCoroutine(DisableAnimatorAfterSeconds("ScaleComboBtnFade"));
    }

    /// <summary>
    /// Clears the bool after 0.15 s, so each SetBool(true) acts as a one-shot animation trigger.
    /// </summary>
    IEnumerator DisableAnimatorAfterSeconds(string _animState)
    {
        yield return new WaitForSeconds(0.15f);
        combo_AnimatoreBtn.SetBool(_animState, false);
    }

    public enum SpecialAttackType
    {
        ArrowStrikeAttack,
        MaceAttack
    }
}
