/*
 * Tests drive the game's social sign-in, score posting, leaderboards and level streaming against a
 * local game server, with every web request redirected to it through the WWW_REDIRECT variable.
 * Player, Score and Api call the server's API directly to seed other players and read back stored
 * scores. Fill, Child and Text build scene objects by hand so the game's screens find the
 * references a scene would give them. MainMenu and LevelComplete register scene builders with
 * EngineHost and load them; tests then click GUI labels or tap objects and wait with Until for the
 * asynchronous results. The fields options, mainBoard, board and nextBattle are set only inside
 * those builders, so each is valid only after its scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Jobs 18 (social service), 17 (battle leaderboard) and 9 (level streaming), through the server stand-in.
public class SocialAndServerTests : EngineTest
{
	/// <summary>
	/// Only Api uses this client, for direct calls to the server that do not go through the game.
	/// </summary>
	static readonly HttpClient http = new HttpClient();
	/// <summary>
	/// Order fixes the four characterHigherscore rows built in LevelComplete: index 0 is elves, 2
	/// humans and 3 orcs, as the battle tests read them.
	/// </summary>
	static readonly string[] armies = { "elves", "dwarves", "humans", "orcs" };
	/// <summary>
	/// Port of the current server; Serve reassigns it each time a server is started.
	/// </summary>
	int port;
	HBMainScreenOptions options;
	HBMainLeaderboardScreen mainBoard;
	HBBattleCompleteLeaderboard board;
	GameObject nextBattle;

	/// <summary>
	/// xUnit builds a new instance for each fact, so every test starts with its own server and
	/// redirect.
	/// </summary>
	public SocialAndServerTests()
	{
		Serve();
		// The game-wide object the splash screen leaves behind (its Start loads the texts).
		Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage = "EN";
	}

	public override void Dispose()
	{
		base.Dispose();
		GameServer.Stop();
	}

	// Every request, the connection check to www.google.com too, goes to the stand-in on 127.0.0.1.
	void Serve()
	{
		port = GameServer.Start();
		// Tests that stop the server leave this redirect pointing at a closed port, which is how a
		// server that is down is simulated.
		Environment.SetEnvironmentVariable("WWW_REDIRECT", "http://127.0.0.1:" + port);
	}

	JsonNode Api(string query)
	{
		// The query is appended raw, so callers pass the method name already joined with its
		// "&key=value" pairs; .Result blocks until the reply arrives.
		string text = http.GetStringAsync("http://127.0.0.1:" + port + "/API/index.php?methodName=" + query).Result;
		// The reply body is percent-encoded JSON; only its responseMsg member is returned, so
		// callers index straight into fields such as userId.
		return JsonNode.Parse(Uri.UnescapeDataString(text))["responseMsg"];
	}

	// Another player signed in to the server, with best scores as pairs of type (1 humans, 2 orcs) and score.
	JsonNode Player(string fbId, string name, params int[] scores)
	{
		JsonNode me = Api("user.signin&facebookId=" + fbId + "&name=" + name);
		// Scores are read in pairs: Player("42", "Bo", 1, 200, 2, 500) posts 200 to type 1, then
		// 500 to type 2.
		for (int i = 0; i < scores.Length; i += 2)
			Api("leaderboard.saveScore&userId=" + me["userId"] + "&accessToken=" + me["access_token"] + "&type=" + scores[i] + "&value=" + scores[i + 1]);
		return me;
	}

	long Score(int userId, int type)
	{
		// The leaderboard.get answer is keyed by the type as a string, such as "1", each entry
		// holding a score.
		return (long)Api("leaderboard.get&userId=" + userId)[type.ToString()]["score"];
	}

	// A log-in kept on the device from an earlier session, read back as the splash screen does.
	static void KeptLogIn(int userId, string token)
	{
		PlayerPrefs.SetInt("userId", userId);
		PlayerPrefs.SetString("accessToken", token);
		// initialise reads the two prefs written above, so they must be set before it is called.
		Singleton<HBSocialManagerSingleton>.Instance.initialise();
	}

	static Transform Child(Transform parent, string name)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		// Screens toggle MeshRenderer.enabled on these children, and the tests read it back, so
		// every child gets one.
		g.AddComponent<MeshRenderer>();
		return g.transform;
	}

	static EasyFontTextMesh Text(Transform parent, string name)
	{
		return Child(parent, name).gameObject.AddComponent<EasyFontTextMesh>();
	}

	// As a scene assigns them: a child per unset public reference (with a MeshRenderer), empty arrays; recursive.
	static void Fill(MonoBehaviour b)
	{
		foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type t = f.FieldType;
			// Fields already holding a value are kept, and abstract types are skipped because they
			// cannot be added as components.
			if (f.GetValue(b) != null || t.IsAbstract)
				continue;
			if (t.IsArray)
				f.SetValue(b, Array.CreateInstance(t.GetElementType(), 0));
			else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				Transform c = Child(b.transform, f.Name);
				// A GameObject field gets the child itself and a Transform field its transform.
				// Any other component reuses one already on the child, such as the MeshRenderer,
				// or adds the field's type.
				object v = t == typeof(GameObject) ? c.gameObject : t == typeof(Transform) ? c : c.GetComponent(t) ?? c.gameObject.AddComponent(t);
				f.SetValue(b, v);
				// A newly added MonoBehaviour gets its own public references filled in the same
				// way.
				if (v is MonoBehaviour m)
					Fill(m);
			}
		}
	}

	// Main menu: the leaderboard screen, the options panel and the social manager's own buttons.
	void MainMenu()
	{
		// The builder runs when LoadLevel opens the scene; the single step after the load lets the
		// new objects start.
		EngineHost.RegisterScene("MainMenu", () =>
		{
			HBMainScreenController screens = new GameObject("MainMenuScreens").AddComponent<HBMainScreenController>();
			mainBoard = new GameObject("Leaderboard").AddComponent<HBMainLeaderboardScreen>();
			Fill(mainBoard);
			// The panel and close button start hidden, so the tests can wait for the screen to
			// show them.
			mainBoard.object_Leaderboard.SetActive(false);
			mainBoard.button_close.SetActive(false);
			screens.s_Leaderboard = mainBoard.gameObject;
			options = new GameObject("Options").AddComponent<HBMainScreenOptions>();
			Fill(options);
			new GameObject("SocialManager").AddComponent<HBSocialManager>();
		});
		Application.LoadLevel("MainMenu");
		EngineHost.Step(1f / 60f);
	}

	// Level complete after an orcs battle: the result screen holding the battle leaderboard.
	void LevelComplete()
	{
		// Empty MainMenu and LoadingScene scenes give the board's close, Escape and next-battle
		// paths somewhere to load.
		EngineHost.RegisterScene("MainMenu", () => new GameObject("MainMenuScreens"));
		EngineHost.RegisterScene("LoadingScene", () => new GameObject("LoadingScreen"));
		EngineHost.RegisterScene("LevelComplete", () =>
		{
			// The result screen's own count-up is another job: here it only holds the board.
			HBResultScreen result = new GameObject("ScoreMenu").AddComponent<HBResultScreen>();
			result.enabled = false;
			board = Child(result.transform, "Leaderboard").gameObject.AddComponent<HBBattleCompleteLeaderboard>();
			result.object_Leaderboard = board.gameObject;
			Fill(board);
			// bg_leaderboard was filled as a bare GameObject; the fade control added here gets its
			// own references filled too.
			Fill(board.bg_leaderboard.AddComponent<HBFadeControl>());
			// Each button sends the given message to the board when tapped, so the names must
			// match the board's methods character for character.
			BattleScene.Button(board.button_Login, board.gameObject, "OnClickLoginButton");
			BattleScene.Button(board.button_ShareLb, board.gameObject, "OnClickShareLBButtom");
			BattleScene.Button(board.button_close, board.gameObject, "OnClickCloseButton");
			nextBattle = BattleScene.Button(Child(board.object_AllButtons.transform, "NextBattleButton").gameObject, board.gameObject, "OnClickNextBattleButtom");
			board.goldColor = Color.yellow;
			board.text_YourFinalScoreIs.Text = "YOUR SCORE [SCORE]";
			board.text_YourScoreIsPosted.GetComponent<MeshRenderer>().enabled = false;
			board.characterHigherscore = new HigerscoreClass[4];
			for (int i = 0; i < 4; i++)
			{
				// The army name is capitalised for the parent: "orcs" gives the child Orcs holding
				// orcsRow.
				Transform row = Child(Child(board.character_bg.transform, char.ToUpper(armies[i][0]) + armies[i].Substring(1)), armies[i] + "Row");
				row.gameObject.AddComponent<tk2dSprite>();
				board.characterHigherscore[i] = new HigerscoreClass { characterName = armies[i], characterObject = row.gameObject,
					higherscore = Text(row, "Score"), rank = Text(row, "Rank"), rankText = Text(row, "RankText") };
			}
			// Eleven list rows; the tests expect the player's own row drawn in goldColor and
			// unused rows such as index 3 hidden.
			board.top10HigherScore = new Top10ScoresClass[11];
			for (int i = 0; i < 11; i++)
			{
				Transform row = Child(board.object_TopTenScores.transform, "Row" + i);
				board.top10HigherScore[i] = new Top10ScoresClass { listObject = row.gameObject, sino = Text(row, "No"), name = Text(row, "Name"),
					score = Text(row, "Score"), icon = Child(row, "Icon") };
			}
		});
		Application.LoadLevel("LevelComplete");
		EngineHost.Step(1f / 60f);
	}

	string TopRows(int count, Func<Top10ScoresClass, EasyFontTextMesh> text)
	{
		// Joins the chosen text of the first count rows with spaces, such as "Ann YOU Cy" for
		// names.
		return string.Join(" ", board.top10HigherScore.Take(count).Select(r => text(r).Text));
	}

	/// <summary>
	/// CheckInternetConnection answers by sending a message with this name to the given object;
	/// Answer records each answer in order.
	/// </summary>
	class Receiver : MonoBehaviour
	{
		public List<bool> answers = new List<bool>();
		void Answer(bool online) { answers.Add(online); }
	}

	[Fact]
	public void SocialServiceLogsInPostsScoreLoadsLeaderboardsAndLogsOut()
	{
		Player("7", "Ann", 1, 300);
		FB.HostSignIn("42", "Bo", "http://graph.example/42.png");
		MainMenu();
		EngineHost.ClickGUI("Login");
		// Sign-in is asynchronous, so the test waits until the server's token is stored in the
		// prefs.
		Until(() => PlayerPrefs.HasKey("accessToken"));
		int id = PlayerPrefs.GetInt("userId");
		EngineHost.Run(2f);
		Assert.True(options.b_FbLogout.activeSelf);

		// The label, trailing space included, must match the GUI text exactly for ClickGUI to find
		// it.
		EngineHost.ClickGUI("Post Score to Humans ");
		Until(() => Score(id, 1) == 101);
		HBMonoDevelopSingleton game = Singleton<HBMonoDevelopSingleton>.Instance;
		EngineHost.ClickGUI("Get Leaderboard score Details for Humans");
		Until(() => mainBoard.object_Leaderboard.activeSelf);
		IList rows = (IList)game.dictionary_topTenLeaderboardScore["leaderboardData"];
		Assert.Equal("Ann:300 Bo:101", string.Join(" ", rows.Cast<IDictionary>().Select(r => r["name"] + ":" + r["score"])));
		// The row for the signed-in player is marked by a "self" key.
		Assert.True(((IDictionary)rows[1]).Contains("self"));
		EngineHost.ClickGUI("Get All Leaderboard Score Details");
		Until(() => game.dictionary_allLeaderboardScore != null);
		// Only the humans score was posted, so the total equals it.
		Assert.Equal(101L, game.dictionary_allLeaderboardScore["totalScore"]);

		EngineHost.ClickGUI("Logout");
		EngineHost.Step(1f / 60f);
		// One step after Logout both prefs and the Facebook session are cleared; the next step
		// redraws the GUI with Login.
		Assert.False(PlayerPrefs.HasKey("accessToken") || PlayerPrefs.HasKey("userId") || FB.IsLoggedIn);
		EngineHost.Step(1f / 60f);
		Assert.Contains("Login", EngineHost.DrawnGUITexts);
	}

	[Fact]
	public void ConnectionCheckAnswersByNameAndLogInKeepsNoTokenWhenFacebookOrServerFails()
	{
		MainMenu();
		Receiver receiver = new GameObject("Receiver").AddComponent<Receiver>();
		HBSocialManagerSingleton social = Singleton<HBSocialManagerSingleton>.Instance;
		receiver.StartCoroutine(social.CheckInternetConnection(receiver.gameObject, "Answer"));
		// The server is still up here, so this first answer is true.
		Until(() => receiver.answers.Count == 1);

		// No Facebook user: the log-in is refused and the loading bar shows the error.
		HBProgressiveLoadingBar bar = UnityEngine.Object.FindObjectOfType<HBProgressiveLoadingBar>();
		EngineHost.ClickGUI("Login");
		EngineHost.Step(1f / 60f);
		Assert.True(bar.errorInConnection.gameObject.activeSelf);
		// After two seconds the error bar has hidden itself.
		EngineHost.Run(2f);
		Assert.False(bar.gameObject.activeSelf);

		// Server down: the check answers false and the sign-in to the server fails.
		GameServer.Stop();
		receiver.StartCoroutine(social.CheckInternetConnection(receiver.gameObject, "Answer"));
		Until(() => receiver.answers.Count == 2);
		Assert.Equal(new[] { true, false }, receiver.answers);
		FB.HostSignIn("42", "Bo", "http://graph.example/42.png");
		bar = UnityEngine.Object.FindObjectOfType<HBProgressiveLoadingBar>();
		EngineHost.ClickGUI("Login");
		Until(() => bar.errorInConnection.gameObject.activeSelf);
		// A failed sign-in stores no token and leaves the login button showing.
		Assert.False(PlayerPrefs.HasKey("accessToken"));
		Assert.True(options.b_FbLogin.activeSelf);
	}

	[Fact]
	public void StaleLogInPostIsRefusedAndLevelBoardShowsServerError()
	{
		// The device keeps user 2 from an earlier server; this one only knows Ann.
		PlayerPrefs.SetInt("userId", 2);
		PlayerPrefs.SetString("accessToken", "stale");
		Player("7", "Ann", 1, 300);
		MainMenu();
		EngineHost.ClickGUI("Post Score to Humans ");
		EngineHost.ClickGUI("Get Leaderboard score Details for Humans");
		Until(() => mainBoard.button_close.activeSelf);
		Assert.True(mainBoard.progress_loadingbar.errorInConnection.gameObject.activeSelf);
		Assert.False(mainBoard.object_Leaderboard.activeSelf);
		// Only Ann is on the humans board, so the post with the stale token was not stored.
		Assert.Single(Api("leaderboard.detail&type=1")["leaderboardData"].AsArray());
	}

	[Fact]
	public void BattleLeaderboardShowsArmyRanksTopTenAndOwnRowThenBackToMenu()
	{
		// On the orcs board Ann has 900, Bo 500 and Cy 300; Bo also has 200 for humans.
		Player("7", "Ann", 2, 900);
		Player("8", "Cy", 2, 300);
		JsonNode me = Player("42", "Bo", 1, 200, 2, 500);
		// Bo is signed in from the prefs, so the board posts and loads without a Facebook log-in.
		KeptLogIn((int)me["userId"], (string)me["access_token"]);
		Singleton<HBMonoDevelopSingleton>.Instance.finalscore = 500;
		LevelComplete();
		Until(() => board.object_Leaderboard.activeSelf);

		HigerscoreClass orcs = board.characterHigherscore[3], humans = board.characterHigherscore[2];
		Assert.Equal("1:500 2:200", orcs.rankPosition + ":" + orcs.higherscore.Text + " " + humans.rankPosition + ":" + humans.higherscore.Text);
		// Bo has no elves score, so the elves row's text is hidden.
		Assert.False(board.characterHigherscore[0].higherscore.GetComponent<MeshRenderer>().enabled);
		Assert.Equal("Ann YOU Cy", TopRows(3, r => r.name));
		Assert.Equal("900 500 300", TopRows(3, r => r.score));
		Assert.Equal(Color.yellow, board.top10HigherScore[1].score.FontColorTop);
		Assert.False(board.top10HigherScore[3].listObject.activeSelf);
		// Only three players are on the board, so the fourth row is hidden and the no-higher-score
		// object shows.
		Assert.True(board.object_NoHigerscore.activeSelf);
		// The [SCORE] placeholder is replaced with finalscore, here 500.
		Assert.Equal("YOUR SCORE 500", board.text_YourFinalScoreIs.Text);
		Assert.True(board.button_ShareLb.activeSelf && !board.button_Login.activeSelf);

		EngineHost.Run(3f);
		// After the board has shown, Escape leads back to MainMenu.
		EngineHost.KeyUp(KeyCode.Escape);
		EngineHost.Run(3f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void BattleLeaderboardLogInPostsScoreShareShowsResultAndNextBattleLoads()
	{
		Player("7", "Ann", 2, 900);
		// 700 is kept only on the device until the log-in button posts it.
		PlayerPrefs.SetInt("OrcsScore", 700);
		Singleton<HBMonoDevelopSingleton>.Instance.finalscore = 700;
		FB.HostSignIn("42", "Bo", "http://graph.example/42.png");
		LevelComplete();
		Until(() => board.object_Leaderboard.activeSelf);
		Assert.Equal("Ann YOU", TopRows(2, r => r.name));
		Assert.True(board.button_Login.activeSelf && !board.button_ShareLb.activeSelf);

		BattleScene.Tap(board.button_Login.transform);
		Until(() => board.text_YourScoreIsPosted.GetComponent<MeshRenderer>().enabled);
		// After the log-in the server holds 700 for orcs (type 2).
		Assert.Equal(700L, Score(PlayerPrefs.GetInt("userId"), 2));
		Assert.False(board.text_LoginToPostScore.GetComponent<MeshRenderer>().enabled);
		Assert.True(board.button_ShareLb.activeSelf && !board.button_Login.activeSelf);

		BattleScene.Tap(board.button_ShareLb.transform);
		Until(() => board.sprite_shareSuccess.gameObject.activeSelf);
		// With the Facebook session gone, the second share fails and the success sprite is hidden.
		FB.HostSignOut();
		BattleScene.Tap(board.button_ShareLb.transform);
		Until(() => board.sprite_shareUnsuccess.gameObject.activeSelf);
		Assert.False(board.sprite_shareSuccess.gameObject.activeSelf);

		BattleScene.Tap(nextBattle.transform);
		EngineHost.Run(3f);
		Assert.Equal("LoadingScene", Application.loadedLevelName);
		Assert.NotEqual("OrcLevel", Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad);
	}

	[Fact]
	public void BattleLeaderboardShowsErrorsWhenServerForgetsPlayerOrIsDown()
	{
		// User 9 is unknown to this server, so loading the board ends in the server-error message.
		KeptLogIn(9, "stale");
		LevelComplete();
		Until(() => board.progress_loadingbar.errorInConnection.gameObject.activeSelf);
		EngineHost.Run(2f);
		Assert.False(board.object_Leaderboard.activeSelf);
		Assert.True(board.button_close.activeSelf);

		GameServer.Stop();
		Application.LoadLevel("LevelComplete");
		// With the server stopped, the board shows the no-connection message instead.
		Until(() => board.progress_loadingbar.noInternetConncection.gameObject.activeSelf);
		Assert.True(board.button_close.activeSelf);
		BattleScene.Tap(board.button_close.transform);
		EngineHost.Step(1f / 60f);
		Assert.Equal("MainMenu", Application.loadedLevelName);

		// A server that takes the requests and never answers: the board gives up after 20 s.
		TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		// The redirect now points at a listener that accepts connections and never replies.
		Environment.SetEnvironmentVariable("WWW_REDIRECT", "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
		Application.LoadLevel("LevelComplete");
		EngineHost.Step(1f / 60f);
		// Asks the board to load its leaderboard again, now against the silent listener.
		board.SendMessage("LoadLeaderboard", true);
		EngineHost.Run(21f);
		Assert.True(board.progress_loadingbar.errorInConnection.gameObject.activeSelf);
		Assert.True(board.button_close.activeSelf);
		silent.Stop();
	}

	HBSceneStreamingManager Streaming()
	{
		// The base URL is set before the manager is created; its requests still go to the local
		// server through the redirect.
		Singleton<HBMonoDevelopSingleton>.Instance.SetBaseUrl("http://game.example/TEST/");
		return new GameObject("SceneStreaming").AddComponent<HBSceneStreamingManager>();
	}

	[Fact]
	public void LevelStreamingDownloadsGameplayBundleThenLoadsLevelWithProgress()
	{
		// The level is the bundle's streamed scene, opened by the name LoadScene gives.
		EngineHost.RegisterScene("DwarfLevel", () => new GameObject("DwarfTerrain"));
		HBSceneStreamingManager streaming = Streaming();
		streaming.StartDownloadStreamedSceneInBackground();
		Until(() => streaming.currentStreamingState == HBSceneStreamingManager.StreamingState.Done);
		Assert.Equal(1f, streaming.downloadProgress);

		streaming.LoadScene(HBSceneStreamingManager.SceneTypes.DwarfLevel);
		EngineHost.Run(2f / 60f);
		// Two frames into the load, progress sits between the download and the finished load.
		Assert.InRange(streaming.sceneLoadProgress, 0.1f, 0.9f);
		EngineHost.Run(0.2f);
		Assert.Equal("DwarfLevel", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("DwarfTerrain"));
		Assert.True(streaming != null && streaming.sceneLoadProgress == 1f);
	}

	[Fact]
	public void LevelStreamingFailedDownloadShowsWaitingMessageAndRetries()
	{
		// The failed download instantiates the waiting screen from this prefab path, so it must be
		// registered first.
		HBWaitingScreen prefab = new GameObject("WaitingScreen").AddComponent<HBWaitingScreen>();
		Fill(prefab);
		EngineHost.RegisterPrefab("Prefab/WaitingScreen", prefab.gameObject);
		HBSceneStreamingManager streaming = Streaming();
		HBMonoDevelopSingleton game = Singleton<HBMonoDevelopSingleton>.Instance;
		GameServer.Stop();
		streaming.StartDownloadStreamedSceneInBackground();
		Until(() => game.waitingScreen != null);
		Assert.Equal("CONNECTION FAILED!\nREFRESH YOUR BROWSER.", game.waitingScreen.GetComponent<HBWaitingScreen>().messageTextMesh.Text);
		// The state stays Downloading after the failure, so calling the download again once a
		// server is back completes it.
		Assert.Equal(HBSceneStreamingManager.StreamingState.Downloading, streaming.currentStreamingState);

		Serve();
		streaming.StartDownloadStreamedSceneInBackground();
		Until(() => streaming.currentStreamingState == HBSceneStreamingManager.StreamingState.Done);
	}
}
