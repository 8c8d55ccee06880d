using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The sword special attack's strike: every active enemy within attackRange takes damage from the
/// attack's power.
/// </summary>
public class HBSpecialAttackSword : MonoBehaviour
{
	public float attackRange = 3f;
	public float damagePerPower = 4f;

	public void UseSpecialAttack(float power)
	{
		// Enemies killed by the strike leave the group, so the targets are collected first.
		List<Transform> targets = new List<Transform>();
		foreach (Transform enemy in HBEnemyManager.instance.GetActiveEnemyGroup())
		{
			if (Vector3.Distance(enemy.position, transform.position) <= attackRange)
			{
				targets.Add(enemy);
			}
		}
		foreach (Transform enemy in targets)
		{
			enemy.GetComponent<HBAIPlayerHealth>().GotSpecialAttackHit(power * damagePerPower);
		}
	}
}
