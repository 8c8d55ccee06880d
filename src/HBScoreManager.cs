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

	// The battle's score: 0 with each level load; the singleton's overallscore follows it.
	public int score;
	public float totalTimePlayed;
	// Raised by the player controller on frames with movement input.
	public float totalTimeMoved;

	void Awake()
	{
		instance = this;
		// A retry after a loss carries the score on through ScoreAfterAttemptMade; any other load starts it at 0.
		if (!Singleton<HBMonoDevelopSingleton>.Instance.isGameRestarted)
		{
			Singleton<HBMonoDevelopSingleton>.Instance.overallscore = score;
		}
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
		score += points;
		Singleton<HBMonoDevelopSingleton>.Instance.overallscore = score;
		HBBattleManager.instance.gameplayUiController.UpdateScore(Singleton<HBMonoDevelopSingleton>.Instance.overallscore);
	}

	/// <summary>
	/// A retried battle carries on from the score the earlier attempt reached.
	/// </summary>
	public void ScoreAfterAttemptMade(int score)
	{
		this.score = score;
		Singleton<HBMonoDevelopSingleton>.Instance.overallscore = score;
	}
}
