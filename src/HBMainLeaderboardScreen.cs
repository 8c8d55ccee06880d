using UnityEngine;

/// <summary>
/// Main-menu leaderboard. HBMonoDevelopSingleton reports here when the server's scores arrive;
/// the loading bar then runs to its end and the board shows, or on an error the close button.
/// </summary>
public class HBMainLeaderboardScreen : MonoBehaviour
{
	public HBProgressiveLoadingBar progress_loadingbar;

	public GameObject object_Leaderboard, button_close;

	public void LoadLeaderboardWithAllScoreComplete()
	{
		progress_loadingbar.ContinueProgressBarFinal("OnCompleteLoading", gameObject);
	}

	public void LeaderboardWithTopScoreOnComplete()
	{
		progress_loadingbar.ContinueProgressBarFinal("OnCompleteLoading", gameObject);
	}

	// Sent by the loading bar once it has filled and hidden itself.
	private void OnCompleteLoading()
	{
		object_Leaderboard.SetActive(true);
		button_close.SetActive(true);
	}

	// Sent by the loading bar after it has drained back to 0 and shown the error.
	private void ErrorInConnection()
	{
		Debug.Log("ErrorInConnection");
		button_close.SetActive(true);
	}
}
