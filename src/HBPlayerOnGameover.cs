/*
 * Plays a character's victory animation at game over. It snaps the character to the ground on wake
 * and picks a victory type when enabled. It fires Victory after half a second, then re-fires it
 * with a random type from 1 to 3 once a VictoryTag state passes 70%.
 */
using UnityEngine;
using System.Collections;

public class HBPlayerOnGameover : MonoBehaviour {

	public bool isHerocharacter = false;
	public int winAnimationType = 0;
	[SerializeField]
	private Animator animator;
	AnimatorStateInfo animatorStateInfo;
	/// <summary>
	/// Shared by every instance, so non-hero characters with type 0 get 1, 2, 3 in enable order;
	/// any disable resets it to 0.
	/// </summary>
	public static int helperPlayer = 0;
	void Awake () {
		if (animator == null) {
			animator = GetComponent<Animator>();
		}
		transform.position = HBTerrainUtility.GetGroundForCharecterController (transform.position, 0.01f, GetComponent<CharacterController> ());
	}

	// Use this for initialization
	void Start () {
		Debug.Log ("HelperPlayer " + helperPlayer);
	}

	void FixedUpdate () {
		animatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
		if( animatorStateInfo.IsTag("VictoryTag") && animatorStateInfo.normalizedTime > 0.7f){
			animator.SetTrigger("Victory");
			animator.SetInteger("VictoryType", Random.Range(1 ,4));
			return;
		}
	}

	void OnEnable() {
		if (isHerocharacter) {
			animator.SetBool ("IsHero", true);
		} else {
			animator.SetInteger ("VictoryType", ChooseTypeofAnimation ());
		}
		StartCoroutine (StartAnimation ());
	}

	IEnumerator StartAnimation() {
		yield return new WaitForSeconds(0.5f);
		animator.SetTrigger("Victory");
	}

	int ChooseTypeofAnimation() {
		if (winAnimationType == 0) {
			helperPlayer++;
		} else {
			helperPlayer = winAnimationType;
		}
		return helperPlayer;
	}

	void OnDisable() {
		helperPlayer = 0;
	}
}
