using UnityEngine;

/// <summary>
/// A fighter's health (player or helper). Hits go through the fighter's controller: ignored while
/// it ignores hits, pushed back on a block from the front, struck through a block from behind.
/// currentMarker is the recovery marker: a fighter out of the player's control recovers health up
/// to it. The death of the fighter in control loses the battle.
/// </summary>
public class HBGenericPlayerHealth : MonoBehaviour
{
	public float totalHealthOfPlayer = 100f;
	public float totalHealth = 100f;
	public float currentMarker = 100f;

	public float damagePerHit = 5f;
	// Share of the lost health a fighter may recover once switched out, and how fast (per second).
	public float recoverableShare = 0.5f;
	public float recoverySpeed = 2f;

	void Update()
	{
		// Recovery runs during play for a living fighter the player does not control.
		if (!GetComponent<HBPlayerSwitchController>().isMainCharacter && totalHealth > 0f && totalHealth < currentMarker &&
		    !Singleton<HBMonoDevelopSingleton>.Instance.isGameOver)
		{
			totalHealth += recoverySpeed * Time.deltaTime;
			if (totalHealth > currentMarker)
			{
				totalHealth = currentMarker;
			}
		}
	}

	public void GotHit(Transform attacker)
	{
		HBGenericPlayerController playerController = GetComponent<HBGenericPlayerController>();
		if (playerController.isGotKilled)
		{
			return;
		}

		float damage = 0f;
		bool wasBlocking = playerController.PlayerIsBlocking();
		if (wasBlocking)
		{
			// A block only covers the front.
			if (Vector3.Dot(transform.forward, attacker.position - transform.position) < 0f)
			{
				playerController.GotHitFromBehind();
				damage = damagePerHit;
			}
			else
			{
				playerController.HitOnBlock();
			}
		}
		else if (!playerController.IgnoreHit())
		{
			// False during a special attack: no damage then.
			if (playerController.PlayerGotHitAnim())
			{
				damage = damagePerHit;
			}
		}

		if (damage > 0f && Singleton<HBMonoDevelopSingleton>.Instance.HealthReduction)
		{
			totalHealth -= damage;
			if (totalHealth <= 0f)
			{
				totalHealth = 0f;
				if (wasBlocking)
				{
					playerController.DeathOnBlock();
				}
				playerController.isGotKilled = true;
				if (transform == HBPlayerManager.instance.mainPlayerCharecter)
				{
					HBBattleManager.instance.BattleOver(false);
				}
			}
		}
	}

	/// <summary>
	/// Sets the recovery marker above the current health by recoverableShare of the health lost:
	/// 40 of 100 left with the default 0.5 gives 70.
	/// </summary>
	public void GenerateNewMarkerValue()
	{
		currentMarker = totalHealth + (totalHealthOfPlayer - totalHealth) * recoverableShare;
	}
}
