using UnityEngine;

/// <summary>
/// One row of the top ten list on the battle leaderboard (HBBattleCompleteLeaderboard.top10HigherScore).
/// </summary>
[System.Serializable]
public class Top10ScoresClass
{
	public GameObject listObject;
	// Row number, player name and score.
	public EasyFontTextMesh sino, name, score;
	// Carries the MeshRenderer that shows the profile picture.
	public Transform icon;
}
