/*
 * Drives one character's HUD indicator: the health, lost-health and regeneration bars, the avatar
 * and name label, and the special-attack meter with its two play modes. Each frame, Update reads
 * the player's health component, passes the fractions to PlayerHealth and RegenerationSprite, and
 * handles game over, the Space key and the mace timer. Outside callers feed the meter through
 * SpecialAttackProgress until it reaches exactly 1.0, which marks the attack ready.
 * UseSpecialAttack then starts either a timed mace mashing window or an arrow strike whose bar
 * swings between 0 and 1 through chained iTween callbacks. SpecialAttackComplete ends either mode,
 * zeroes the meter and plays the player's attack animation; the flags
 * specialattack_CanStartTimeCount and isSpecialattackReady tie these steps together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class HBPlayerIndicator : MonoBehaviour {

	/// <summary>
	/// Character whose HBGenericPlayerHealth feeds the bars. OnEnable, Update and PlayerSwitched
	/// check it for null, but Start and SetPlayerAvatarIcon read it directly, so it must be
	/// assigned before those run.
	/// </summary>
	public Transform player;
	public Transform allProgressBar;
	public Transform healthBar;
	public Transform healthBarStop;
	/// <summary>
	/// playerHealthBar and lastHealthBar both receive 1 minus the remaining-health fraction, so
	/// they show health lost rather than health left.
	/// </summary>
	public tk2dUIProgressBar playerHealthBar;
	public tk2dUIProgressBar recoverHealthBar;
	public tk2dUIProgressBar lastHealthBar;
	public tk2dUIProgressBar specialAttackBar;
	public tk2dSprite blackHealthBar;
    public tk2dSprite specialFillGlow;
	public tk2dSprite playerImage;
	public tk2dSprite playerBorderImage;	
	public EasyFontTextMesh playername;
	public EasyFontTextMesh keyText;
	
	public Color healthDecreased;
	public Color healthNormal;
	public GameObject keyNumber;
	/// <summary>
	/// Only the main player's indicator shows specialAttackBar and accepts SpecialAttackProgress.
	/// </summary>
	public bool isMainPlayer;
    /// <summary>
    /// Sets the digit label in AssignKeyCode and, in the elf, human and orc levels, which avatar
    /// and name SetPlayerAvatarIcon picks.
    /// </summary>
    public KeyCode keyCode;
    /// <summary>
    /// Counts presses during the mace window; SpecialAttackComplete passes it to
    /// DoSpecialAttackAnimation and then resets it to 0.
    /// </summary>
    public int specialattack_HitCount = 0;
    public HBGameplayUIController gameplayUiClass;
    public HBTutorial tutorialClass;
    /// <summary>
    /// Chosen per scene in OnEnable. Each mace press adds 0.04 to it, and SpecialAttackComplete
    /// sets it back to 0.
    /// </summary>
    private tk2dUIProgressBar specialMeterBar = null;
    private GameObject specialAttackGameobject = null;
    private HBGenericPlayerHealth playerHealth;
    private tk2dSpriteAnimator spriteAnimator = null;
    private float tutorial_specialattacktime = 0.0f;	
    /// <summary>
    /// Accumulated special meter, clamped to at most 1.0; only a value of exactly 1.0 counts as
    /// ready.
    /// </summary>
    private float _percentage = 0.0f;
    /// <summary>
    /// Seconds elapsed in the mace window, compared against speicalattack_maceAttackTime in Update.
    /// </summary>
    private float specialattack_TimeCount = 0.0f;
    /// <summary>
    /// Last value of the swinging arrow bar. It is captured by ShowArrowAttackProgressBar and
    /// handed to the bow animation when the strike completes.
    /// </summary>
    private float arrowstrikeProgressValue = 0.0f;
    private bool isSwitchTutorialOn = false;
    private bool isSpecialattackReady = false;
    /// <summary>
    /// True while a special attack is running. The mace path sets it directly; the arrow path sets
    /// it through OnStartArrowStrike. It blocks UseSpecialAttack from starting again and gates the
    /// arrow bar updates.
    /// </summary>
    private bool specialattack_CanStartTimeCount = false;
    private bool canStartArrowStrikeProgress = false;
    private float lasthealthPoint = 0;
    public float speicalattack_maceAttackTime = 3;
    public float animationSpeed = 1.5f;
    public float glowEffectsSpeed = 2f;
    private float slowMotionTimescale = 0.15f;
    public float testspecial = 0.0f;
    /// <summary>
    /// Prevents a second glow tween from starting while one is running. It is cleared when the
    /// fade-back tween finishes or when the attack completes.
    /// </summary>
    private bool isGloweffectsPlaying = false;
    /// <summary>
    /// Delay before the player-switch tutorial pops up: 1 second the first time, raised to 2 for
    /// any later call.
    /// </summary>
    private float call_waitTime = 1f;
    /// <summary>
    /// While true, ShowSpecialAttack pulses the meter's fill glow each frame.
    /// </summary>
    private bool canShowSpecialFillGlow = false;
    /// <summary>
    /// Makes the ready pop-up and sound happen once per full meter; SpecialAttackComplete clears
    /// it.
    /// </summary>
    private bool isSpecialPopAppeared = false;
    /// <summary>
    /// isIncreasing records the arrow tween's direction. isPlaying makes the arrow prompt fire at
    /// most once per rising half.
    /// </summary>
    private bool isIncreasing = false;
    private bool isPlaying = false;
    private bool isAvatarIconSet = false;

    /// <summary>
    /// Picks the special-attack overlay and meter for the loaded scene: the orc level gets the mace
    /// set, the human level the bard set, and every other scene the sword slash set. It also hides
    /// the lost-health bar and key number, caches the health component and sets the key label.
    /// </summary>
    private void OnEnable() {
        AllignHealthBarSprite();
        lastHealthBar.transform.GetComponent<MeshRenderer>().renderer.enabled = false;
        if(Application.loadedLevelName == HBTagManager.SceneName.orcLevel) {
            specialAttackGameobject = gameplayUiClass.specialattack_meshMobile;
            specialMeterBar = gameplayUiClass.meshAttackMeterMobile;
        }
        else if(Application.loadedLevelName == HBTagManager.SceneName.humanLevel) {
            specialAttackGameobject = gameplayUiClass.specialattack_BardMashMobile;
            specialMeterBar = gameplayUiClass.arrowAttackMeterMobile;
        } else{
             specialAttackGameobject = gameplayUiClass.specialattack_swordSlashMobile;
            specialMeterBar = gameplayUiClass.slashAttackMeterMobile;
        }

        keyNumber.SetActive(false);
		if(player != null) {
			playerHealth = player.transform.GetComponent<HBGenericPlayerHealth>();			
		}        
		AssignKeyCode();
	}

    /// <summary>
    /// Derives lasthealthPoint from the player's full health, e.g. 1000 * 33 / 1000 = 33.
    /// </summary>
    void Start() {
        lasthealthPoint = player.GetComponent<HBGenericPlayerHealth>().totalHealthOfPlayer * 33 / 1000;
    }

    /// <summary>
    /// Resets the bar group's rotation to zero and hides the stop marker. It runs on enable and
    /// again after every player switch.
    /// </summary>
    private void AllignHealthBarSprite() {
        allProgressBar.localEulerAngles = new Vector3(0, 0, 0);
        healthBarStop.gameObject.SetActive(false);
    }

	/// <summary>
	/// Maps Alpha1 to Alpha4 to the digits "1" to "4". Any other key leaves the text unchanged. The
	/// label object is hidden either way.
	/// </summary>
	private void AssignKeyCode() {
        keyText.gameObject.SetActive(false);
        switch(keyCode) {
            case KeyCode.Alpha1:
                keyText.Text = "1";
                break;
            case KeyCode.Alpha2:
                keyText.Text = "2";
                break;
            case KeyCode.Alpha3:
                keyText.Text = "3";
                break;
            case KeyCode.Alpha4:
                keyText.Text = "4";
                break;
        }
    }

	/// <summary>
	/// Runs every frame. The game-over branch returns early, so input handling, the mace timer and
	/// the fill glow stop once the game ends.
	/// </summary>
	void Update () {
        if(player != null) {
            // The component is fetched again each frame, so a change to the player Transform is
            // picked up at once.
            playerHealth = player.transform.GetComponent<HBGenericPlayerHealth>();          
        }

        if(playerHealth != null) {
            float healthPoint = playerHealth.totalHealth / playerHealth.totalHealthOfPlayer;
            float regenerationPoint = playerHealth.currentMarker / playerHealth.totalHealthOfPlayer;
            PlayerHealth(healthPoint);
            RegenerationSprite(regenerationPoint);
        }

        // After game over, hides whichever special overlay matches the attack type and disables
        // the special button on every frame.
        if(Singleton<HBMonoDevelopSingleton>.Instance.isGameOver) {
            if(gameplayUiClass.specialAttackType == HBGameplayUIController.SpecialAttackType.MaceAttack) {
                if(gameplayUiClass.specialattack_meshMobile.activeInHierarchy)
                    gameplayUiClass.specialattack_meshMobile.SetActive(false);
            } else {
                if(gameplayUiClass.specialattack_arrowMobile.activeInHierarchy)
                    gameplayUiClass.specialattack_arrowMobile.SetActive(false);
            }
            gameplayUiClass.SpecialAttackReady(false);
            return;
        }

        // Keeps the special bar visible only on the main player's indicator, correcting it each
        // frame if another script toggles it.
        if(isMainPlayer) {
            if(!specialAttackBar.gameObject.activeInHierarchy) {
                specialAttackBar.gameObject.SetActive(true);
            }
        } else {
            if(specialAttackBar.gameObject.activeInHierarchy) {
                specialAttackBar.gameObject.SetActive(false);
            }
        }

        // The Space key goes through the same path as the on-screen special button.
        if(Input.GetKeyDown(KeyCode.Space)) {
            SpecialAttackInput();
        }

        // The mace window closes once speicalattack_maceAttackTime seconds (3 by default) have
        // accumulated from tk2dUITime.deltaTime. The counter is then reset for the next attack.
        if(specialattack_CanStartTimeCount && gameplayUiClass.specialAttackType == HBGameplayUIController.SpecialAttackType.MaceAttack) {
            specialattack_TimeCount += tk2dUITime.deltaTime * 1.0f;
            if(specialattack_TimeCount > speicalattack_maceAttackTime) {
                SpecialAttackComplete();
                specialattack_TimeCount = 0.0f;
            }
        }

        ShowSpecialAttack();
    }

    /// <summary>
    /// Acts only when this indicator's player is the main character. UseSpecialAttack runs first
    /// and may start the attack. For the mace it sets the running flag at once, so the same press
    /// already counts as hit 1. For the arrow strike, a press while running completes the attack
    /// with the bar's current value.
    /// </summary>
    public void SpecialAttackInput() {
        if(Singleton<HBMonoDevelopSingleton>.Instance.isGameOver) 
            return;
        if(player == HBPlayerManager.instance.mainPlayerCharecter) {
            HBArrowHandler.ToggleArrowVisibility(false);
            UseSpecialAttack();
            if(specialattack_CanStartTimeCount) {
                if(gameplayUiClass.specialAttackType == HBGameplayUIController.SpecialAttackType.ArrowStrikeAttack) {
                    Debug.Log("Do specail attack.....___>>>> " + arrowstrikeProgressValue);
                    SpecialAttackComplete();
                } else {
                    HBGameplaySoundController.instance.PlaySpecialAttackOnButtonClick(gameplayUiClass.audiosource);
                    SpecialAttackCameraGlowEffects();
                    specialattack_HitCount += 1;
                    FillSpecialMeter();      
                }
            }            
        }
    }

    /// <summary>
    /// Adds 0.04 per press; 25 presses add 1.0.
    /// </summary>
    private void FillSpecialMeter() {
        specialMeterBar.Value += 0.04f;        
    }   

    /// <summary>
    /// Fades the glow alpha from 0.5 to 1 through iTween's named onupdate callback, then chains to
    /// the fade back. ignoretimescale keeps the fade moving while game time is slowed.
    /// </summary>
    private void SpecialAttackCameraGlowEffects() {
        if(isGloweffectsPlaying) 
            return;
        Hashtable table = new Hashtable();        
        table["from"] = 0.5;
        table["to"] = 1;
        table["speed"] = glowEffectsSpeed;
        table["onupdate"] = "SpecialAttackCameraGlowAlpha";
        table["onupdatetarget"] = gameObject;
        table["oncomplete"] = "SpecialAttackCameraGlowEffectsBack";
        table["oncompletetarget"] = gameObject;
        table["ignoretimescale"] = true;
        isGloweffectsPlaying = true;
        iTween.ValueTo(gameplayUiClass.specialattack_glowEffects.gameObject, table);
    }

    /// <summary>
    /// Second half of the glow pulse, from 1 back to 0.5. Its completion clears
    /// isGloweffectsPlaying so the next press can start a new pulse.
    /// </summary>
    private void SpecialAttackCameraGlowEffectsBack() {
        Hashtable table = new Hashtable();        
        table["from"] = 1;
        table["to"] = 0.5;
        table["speed"] = glowEffectsSpeed;
        table["onupdate"] = "SpecialAttackCameraGlowAlpha";
        table["onupdatetarget"] = gameObject;
        table["oncomplete"] = "OnCompleteSpecialAttackCameraGlow";
        table["oncompletetarget"] = gameObject;
        table["ignoretimescale"] = true;
        iTween.ValueTo(gameplayUiClass.specialattack_glowEffects.gameObject, table);
    }

    private void OnCompleteSpecialAttackCameraGlow() {
        isGloweffectsPlaying = false;
    }

    private void SpecialAttackCameraGlowAlpha(float _value) {
        gameplayUiClass.specialattack_glowEffects.SetSpriteRendererColorAlpha(_value);
    }

    /// <summary>
    /// Receives the remaining-health fraction and shows the lost part, 1 - health. At 0.67 or more
    /// lost, the lost-health bar appears and the border flashes. For example, health 0.3 gives 0.7
    /// lost and triggers the warning, while 0.4 gives 0.6 and hides it.
    /// </summary>
    public void PlayerHealth(float health) {
        float currenHealth = 1 - health;
        float lookHealth = 1 - (lasthealthPoint / 100);
        if(currenHealth>=0.67) {
            lastHealthBar.transform.GetComponent<MeshRenderer>().renderer.enabled = true;
            playerBorderImage.transform.GetComponent<MeshRenderer>().renderer.enabled = true;
            // PingPong over Time.time moves alpha from 0 to 1 and back every 2 seconds.
            float _alpha = Mathf.PingPong(Time.time, 1.0f) / 1.0f;            
            playerBorderImage.SetSpriteColorAlpha(_alpha);
            // Only for the main character, when the switch tutorial is not already showing.
            // isSwitchTutorialOn latches, and nothing in this class resets it, so the pop-up is
            // scheduled once per component.
            if(player == HBPlayerManager.instance.mainPlayerCharecter && !tutorialClass.ui_playerSwitchControl.activeInHierarchy && !isSwitchTutorialOn) {
                isSwitchTutorialOn = true;
                if(!Singleton<HBMonoDevelopSingleton>.Instance.isGameOver) {
                    StartCoroutine(CallAfterFewSeconds(call_waitTime));
                    call_waitTime = 2;
                }
            }
        } else {
            lastHealthBar.transform.GetComponent<MeshRenderer>().renderer.enabled = false;
            playerBorderImage.transform.GetComponent<MeshRenderer>().renderer.enabled = false;
        }
        lastHealthBar.Value = currenHealth;
        playerHealthBar.Value = currenHealth;
    }

    private IEnumerator CallAfterFewSeconds(float _waitTime) {
        yield return new WaitForSeconds(_waitTime);
        tutorialClass.PopUpScreen(HBTutorial.TutorialControlScreen.PlayerSwitchControls);
    }   

	/// <summary>
	/// Inverts the regeneration marker fraction the same way the health bars are inverted, so all
	/// the bars share one scale.
	/// </summary>
	private void RegenerationSprite(float _regnerationPoint) {
		float currenHealth = 1 - _regnerationPoint;			
		recoverHealthBar.Value = currenHealth;
	}

	/// <summary>
	/// Shows or hides the recovery and black bars by toggling their renderers. The bar values are
	/// left unchanged.
	/// </summary>
	public void EnableHealthSprite(bool _active) {
		recoverHealthBar.transform.GetComponent<MeshRenderer>().renderer.enabled = _active;
		blackHealthBar.transform.GetComponent<MeshRenderer>().renderer.enabled = _active;
	}      

    /// <summary>
    /// While the meter is full, the fill glow blinks through PingPong(Time.time * 8, 1), one full
    /// cycle every 0.25 seconds. On leaving that state, alpha goes back to 0.5 and the glow is
    /// hidden.
    /// </summary>
    private void ShowSpecialAttack() {
        if(canShowSpecialFillGlow) {
            if(!specialFillGlow.gameObject.activeInHierarchy) {
                specialFillGlow.SetSpriteColorAlpha(0.5f);
                specialFillGlow.gameObject.SetActive(true);
            }

            float _alpha = Mathf.PingPong(Time.time * 8, 1.0f) / 1.0f;
            specialFillGlow.SetSpriteColorAlpha(_alpha);

        } else {
            specialFillGlow.SetSpriteColorAlpha(0.5f);
            if(specialFillGlow.gameObject.activeInHierarchy) {
                specialFillGlow.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Adds _value to the meter and clamps it at 1. For example, 0.6 + 0.5 gives 1.1, which is
    /// clamped to 1.0 and marks the attack ready. Any result below 1.0 clears readiness and
    /// disables the button. Calling with 0 re-checks the state without changing the value.
    /// </summary>
    public void SpecialAttackProgress(float _value) {
		if(!isMainPlayer)
			return;
        _percentage += _value;		
		
		if(_percentage > 1.0f) {
			_percentage = 1.0f;
		}

		specialAttackBar.Value = _percentage;
        

        if(_percentage == 1.0f) {
            // Readiness is not set again while an attack is running, so a full meter during the
            // attack does not re-arm it.
            if(!specialattack_CanStartTimeCount) {
                canShowSpecialFillGlow = true;
                isSpecialattackReady = true;
            }
        } else {
            canShowSpecialFillGlow = false;
            isSpecialattackReady = false;
            gameplayUiClass.SpecialAttackReady(false);
        }
        // Runs once per full meter: shows the tutorial pop-up, plays the ready sound and enables
        // the button if its parent's collider is off. The check is the same for both attack types.
        if(isSpecialattackReady) {
            if(isSpecialPopAppeared)
                return;
            isSpecialPopAppeared = true;
            tutorialClass.PopUpScreen(HBTutorial.TutorialControlScreen.SpecialAttackControls);
            HBGameplaySoundController.instance.PlaySpecialAvailableSound(gameplayUiClass.audiosource);
            if(gameplayUiClass.specialAttackType == HBGameplayUIController.SpecialAttackType.MaceAttack) {
                if(!gameplayUiClass.ui_specialAttack.transform.parent.GetComponent<Transform>().collider.enabled)
                    gameplayUiClass.SpecialAttackReady(true);
            } else {
                if(!gameplayUiClass.ui_specialAttack.transform.parent.GetComponent<Transform>().collider.enabled)
                    gameplayUiClass.SpecialAttackReady(true);
            }
        }
    } 
    

    private IEnumerator WaitForFewSeconds() {
        yield return new WaitForSeconds(tutorial_specialattacktime);
        tutorialClass.PopUpScreen(HBTutorial.TutorialControlScreen.SpecialAttackControls);        
    }

    /// <summary>
    /// Ends whichever attack is running. It clears the slow-motion flag and sets game time to 35%
    /// of normal. It stops the mace animator or the arrow tween, zeroes the meter through
    /// SpecialAttackProgress(0), then plays the matching player animation and shakes the camera.
    /// </summary>
    public void SpecialAttackComplete() {
        HBBattleManager.instance.canStartSpecialAttackSlowMotion = false;
        Time.timeScale = 0.35f;
        specialattack_CanStartTimeCount = false;
        if(gameplayUiClass.specialAttackType == HBGameplayUIController.SpecialAttackType.MaceAttack) {
            HBGameplaySoundController.instance.PlaySpecialAttackMeshComplete(gameplayUiClass.audiosource);
            foreach(Transform child in specialAttackGameobject.transform) {
                if(child.name == "MaceAttackSprite") {
                    child.GetComponent<tk2dSpriteAnimator>().Stop();
                }
            }
            specialAttackGameobject.SetActive(false);
            gameplayUiClass.SpecialAttackReady(false);
        } else {
            // The name matches the one set in both arrow tween tables, which breaks the
            // Increment/Decrement loop.
            iTween.StopByName(gameObject, "itweenArrowAttack");
            gameplayUiClass.specialattack_arrowMobile.SetActive(false);
            gameplayUiClass.arrowStrikeBarMobile.Value = 0.0f;        
        }

        _percentage = 0.0f;
        // Re-running the progress check with the meter at 0 clears readiness and the fill glow and
        // disables the button.
        SpecialAttackProgress(0.0f);
		Debug.Log("Special Attack " + specialattack_HitCount);
        if(gameplayUiClass.specialAttackType == HBGameplayUIController.SpecialAttackType.MaceAttack) {
            // The number of mace presses decides the animation played, and the counter is then
            // cleared.
            player.GetComponent<HBGenericPlayerController>().DoSpecialAttackAnimation(specialattack_HitCount);
            specialattack_HitCount = 0;
            iTween.Stop(gameplayUiClass.specialattack_glowEffects.gameObject);
            gameplayUiClass.specialattack_glowEffects.SetSpriteRendererColorAlpha(1);
            isGloweffectsPlaying = false;
            HBPlayerManager.instance.playerMainCamera.ShakeCamera(true);
            tutorialClass.CanShowSpecialAttack();
        } else {
            Debug.Log("Special Attack " + arrowstrikeProgressValue ); 
            iTween.Stop(gameplayUiClass.specialattack_glowEffects.gameObject);
            gameplayUiClass.specialattack_glowEffects.SetSpriteRendererColorAlpha(1);
            isGloweffectsPlaying = false;
            HBPlayerManager.instance.playerMainCamera.ShakeCamera(true);
            // The bow animation goes to the main character rather than to this indicator's player,
            // and takes the bar value captured at completion.
            HBPlayerManager.instance.mainPlayerCharecter.GetComponent<HBGenericPlayerController>().DoSpecialAttackBowAnimation(arrowstrikeProgressValue);
            arrowstrikeProgressValue = 0.0f;
        }
        specialMeterBar.Value = 0.0f;
        // Clearing this lets the ready pop-up appear again the next time the meter fills.
        isSpecialPopAppeared = false;
    }

    /// <summary>
    /// Returns at once while an attack is running. If the meter is ready, it consumes readiness,
    /// hides the tutorial and locks character switching. The mace path activates the overlay only
    /// if a child named MaceAttackSprite exists, then starts the window. The arrow path caches the
    /// ArrowStrikeSprite animator and starts the swinging bar.
    /// </summary>
    public void UseSpecialAttack() {
        if(specialattack_CanStartTimeCount)
            return;
        
        if(isSpecialattackReady) {
            tutorialClass.HideSpecialAttackPopUp();
            isSpecialattackReady = false;
            gameplayUiClass.LockSwitchingMode(true);      
			if(gameplayUiClass.specialAttackType == HBGameplayUIController.SpecialAttackType.MaceAttack) {              
                foreach(Transform child in specialAttackGameobject.transform) {
                    if(child.name == "MaceAttackSprite") {                                     
                        specialAttackGameobject.SetActive(true);
                        child.GetComponent<tk2dSpriteAnimator>().Play();
                        HBBattleManager.instance.canStartSpecialAttackSlowMotion = true;
                        gameplayUiClass.specialattack_glowEffects.gameObject.SetActive(true);
                    }
                }
                specialattack_CanStartTimeCount = true;
            } else {
                 Debug.Log("ArrowAttackProgressIncrement...........");
                gameplayUiClass.specialattack_arrowMobile.SetActive(true);
                foreach(Transform child in gameplayUiClass.specialattack_arrowMobile.transform) {
                    if(child.name == "ArrowStrikeSprite") {
                        spriteAnimator = child.GetComponent<tk2dSpriteAnimator>();
                        HBBattleManager.instance.canStartSpecialAttackSlowMotion = true;
                        gameplayUiClass.specialattack_glowEffects.gameObject.SetActive(true);
                        SpecialAttackCameraGlowAlpha(0.3f);
                    }
                }        
                canStartArrowStrikeProgress = true;
                ArrowAttackProgressIncrement();
            }
        }

        // The analytics events are logged on every call that passes the first guard, even when the
        // attack was not ready.
        HBFlurryManager.Instance.LogEvent("Play_SpecialAttack", false);
        
        // The name checks run in order, so a name that contains several of these strings logs only
        // the first match.
        if(player.transform.name.Contains("Blog")) {
            HBFlurryManager.Instance.LogEvent("Play_BolgSpecial", false);
        }  else  if(player.transform.name.Contains("Thorin")) {
            HBFlurryManager.Instance.LogEvent("Play_DwarfSpecial", false);
        } else  if(player.transform.name.Contains("Bard")) {
            HBFlurryManager.Instance.LogEvent("Play_BardSpecial", false);
        } else  if(player.transform.name.Contains("Thranduil")) {
            HBFlurryManager.Instance.LogEvent("Play_ElfSpecial", false);
        } 
    }

    /// <summary>
    /// Tweens the bar value from 0 to 1, and its completion calls ArrowAttackProgressDecrement,
    /// which tweens back and calls this again. The loop runs until StopByName in
    /// SpecialAttackComplete. The onstart hook is added only when no attack is running, so
    /// OnStartArrowStrike sets the flag once.
    /// </summary>
    private void ArrowAttackProgressIncrement() {
        isPlaying = false;
        Hashtable table = new Hashtable();
        if(!specialattack_CanStartTimeCount) {
            table["onstart"] = "OnStartArrowStrike";
            table["onstarttarget"] = gameObject;
        }
        table["name"] = "itweenArrowAttack";
        table["from"] = 0;
        table["to"] = 1;
        table["speed"] = animationSpeed;
        table["onupdate"] = "ShowArrowAttackProgressBar";
        table["onupdatetarget"] = gameObject;
        table["oncomplete"] = "ArrowAttackProgressDecrement";
        table["oncompletetarget"] = gameObject;
        iTween.ValueTo(gameObject, table);
        isIncreasing = true;
    }

    /// <summary>
    /// Marks the arrow strike as running once the first rising tween starts, which lets presses and
    /// bar updates take effect.
    /// </summary>
    private void OnStartArrowStrike() {
        Debug.Log("OnStartArrowStrike");
        specialattack_CanStartTimeCount = true;
    }

    /// <summary>
    /// Falling half of the loop, from 1 back to 0; isIncreasing is cleared so the prompt in
    /// ShowArrowAttackProgressBar does not fire while falling.
    /// </summary>
    private void ArrowAttackProgressDecrement() {
        Hashtable table = new Hashtable();

        table["name"] = "itweenArrowAttack";
        table["from"] = 1;
        table["to"] = 0;
        table["speed"] = animationSpeed;
        table["onupdate"] = "ShowArrowAttackProgressBar";
        table["onupdatetarget"] = gameObject;
        table["oncomplete"] = "ArrowAttackProgressIncrement";
        table["oncompletetarget"] = gameObject;
        iTween.ValueTo(gameObject, table);
        isIncreasing = false;
    }

    /// <summary>
    /// Applied only while the attack is running. Below 0.3 the bar is dark red, and from 0.3 up to
    /// 0.5 it is white. From 0.5 up to 1 it keeps its colour, and on a rising pass it fires the
    /// glow and prompt once. For example, 0.95 falls in that branch, so the sprite animation plays
    /// only at exactly 1.0.
    /// </summary>
    private void ShowArrowAttackProgressBar(float _value) {
        if(specialattack_CanStartTimeCount) {
            arrowstrikeProgressValue = _value;
            gameplayUiClass.arrowStrikeBarMobile.Value = arrowstrikeProgressValue;            
            tk2dClippedSprite clippedspritebar = gameplayUiClass.arrowStrikeBarMobile.clippedSpriteBar;
            if(arrowstrikeProgressValue < 0.3f) {
                clippedspritebar.color = new Color(152 / 255.0f, 23 / 255.0f, 23 / 255.0f, 1.0f);
            } else if(arrowstrikeProgressValue >= 0.5f && arrowstrikeProgressValue < 1) {
                if(isIncreasing && !isPlaying) {
                    // The public field keeps 0.5 afterwards, so any later glow tween on this
                    // indicator also runs at that speed.
                    glowEffectsSpeed = 0.5f;
                    SpecialAttackCameraGlowEffects();
                    isPlaying = true;
                    HBGameplaySoundController.instance.PlaySpecialAttackOnButtonPrompt(gameplayUiClass.audiosource);
                }
            }  else if(arrowstrikeProgressValue > 0.9) {
                spriteAnimator.Play();               
            } else {
                clippedspritebar.color = new Color(1f, 1f, 1f, 1.0f);
            }
        }
    }

#region Health Generation Point
    /// <summary>
    /// Asks the health component for a new marker value, which Update reads as currentMarker and
    /// shows through RegenerationSprite.
    /// </summary>
    public void HealthGenerationPoint() {
        if(player != null) {
            player.transform.GetComponent<HBGenericPlayerHealth>().GenerateNewMarkerValue();           
        }
    }  
#endregion
    /// <summary>
    /// controlPlayer is compared with this indicator's own transform. The selected indicator shows
    /// the special button group only if it belongs to the main player, turns on its player's switch
    /// indicator and re-syncs the button's state. Every other indicator turns its switch indicator
    /// off.
    /// </summary>
    public void PlayerSwitched(Transform controlPlayer) {
        if(player != null) {
            playerHealth = player.transform.GetComponent<HBGenericPlayerHealth>();
        }
        SetPlayerAvatarIcon();
		if(transform == controlPlayer) {          
            if(isMainPlayer) {
                gameplayUiClass.ui_specialAttack.transform.parent.gameObject.SetActive(true);
            } else {
                gameplayUiClass.ui_specialAttack.transform.parent.gameObject.SetActive(false);
            }

            if(player != null) {
                player.GetComponent<HBPlayerSwitchController>().ActivateIndicator(true);
            }
            OnSwitchingSpecialAttack();
        } else {
            if(player != null) {
                player.GetComponent<HBPlayerSwitchController>().ActivateIndicator(false);
            }
        }
        AllignHealthBarSprite();
	}

    /// <summary>
    /// In the dwarf level the avatar is chosen by character name. In the elf, human and orc levels,
    /// Alpha1 to Alpha3 are checked first, and the hero name only when the key is none of those.
    /// </summary>
    private void SetPlayerAvatarIcon() {
        if(isAvatarIconSet) {
            return;
        }
            Debug.Log("Locaded" + Application.loadedLevelName);
        string charectername = player.GetComponent<HBPlayerSwitchController>().playername;                
        if(Application.loadedLevelName == HBTagManager.SceneName.dwarfLevel) {
            if(charectername == "Balin2") {
                playerImage.SetSprite("balin");
                CharacterIconManager("balin");
            } else if(charectername == "Fili1") {
                playerImage.SetSprite("fili");
                CharacterIconManager("fili");
            } else if(charectername == "Kili3") {
                playerImage.SetSprite("kili");
                CharacterIconManager("kili");
            } else if(charectername == "Thorin") {
                playerImage.SetSprite("thorin");
                CharacterIconManager("thorin");
            }
        }

        if(Application.loadedLevelName == HBTagManager.SceneName.elfLevel) {
            if(keyCode == KeyCode.Alpha1) {
                playerImage.SetSprite("elf_1");
                CharacterIconManager("elf1");
            } else if(keyCode == KeyCode.Alpha2) {
                playerImage.SetSprite("elf_2");
                CharacterIconManager("elf2");
            } else if(keyCode == KeyCode.Alpha3) {
                playerImage.SetSprite("elf_3");
                CharacterIconManager("elf3");
            } else if(charectername == "Thranduil") {
                playerImage.SetSprite("elf_hero");
                CharacterIconManager("thranduil");
            } 
        }

        if(Application.loadedLevelName == HBTagManager.SceneName.humanLevel) {
            if(keyCode == KeyCode.Alpha1) {
                playerImage.SetSprite("human1");
                CharacterIconManager("soldier1");
            } else if(keyCode == KeyCode.Alpha2) {
                playerImage.SetSprite("human2");
                CharacterIconManager("soldier2");
            } else if(keyCode == KeyCode.Alpha3) {
                playerImage.SetSprite("human3");
                CharacterIconManager("soldier3");
            } else if(charectername == "Bard") {
                playerImage.SetSprite("human_hero");
                CharacterIconManager("bard");
            } 
        }  

        if(Application.loadedLevelName == HBTagManager.SceneName.orcLevel) {
            if(keyCode == KeyCode.Alpha1) {
                playerImage.SetSprite("orc_1");
                CharacterIconManager("orc1");
            } else if(keyCode == KeyCode.Alpha2) {
                playerImage.SetSprite("orc_2");
                CharacterIconManager("orc2");
            } else if(keyCode == KeyCode.Alpha3) {
                playerImage.SetSprite("orc_3");
                CharacterIconManager("orc3");
            } else if(charectername == "Blog") {
                playerImage.SetSprite("orc_hero");
                CharacterIconManager("bolg");
            } 
        }
    }

    /// <summary>
    /// Looks up the current language, then "charactervariations", then characterkey, and applies
    /// label, size and colours to the name text. Size is parsed with the invariant culture, so
    /// "1.5" reads the same on any device locale. A colorstyle other than single or gradient leaves
    /// the colours unchanged.
    /// </summary>
    private void CharacterIconManager(string characterkey) {
        IDictionary hbLocalizationDict = Singleton<HBMonoDevelopSingleton>.Instance.HBLocalizationDict;
        string localizationKey = Singleton<HBMonoDevelopSingleton>.Instance.ConvertCodeToWord(Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage);
        IDictionary langDict = hbLocalizationDict[localizationKey] as IDictionary;
        IDictionary charactervariations = langDict["charactervariations"] as IDictionary;
        IDictionary characterdetails = charactervariations[characterkey] as IDictionary;
        playername.Text = Singleton<HBMonoDevelopSingleton>.Instance.UppercaseWholeString((string)characterdetails["label"]);
        playername.Size  = float.Parse((string)characterdetails["size"], System.Globalization.CultureInfo.InvariantCulture);
        if((string)characterdetails["colorstyle"] == "single") {
            playername.FillColorStyle = EasyFontTextMesh.FILL_COLOR_STYLE.single;
            playername.FontColorTop = Singleton<HBMonoDevelopSingleton>.Instance.ParseColor32((string)characterdetails["colorTop"]);
        } else if((string)characterdetails["colorstyle"] == "gradient") {
            playername.FillColorStyle = EasyFontTextMesh.FILL_COLOR_STYLE.gradient;
            playername.FontColorTop = Singleton<HBMonoDevelopSingleton>.Instance.ParseColor32((string)characterdetails["colorTop"]);
            playername.FontColorBottom = Singleton<HBMonoDevelopSingleton>.Instance.ParseColor32((string)characterdetails["colorButtom"]);
        }
    }

    /// <summary>
    /// Brings the special button in line with readiness, using the parent collider's enabled state
    /// as the button's current state. It calls SpecialAttackReady only when the two differ, so the
    /// ready sound plays only when the button turns on.
    /// </summary>
    private void OnSwitchingSpecialAttack() {        
        if(isSpecialattackReady) {
            if(gameplayUiClass.specialAttackType == HBGameplayUIController.SpecialAttackType.MaceAttack) {
                if(!gameplayUiClass.ui_specialAttack.transform.parent.GetComponent<Transform>().collider.enabled) {
                    gameplayUiClass.SpecialAttackReady(true);
                    HBGameplaySoundController.instance.PlaySpecialAvailableSound(gameplayUiClass.audiosource);
                }
            } else {
                if(!gameplayUiClass.ui_specialAttack.transform.parent.GetComponent<Transform>().collider.enabled) {
                    gameplayUiClass.SpecialAttackReady(true);
                    HBGameplaySoundController.instance.PlaySpecialAvailableSound(gameplayUiClass.audiosource);
                }
            }
        } else {
            if(gameplayUiClass.specialAttackType == HBGameplayUIController.SpecialAttackType.MaceAttack) {
                if(gameplayUiClass.ui_specialAttack.transform.parent.GetComponent<Transform>().collider.enabled)
                    gameplayUiClass.SpecialAttackReady(false);
            } else {
                if(gameplayUiClass.ui_specialAttack.transform.parent.GetComponent<Transform>().collider.enabled)
                    gameplayUiClass.SpecialAttackReady(false);
            }
        }
    }

    /// <summary>
    /// Hides the key number while a switch is in progress.
    /// </summary>
    public void PlayerIsSwitching() {
        keyNumber.SetActive(false);
    }
}
