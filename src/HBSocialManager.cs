/*
 * Draws a test panel with Unity's OnGUI that drives the shared HBSocialManagerSingleton. Start
 * calls initialise first, so a stored access token and user id are loaded before any button is
 * used. The left column shows Login or Logout depending on whether an access token is stored in
 * PlayerPrefs. While a token exists, it also offers buttons that post fixed scores for level IDs 1
 * to 4 and save each score under a per-race PlayerPrefs key. The right column always offers
 * leaderboard requests per level, or for all levels.
 */
using UnityEngine;

public class HBSocialManager : MonoBehaviour 
{
	void Start () 
	{
		Singleton<HBSocialManagerSingleton>.Instance.initialise();
	}
	void Update () 
	{
	}

	void OnGUI()
	{
		// OnGUI runs at least once per frame, so this check is repeated on every pass: once Logout
		// deletes the key, the next pass shows Login instead.
		if( Singleton<HBSocialManagerSingleton>.Instance.IsAccessTokenAvailable())
		{
			if (GUI.Button (new Rect( 10, 0, 150, 50), "Logout")) 
			{
				Singleton<HBSocialManagerSingleton>.Instance.Logout();
			}
		}

		else
		{
			if (GUI.Button (new Rect( 10, 0, 150, 50), "Login")) 
			{
				Singleton<HBSocialManagerSingleton>.Instance.Login();
			}
		}

		if( Singleton<HBSocialManagerSingleton>.Instance.IsAccessTokenAvailable())
		{
			if (GUI.Button (new Rect( 10, 60, 150, 50), "Post Score to Humans ")) 
			{
				Singleton<HBSocialManagerSingleton>.Instance.PostScoreToServerForLevelID(1,101);
				// The leaderboard button for the same race reads this key back, so posting here
				// changes the score that button sends later.
				PlayerPrefs.SetInt("HumansLvlHighScore",101);
			}
			if (GUI.Button (new Rect( 10, 120, 150, 50), "Post Score to Orcs ")) 
			{
				Singleton<HBSocialManagerSingleton>.Instance.PostScoreToServerForLevelID(2,102);
				PlayerPrefs.SetInt("OrcsLvlHighScore",102);
			}
			if (GUI.Button (new Rect( 10, 180, 150, 50), "Post Score to Elves ")) 
			{
				Singleton<HBSocialManagerSingleton>.Instance.PostScoreToServerForLevelID(3,103);
				PlayerPrefs.SetInt("ElvesLvlHighScore",103);
			}
			if (GUI.Button (new Rect( 10, 240, 150, 50), "Post Score to Dwarfs ")) 
			{
				Singleton<HBSocialManagerSingleton>.Instance.PostScoreToServerForLevelID(4,104);
				PlayerPrefs.SetInt("DwarfsLvlHighScore",104);
			}
		}

		if (GUI.Button (new Rect( 200, 0, 300, 50), "Get Leaderboard score Details for Humans")) 
		{
			// PlayerPrefs.GetInt returns 0 when the key was never saved, so before any post this
			// sends a score of 0 for level 1.
			Singleton<HBSocialManagerSingleton>.Instance.GetLeaderboardScoresForLevel(1,PlayerPrefs.GetInt("HumansLvlHighScore"));
		}
		if (GUI.Button (new Rect( 200, 60, 300, 50), "Get Leaderboard score Details for Orcs")) 
		{
			Singleton<HBSocialManagerSingleton>.Instance.GetLeaderboardScoresForLevel(2,PlayerPrefs.GetInt("OrcsLvlHighScore"));
		}
		if (GUI.Button (new Rect( 200, 120, 300, 50), "Get Leaderboard score Details for Elves")) 
		{
			Singleton<HBSocialManagerSingleton>.Instance.GetLeaderboardScoresForLevel(3,PlayerPrefs.GetInt("ElvesLvlHighScore"));
		}
		if (GUI.Button (new Rect( 200, 180, 300, 50), "Get Leaderboard score Details for Dwarfs")) 
		{
			Singleton<HBSocialManagerSingleton>.Instance.GetLeaderboardScoresForLevel(4,PlayerPrefs.GetInt("DwarfsLvlHighScore"));
		}
		if (GUI.Button (new Rect( 200, 240, 300, 50), "Get All Leaderboard Score Details")) 
		{
			Singleton<HBSocialManagerSingleton>.Instance.GetAllLeaderboardScoreDetails();
		}
		
		if (GUI.Button (new Rect( 10, 300, 150, 50), "Share Score on FB")) 
		{
		}
	}

}
