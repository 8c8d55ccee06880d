/*
 * Runs an options panel that shows one of three sub-panels (audio, social, language) and keeps the
 * audio sliders in step with volumes stored on a shared singleton. It also sets the active
 * language code and drives a Facebook login and logout through a loading bar. OnEnable resets the
 * panel to the audio view and syncs the sliders and login buttons, and each tab click goes through
 * LoadMainmenuOption. Login passes the strings "FacebookLogin" and "FacebookCallbackFromProgress",
 * with a GameObject, to other components so the result comes back to those methods, so renaming
 * them means changing the strings too. A shared flag with the ButtonClicked coroutine ignores
 * repeat login and logout clicks for half a second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

	public class HBMainScreenOptions : MonoBehaviour {
		
		/// <summary>
		/// Picks which sub-panel LoadMainmenuOption activates.
		/// </summary>
		public enum MainMenuOptions{
			AudioOption,
			SocialOption,
			LanguageOption
		};
		
		public Transform s_Audio;
		public Transform s_Socials;
		
		public Transform s_Language;
	
		public Transform musicThumbButton;
		public Transform effectsThumbButton;
		public tk2dUIProgressBar musicProgressBar;
		public tk2dUIProgressBar effectsProgressBar;
	
		public tk2dUIMask d_MaskTop;
		public tk2dUIMask d_MaskButtom;
		public HBProgressiveLoadingBar progress_loadingbar;
	
	    public GameObject s_OptionDesktop;
	    public GameObject s_OptionMobile;
		public GameObject b_FbLogin;
		public GameObject b_FbLogout;
	
		public tk2dUIToggleButtonGroup toggleButtonDesktop;
		public tk2dUIToggleButtonGroup toggleButtonMobile;
		public tk2dUIToggleButtonGroup toggleLanguage;
	
		public AudioSource backgroundMusic;
			/// <summary>
			/// Set by the login and logout handlers and cleared only when ButtonClicked finishes
			/// its delay.
			/// </summary>
			private bool isButtonClicked = false;
		/// <summary>
		/// Carries the login result from FacebookLoginCallback to FacebookCallbackFromProgress,
		/// which takes no argument.
		/// </summary>
		private bool isloggedIn = false;  
		private void Start()
		{
			// If no object has the tag, backgroundMusic keeps whatever it already held, and
			// UpdateMusicVolume checks it before use.
			if (GameObject.FindGameObjectWithTag("BGMusic")){
				backgroundMusic = GameObject.FindGameObjectWithTag("BGMusic").GetComponent<AudioSource>();
			}
			
			// The flag is consumed once. Unity calls OnEnable before Start, so on the first enable
			// this replaces the audio view with the language view.
			if (Singleton<HBMonoDevelopSingleton>.Instance.isLocaliLangChanged) {
				Singleton<HBMonoDevelopSingleton>.Instance.isLocaliLangChanged = false;
				OnClickLanguageButton();
			}
		}
		
		private void Update()
		{
		
		}
		
		private void OnDisable()
		{
			// Returns both tab groups to their first button so the next opening starts there.
			this.toggleButtonDesktop.SelectedIndex = 0;
			this.toggleButtonMobile.SelectedIndex = 0;
		}
		
		private void OnEnable()
		{
			AudioSliderSetting();
			// The mobile layout is always shown and the desktop layout hidden, whatever the
			// platform.
			s_OptionDesktop.SetActive(false);
		    s_OptionMobile.SetActive(true);
			FacebookButtonSettings(Singleton<HBSocialManagerSingleton>.Instance.IsAccessTokenAvailable());
			LoadMainmenuOption(HBMainScreenOptions.MainMenuOptions.AudioOption);
			SetDepthMaskSize();
			
			// Moves the audio panel under this object at its local origin.
			s_Audio.transform.parent = this.transform;
			s_Audio.localPosition = Vector3.zero;
		}
		
		#region AUDIO_BUTTON
			private void OnClickAudioButton(){
					this.LoadMainmenuOption(HBMainScreenOptions.MainMenuOptions.AudioOption);
					HBFlurryManager.Instance.LogEvent("Play_Audio", false);
			}
		#endregion
		#region SOCIAL_BUTTON
	
			private void OnClickSocialButton(){
	    			this.LoadMainmenuOption(HBMainScreenOptions.MainMenuOptions.SocialOption);
			}
		
		#endregion
		
		#region LANGUAGE_BUTTON
	
			private void OnClickLanguageButton(){
	    			this.LoadMainmenuOption(HBMainScreenOptions.MainMenuOptions.LanguageOption);
	
			}
	
			/// <summary>
			/// Maps a flag button's name to a language code. Several names fall back to "EN", for
			/// example "US", "JP" and "FL", and a name not listed changes nothing.
			/// </summary>
			private void OnClickLanguageSelectButton(tk2dUIItem _button){
				switch(_button.name){
					case "EN":
					case "AU":
					case "BE":
					case "US":
					case "NZ":
					case "SG":
							ChangeLanguage("EN");
							break;
					case "CZ":
							ChangeLanguage("CZ");
							break;
					case "ES":
							ChangeLanguage("ES");
							break;
					case "LA":
							ChangeLanguage("LA");
							break;
					case "TW":
							ChangeLanguage("TW");
							break;
					case "FR":
							ChangeLanguage("FR");
							break;
					case "HK":
							ChangeLanguage("HK");
							break;
					case "RU":
							ChangeLanguage("RU");
							break;
					case "BR":
							ChangeLanguage("BR");
							break;
					case "IT":
							ChangeLanguage("IT");
							break;
					case "NL":
							ChangeLanguage("NL");
							break;
					case "TH":
							ChangeLanguage("TH");
							break;
					case "CN":
							ChangeLanguage("CN");
							break;
					case "JP":
							ChangeLanguage("EN");
							break;
					case "PL":
							ChangeLanguage("PL");
							break;
					case "RO":
							ChangeLanguage("RO");
							break;
					case "TR":
							ChangeLanguage("TR");
							break;
					case "FL":
							ChangeLanguage("EN");
							break;
					case "CS":
							ChangeLanguage("EN");
							break;
					case "UK":
							ChangeLanguage("UK");
							break;
				}
				
			}
			
			/// <summary>
			/// Stores the code on the singleton first so that LanguageChanged can read the new
			/// value.
			/// </summary>
			private void ChangeLanguage(string langcode){
				Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage = langcode;
				HBLocalizationFont.Instance.LanguageChanged();
			}
		
		#endregion
		
		#region FACEBOOK_CONNECT
	
			private void OnClickLogInButton(){
				// Clicks during the half-second lock are dropped.
				if(isButtonClicked) return;
					isButtonClicked = true;
				    StartCoroutine (ButtonClicked (0.5f));
				
	    		progress_loadingbar.StartProgressBar();
	    		// The check gets this GameObject and the name of FacebookLogin, which receives its
	    		// true or false result.
	    		StartCoroutine(Singleton<HBSocialManagerSingleton>.Instance.CheckInternetConnection(this.gameObject, "FacebookLogin"));
			}
	
			private void FacebookLogin(bool _isActive) {
				if(_isActive) {
					progress_loadingbar.ContinueProgressBarOne();
					Singleton<HBSocialManagerSingleton>.Instance.Login();
				}else {
					// With no connection, the bar is wound down and given string names for what it
					// shows and calls next.
					progress_loadingbar.DecreaseProgressBar("NointernetConnection", "FacebookCallbackDeActiveObject", progress_loadingbar.gameObject);
		        }
			}
	
			private void OnClickLogOutButton(){
				if(isButtonClicked) return;
					isButtonClicked = true;
				    StartCoroutine (ButtonClicked (0.5f));
	    		Singleton<HBSocialManagerSingleton>.Instance.Logout();
				// The buttons flip straight away without waiting for a logout result.
				FacebookButtonSettings(false);
			}
		#endregion
		
		private IEnumerator ButtonClicked (float _delaytime) {
			// WaitForSeconds uses scaled time and would not finish while paused, so real time is
			// polled. For example, a start at 10.0 with a 0.5 delay yields frames until 10.5.
			if (Time.timeScale == 0) {
				// Get the current time in realtime.
				float delayStartedRealTime = Time.realtimeSinceStartup;
				//... Evaluate realtime versions of start times plus delay.
				float resumeTimeRealTime = delayStartedRealTime + _delaytime;
				// Until we've gone past the delay...
				while (Time.realtimeSinceStartup < resumeTimeRealTime) {
					//... return, signalling wait until next frame.
					yield return null;
				}
			}else {
				yield return new WaitForSeconds (_delaytime);
			}
			isButtonClicked = false;
		}
		
		/// <summary>
		/// Exactly one sub-panel ends up active. The audio view refreshes the sliders and the
		/// language view selects the current toggle before the panels are switched.
		/// </summary>
		private void LoadMainmenuOption(HBMainScreenOptions.MainMenuOptions _option){
		    if(_option == HBMainScreenOptions.MainMenuOptions.AudioOption) AudioSliderSetting();
		    if(_option == HBMainScreenOptions.MainMenuOptions.LanguageOption) SetLanguageSelectionIndex();
	    	s_Audio.gameObject.SetActive(_option == HBMainScreenOptions.MainMenuOptions.AudioOption);
	    	s_Socials.gameObject.SetActive(_option == HBMainScreenOptions.MainMenuOptions.SocialOption);
	    	s_Language.gameObject.SetActive(_option == HBMainScreenOptions.MainMenuOptions.LanguageOption);
		}
		
		/// <summary>
		/// Selects the first toggle whose GameObject name equals the current language code. With no
		/// match, SelectedIndex is left as it was.
		/// </summary>
		private void SetLanguageSelectionIndex(){
			int count = 0;
			foreach (tk2dUIToggleButton btn in this.toggleLanguage.ToggleBtns) {
				if(btn.name == Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage)
					{
						toggleLanguage.SelectedIndex = count; 
						return;
					}
					count++;
			}
		}
		
	/// <summary>
	/// Keeps the result, then lets the bar finish. The bar calls FacebookCallbackFromProgress on
	/// this object.
	/// </summary>
	public void FacebookLoginCallback(bool _isLoggedIn) {
		isloggedIn = _isLoggedIn;
		progress_loadingbar.ContinueProgressBarFinal ("FacebookCallbackFromProgress", this.gameObject);
	}
	     
	private void FacebookCallbackFromProgress() {
		FacebookButtonSettings(isloggedIn);
		progress_loadingbar.gameObject.SetActive(false);
	}

	public void FacebookButtonSettings(bool _isLoggedIn) {
		isloggedIn = _isLoggedIn;
		// The login button shows only when logged out, and the logout button only when logged in.
		b_FbLogin.SetActive(!_isLoggedIn);
		b_FbLogout.SetActive(_isLoggedIn);
	}
		
		public void AudioSliderSetting(){
			// The same stored volume sets both the thumb's local X and the bar's value.
			musicThumbButton.SetLocalPositionX(Singleton<HBMonoDevelopSingleton>.Instance.musicVolume);
			musicProgressBar.Value = Singleton<HBMonoDevelopSingleton>.Instance.musicVolume;
			
			effectsThumbButton.SetLocalPositionX(Singleton<HBMonoDevelopSingleton>.Instance.soundVolume);
			effectsProgressBar.Value = Singleton<HBMonoDevelopSingleton>.Instance.soundVolume;
		}
		

		 
		private void UpdateMusicVolume(){
			// The bar value goes to the tagged music source if one was found, to the gameplay
			// sound controller, and to the singleton.
			if(backgroundMusic) backgroundMusic.volume = musicProgressBar.Value;
				HBGameplaySoundController.instance.ChangeAudioSourceVolume(musicProgressBar.Value);
			
			Singleton<HBMonoDevelopSingleton>.Instance.musicVolume = musicProgressBar.Value;
		}
		
		private void UpdateEffectsVolume(){
			Singleton<HBMonoDevelopSingleton>.Instance.soundVolume = effectsProgressBar.Value;
		}
		 
		 private void OnVolumeButtonUp(tk2dUIItem buttonName){
		 	// Commits both volumes together when a slider is released.
		 	Singleton<HBMonoDevelopSingleton>.Instance.SoundSettingVolume(effectsProgressBar.Value, musicProgressBar.Value);
		 }
		private void SetDepthMaskSize(){
	        // Each mask is 800 wide and half the screen tall. For a 1080-pixel screen that gives
	        // 540.
	        d_MaskTop.transform.localScale = new Vector3(800f, Screen.height / 2f, 1f);
	        d_MaskButtom.transform.localScale = new Vector3(800f, Screen.height / 2f, 1f);
		}
	
	}
