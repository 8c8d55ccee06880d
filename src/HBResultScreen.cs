/*
 * Runs the post-battle results screen: it zeroes and presets the score widgets, tallies the health
 * and time bonuses into the displayed score frame by frame, then reveals the share and next
 * buttons. A single Animator is reused by swapping in the fade-out, show-bonus or show-buttons
 * controller before firing each trigger. The stages chain together: ShowHealthProgress fires
 * "ShowBonus", ShowTimeProgress fires "ShowButtons", and ShowButtons finally arms the Escape key
 * via nextButtonReady. Game results are read from the HBMonoDevelopSingleton instance. Sharing to
 * Facebook runs through the loading bar, whose callbacks are passed by method name and land back
 * on this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Input = UnityEngine.Input;
using KeyCode = UnityEngine.KeyCode;

public class HBResultScreen : MonoBehaviour
{
	/// <summary>
	/// One background per race; FadeOutAllTransactions hides all four together when leaving the
	/// screen.
	/// </summary>
	public GameObject bg_dwarves ;
	public GameObject bg_elves ;
	public GameObject bg_humans ;
	public GameObject bg_orcs ;

	public GameObject object_victory;
	public GameObject object_finalscore;
	public GameObject object_bonushealth;
	public GameObject object_bonustime;
	public GameObject object_sharebutton;
	public GameObject object_nextbutton;
	public GameObject object_Leaderboard;
	public GameObject object_Victory;
	public tk2dUIToggleButton button_fullscreen;
	public GameObject buttons_DesktopToggle;
	public tk2dSprite sprite_shareSuccess;
	public tk2dSprite sprite_shareUnsuccess;
	/// <summary>
	/// Indexed by race: 0 dwarf, 1 elf, 2 human, 3 orc, matching the scene checks in
	/// FadeOutAllTransactions, so it needs at least four entries.
	/// </summary>
	public Transform[] characterArray;

	public EasyFontTextMesh text_FinalScore;
	public EasyFontTextMesh text_HealthPercent;
	public EasyFontTextMesh text_TimePercent;
	public tk2dUIProgressBar radial_TimeBonusProgressBar;
	public tk2dUIProgressBar radial_HealthBonusProgressBar;
	public HBProgressiveLoadingBar progress_loadingbar;

	public Animator animator_fadeOutAll ;
	public Animator animator_showBonus ;
	public Animator animator_showButtons ;

	/// <summary>
	/// Set on the first Escape that advances the screen; nothing in this class clears it, so Escape
	/// advances at most once per instance.
	/// </summary>
	private bool isAndBackbuttonClicked;
	/// <summary>
	/// Running score shown on screen; starts at the singleton's overallscore in Start and grows by
	/// each bonus once its tally finishes.
	/// </summary>
	private int scoreScored;
	private void OnEnable()
	{
		// The background is chosen before the widgets are reset, so BackgroundSettings fires its
		// trigger on whatever controller the Animator already holds.
		buttons_DesktopToggle.SetActive(false);
		BackgroundSettings();
		ResetObjects();
	}

	void Start()
	{

		// Frees assets and memory held over from the battle before the results animate.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		
		// Started before anything else so the menu music follows the victory sound without further
		// calls.
		StartCoroutine(ResultScreenSound());

		// Read after OnEnable has already run ResetObjects, then ResetObjects runs again with the
		// same singleton data.
		scoreScored = Singleton<HBMonoDevelopSingleton>.Instance.overallscore;
		ResetObjects();
	}

	private IEnumerator ResultScreenSound()
	{
		// Only when the victory clip is loaded does it wait for the clip to finish; any other clip
		// is replaced by menu music at once.
		if(HBGameplaySoundController.instance.audiosource.clip==HBGameplaySoundController.instance.battleEndVictory)
		{
			while(HBGameplaySoundController.instance.audiosource.isPlaying)
			{
				yield return null;
			}
		}
		HBGameplaySoundController.instance.PlayBackgroundMainmenuSound();
	}
	
	void Update()
	{
		if (Input.GetKeyUp (KeyCode.Escape)) {
			// Escape acts as Next only after the buttons are shown, and only once, thanks to
			// isAndBackbuttonClicked.
			if (nextButtonReady) {
				if (isAndBackbuttonClicked) {
					return;
				}
				isAndBackbuttonClicked = true;
				OnClickNextButton();
			}
		}
	}

	/// <summary>
	/// The one Animator every stage drives; its runtimeAnimatorController is replaced before each
	/// SetTrigger, so a trigger only works if the matching controller was assigned first.
	/// </summary>
	[SerializeField] private Animator animator;
	/// <summary>
	/// Set when Next is pressed during a share, so ErrorInConnection knows to resume the Next
	/// action after the cancel animation.
	/// </summary>
	private bool nextbuttonClicked;
	private bool isSuccess;
	/// <summary>
	/// Becomes true 0.25 s after the next button starts fading in; until then Escape is ignored.
	/// </summary>
	private bool nextButtonReady;

	//Reset screen
	private void ResetObjects()
	{
		// Makes the button colliders unclickable and every fading group fully transparent, then
		// presets the bonus dials. The dial values are the used share, e.g. 30 of 120 health left
		// gives a ratio of 0.25, a health bar of 0.75 and the text "25%".
		float _maxTotalTime = Singleton<HBMonoDevelopSingleton>.Instance.maxBonusTotalTime;
		object_sharebutton.GetComponent<Collider>().enabled=false;
		object_nextbutton.GetComponent<Collider>().enabled=false;
		object_victory.GetComponent<HBFadeControl>().FadeAllAlphaColor(0);
		object_finalscore.GetComponent<HBFadeControl>().FadeAllAlphaColor(0);
		object_bonushealth.GetComponent<HBFadeControl>().FadeAllAlphaColor(0);
		object_bonustime.GetComponent<HBFadeControl>().FadeAllAlphaColor(0);
		object_sharebutton.GetComponent<HBFadeControl>().FadeAllAlphaColor(0);
		object_nextbutton.GetComponent<HBFadeControl>().FadeAllAlphaColor(0);
		
		// The trailing *100/100 leaves the ratio unchanged, so the bar is 1 minus the
		// remaining-health fraction.
		radial_HealthBonusProgressBar.Value= 1- Singleton<HBMonoDevelopSingleton>.Instance.remainingHealth/Singleton<HBMonoDevelopSingleton>.Instance.actualTotalHealth *100/100;
		text_HealthPercent.Text =Mathf.FloorToInt (Singleton<HBMonoDevelopSingleton>.Instance.remainingHealth/Singleton<HBMonoDevelopSingleton>.Instance.actualTotalHealth  *100 ).ToString() + "%";
		// When the time played reaches the bonus limit, no time bonus is left, so the dial is full
		// and the text reads 0.
		if(Singleton<HBMonoDevelopSingleton>.Instance.totalTimePlayed<_maxTotalTime)
		{
			radial_TimeBonusProgressBar.Value= 1- (_maxTotalTime-Singleton<HBMonoDevelopSingleton>.Instance.totalTimePlayed)/_maxTotalTime;
			
			text_TimePercent.Text= Mathf.FloorToInt((_maxTotalTime-Singleton<HBMonoDevelopSingleton>.Instance.totalTimePlayed)/_maxTotalTime ).ToString();
		}
		else
		{
			radial_TimeBonusProgressBar.Value =1;
			
			text_TimePercent.Text= "0";
		}
	}

	private void SetCharacterPosition(int charactertype)
	{
	}



	#region SHOW BONUS VARIABLES

	//********SHOW BONUS VARIABLE
	//Score Transaction
	private void ShowScoreTransaction(string _scoretype)
	{
		// Fades in either the victory banner or the final-score group from alpha 0.2 to 1 over
		// half a second; any value other than "victory" picks the final score.
		Hashtable hashtable= new Hashtable();
		hashtable["from"]=0.2f;
		hashtable["to"]=1f;
		hashtable["time"]=0.5f;
		// iTween calls this method by name on the onupdatetarget object each frame, passing the
		// tweened float.
		hashtable["onupdate"]="FadeAllAlphaColor";
		if(_scoretype=="victory")
		{
			hashtable["onupdatetarget"]=object_victory;
			iTween.ValueTo(object_victory, hashtable);
		}
		else
		{
			hashtable["onupdatetarget"]=object_finalscore;
			iTween.ValueTo(object_finalscore, hashtable);
		}

	}



	#region BONUS TRANSACTION
	//Bonus transaction
	private void FadeInBonus(string _bonustype)
	{
		Hashtable hashtable= new Hashtable();
		hashtable["from"]=0.2f;
		hashtable["to"]=1f;
		hashtable["time"]=0.5f;
		hashtable["onupdate"]="FadeAllAlphaColor";
		
		// Any value other than "health" takes the time branch. Health is floored to a whole
		// percent before the bar is set, so the dial matches the text exactly.
		if(_bonustype=="health")
		{
			float _remainingHealth = Singleton<HBMonoDevelopSingleton>.Instance.remainingHealth;
			float _actualFullHealth = Singleton<HBMonoDevelopSingleton>.Instance.actualTotalHealth;
			int _healthPercentageLeft= Mathf.FloorToInt(( (_remainingHealth/_actualFullHealth) *100) );
			float _value= 1-_healthPercentageLeft/100.0f;
			
			radial_HealthBonusProgressBar.Value = _value;
			int percent =Mathf.FloorToInt( _healthPercentageLeft);
			text_HealthPercent.Text =percent.ToString()+"%";
			// Shows the score before any bonus is added, giving the tally a starting figure.
			ShowScore(this.scoreScored);
			
			hashtable["onupdatetarget"]=object_bonushealth;
			iTween.ValueTo(object_bonushealth, hashtable);

		}
		else
		{
			float _maxTotalTime = Singleton<HBMonoDevelopSingleton>.Instance.maxBonusTotalTime;
			float _remaingTimeLeft = _maxTotalTime - Singleton<HBMonoDevelopSingleton>.Instance.totalTimePlayed;
			float _value = 1.0f - _remaingTimeLeft/_maxTotalTime;
			int percent =Mathf.FloorToInt( _remaingTimeLeft );
			
			// A zero or negative remainder (time limit exceeded) shows "0" and a full dial instead
			// of a negative count.
			if(_remaingTimeLeft>0.0f)
			{
				radial_TimeBonusProgressBar.Value=_value;
				text_TimePercent.Text= percent.ToString();
			}
			else
			{
				_remaingTimeLeft=0.0f;
				text_TimePercent.Text= "0";
				radial_TimeBonusProgressBar.Value =1;
			}
			hashtable["onupdatetarget"]=object_bonustime;
			iTween.ValueTo(object_bonustime, hashtable);
		}
	}

	/// <summary>
	/// Fades the chosen bonus group out from 0.8 to 0 alpha; any value other than "health" fades
	/// the time group.
	/// </summary>
	private void FadeOutBonus(string _bonustype)
	{
		Hashtable hashtable= new Hashtable();
		hashtable["from"]=0.8f;
		hashtable["to"]=0f;
		hashtable["time"]=0.5f;
		hashtable["onupdate"]="FadeAllAlphaColor";
		
		if(_bonustype=="health")
		{
			hashtable["onupdatetarget"]=object_bonushealth;
			iTween.ValueTo(object_bonushealth, hashtable);
		}
		else
		{
			hashtable["onupdatetarget"]=object_bonustime;
			iTween.ValueTo(object_bonustime, hashtable);
		}
		
	}

	#endregion

	#region Calculate Point

	private void ShowBonusProgress(string _bonustype)
	{
		if(_bonustype=="health")
		{
			StartCoroutine (ShowHealthProgress());
		}
		else
		{
			StartCoroutine (ShowTimeProgress());
		}
		
	}
	
	/// <summary>
	/// Counts the health bonus into the score. The dial starts at 1 minus the remaining fraction
	/// and steps 0.01 per frame until full, about one frame per percent. Each frame the shown score
	/// grows by 100 and the percent text drops by one. E.g. 75% left: the dial starts at 0.25 and
	/// runs for about 75 frames, and the shown score rises toward scoreScored + 7500.
	/// </summary>
	IEnumerator ShowHealthProgress()
	{
		float _remainingHealth = Singleton<HBMonoDevelopSingleton>.Instance.remainingHealth;
		float _actualFullHealth = Singleton<HBMonoDevelopSingleton>.Instance.actualTotalHealth;
		int _healthPercentageLeft= Mathf.FloorToInt(( (_remainingHealth/_actualFullHealth) *100) );
		float _value= 1-_healthPercentageLeft/100.0f;
		
		radial_HealthBonusProgressBar.Value = _value;
		//For Score Scoring
		int _score=0;
		int percent =Mathf.FloorToInt( _healthPercentageLeft);
		while( radial_HealthBonusProgressBar.Value<1 )
		{
			radial_HealthBonusProgressBar.Value += 0.01f;
			int shownScore= this.scoreScored + _score*100;
			ShowScore (shownScore);
			text_HealthPercent.Text =percent.ToString()+"%";
			_score++;
			percent--;
			yield return null;
		}
		// The short pause after the tally lets the last figure be read before the real total is
		// committed.
		yield return new WaitForSeconds (0.2f);
		
		// The bonus is 100 points per whole percent, so 75% adds 7500.
		this.scoreScored += Mathf.FloorToInt (_healthPercentageLeft * 100.0f);
		Debug.Log (this.scoreScored);

		//Animate bonus timer
		animator.runtimeAnimatorController = this.animator_showBonus.runtimeAnimatorController;
		animator.SetTrigger ("ShowBonus");
	}

	/// <summary>
	/// Counts down the remaining seconds while adding 100 points per second to the shown score,
	/// then commits the time bonus and starts the button stage. E.g. 40 s left: percent runs 40,
	/// 36, 32, 28, 26 … 12, 10, 9 … 0, with _score rising by the same steps.
	/// </summary>
	IEnumerator ShowTimeProgress()
	{
		float maxTotalTime = Singleton<HBMonoDevelopSingleton>.Instance.maxBonusTotalTime;
		float _remaingTimeLeft = maxTotalTime - Singleton<HBMonoDevelopSingleton>.Instance.totalTimePlayed;
		if(_remaingTimeLeft>0)
		{
			float _value = 1- (_remaingTimeLeft/maxTotalTime);
			radial_TimeBonusProgressBar.Value = _value;
			int percent =Mathf.FloorToInt( _remaingTimeLeft );
			//For Score counting
			int _score=0;
			int shownScore= this.scoreScored + _score*100;
			ShowScore (shownScore);
			text_TimePercent.Text = percent.ToString();
			
			// Ends once percent goes below zero; the dial is 1 - percent/maxTotalTime, so it is
			// full on the last pass.
			while(percent>=0)
			{
				radial_TimeBonusProgressBar.Value= 1- (percent/maxTotalTime);
				
				shownScore= this.scoreScored + _score*100;
				if(_score>maxTotalTime)
				{
					_score= Mathf.FloorToInt(maxTotalTime);
				}
				ShowScore (shownScore);
				if(percent<0)
					text_TimePercent.Text = "0"; //Set 0 at last
				else
					text_TimePercent.Text = percent.ToString();
				
				// Larger remainders step by 3 or 4 per frame so long times don't take hundreds of
				// frames; below 10 the count drops by one for a readable finish.
				if(percent>250)
				{
					percent-=4;
					_score+=4;
				}
				else if(percent>100)
				{
					percent-=3;
					_score+=3;
				}
				else if(percent>30)
				{
					percent-=4;
					_score+=4;
				}
				else if(percent>10)
				{
					percent-=2;
					_score+=2;
				}
				else
				{
					percent-=1;
					_score+=1;
				}
				
				yield return null;
			}
		}
		else		
		{
			_remaingTimeLeft=0;
			text_TimePercent.Text =  "0";
			radial_TimeBonusProgressBar.Value=1;
		}

		yield return new WaitForSeconds (0.2f);
		// Commits 100 points per second left, keeping fractions, e.g. 40.5 s adds 4050. After the
		// else branch this adds nothing.
		this.scoreScored += Mathf.FloorToInt (_remaingTimeLeft * 100.0f);
		// The final figure shown is the singleton's finalscore, which SaveScoreInLocal sets from
		// the same bonus formulas, not the running scoreScored.
		ShowScore (Singleton<HBMonoDevelopSingleton>.Instance.finalscore);
		Debug.Log (this.scoreScored);
		//Animation Next screen buttons
		animator.runtimeAnimatorController = this.animator_showButtons.runtimeAnimatorController;
		animator.SetTrigger ("ShowButtons");
	}
	#endregion

	#endregion
	
	#region Fade Out all

	//********FADE OUT ALL VARIABLE

	void FadeOutAllTransactions(string _active)
	{
		// "start" only locks the buttons during the fade; any other value hides the victory
		// banner, all backgrounds and the character of the race just played, then shows the
		// leaderboard.
		if(_active=="start")
		{
			object_sharebutton.GetComponent<Collider>().enabled=false;
			object_nextbutton.GetComponent<Collider>().enabled=false;
		}
		else
		{
			object_Victory.SetActive(false);
			bg_dwarves.SetActive(false);
			bg_elves.SetActive(false);
			bg_humans.SetActive(false);
			bg_orcs.SetActive(false);
			if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed==HBTagManager.SceneName.dwarfLevel)
			{
				characterArray[0].gameObject.SetActive(false);
			}
			if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed==HBTagManager.SceneName.elfLevel)
			{
				characterArray[1].gameObject.SetActive(false);
			}
			if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed==HBTagManager.SceneName.humanLevel)
			{
				characterArray[2].gameObject.SetActive(false);
			}
			if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed==HBTagManager.SceneName.orcLevel)
			{
				characterArray[3].gameObject.SetActive(false);
			}
			object_Leaderboard.SetActive(true);
		}
	}


	void OnCompleteNextButtonTrans()
	{
		// Puts up the singleton's waiting screen with an empty message.
		Singleton<HBMonoDevelopSingleton>.Instance.WaitingScreenActivate(true,string.Empty,0);
	}	
	#endregion

	#region Button Call BACK

	void OnClickNextButton()
	{
		// An active loading bar means a share is in progress. Next cancels it first, and the bar
		// calls ErrorInConnection on this object, which re-enters this method with the bar hidden.
		if(progress_loadingbar.gameObject.activeInHierarchy)
		{
			progress_loadingbar.DecreaseProgressBar("SHARE CANCELLED!","ErrorInConnection",gameObject);
			
			nextbuttonClicked=true;
			
			return;
		}
        // The fade-out controller must be set before the race trigger below; each trigger name is
        // the scene name with "Low" removed.
        animator.runtimeAnimatorController = this.animator_fadeOutAll.runtimeAnimatorController;

        if (Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == HBTagManager.SceneName.dwarfLevel)
        {
            animator.SetTrigger(HBTagManager.SceneName.dwarfLevel.Replace("Low", string.Empty));
        }
        if (Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == HBTagManager.SceneName.elfLevel)
        {
            animator.SetTrigger(HBTagManager.SceneName.elfLevel.Replace("Low", string.Empty));
        }
        if (Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == HBTagManager.SceneName.humanLevel)
        {
            animator.SetTrigger(HBTagManager.SceneName.humanLevel.Replace("Low", string.Empty));
        }
        if (Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == HBTagManager.SceneName.orcLevel)
        {
            animator.SetTrigger(HBTagManager.SceneName.orcLevel.Replace("Low", string.Empty));
        }

        HBFlurryManager.Instance.LogEvent("Results_NextBattle", false);
    }

    void OnClickShareButtom()
	{
		// The bar starts before the connection check, and ShareScoreToFacebook is named as the
		// callback that receives its result.
		progress_loadingbar.StartProgressBar();
		StartCoroutine(Singleton<HBSocialManagerSingleton>.Instance.CheckInternetConnection(gameObject, "ShareScoreToFacebook"));
	}

	/// <summary>
	/// Receives the connectivity result. Without a login token it logs in and raises
	/// isFacebookSharingClicked instead of sharing directly.
	/// </summary>
	void ShareScoreToFacebook(bool _isActive)
	{
		if(_isActive)
		{
			progress_loadingbar.ContinueProgressBarOne();
			if(!Singleton<HBSocialManagerSingleton>.Instance.IsAccessTokenAvailable())
			{
				Singleton<HBMonoDevelopSingleton>.Instance.isFacebookSharingClicked=true;
				Singleton<HBSocialManagerSingleton>.Instance.Login();
			}
			else
			{
				Singleton<HBSocialManagerSingleton>.Instance.ShareScoreInFacebook(ShareScoreMessage());
			}

			HBFlurryManager.Instance.LogEvent ("Results_FBShare", false);
		}
		else
		{
			// Without a connection the bar runs down and calls FacebookCallbackDeActiveObject on
			// the bar's own object.
			progress_loadingbar.DecreaseProgressBar("NointernetConnection","FacebookCallbackDeActiveObject",progress_loadingbar.gameObject);
		}
	}

	private string ShareScoreMessage()
	{
		string _shareMessage = Singleton<HBMonoDevelopSingleton>.Instance.GetLocalizationForShareScore(true);
		
		// "n0" gives thousands separators and no decimals for the current culture, e.g. 12345
		// becomes "12,345" in an English locale.
		_shareMessage =_shareMessage.Replace("[SCORE]",Singleton<HBMonoDevelopSingleton>.Instance.finalscore.ToString("n0"));
		
		_shareMessage = _shareMessage.Replace("[characterName]", Singleton<HBMonoDevelopSingleton>.Instance.GetCharacterLevelName());
		return _shareMessage;
	}

	/// <summary>
	/// The result is held in isSuccess because the bar finishes its animation first and only then
	/// calls FacebookCallFromProgress, which has no parameter.
	/// </summary>
	public void FacebookShareResponse(bool _isSuccess)
	{
		this.isSuccess = _isSuccess;
		progress_loadingbar.ContinueProgressBarFinal("FacebookCallFromProgress",gameObject);
	}
	private void FacebookCallFromProgress()
	{
		ShareResponse (this.isSuccess);
	}
	
	/// <summary>
	/// Exactly one of the two share sprites is active afterwards.
	/// </summary>
	void ShareResponse(bool _isSuccess)
	{
		if(_isSuccess)
		{
			sprite_shareSuccess.gameObject.SetActive(true);
			sprite_shareUnsuccess.gameObject.SetActive(false);
		}
		else
		{
			sprite_shareSuccess.gameObject.SetActive(false);
			sprite_shareUnsuccess.gameObject.SetActive(true);
		}
	}
	#endregion
	
	#region Sound Mute/Unmute
	private bool ismute;
	void OnClickSoundButton(tk2dUIToggleButton buttonState)
	{
		UnityEngine.Debug.Log("Sound Button clicked");
		// The choice is stored in ismute so the delayed MuteAfetFewSeconds call can apply it.
		ismute=buttonState.IsOn;
		Invoke("MuteAfetFewSeconds",0.1f);
		// The click sound plays only when the toggle is off, which unmutes the audio, and the mute
		// change lands 0.1 s later.
		if(!buttonState.IsOn)
		{
			HBGameplaySoundController.instance.PlayButtonClickSound();
		}
	}
	
	void MuteAfetFewSeconds()
	{
		Singleton<HBMonoDevelopSingleton>.Instance.SoundSettingMute(ismute);
		HBGameplaySoundController.instance.audiosource.mute=ismute;
	}

	void OnClickSwitchScreenButton(tk2dUIToggleButton buttonState)
	{
		// Leaves full screen for a fixed 953x536 window; from a window, it goes to the resolution
		// stored in the singleton.
		if(Screen.fullScreen)
		{
			Screen.SetResolution(953,536,false);
		}
		else
		{
			Screen.SetResolution(Singleton<HBMonoDevelopSingleton>.Instance.fullScreenResolution.width,Singleton<HBMonoDevelopSingleton>.Instance.fullScreenResolution.height,true);
		}
	}

	
	#endregion
	
	#region ShowNextButtons
	
//========= Animation callback Function as all buttons are showned
	void ShowButtons(string _buttontype)
	{
		// "Complete" detaches the Animator's controller. Any other value fades in the next button
		// and arms nextButtonReady after 0.25 s; "sharebutton" also fades in the share button
		// first.
		Hashtable hashtable= new Hashtable();
		hashtable["from"]=0.5f;
		hashtable["to"]=1f;
		hashtable["time"]=0.5f;
		hashtable["onupdate"]="FadeAllAlphaColor";
		
		if(_buttontype=="sharebutton")
		{
			hashtable["onupdatetarget"]=object_sharebutton;
			iTween.ValueTo(object_sharebutton, hashtable);
		}

		if(_buttontype=="Complete")
		{
			this.animator.runtimeAnimatorController=null;
		}
		else {
			hashtable ["onupdatetarget"] = object_nextbutton;
			iTween.ValueTo (object_nextbutton, hashtable);
			Invoke("InvokeAfterFewSeconds",.25f);
		}

		
	}

	void InvokeAfterFewSeconds()
	{
		nextButtonReady = true;
	}

	#endregion


	#region Progressbar OnError CallEvent
	/// <summary>
	/// Called by the loading bar when a share is cancelled; it only resumes Next if Next caused the
	/// cancel.
	/// </summary>
	void ErrorInConnection()
	{
		if(nextbuttonClicked)
		{
			progress_loadingbar.gameObject.SetActive(false);
			OnClickNextButton();
		}
	}

	#endregion


	#region Mundane Tasks

	void ShowScore(int score)
	{
		// Plays the tally sound through this object's AudioSource on every call, so each tally
		// frame ticks.
		HBGameplaySoundController.instance.PlayScoreTally(GetComponent<AudioSource>());
		text_FinalScore.Text = score.ToString("n0");
	}

	private void BackgroundSettings()
	{
		// Only a scene that matches one of the four race levels fires a trigger; otherwise the
		// Animator is left alone.
		if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed==HBTagManager.SceneName.dwarfLevel)
		{
			animator.SetTrigger(HBTagManager.SceneName.dwarfLevel.Replace("Low", string.Empty));
		}
		if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed==HBTagManager.SceneName.elfLevel)
		{
			animator.SetTrigger(HBTagManager.SceneName.elfLevel.Replace("Low", string.Empty));

		}
		if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed==HBTagManager.SceneName.humanLevel)
		{
			animator.SetTrigger(HBTagManager.SceneName.humanLevel.Replace("Low", string.Empty));
		}
		if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed==HBTagManager.SceneName.orcLevel)
		{
			animator.SetTrigger(HBTagManager.SceneName.orcLevel.Replace("Low", string.Empty));
		}
	}

	/// <summary>
	/// Works out the final score as overallscore plus 100 points per whole health percent plus 100
	/// points per second left. E.g. 5000 + (60/100 health → 6000) + (45.2 s → 4520) = 15520. It
	/// stores this as finalscore and keeps a per-race best in PlayerPrefs.
	/// </summary>
	void SaveScoreInLocal()
	{
		float _maxTotalTime = Singleton<HBMonoDevelopSingleton>.Instance.maxBonusTotalTime;
		int bestscore=0;

		int finalscore = Singleton<HBMonoDevelopSingleton>.Instance.overallscore;
		finalscore += Mathf.FloorToInt(Singleton<HBMonoDevelopSingleton>.Instance.remainingHealth/Singleton<HBMonoDevelopSingleton>.Instance.actualTotalHealth *100) * 100;

		// At exactly the limit, the remaining time is zero and adds nothing.
		if(Singleton<HBMonoDevelopSingleton>.Instance.totalTimePlayed<=_maxTotalTime)
		{
			float _remaingTimeLeft = _maxTotalTime - Singleton<HBMonoDevelopSingleton>.Instance.totalTimePlayed;
			finalscore += Mathf.FloorToInt(_remaingTimeLeft * 100.0f);
		}
		
		Singleton<HBMonoDevelopSingleton>.Instance.finalscore=finalscore;

		if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed==HBTagManager.SceneName.dwarfLevel)
		{
			if(PlayerPrefs.HasKey("DwarvesScore"))
			{
				bestscore=PlayerPrefs.GetInt("DwarvesScore");
			}
			// Only a higher score overwrites the saved best; with no saved key, bestscore stays 0,
			// so any positive score is saved.
			if(bestscore<finalscore)
			{
				PlayerPrefs.SetInt("DwarvesScore",finalscore);
			}
		}
		else if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed==HBTagManager.SceneName.elfLevel)
		{
			if(PlayerPrefs.HasKey("ElvesScore"))
			{
				bestscore=PlayerPrefs.GetInt("ElvesScore");
			}
			if(bestscore<finalscore)
			{
				
				PlayerPrefs.SetInt("ElvesScore",finalscore);
			}
		}
		else if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed==HBTagManager.SceneName.humanLevel)
		{
			if(PlayerPrefs.HasKey("HumansScore"))
			{
				bestscore=PlayerPrefs.GetInt("HumansScore");
			}
			if(bestscore<finalscore)
			{
				
				PlayerPrefs.SetInt("HumansScore",finalscore);
			}
			
		}
		else if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed==HBTagManager.SceneName.orcLevel)
		{
			if(PlayerPrefs.HasKey("OrcsScore"))
			{
				bestscore=PlayerPrefs.GetInt("OrcsScore");
			}
			if(bestscore<finalscore)
			{
				
				PlayerPrefs.SetInt("OrcsScore",finalscore);
			}
		}

		// previousScore gets the best from before this run (0 if none saved or the scene is not a
		// race level), even if this run beat it.
		Singleton<HBMonoDevelopSingleton>.Instance.previousScore=bestscore;
	}
#endregion
}
