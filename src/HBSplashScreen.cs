/*
 * Initializes the social and localization singletons, deletes all PlayerPrefs only when the marker
 * key is absent and then stores that key, selects the 4x tk2d platform, and loads MainMenu after
 * two seconds.
 */
using System.Collections;
using UnityEngine;

public class HBSplashScreen : MonoBehaviour
{
	private void Start()
	{
		Singleton<HBSocialManagerSingleton>.Instance.initialise();
		Singleton<HBMonoDevelopSingleton>.Instance.GetLocalizationRootDictionary();
		if (!PlayerPrefs.HasKey("DeleteAllPrefs"))
		{
			PlayerPrefs.DeleteAll();
		}
		PlayerPrefs.SetInt("DeleteAllPrefs", 1);
		tk2dSystem.CurrentPlatform = "4x";
		StartCoroutine(this.LoadMainMenuScene());
	}

	private IEnumerator LoadMainMenuScene()
	{
		yield return new WaitForSeconds(2f);
		Application.LoadLevel("MainMenu");
		yield break;
	}

	private void Update()
	{
	}
}
