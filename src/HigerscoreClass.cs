using UnityEngine;

/// <summary>
/// One army's row on the battle leaderboard (HBBattleCompleteLeaderboard.characterHigherscore).
/// </summary>
[System.Serializable]
public class HigerscoreClass
{
	// "elves", "dwarves", "humans" or "orcs".
	public string characterName;
	public GameObject characterObject;
	// 1..4, set from the server's ranks.
	public int rankPosition;
	public EasyFontTextMesh higherscore, rank, rankText, nameText;
}
