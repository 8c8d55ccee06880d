/*
 * Handles Facebook login, the game server's sign-in, score posting, leaderboard queries, feed
 * sharing and an internet check, as one MonoBehaviour reached through
 * Singleton<HBSocialManagerSingleton>.Instance. Login is a chain of callbacks: FB.Login, then
 * LoginCallback, then an FB.API profile request, then FacebookAPICallback, then LoginToServer and
 * the callBackLoginWithServer coroutine. That coroutine stores the server's userId and access
 * token in PlayerPrefs and reloads them into fields through initialise. Every server call is a GET
 * URL built by appending query pairs to ServerBaseURL, sent with WWW and awaited in a coroutine
 * that treats responseCode 1 as success. Results go to HBMonoDevelopSingleton callbacks, or to the
 * HBProgressiveLoadingBar or HBResultScreen found in the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class HBSocialManagerSingleton : Singleton<HBSocialManagerSingleton> 
{
	//Flags
	public bool isFBInitialised = false;
	/// <summary>
	/// Refreshed from FB.IsLoggedIn in Start, OnInitComplete, LoginCallback and Logout.
	/// </summary>
	public bool isFBLoggedIn = false;


	//String Variable For server Connection
	private int userID;
	public string location;
	/// <summary>
	/// The base ends with '?', so each request appends applicationKey=... directly and joins every
	/// later pair with '&amp;'.
	/// </summary>
	private string ServerBaseURL = "https://battle.example/API/index.php?";
	private string ApplicationKey = "YOUR_APPLICATION_KEY";
	/// <summary>
	/// Stays empty until initialise copies the stored token; PostScoreToServerForLevelID sends
	/// whatever it holds.
	/// </summary>
	public string accessToken = string.Empty;

	/*url to visit site*/
	public string url_visitSite = "http://attack.example";
	public string url_visitSiteUk = "http://attack.example/intl/uk/";
	
	
	/* app Store for apps */
	public string url_Googleplay = "https://play.google.com/store/apps/details?id=com.example.game";
	public string url_appstoreiOS = "https://itunes.apple.com/us/app/example-game/id000000000?ls=1&mt=8";
	
	/*more games*/
	public string moregame_url_Googleplay =  "https://play.google.com/store/apps/details?id=com.example.moregame&hl=en";
	public string moregame_url_appstoreiOS = "https://itunes.apple.com/us/app/example-more-game/id000000001?mt=8";

	/// <summary>
	/// Protected, so outside code cannot construct it with new; the shared instance is reached
	/// through Singleton&lt;HBSocialManagerSingleton&gt;.Instance.
	/// </summary>
	protected HBSocialManagerSingleton(){}

	/// <summary>
	/// These values match the type numbers 1 to 4 that callers pass as level IDs.
	/// </summary>
	private enum Level
	{
		HumansLevel=  1,
		OrcsLevel= 2,
		ElvesLevel = 3,
		DwarfsLevel  = 4,
	};

	/// <summary>
	/// Loads the fields only when the accessToken key exists; otherwise the fields keep their
	/// current values. It runs from HBSocialManager.Start and again after a successful server
	/// sign-in.
	/// </summary>
	public void initialise()
	{
		if (IsAccessTokenAvailable ()) 
		{
			accessToken = PlayerPrefs.GetString("accessToken");
			userID = PlayerPrefs.GetInt("userId");
		}
	}
	void Start () 
	{
		CallFBInit();
		// This reads the login state right after init is requested; OnInitComplete sets it again
		// when the SDK reports back.
		isFBLoggedIn = FB.IsLoggedIn;
		location = "che";
	}

	public bool IsAccessTokenAvailable()
	{
		// Checks only that the key exists, not whether its value is usable.
		// callBackLoginWithServer writes the key and Logout deletes it.
		if (PlayerPrefs.HasKey("accessToken"))
			return true;
		return false;
	}



	#region Connect and Login from facebook SDK

	/* Facebook Connection and Login */

	#region Facebook Initialise
	//Facebook Connection
	private void CallFBInit()
	{
		FB.Init(OnInitComplete, OnHideUnity);       
	}	
	
	private void OnInitComplete()
	{
		if(Debug.isDebugBuild)
			Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		if(Debug.isDebugBuild)
			Debug.Log ("FB.IsInitialized" + FB.IsInitialized);
		isFBInitialised = FB.IsInitialized;
		isFBLoggedIn = FB.IsLoggedIn;
	}
	
	private void OnHideUnity(bool isGameShown)
	{
		
	}
	#endregion

	#region Facebook Login

	//Log in to  facebook 
	public void Login(){
		// Requests the publish_actions permission; the outcome arrives in LoginCallback.
		FB.Login ("publish_actions", LoginCallback);
	}

	/// <summary>
	/// Handles three outcomes: an SDK error, no error but still not logged in, or success. Both
	/// failures roll the loading bar back only if its GameObject is active in the hierarchy.
	/// Success requests the profile and advances the bar.
	/// </summary>
	private void LoginCallback(FBResult result)
	{
		isFBLoggedIn = FB.IsLoggedIn;
		if(Debug.isDebugBuild)
			Debug.Log("LoginCallback " + result.Text);

		// The bar is looked up in the scene each time a callback runs rather than kept in a field.
		HBProgressiveLoadingBar loadingBar = UnityEngine.Object.FindObjectOfType<HBProgressiveLoadingBar> ();

		if (result.Error != null)
		{
			Debug.Log("Handle Login Failed");
			if(loadingBar.gameObject.activeInHierarchy)
			{
				loadingBar.DecreaseProgressBar("ServerError","FacebookCallbackDeActiveObject" , loadingBar.gameObject);
			}
		}
		else if(!FB.IsLoggedIn)
		{
			Debug.Log("Handle Login Failed");
			if(loadingBar.gameObject.activeInHierarchy)
			{
				loadingBar.DecreaseProgressBar("ServerError","FacebookCallbackDeActiveObject" , loadingBar.gameObject);
			}
		}
		else
		{
			// The requested fields match the keys that FacebookAPICallback reads: id, name and
			// picture.data.url.
			FB.API("me?fields=id,name,picture.type(large)", Facebook.HttpMethod.GET, FacebookAPICallback);
			loadingBar.ContinueProgressBarTwo();
		}
	}

	//Call back from Facebook API
	private void FacebookAPICallback(FBResult inFBAPIResult)
	{
		if (inFBAPIResult.Error != null)
		{
			HBProgressiveLoadingBar loadingBar = UnityEngine.Object.FindObjectOfType<HBProgressiveLoadingBar> ();
			if(loadingBar.gameObject.activeInHierarchy)
			{
				loadingBar.DecreaseProgressBar("ServerError","FacebookCallbackDeActiveObject" , loadingBar.gameObject);
			}
			return;
		}
		// Expects a nested reply such as {"id":"5","name":"Ann","picture":{"data":{"url":"..."}}},
		// from which the id, name and thumbnail URL are passed on to the server sign-in.
		IDictionary resultDict = (IDictionary) MiniJSONHobbit3.Json.Deserialize(inFBAPIResult.Text);
		
		string userFBID = (string)resultDict["id"];
		string userName = (string)resultDict["name"];
		
		IDictionary pictureData = (IDictionary)resultDict["picture"];
		IDictionary picture = (IDictionary)pictureData["data"];
		string thumbnailUrl = (string)picture["url"];
		LoginToServer (userFBID,userName , thumbnailUrl);
	}

	//Call back to Server 

	public void GetCurrentUserComplete(string fbdata)
	{
		string[] userdetail = fbdata.Split (',');
		String userFBID = userdetail [0];
		String userName = userdetail [1];
		LoginToServer (userFBID, userName,"http://www.google.com");
	}


	#endregion

	#region Facebook Logout
	/// <summary>
	/// Deleting the three keys makes IsAccessTokenAvailable return false. The accessToken and
	/// userID fields still hold their old values in memory.
	/// </summary>
	public void Logout()
	{
		FB.Logout();
		isFBLoggedIn = FB.IsLoggedIn;
		PlayerPrefs.DeleteKey("accessToken");
		PlayerPrefs.DeleteKey("name");
		PlayerPrefs.DeleteKey("userId");
	}
	#endregion

	#region :Login to server

	//Login To  the Server 


	private void LoginToServer(string inUserFBID, string inUserName, string inThumbnailUrl)
	{
		// Escaping keeps characters such as '&' or '?' in a name or URL from starting a new query
		// parameter; the Facebook id is appended unescaped.
		inUserName = WWW.EscapeURL(inUserName);
		inThumbnailUrl = WWW.EscapeURL(inThumbnailUrl);
		string apiString  = ServerBaseURL +
			"applicationKey=" + ApplicationKey +
				"&facebookId=" + inUserFBID + 
				"&name=" + inUserName +
				"&thumbnail=" + inThumbnailUrl +
					"&methodName=user.signin"  ;
		if(Debug.isDebugBuild)
			Debug.Log ("API url is " + apiString);
		WWW www = new WWW(apiString);
		// StartCoroutine needs this MonoBehaviour to be enabled on an active GameObject.
		StartCoroutine(callBackLoginWithServer(www));
	}

	private IEnumerator callBackLoginWithServer(WWW www)
	{
		HBProgressiveLoadingBar loadingBar = UnityEngine.Object.FindObjectOfType<HBProgressiveLoadingBar> ();
		// Suspends until the request finishes; the error and text checked below are only valid
		// after that.
		yield return www;
		if(www.error == null)
		{
			// The body is URL-unescaped before JSON parsing, the same as in every other server
			// callback.
			string serverResponseUnEsc = WWW.UnEscapeURL(www.text);
			IDictionary resultDict = (IDictionary)MiniJSONHobbit3.Json.Deserialize(serverResponseUnEsc);
			// Formatting the value to text first lets int.Parse accept it whether the parser
			// returned a number or a string, such as 1 or "1".
			int responseCode = int.Parse(string.Format("{0}", resultDict["responseCode"]));
			if(responseCode == 1)
			{
				IDictionary responseMsgDict = (IDictionary)resultDict["responseMsg"];
				int userId = int.Parse(string.Format("{0}", responseMsgDict["userId"]));
				string _accessToken = (string)responseMsgDict["access_token"];
				// Both keys must be written before initialise, because it reads them back from
				// PlayerPrefs and only if accessToken exists.
				PlayerPrefs.SetInt("userId", userId);
				PlayerPrefs.SetString("accessToken", _accessToken);
				this.initialise();

				// Only success notifies HBMonoDevelopSingleton; the failure branches only act on
				// the loading bar.
				Singleton<HBMonoDevelopSingleton>.Instance.AfterLogInToFacebook(true);
			}
			else 
			{
				if(loadingBar.gameObject.activeInHierarchy)
				{
					loadingBar.DecreaseProgressBar("ServerError","FacebookCallbackDeActiveObject" , loadingBar.gameObject);
				}
			}
		}
		else 
		{
			Debug.Log ("WWW Error: " + www.error);
			if(loadingBar.gameObject.activeInHierarchy)
			{
				loadingBar.DecreaseProgressBar("ServerError","FacebookCallbackDeActiveObject" , loadingBar.gameObject);
			}
		}
	}

	#endregion
	#endregion


	#region Score Post and Load From data 

	#region Score Post
	/// <summary>
	/// Invokes coroutine  for posting level leaderboard scores
	/// </summary>
	/// <param name="inLevelID">In level ID.</param>
	/// <param name="inScoreValue">In score value.</param>
	public void PostScoreToServerForLevelID(int inLevelID, int inScoreValue)
	{
		// Relies on userID and accessToken that initialise has already loaded. For example, level
		// 2 with score 102 adds "&type=2&value=102".
		string apiString  = ServerBaseURL + 
			"applicationKey=" + ApplicationKey+ 
				"&userId=" + userID +
				"&accessToken=" + accessToken + 
				"&type=" + inLevelID +
				"&value=" + inScoreValue + 
				"&methodName=leaderboard.saveScore" ;
		WWW www = new WWW(apiString);
		StartCoroutine(callBackPostScoreToServer(www));
	}
	
	/// <summary>
	/// Call back from www component
	/// </summary>
	/// <param name="www">WWW.</param>
	private IEnumerator callBackPostScoreToServer(WWW www)
	{
		yield return www;
		if(www.error == null)
		{
			// Web request proper result
			string serverResponseUnEsc = WWW.UnEscapeURL (www.text);
			IDictionary resultDict = (IDictionary)MiniJSONHobbit3.Json.Deserialize(serverResponseUnEsc);
			int responseCode = int.Parse(string.Format("{0}", resultDict["responseCode"]));
			// A responseCode other than 1 and a network error both lead to
			// PostScoreToServerCallback(false).
			if(responseCode == 1)
			{
				if(Debug.isDebugBuild)
					Debug.Log("Score Post Success");
				Singleton<HBMonoDevelopSingleton>.Instance.PostScoreToServerCallback(true);
			}
			else
			{
				if(Debug.isDebugBuild)
					Debug.Log("Score Post Fail");
				Singleton<HBMonoDevelopSingleton>.Instance.PostScoreToServerCallback(false);
			}
		}
		else 
		{
			// Web request get error
			if(Debug.isDebugBuild)
				Debug.Log("WWW Error: " + www.error);
			if(Debug.isDebugBuild)
				Debug.Log("WWW Error: " + www.error);
			Debug.Log("Score Post Fail");
			Singleton<HBMonoDevelopSingleton>.Instance.PostScoreToServerCallback(false);
		}
	}
	#endregion


	#region  Way To get leader board for Level


	/// <summary>
	/// Gets the leaderboard scores for level.
	/// </summary>
	/// <param name="inLevelTypeID">In level type ID.</param>
	/// <param name="inLocalHighScore">In local high score.</param>
	public void GetLeaderboardScoresForLevel(int inLevelTypeID, int inLocalHighScore)
	{
		// Builds one of three query tails. With a token, it sends userId and leaves score and
		// location empty. Without one, it sends the local score with location=ch when
		// currentLanguage upper-cases to "CN", and otherwise empty location and userId. For
		// example, level 3 with a local score of 50 and language "cn" gives
		// "&type=3&methodName=leaderboard.detail&score=50&location=ch".
		string apiString  = ServerBaseURL +
			"applicationKey=" + ApplicationKey + 
				"&type=" + inLevelTypeID + 
				"&methodName=leaderboard.detail";
		if (IsAccessTokenAvailable ()) {
			apiString +="&userId=" + userID +"&score=&location=" ;
		}  else{
			if(Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage.ToUpper() =="CN")
				apiString +="&score=" + inLocalHighScore + "&location=ch";
			else
				apiString +="&score=" + inLocalHighScore + "&location=&userId=" ;
		}
		if(Debug.isDebugBuild)
			Debug.Log ("API url is " + apiString);
		WWW www = new WWW(apiString);
		StartCoroutine(callBackGetLeaderboardScoresForLevel(www));
	}
	
	/// <summary>
	/// On success the callback gets the responseMsg dictionary and true; every failure passes null
	/// and false, so receivers must check the flag before using the data.
	/// </summary>
	private IEnumerator callBackGetLeaderboardScoresForLevel(WWW www)
	{
		yield return www;
		if(www.error == null)
		{
			if(Debug.isDebugBuild)
				Debug.Log("callBackGetLeaderboardScoresForLevel" +www.text);
			// Web request proper result
			string serverResponseUnEsc = WWW.UnEscapeURL (www.text);
			if(Debug.isDebugBuild)
				Debug.Log("LLLLL " + serverResponseUnEsc);
			IDictionary resultDict = (IDictionary)MiniJSONHobbit3.Json.Deserialize(serverResponseUnEsc);
			int responseCode = int.Parse(string.Format("{0}", resultDict["responseCode"]));
			if(responseCode == 1)
			{
				IDictionary leaderBoardListDetails = (IDictionary)resultDict["responseMsg"];
				
				Singleton<HBMonoDevelopSingleton>.Instance.GetTopTenLeaderboardScoreDetailsCallback(leaderBoardListDetails,true);
			}
			else 
			{
				Singleton<HBMonoDevelopSingleton>.Instance.GetTopTenLeaderboardScoreDetailsCallback(null,false);
			}
		}
		else 
		{
			Singleton<HBMonoDevelopSingleton>.Instance.GetTopTenLeaderboardScoreDetailsCallback(null,false);
		}
	}
	
	
	#endregion

	#region Way To get leader board for All levels

	/// <summary>
	/// Gets the leaderboard score details.
	/// </summary>
	public void GetAllLeaderboardScoreDetails()
	{
		// Sends no user, token or level parameters, so every caller gets the same request.
		string apiString  = ServerBaseURL +
			"applicationKey=" + ApplicationKey + 
				"&methodName=leaderboard.get";
		if(Debug.isDebugBuild)
			Debug.Log ("API url is " + apiString);
		WWW www = new WWW(apiString);
		StartCoroutine(callBackGetAllLeaderboardScoreDetails(www));
	}
	
	private IEnumerator callBackGetAllLeaderboardScoreDetails(WWW www)
	{
		yield return www;
		if(www.error == null)
		{
			// Web request proper result
			string serverResponseUnEsc = WWW.UnEscapeURL (www.text);
			if(Debug.isDebugBuild)
				Debug.Log("WWW Error: " + serverResponseUnEsc);
			IDictionary resultDict = (IDictionary)MiniJSONHobbit3.Json.Deserialize(serverResponseUnEsc);
			int responseCode = int.Parse(string.Format("{0}", resultDict["responseCode"]));
			if(responseCode == 1)
			{
				IDictionary responseMsgDict = (IDictionary)resultDict["responseMsg"];
				
				Singleton<HBMonoDevelopSingleton>.Instance.GetAllLeaderboardScoreDetailsCallback(responseMsgDict,true);
			}
			else
			{
				Singleton<HBMonoDevelopSingleton>.Instance.GetAllLeaderboardScoreDetailsCallback(null,false);
			
			}
		}
		else 
		{
			Singleton<HBMonoDevelopSingleton>.Instance.GetAllLeaderboardScoreDetailsCallback(null,false);
		}
	}
	

	#endregion

	#endregion

	#region Share on Facebook
	/// <summary>
	/// Shares the score in facebook.
	/// </summary>
	/// <param name="_message">_message.</param>
	public void ShareScoreInFacebook(string _message)
	{
		// Posts the message to the feed with a fixed link, title and picture; the result arrives
		// in ShareFacebookCallback.
		FB.Feed(
			string.Empty,
			"http://battle.example" ,
			_message ,
			"BATTLE.EXAMPLE",
			string.Empty,
			"http://battle.example/images/Icon144.png",
			string.Empty,    
			string.Empty ,
			string.Empty,    
			string.Empty, 
			null,
			ShareFacebookCallback
			); 

	}

	/// <summary>
	/// Parses the text before checking Error. Reports false on an SDK error. Reports true when the
	/// reply contains "cancelled", "post_id" or "id". Does nothing when the error is "not logged
	/// in" or none of those keys is present. The leaderboard component receives the result if
	/// object_Leaderboard is active; otherwise the result screen does.
	/// </summary>
	private void ShareFacebookCallback(FBResult response)
	{
		if(Debug.isDebugBuild)
			Debug.Log("ShareFacebookCallback " + response.Text);

		IDictionary resultDict = (IDictionary) MiniJSONHobbit3.Json.Deserialize(response.Text);

		HBResultScreen resultScreenscript = UnityEngine.Object.FindObjectOfType<HBResultScreen>();


		if(response.Error == null)
		{
			if(resultDict.Contains("cancelled"))
			{
				if(resultScreenscript.object_Leaderboard.activeInHierarchy)
				{
					resultScreenscript.object_Leaderboard.GetComponent<HBBattleCompleteLeaderboard>().FacebookShareResponse(true);
				}
				else
				{
					resultScreenscript.FacebookShareResponse(true);
				}
			}
			else
			{
				if(resultDict["error"] as string == "not logged in")
				{
					
				}
				else
				{
					if(resultDict.Contains("post_id"))
					{
						if(resultScreenscript.object_Leaderboard.activeInHierarchy)
						{
							resultScreenscript.object_Leaderboard.GetComponent<HBBattleCompleteLeaderboard>().FacebookShareResponse(true);
						}
						else
						{
							resultScreenscript.FacebookShareResponse(true);
						}
					}
					else
					{
						if(resultDict.Contains("id"))
						{
							if(resultScreenscript.object_Leaderboard.activeInHierarchy)
							{
								resultScreenscript.object_Leaderboard.GetComponent<HBBattleCompleteLeaderboard>().FacebookShareResponse(true);
							}
							else
							{
								resultScreenscript.FacebookShareResponse(true);
							}
						}
					}
				}
			}
		}
		else
		{
			if(resultScreenscript.object_Leaderboard.activeInHierarchy)
			{
				resultScreenscript.object_Leaderboard.GetComponent<HBBattleCompleteLeaderboard>().FacebookShareResponse(false);
			}
			else
			{
				resultScreenscript.FacebookShareResponse(false);
			}
		}
	}

	#endregion

	#region Check Internet connectivity
	/// <summary>
	/// Must be run with StartCoroutine. Any WWW error counts as offline. The result goes to
	/// callbackMethod on the given GameObject through SendMessage with a bool argument, so the
	/// receiving method must accept that argument.
	/// </summary>
	public IEnumerator CheckInternetConnection(GameObject callbackGameobject , string callbackMethod)
	{
		WWW googleURLCheck = new WWW ("http://www.google.com");
		yield return googleURLCheck; 
		Debug.Log (googleURLCheck.text);
		if( googleURLCheck.error == null ){
			Debug.Log("done checking internet connection found");
			callbackGameobject.SendMessage(callbackMethod,true);
		}
		else{
			Debug.Log("error in internet");
			callbackGameobject.SendMessage(callbackMethod,false);
		}
		yield return null; 
		
	}
	#endregion
}
