using System.Collections;
using UnityEngine;

public class HBSplashScreen : MonoBehaviour
{
	private void Start()
	{
		Singleton<HBSocialManagerSingleton>.Instance.initialise();
		Singleton<HBMonoDevelopSingleton>.Instance.GetLocalizationRootDictionary();
		// The first launch wipes all saved prefs once; the marker key set next stops it happening
		// again.
		bool flag = PlayerPrefs.HasKey("DeleteAllPrefs");
		if (!flag)
		{
			PlayerPrefs.DeleteAll();
		}
		PlayerPrefs.SetInt("DeleteAllPrefs", 1);
		tk2dSystem.CurrentPlatform = "4x";
		base.StartCoroutine(this.LoadMainMenuScene());
	}

	private IEnumerator LoadMainMenuScene()
	{
		// Shows the splash for 2 seconds of scaled time before the main menu loads.
		yield return new WaitForSeconds(2f);
		Application.LoadLevel("MainMenu");
		yield break;
	}

	private void Update()
	{
	}
}
