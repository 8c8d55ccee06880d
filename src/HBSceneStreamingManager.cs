/*
 * Downloads the GamePlay.unity3d asset bundle from the base URL held by HBMonoDevelopSingleton
 * through Unity's versioned cache, then loads scenes by name while exposing progress values that
 * other code can read. Awake keeps the first instance in the static Instance, and Start makes it
 * survive scene loads. A scene stored only in the bundle can load only after the download reaches
 * Done.
 */
using System;
using System.Collections;
using UnityEngine;

public class HBSceneStreamingManager : MonoBehaviour
{
	public static HBSceneStreamingManager Instance;

	public static string BASE_URL = "http://game.example/TEST/";
	/// <summary>
	/// LoadFromCacheOrDownload reuses a bundle cached under the same URL and version, so a new
	/// number forces a fresh download.
	/// </summary>
	public static readonly int CACHE_VERSION = 100; //cache version should be changed if we make newer version of scene

	public static string URL_LEVEL_MAIN_MENU = "MainMenu.unity3d";
	public static string URL_LEVEL_DWARF = "DwarfLevel.unity3d";
	public static string URL_LEVEL_ELF = "ElfLevel.unity3d";
	public static string URL_LEVEL_HUMAN = "HumanLevel.unity3d";
	public static string URL_LEVEL_ORC = "OrcLevel.unity3d";

	private bool isDebugging;

	public enum SceneTypes
	{
		MainMenu,
		DwarfLevel,
		ElfLevel,
		HumanLevel,
		OrcLevel
	};
	public enum StreamingState
	{
		None,
		Downloading,
		Done
	};

	public StreamingState currentStreamingState;

	/// <summary>
	/// Both progress values run from 0 to 1, copied from the WWW and AsyncOperation objects.
	/// </summary>
	public float downloadProgress;
	public float sceneLoadProgress;

	AssetBundle currentAssetBundle;
	public WWW stream;
	string streamingError = "";
	Vector2 scrollPosition = Vector2.zero;

	void Awake()
	{
		Debug.Log("Cache version CACHE_VERSION"+CACHE_VERSION);
		// A second copy removes only this component, not its GameObject.
		if (Instance == null)
			Instance = this;
		else
			DestroyImmediate(this);
	}
	IEnumerator TryDownLoadingFromBaseUrl()
	{
		// When baseUrl is null it waits one frame and then starts the download either way.
		if(Singleton<HBMonoDevelopSingleton>.Instance.baseUrl==null)
		{
			yield return null;
		}

		StartDownloadStreamedSceneInBackground();
	}
	void Start()
	{
		DontDestroyOnLoad(this);
	}

	void HandleLog(string logString, string stackTrace, LogType type)
	{
		// Adds error and exception messages, with their stack traces, to streamingError; other log
		// types are skipped.
		if (type == LogType.Error || type == LogType.Exception)
		{
			streamingError = streamingError + "\n" + logString + "\n >>> " + stackTrace;
		}
	}

	public void StartDownloadStreamedSceneInBackground()
	{
		// No new download starts once a bundle is held; currentAssetBundle stays null until a
		// download succeeds.
		if (currentAssetBundle == null)
			StartCoroutine(DownloadStreamedScenesBundle("GamePlay.unity3d"));
	}
	
	IEnumerator DownloadStreamedScenesBundle(string streamURL)
	{
		currentStreamingState = StreamingState.Downloading;
		stream = WWW.LoadFromCacheOrDownload(Singleton<HBMonoDevelopSingleton>.Instance.baseUrl+streamURL, CACHE_VERSION);
		
		while (!stream.isDone)
		{
			downloadProgress = stream.progress;
			yield return null;
		}
		
		// On failure the state stays at Downloading.
		if (stream.error != null)
		{
			Debug.LogError(stream.error);
			streamingError += stream.error;
			Singleton<HBMonoDevelopSingleton>.Instance.WaitingScreenActivate(true,"CONNECTION FAILED!\nREFRESH YOUR BROWSER.",1f);
			stream.Dispose();
			yield break;
		}
		
		downloadProgress = 1;
		// The bundle reference is kept after the WWW is disposed, since a streamed scene can load
		// only while its bundle stays loaded.
		stream.assetBundle.LoadAll();
		currentAssetBundle = stream.assetBundle;
		stream.Dispose();
		currentStreamingState = StreamingState.Done;
		
		yield return null;
	}

	public void LoadScene(string sceneName)
	{
		StartCoroutine(AsyncLoadStreamedScene(sceneName));
	}

	/// <summary>
	/// Loads the streamed level named as the scene type, such as "DwarfLevel".
	/// </summary>
	public void LoadScene(SceneTypes sceneType)
	{
		sceneLoadProgress = 0;
		StartCoroutine(AsyncLoadStreamedScene(sceneType.ToString()));
	}
	IEnumerator AsyncLoadStreamedScene(string sceneName)
	{
		var asyncLoadScene = Application.LoadLevelAsync(sceneName);
		
		// Progress is copied every frame and set to 1 once the load is done; the string overload
		// of LoadScene does not reset it to 0 first.
		while (!asyncLoadScene.isDone)
		{
			sceneLoadProgress = asyncLoadScene.progress;
			yield return null;
		}
		
		sceneLoadProgress = 1;
	}
}
