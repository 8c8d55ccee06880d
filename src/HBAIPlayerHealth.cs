using UnityEngine;

/// <summary>
/// An enemy's health. Each hit counts for the HUD's combo and the score; at 0 the enemy leaves the
/// active enemy group and this component is disabled, so swords stop damaging it. The last enemy
/// to fall wins the battle.
/// </summary>
public class HBAIPlayerHealth : MonoBehaviour
{
	public float totalHealth = 100f;
	public float damagePerHit = 25f;

	public void GotHit(Transform attacker)
	{
		// Sword hits on a living enemy fill the special meter of the fighter in control.
		if (totalHealth > 0f)
		{
			HBBattleManager.instance.gameplayUiController.FillSpecialAttackProgress(HBBattleManager.instance.specialAttackFillPerHit);
		}
		TakeDamage(damagePerHit, HBScoreManager.ScoreType.EnemyHit);
	}

	public void GotSpecialAttackHit(float damage)
	{
		TakeDamage(damage, HBScoreManager.ScoreType.SpecialAttackHit);
	}

	private void TakeDamage(float damage, HBScoreManager.ScoreType scoreType)
	{
		// A dead enemy takes no more hits; special attacks reach it without the enabled check.
		if (totalHealth <= 0f)
		{
			return;
		}
		totalHealth -= damage;
		HBBattleManager.instance.gameplayUiController.isGotHit = true;
		HBScoreManager.instance.ManageScore(scoreType);
		if (totalHealth <= 0f)
		{
			totalHealth = 0f;
			HBScoreManager.instance.ManageScore(HBScoreManager.ScoreType.EnemyKilled);
			transform.parent = null;
			enabled = false;
			if (HBEnemyManager.instance.GetActiveEnemyGroup().childCount == 0)
			{
				HBBattleManager.instance.BattleOver(true);
			}
		}
	}
}
