/*
 * Runs one sword's hit detection through its trigger collider, which starts disabled and is
 * switched on during attacks. Update keeps the extra collider and the trail in step with that
 * collider, and clears targethit whenever the collider is off, so each target is hit at most once
 * per active period. OnTriggerEnter picks the outcome from the other collider's tag and this
 * object's name: "SwordCollider" damages enemies, "SwordColliderEnemy" damages players and
 * helpers, and special-attack mode applies special damage to enemies. OnSpecialAttackActive
 * enlarges the special collider and moves the trail tip, and OnSpecialAttackDeActive restores the
 * saved values, so the two calls must be paired.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HBWeaponSword : MonoBehaviour 
{
	public TrailRenderer swordTrail;
	public Animator animator;
	public Transform player;
	public GameObject particle_blood;
	public Transform effect_hitDefend;
	/// <summary>
	/// Holds the transforms already hit while the collider is enabled; it is checked before every
	/// damage call.
	/// </summary>
	List<Transform> targethit = new List<Transform>();

	[SerializeField] Collider swordExtraCollider;
	[SerializeField] MeleeWeaponTrail _trail;
	[SerializeField] AudioSource audiosource;

	public Transform trailTip;

	public Transform specialTrailTip;
	public BoxCollider specialSwordExtraSize;
	bool isOnSpecialAttackActive;

	Vector3 previousswordextrasize;
	Vector3 previousswordextracenter;
	Vector3 previoustrailTipPos;

	float specialattackHit;

	public GameObject comboFinishCollider;

	public AudioSource GetAudioSource
	{
		get
		{
			return audiosource;
		}
	}

	void Start () 
	{
		// Requires a CharacterController on this object or a parent; its transform is the attacker
		// passed to GotHit and to the sound calls.
		player=GetComponentInParent<CharacterController>().transform;
		
		if(effect_hitDefend)
		{
			effect_hitDefend.CreatePool();
		}

		// An AudioSource assigned in the inspector is kept; one is looked up on this object only
		// when the field is empty.
		if (!GetComponent<AudioSource>())
		{
			Debug.LogError(":-( Add AudioSource in this Transform object. "+transform.name);
		}
		else if(audiosource == null)
		{
			audiosource=GetComponent<AudioSource>();
		}

		if(specialSwordExtraSize)
		{
			specialSwordExtraSize.enabled=false;
		}

		if (collider.enabled)
		{
			collider.enabled = false;
		}
	}

	void Update ()
	{
		if(!collider.enabled)
		{
			if(targethit.Count>0)
			{
				targethit.Clear();
			}
			
			if(comboFinishCollider!=null && comboFinishCollider.activeInHierarchy)
			{
				comboFinishCollider.SetActive(false);
			}
			
		}
		
		if (_trail != null)
		{
			if (collider.enabled)
			{
				if(swordExtraCollider)
				{
					swordExtraCollider.enabled = true;
				}

				// Only the sword of HBPlayerManager.instance.mainPlayerCharecter shows its trail;
				// other characters swing without one.
				if(HBPlayerManager.instance.mainPlayerCharecter == player)
				{
					_trail.Emit = true;
				}
				else
				{
					_trail.Emit = false;
				}
			}
			else
			{
				if(swordExtraCollider)
				{
					swordExtraCollider.enabled = false;
				}
				_trail.Emit = false;
			}

		}


		if(rigidbody.isKinematic)
		{
			rigidbody.isKinematic=false;
		}


		// A disabled Animator also switches the hit collider off, so a character whose animation
		// has stopped cannot keep dealing hits.
		if (animator != null && !animator.enabled) {
			collider.enabled=false;
			
		}

		
	}

	public void OnSpecialAttackActive(float _value)
	{
		// Only specialSwordExtraSize is checked; _trail, trailTip and specialTrailTip must also be
		// assigned.
		if(specialSwordExtraSize == null)
		{
			return;
		}

		specialattackHit=_value;

		isOnSpecialAttackActive=true;

		_trail.isSpecialattack=true;

		previousswordextrasize=specialSwordExtraSize.size;
		// _value is both the damage and the box length. Example with _value 10: size becomes (1,
		// 10, 50) and center y becomes 5, so the box spans local y 0 to 10.
		specialSwordExtraSize.size=new Vector3(1,_value,50);

		previousswordextracenter=specialSwordExtraSize.center;
		specialSwordExtraSize.center=new Vector3(specialSwordExtraSize.center.x,_value/2
		                                         ,specialSwordExtraSize.center.z);
		
		previoustrailTipPos=_trail.TrailTip.localPosition;
		trailTip.localPosition=specialTrailTip.localPosition;


	}

	public void OnSpecialAttackDeActive()
	{
		if(specialSwordExtraSize == null)
		{
			return;
		}

		// Restores the values saved by OnSpecialAttackActive; if that was never called, these
		// fields still hold zero vectors.
		specialSwordExtraSize.size=previousswordextrasize;
		specialSwordExtraSize.center=previousswordextracenter;
		trailTip.localPosition=previoustrailTipPos;

		isOnSpecialAttackActive=false;

		_trail.isSpecialattack=false;


	}

	IEnumerator DisableSwordTrail()
	{
		// The wait and the disable happen only if the collider is already off and the trail is
		// still on when the coroutine starts.
		if (!collider.enabled && swordTrail.enabled)
		{
			yield return new WaitForSeconds(0.2f);
			swordTrail.enabled = false;
		}
		yield return null;
	}

	public void SpecialSwordColliderEnable(bool _isactive)
	{
		collider.enabled=_isactive;
		// There is no null check here, so specialSwordExtraSize must be assigned before this is
		// called.
		specialSwordExtraSize.enabled=_isactive;
	}

	public void ComboAttackEnable(bool _isactive)
	{
		
	}
	
	public void PlaySound()
	{
		if (audiosource)
		{
			// A clip that is already playing is stopped first, so the attack sound restarts from
			// the beginning on each call.
			if (!audiosource.isPlaying)
			{
				HBGameplaySoundController.instance.PlayAttackSound(audiosource,player.name);
			}
			else
			{
				audiosource.Stop();
				HBGameplaySoundController.instance.PlayAttackSound(audiosource,player.name);
			}
		}
	}


	public void EnableComboFinisher(bool active)
	{
		if(comboFinishCollider != null)
		{
			comboFinishCollider.SetActive(active);
		}

	}

	void OnTriggerEnter(Collider hitCollider)
	{
			// A sword-on-sword contact is handled before any other tag and never deals damage.
			if(hitCollider.tag == "Sword")
			{
				Debug.Log("Hit in sword "+hitCollider.transform.name);
				if (audiosource && effect_hitDefend)
				{
					HBGameplaySoundController.instance.PlaySuccessfulBlock(audiosource);
					effect_hitDefend.Spawn(collider.ClosestPointOnBounds(hitCollider.transform.position), Quaternion.identity);
				}
			}
			else if(isOnSpecialAttackActive)
			{
				if(hitCollider.tag == "Enemy")
				{
					// In both branches a new transform is hit and then recorded; a transform
					// already in targethit returns with no effect.
					if(targethit.Count>0)
					{
						if(targethit.Contains(hitCollider.transform))
						{
							return;
						}
						else
						{
							hitCollider.transform.GetComponent<HBAIPlayerHealth>().GotSpecialAttackHit(specialattackHit);
							targethit.Add(hitCollider.transform);
						}
					}
					else
					{
						hitCollider.transform.GetComponent<HBAIPlayerHealth>().GotSpecialAttackHit(specialattackHit);
						targethit.Add(hitCollider.transform);
					}
				}
			}
			else
			{
				if (hitCollider.tag == "Enemy" && transform.name=="SwordCollider")
				{
					if(targethit.Count>0)
					{
						
						if(targethit.Contains(hitCollider.transform))
						{
							return;
						}
						else
						{
							if (audiosource)
							{
								HBGameplaySoundController.instance.PlayEnemySuccesHitSound(audiosource,player.name);
							}

							// The sound plays and the enemy is recorded even when its
							// HBAIPlayerHealth is disabled; only GotHit is skipped.
							if(hitCollider.transform.GetComponent<HBAIPlayerHealth>().enabled)
							{
								hitCollider.transform.GetComponent<HBAIPlayerHealth>().GotHit(player);
							}

							targethit.Add(hitCollider.transform);

							if(player.GetComponent<HBGenericPlayerController>().enabled)
							{
								player.GetComponent<HBGenericPlayerController>().SwordHitEnemyEffects();
							}
						}
					}
					
					else
					{
						
						if (audiosource)
						{
							HBGameplaySoundController.instance.PlayEnemySuccesHitSound(audiosource,player.name);
						}

						if(hitCollider.transform.GetComponent<HBAIPlayerHealth>().enabled)
						{
							hitCollider.transform.GetComponent<HBAIPlayerHealth>().GotHit(player);
						}
						
						targethit.Add(hitCollider.transform);

						if(player.GetComponent<HBGenericPlayerController>().enabled)
						{
							player.GetComponent<HBGenericPlayerController>().SwordHitEnemyEffects();
						}
					}
				}
				
				if(hitCollider.tag == "Shield" && transform.name=="SwordColliderEnemy")
				{
					Debug.Log(hitCollider.tag);
					GameObject sparkEffect=new GameObject("HitCollider");
					sparkEffect.transform.position=collider.ClosestPointOnBounds(hitCollider.transform.position);
					Destroy(sparkEffect);

				}
				
				// Players and helpers take damage only from an object named "SwordColliderEnemy",
				// with the same once-per-target rule.
				if(hitCollider.tag == "Player" || hitCollider.tag == "PlayerHelper")
				{
					if(transform.name=="SwordColliderEnemy")
					{
						Debug.Log(hitCollider.name);
						if(targethit.Count>0)
						{
							
							if(targethit.Contains(hitCollider.transform))
							{
								return;
							}
							else
							{
								hitCollider.transform.GetComponent<HBGenericPlayerHealth>().GotHit(player);
								targethit.Add(hitCollider.transform);
							}
						}
						else
						{
							hitCollider.transform.GetComponent<HBGenericPlayerHealth>().GotHit(player);
							targethit.Add(hitCollider.transform);
						}
					}
				}
				
			}
		
	}
	
	//***************************************************
	// Describe：Spawn the Spark Effects.
	//***************************************************
	public void SparkEffects()
	{
		if(effect_hitDefend)
		{
			// ClosestPointOnBounds returns the position itself when it lies inside the collider's
			// bounds, so in that case the effect appears at the sword's own origin.
			effect_hitDefend.Spawn(collider.ClosestPointOnBounds(transform.position), Quaternion.identity);
		}
	}
}
