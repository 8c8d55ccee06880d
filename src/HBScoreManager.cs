using UnityEngine;

/// <summary>
/// Battle score and play times; sits beside HBBattleManager.
/// </summary>
public class HBScoreManager : MonoBehaviour
{
	public static HBScoreManager instance;

	public enum ScoreType
	{
		EnemyHit,
		EnemyKilled,
		SpecialAttackHit,
		BonusCoins
	}

	public int enemyHitPoints = 10;
	public int enemyKilledPoints = 100;
	public int specialAttackHitPoints = 50;
	public int bonusCoinsPoints = 500;

	public float totalTimePlayed;
	// Raised by the player controller on frames with movement input.
	public float totalTimeMoved;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		// Play time runs from the start of play until game over, in scaled time, so pause stops it.
		if (Singleton<HBMonoDevelopSingleton>.Instance.canGamestart && !Singleton<HBMonoDevelopSingleton>.Instance.isGameOver)
		{
			totalTimePlayed += Time.deltaTime;
		}
	}

	public void ManageScore(ScoreType scoreType)
	{
		int points = 0;
		switch (scoreType)
		{
		case ScoreType.EnemyHit:
			points = enemyHitPoints;
			break;
		case ScoreType.EnemyKilled:
			points = enemyKilledPoints;
			break;
		case ScoreType.SpecialAttackHit:
			points = specialAttackHitPoints;
			break;
		case ScoreType.BonusCoins:
			points = bonusCoinsPoints;
			break;
		}
		Singleton<HBMonoDevelopSingleton>.Instance.overallscore += points;
		HBBattleManager.instance.gameplayUiController.UpdateScore(Singleton<HBMonoDevelopSingleton>.Instance.overallscore);
	}

	/// <summary>
	/// A retried battle carries on from the score the earlier attempt reached.
	/// </summary>
	public void ScoreAfterAttemptMade(int score)
	{
		Singleton<HBMonoDevelopSingleton>.Instance.overallscore = score;
	}
}
