/*
 * Drives a player character in Unity by turning keyboard, joystick or UI-button input into
 * Animator parameters for moving, turning, sword attacks, blocking, special attacks and hit
 * reactions. Update or the UI callbacks only set input fields and flags. FixedUpdate consumes
 * them: it casts a ground ray, checks the game-over and game-start state, and then runs
 * MovementManagement, which sets the block state, reads the animator state, and calls
 * AttackManagement and the virtual SwordColloiderManagement in that order. Methods that take an
 * int, where 1 means on, open and close sword colliders and attack windows, and AttackManagement
 * reads those windows on the next attack press.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HBGenericPlayerController : MonoBehaviour
{

	/// <summary>
	/// Used as the Lerp factor per step in Rotating. With 15 and a 0.02 s step, each step covers
	/// 0.3 of the remaining angle.
	/// </summary>
	public float turnSmoothing = 15f;//速度衰减
	public float speedDampTime = 0.1f;

	/// <summary>
	/// Length of the ray cast downward from the collider's centre height in FixedUpdate. With no
	/// hit within this distance the player is not grounded, so movement and attacks are skipped.
	/// </summary>
	public float groundedDistance = 1.5f; //贴地距离
	public LayerMask groundLayers = -1;	//点击碰撞层

	public enum WeaponState{
		Sword,
		Bow
	};
	public WeaponState weaponState;

	public Collider swordCollider;
	public double sword1ColloiderBeginTime = 0.27;//第一把剑Collider开始时间
	public double sword1ColloiderEndTime = 0.6;//第一把剑Collider开始时间结束
	public Collider secondSwordCollider;
	public double sword2ColloiderBeginTime = 0.27;//第二把剑Collider开始时间
	public double sword2ColloiderEndTime = 0.6;//第二把剑Collider开始时间结束

	/// <summary>
	/// Awake sets this to true. While it is true, Update ignores the keyboard axes and only
	/// SetJoyStickValue supplies movement input.
	/// </summary>
	public bool isUsingJoystick;

	public bool isGotKilled;

	/// <summary>
	/// While true, Update and SetJoyStickValue take no movement or keyboard input.
	/// </summary>
	public bool isCharacterSwitched;

	/// <summary>
	/// Set by DoSpecialAttackAnimation and cleared when the special-attack state starts leaving.
	/// While it is set, PlayerGotHitAnim reports no damage.
	/// </summary>
	public bool isSpecialAttackCalled;
	public bool isInDefendmode;
	public HBSpecialAttackSword script_SpecialAttackSword;

	public Material getHitMat;
	public Transform attackTarget;

	private bool isSwordSwinged;

	[SerializeField]
	private AudioSource audiosource;

	protected Animator player_animator;//玩家动画控制
	protected Transform player_transform;//玩家transform
	private Rigidbody player_rigidbody;//玩家刚体
	private CharacterController player_collider;//管理玩家Collider的类
	private float animatorSpeed;
	private RaycastHit groundHit;//贴地碰撞
	//键盘或遥控外设操作值
	protected float input_horizontal;//横向
	protected float input_vertical; //纵向
	protected bool doUsePrimWeapon;//z
	protected bool doUseSecWeapon;//x
	protected bool doSpecialAttack;//空格
	private bool grounded;
	private float lastComboAttackTime;//上一次连招攻击时间
	private int comboAttackCount; //连招数

	/// <summary>
	/// The MovementManagement step refreshes these before AttackManagement runs, so both that
	/// method and the virtual collider hook read the same frame's state.
	/// </summary>
	protected AnimatorStateInfo player_animstateInfo;
	protected AnimatorStateInfo player_NextAnimstateInfo;
	protected AnimatorTransitionInfo player_animTransInfo;

	/// <summary>
	/// Eased toward 1 while block is held and toward 0 when released, and clamped to [0,1].
	/// FixedUpdate copies it into blockclampSpeed.
	/// </summary>
	private float valuesButtonPressed;
	public float buttonPressedDamping = 2f;

	/// <summary>
	/// Half-width in degrees of the arc in front of the player where enemies are picked. The signed
	/// angle is at most ±180, so 120 accepts a 240° arc.
	/// </summary>
	public float focusAngle = 120f;
	public float finisherAttackMinDistance;
	public float finisherAttackMaxDistance;
	public float blocktimestamp1 = 0.5f;
	public float blocktimestamp2 = 0.4f;
	public float blockclampSpeed;

	public bool disableGetHit;
	protected bool gotHitFromBehind;

	public Color getHitColor;
	public SkinnedMeshRenderer thisMaterial;
	private bool isColor;

	public float temptestspeed = 0.5f;

	public bool isInCombeMode;
	/// <summary>
	/// Attack windows opened by ComboAtttackMode and SecondSwordAttack with 1. The next primary
	/// press consumes them, and PlayerGotHitAnim cancels them.
	/// </summary>
	private bool canDoComboattack;
	private bool canDoSecondAttack;

	/// <summary>
	/// Random targets from 0 to 3. A sound plays only when a fresh roll matches the target, which
	/// is about one time in four.
	/// </summary>
	private int playOnlySometimeEffortCount;
	private int playOnlySometimeHitCount;

	public Transform effects_Shield;
	public Transform effects_specialAttackExplode;
	public Xft.XWeaponTrail SimpleTrail;
	public GameObject swordEffectParent;
	public GameObject swordEffects;

	public GameObject effect_OrcComboParent;
	public GameObject effect_OrcComboFinish;

	/// <summary>
	/// Divisor in DoSpecialAttackAnimation. The default 0.2 turns the cap of 25 into a weapon power
	/// of 125.
	/// </summary>
	public float powerforspecial = 0.2f;
	protected int powerForSpecialAttack;
	protected float powerForSpecialAttackArrow;

	private void Awake ()
	{
		isUsingJoystick = true;
	}
	public void Start ()
	{


		// The pool must exist before ComboFinishEffectOrc spawns from it.
		if(effect_OrcComboFinish)
			effect_OrcComboFinish.transform.CreatePool();

		if (SimpleTrail) {
			SimpleTrail.Init ();
		}

		// With no AudioSource on the object, only an error is logged and audiosource keeps its
		// serialized value, which is why the sound methods test it before use.
		if (!GetComponent <AudioSource>()) {
			Debug.LogError (":-( Add AudioSource in this Transform object. " + transform.name);
		} else if (audiosource == null) {
			audiosource = GetComponent <AudioSource>();
		}

		// Registers this controller on the shared singleton so other code can reach the active
		// player.
		HBMonoDevelopSingleton.Instance.s_playerController = this;
		player_animator = GetComponent <Animator> ();
		player_transform = GetComponent <Transform> ();
		player_collider = GetComponent <CharacterController> ();
		// Snaps the spawn position onto the ground with a 0.01 offset before play begins.
		player_transform.position = HBTerrainUtility.GetGroundSpawnPoint(transform.position, 0.01f);
		animatorSpeed = player_animator.speed;
	}

	void OnEnable ()
	{
		// On enable the arrow indicator appears after more than 6 s played and 3 s moved. Update
		// repeats the check with a 5 s threshold, so the indicator comes back after OnDisable
		// hides it.
		if (HBBattleManager.instance.GetComponent<HBScoreManager> ().totalTimePlayed > 6f &&
		    HBBattleManager.instance.GetComponent<HBScoreManager> ().totalTimeMoved > 3f) {
			HBBattleManager.instance.arrowIndicator.gameObject.SetActive (true);
		}
	}

	public bool Grounded {
		get { return grounded; }
	}

	public bool DoSpecialAttack {
		get { return doSpecialAttack; }
		set {
			doSpecialAttack = value;
		}
	}

	public void Update ()
	{
		if (HBBattleManager.instance.GetComponent<HBScoreManager> ().totalTimePlayed > 5f &&
		    HBBattleManager.instance.GetComponent<HBScoreManager> ().totalTimeMoved > 3f) {
			HBBattleManager.instance.arrowIndicator.gameObject.SetActive (true);
		}

		if (!isCharacterSwitched) {
			if (!isUsingJoystick) {
				input_horizontal = Input.GetAxis ("Horizontal");
				input_vertical = Input.GetAxis ("Vertical");
                
				// Key down only sets the flag; AttackManagement clears it after acting. X works as
				// a hold: true on press, false on release.
				if (Input.GetKeyDown (KeyCode.Z)) {
					doUsePrimWeapon = true;
				}

				if (Input.GetKeyDown (KeyCode.X)) {
					doUseSecWeapon = true;
					Debug.Log ("Attack button pressed");
				}
				if (Input.GetKeyUp (KeyCode.X)) {
					doUseSecWeapon = false;
					Debug.Log ("Attack button pressed");
				}
			}
		}
	}

	void FixedUpdate ()
	{
		if (player_animator) {
			// The ray starts at the collider's centre height and points down. For example, with
			// center.y 1 and a distance of 1.5, ground up to 0.5 below the pivot counts as
			// grounded.
			grounded = Physics.Raycast (player_transform.position + (player_transform.up * player_collider.center.y), 
			player_transform.up * -1f, out groundHit, groundedDistance, groundLayers);
			player_animator.SetBool ("Grounded", grounded);
		}

		// After game over the hit parameters are cleared and the method returns before movement.
		// Until canGamestart is true it also returns, so no input is acted on.
		if (HBMonoDevelopSingleton.Instance.isGameOver) {
			if (HBMonoDevelopSingleton.Instance.isVictory) {
				player_animator.SetBool ("GameOver", true);
				player_animator.SetBool ("GotHit", false);
				player_animator.SetBool ("KnockBack", false);
			} else {
				player_animator.SetBool ("GameOver", true);
				player_animator.SetBool ("GotHit", false);
				player_animator.SetBool ("KnockBack", false);
			}
			return;
		} else if(HBMonoDevelopSingleton.Instance.canGamestart){
			if(player_animator.GetBool("StartGameplay") == false){
				player_animator.SetBool("StartGameplay", true);
			}
		} else{
			return;
		}

		// Attacks are handled inside MovementManagement, so they only happen while the player is
		// grounded and not killed.
		if (grounded && !isGotKilled) {
			MovementManagement ();
		}

		if (isGotKilled) {
			GotKilled ();
		}

		if (doUseSecWeapon) {
			// Aiming at 2 rather than 1 lets the value reach the clamp in finite time. With
			// damping 2 and a 0.02 s step, the value goes 2 − 2·0.96ⁿ and hits 1 after about 17
			// steps (≈0.34 s). Release mirrors this toward −1, reaching 0 in the same number of
			// steps.
			valuesButtonPressed = Mathf.Lerp (valuesButtonPressed, 2f, Time.deltaTime * buttonPressedDamping);
			if (valuesButtonPressed > 1f) {
				valuesButtonPressed = 1f;
			}
			blockclampSpeed = valuesButtonPressed;
		} else {
			valuesButtonPressed = Mathf.Lerp (valuesButtonPressed, -1f, Time.deltaTime * buttonPressedDamping);
			if (valuesButtonPressed < 0f) {
				valuesButtonPressed = 0f;
			}
			blockclampSpeed = valuesButtonPressed;
		}
	}

	/// <summary>
	/// Hook that runs each movement step right after AttackManagement, with the fresh animator
	/// snapshot. It is empty here.
	/// </summary>
	protected virtual void SwordColloiderManagement ()
	{
	}


	/// <summary>
	/// Vector3.Angle gives an unsigned 0–180. The sign comes from the side of up×forward the
	/// direction lies on, so right is positive and left is negative. Unity's Mathf.Sign returns 1
	/// for 0, so a direction exactly ahead or behind is positive.
	/// </summary>
	private float AngleBetweenTwoVectors (Vector3 referenceForward, Vector3 newDirection)
	{
		Vector3 referenceRight = Vector3.Cross (Vector3.up, referenceForward);
		//get the angle from reference world forward to a new direction that is clamped to the horizontal plane.
		float angle = Vector3.Angle (newDirection, referenceForward);
		float sign = Mathf.Sign (Vector3.Dot (newDirection, referenceRight));
		return sign * angle;
	}

	/// <summary>
	/// An enemy qualifies only if it still has a parent, lies within 2 units and falls inside
	/// ±focusAngle of the player's forward.
	/// </summary>
	private bool IsEligibleTarget (Transform enemy)
	{
		if (enemy == null)
			return false;
		if (enemy.parent == null)
			return false;
		
		float distance = Vector3.Distance (enemy.transform.position, player_transform.position);
		if (distance < 2f) {
			float angleToEnemy = AngleBetweenTwoVectors (player_transform.forward, enemy.transform.position - player_transform.position);
			if (angleToEnemy < focusAngle && angleToEnemy > -focusAngle) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Picks the active enemy within 2 units that has the smallest absolute angle, inside the focus
	/// arc. For enemies at −30° and 10° it picks 10°. Starting the pivot at 360 lets the first
	/// candidate win, a tie keeps the earlier one, and it returns null when no enemy qualifies.
	/// </summary>
	private Transform GetFrontMostEnemy ()
	{
		float pivotAngle = 360f;
		Transform chosenEnemy = null;
		foreach (Transform enemy in HBEnemyManager.instance.GetActiveEnemyGroup ()) {
			float distance = Vector3.Distance (enemy.transform.position, player_transform.position);
			if (distance < 2f) {

				float angleToEnemy = AngleBetweenTwoVectors (player_transform.forward, enemy.transform.position - player_transform.position);
				if (Mathf.Abs (angleToEnemy) < pivotAngle && angleToEnemy < focusAngle && angleToEnemy > -focusAngle) {
					pivotAngle = Mathf.Abs (angleToEnemy);
					chosenEnemy = enemy;
				}
			}
		}
		return chosenEnemy;
	}

	public virtual Transform GetAttackTarget ()
	{
		// A target that has lost its parent is treated as gone and is cleared before being
		// returned.
		if (attackTarget != null && attackTarget.parent == null) {
			attackTarget = null;
		}
		return attackTarget;
	}

	public bool CanMakeFinisherMove ()
	{
		return false;
	}

	protected virtual void AttackManagement ()
	{
		// A one-shot request from DoSpecialAttackAnimation or DoSpecialAttackBowAnimation. It is
		// cleared here, and hits are ignored from this point on.
		if (doSpecialAttack) {
			if (weaponState == WeaponState.Sword) {
				player_animator.SetBool ("SpecialAttackSword", true);
			}
			isInCombeMode = false;
			disableGetHit = true;
			doSpecialAttack = false;
		}

		if (doUsePrimWeapon) {
			// Returning here also skips the special-attack exit and the hit reset below for this
			// step, and doUsePrimWeapon stays set until blocking stops.
			if (isInDefendmode) {
				return;
			}

			isInCombeMode = false;
			if (CanMakeFinisherMove ()) {
				if(player_animator.GetBool("Finisher") == false){
					player_animator.SetBool ("Finisher", true);
					StartCoroutine(TurnOffCurrentPlayingAnimator("Finisher", 0.1f));

					// find frontmost target and LookAt
					Transform enemy = GetFrontMostEnemy ();
					if (enemy != null)
						player_transform.LookAt (enemy);

					HBBattleManager.instance.gameplayUiController.CheckForComboAttack ();
				}
			} else {
				//判断继续有攻击动画播放时，不可以再次触发 update会频繁刷新操作值
				if (player_animator.GetBool ("SwordAttack1") == false) {
					// The integer overload excludes the upper bound, so SwordType is 1 or 2.
					player_animator.SetInteger("SwordType", Random.Range(1,3));
					player_animator.SetBool ("SwordAttack1", true);
					Debug.Log ("Attacked");
					HBFlurryManager.Instance.LogEvent("Play_Attack", false);
					// Clearing the bool after 0.3 s makes it act like a trigger. The GetBool check
					// above blocks a re-trigger during that time.
					StartCoroutine(TurnOffCurrentPlayingAnimator("SwordAttack1", 0.3f));
					Transform enemy = GetFrontMostEnemy ();
					if (enemy != null)
						player_transform.LookAt (enemy);
					attackTarget = enemy;

					HBBattleManager.instance.gameplayUiController.CheckForComboAttack ();
				}
			}
			// Runs in the same press as the first-attack branch, so an open window adds the second
			// swing on top.
			if (canDoSecondAttack) {
				player_animator.SetBool ("SwordAttack2", true);
				canDoSecondAttack = false;
				isInCombeMode = false;
				StartCoroutine(TurnOffCurrentPlayingAnimator("SwordAttack2", 0.3f));

				Transform enemy = GetFrontMostEnemy ();
				if (enemy != null)
					player_transform.LookAt (enemy);
				attackTarget = enemy;

				HBBattleManager.instance.gameplayUiController.CheckForComboAttack ();
				
			}
			
			if (canDoComboattack) {
				canDoComboattack = false;
				isInCombeMode = true;
				player_animator.SetBool ("SwordAttackCombo", true);
				StartCoroutine(TurnOffCurrentPlayingAnimator("SwordAttackCombo", 0.3f));
				HBFlurryManager.Instance.LogEvent("Play_Combo", false);
			}
			doUsePrimWeapon = false;
		}

		// Once the special attack state starts leaving, at any point of its clip, the flag is
		// cleared, the weapons are reset and hits on the player count again.
		if (player_animator.IsInTransition (0) && player_animstateInfo.IsTag ("SpecialAttackSword")) {
			player_animator.SetBool ("SpecialAttackSword", false);
			swordCollider.transform.GetComponent<HBWeaponSword> ().OnSpecialAttackDeActive ();
			if (secondSwordCollider) {
				secondSwordCollider.transform.GetComponent<HBWeaponSword> ().OnSpecialAttackDeActive ();
			}
			isSpecialAttackCalled = false;
		}

		// Once a Hit-tagged state is playing, the hit parameters are cleared so the reaction does
		// not play again.
		if (player_animstateInfo.IsTag ("Hit")) {
			gotHitFromBehind = false;
			player_animator.SetBool ("GotHit", false);
			player_animator.SetBool ("KnockBack", false);
			player_animator.SetInteger ("HitType", 0);
		}
	}

	protected IEnumerator TurnOffCurrentPlayingAnimator(string _parameterName, float _delay){
		yield return new WaitForSeconds(_delay);
		player_animator.SetBool(_parameterName, false);
	}

	private void MovementManagement ()
	{
		// Any non-zero input counts as movement time, and the arrow-indicator checks read that
		// total.
		if (input_horizontal != 0f || input_vertical != 0f) {
			HBBattleManager.instance.GetComponent<HBScoreManager> ().totalTimeMoved += Time.deltaTime;
			if (!isInDefendmode) {
				//移动动画
				if (!player_animstateInfo.IsTag ("SwordAttack")) {
					Rotating (input_horizontal, input_vertical);
				}
				// Speed eases toward 5.5 whatever the input's size. Blocking below then overrides
				// it to 0.
				player_animator.SetFloat ("Speed", 5.5f, speedDampTime, Time.deltaTime);
				if (weaponState == WeaponState.Sword) {
					player_animator.SetBool ("SwordState", true);
				}
			}
		} else {
			player_animator.SetFloat ("Speed", 0f);
			if (player_animator.GetBool ("SwordState")) {
				player_animator.SetBool ("SwordState", false);
			}
		}
    
		// Block turns on once the eased value passes 0.01, so a quick tap still blocks briefly and
		// release takes about 17 steps to clear.
		if (blockclampSpeed > 0.01f) {
			player_animator.SetBool ("Block", true);
			player_animator.SetFloat ("DefendHold", blockclampSpeed);
			disableGetHit = true;
			isInDefendmode = true;
			player_animator.SetFloat ("Speed", 0f);
			player_animator.SetBool ("SwordState", false);
			DefendModeShiled (true);
			isInCombeMode = false;
			HBFlurryManager.Instance.LogEvent("Play_Defend", false);
		} else {
			player_animator.SetBool ("Block", false);
			player_animator.SetFloat ("DefendHold", 0f);
			disableGetHit = false;
			isInDefendmode = false;
			DefendModeShiled (false);
		}

		// Read after the block parameters are set and before AttackManagement, so the attack code
		// sees this step's state.
		player_animstateInfo = player_animator.GetCurrentAnimatorStateInfo (0);
		player_NextAnimstateInfo = player_animator.GetNextAnimatorStateInfo (0);
		player_animTransInfo = player_animator.GetAnimatorTransitionInfo (0);
		AttackManagement ();
		SwordColloiderManagement ();
    
		// PushBack ends past 70% of its clip, and hits count again from then on.
		if (player_animstateInfo.IsName ("PushBack") && player_animstateInfo.normalizedTime > 0.7f) {
			player_animator.SetBool ("PushBack", false);
			disableGetHit = false;
		}
	}
	/// <summary>
	/// FixedUpdate calls this every step while the player is killed, in place of movement. It only
	/// clears the hit parameters.
	/// </summary>
	public void GotKilled ()
	{
		player_animstateInfo = player_animator.GetCurrentAnimatorStateInfo (0);
		if (player_animstateInfo.IsTag ("Hit")) {
			player_animator.SetBool ("GotHit", false);
			player_animator.SetBool ("KnockBack", false);
			player_animator.SetInteger ("HitType", 0);
		}
	}
	public void SetJoyStickValue (Vector2 joystickValue)
	{
		if (!isCharacterSwitched) {
			if (isUsingJoystick) {
				input_horizontal = joystickValue.x;
				input_vertical = joystickValue.y;
			}
		}
	}
	/// <summary>
	/// Only KeyZ affects state: it sets the primary attack to isKey.
	/// </summary>
	public void OnButtonDown (string buttonName, bool isKey)
	{
		switch (buttonName) {
			case "KeyZ":
			doUsePrimWeapon = isKey;
				break;
			case "KeyX":
				break;
			case "KeySpace":
				break;
			case "KeyQ":
				break;
		}
		StartCoroutine (DisablePressedButton ());
	}

	public void OnButtonUp (string buttonName, bool isKey)
	{
		switch (buttonName) {
			case "KeyZ":
				break;
			case "KeyX":
				break;
			case "KeySpace":
				break;
			case "KeyQ":
				break;
		}
	}

	/// <summary>
	/// Sets the block flag that FixedUpdate eases into blockclampSpeed.
	/// </summary>
	public void BlockButtonPressed (bool isPressed)
	{
		Debug.Log ("BlockButtonPressed " + isPressed);
		doUseSecWeapon = isPressed;
	}

	public void AttackButtonPressed (bool isPressed)
	{
		Debug.Log ("Attack button pressed");
		doUsePrimWeapon = isPressed;
		StartCoroutine (DisablePressedButton ());
	}

	private IEnumerator DisablePressedButton ()
	{
		yield return new WaitForSeconds (0.05f);
	}
    
	/// <summary>
	/// Returns whether the hit should damage. During a special attack it returns false and changes
	/// nothing. Otherwise it cancels pending attack windows and disables both sword colliders.
	/// </summary>
	public bool PlayerGotHitAnim ()
	{
		bool damagePlayer = false;
		if (!isSpecialAttackCalled) {
			canDoSecondAttack = false;
			canDoComboattack = false;
			player_animator.SetBool ("GotHit", true);
			if (swordCollider != null) {
				swordCollider.enabled = false;
			}
			if (secondSwordCollider != null) {
				secondSwordCollider.enabled = false;
			}
			damagePlayer = true;
		}
		return damagePlayer;
	}

	/// <summary>
	/// Reads the animator's Block flag, which follows the eased value rather than the raw button.
	/// </summary>
	public bool PlayerIsBlocking ()
	{
		bool isBlocking = false;
		if (player_animator.GetBool ("Block")) {
			isBlocking = true;
		}
		return isBlocking;
	}

	/// <summary>
	/// disableGetHit is set while blocking, swinging, pushed back or during a special attack.
	/// </summary>
	public bool IgnoreHit ()
	{
		return disableGetHit;
	}

	/// <summary>
	/// Cancels any block, restores normal animator speed and plays hit type 1 or 2.
	/// </summary>
	public void GotHitFromBehind ()
	{
		gotHitFromBehind = true;
		player_animator.SetBool ("Block", false);
		isInDefendmode = false;
		player_animator.speed = 1f;
		player_animator.SetBool ("GotHit", true);
		player_animator.SetInteger ("HitType", Random.Range(1,3));
	}

	/// <summary>
	/// isColor stops overlapping swaps. Without it, a second call would save the hit material as
	/// the one to restore.
	/// </summary>
	private IEnumerator GotHitChangeColor ()
	{
		if(isColor == false){
			isColor = true;
			getHitMat.color = getHitColor;
			Material _mat = thisMaterial.material;
			thisMaterial.material = getHitMat;
			yield return new WaitForSeconds (0.4f);
			thisMaterial.material = _mat;
			isColor = false;
		}
		yield return null;
	}

	public void HitOnBlock ()
	{
		Debug.Log ("Is Hit Back for block...");
		player_animator.SetBool ("PushBack", true);
		disableGetHit = true;
	}

	/// <summary>
	/// LookRotation of the negated input makes the player face opposite the raw stick direction.
	/// Quaternion.Lerp clamps t to 1, so large step times snap to the target rotation.
	/// </summary>
	private void Rotating (float horizontal, float vertical)
	{
		// Create a new vector of the horizontal and vertical inputs.
		Vector3 targetDirection = new Vector3 (horizontal, 0, vertical);
		// Create a rotation based on this new vector assuming that up is the global y axis.
		Quaternion targetRotation = Quaternion.LookRotation (-targetDirection, Vector3.up);
		// Create a rotation that is an increment closer to the target rotation from the player's rotation.
		Quaternion newRotation = Quaternion.Lerp (transform.rotation, targetRotation, turnSmoothing * Time.deltaTime);
		// Change the players rotation to this new rotation.
		player_transform.rotation = newRotation;
	}

	/// <summary>
	/// Resets the animator flags and both colliders. It expects an HBPlayerSwitchController on the
	/// same object.
	/// </summary>
	public void OnDisable ()
	{
		player_animator.SetBool ("SwordState", false);
		player_animator.SetFloat ("Speed", 0);
		player_animator.SetBool ("SpecialAttackSword", false);
		if(HBBattleManager.instance.arrowIndicator != null){
			HBBattleManager.instance.arrowIndicator.gameObject.SetActive (false);
		}
		SwordSwing (0);
		SecondSwordSwing (0);
		if (player_transform.GetComponent<HBPlayerSwitchController> ().isMainCharacter) {
			if (swordCollider != null) {
				swordCollider.transform.GetComponent<HBWeaponSword> ().OnSpecialAttackDeActive ();
			}
			if (secondSwordCollider != null) {
				secondSwordCollider.transform.GetComponent<HBWeaponSword> ().OnSpecialAttackDeActive ();
			}
		}
		isInCombeMode = false;
	}

	public void DeathOnBlock ()
	{
		player_animator.speed = 1f;
		player_animator.SetBool ("Block", false);
		isInDefendmode = false;
	}

	/// <summary>
	/// 1 enables the collider and makes the player ignore hits, and any other value disables both.
	/// SecondSwordSwing shares disableGetHit, so ending either swing lets hits through again.
	/// </summary>
	public void SwordSwing (int swordSwing)
	{
		if (swordCollider == null) {
			return;
		}
		Debug.Log ("SwordSwinged " + swordSwing);
		if (swordSwing == 1) {
			swordCollider.enabled = true;
			disableGetHit = true;
		} else {
			swordCollider.enabled = false;
			disableGetHit = false;
		}
	}
	public void SecondSwordSwing (int swordSwing)
	{
		if (secondSwordCollider == null) {
			return;
		}
		Debug.Log ("SwordSwinged " + swordSwing);
		if (swordSwing == 1) {
			secondSwordCollider.enabled = true;
			disableGetHit = true;
		} else {
			secondSwordCollider.enabled = false;
			disableGetHit = false;
		}
	}

	public void ComboAtttackMode (int doCombo)
	{
		Debug.Log ("ComboAtttackMode " + doCombo);
		if (doCombo == 1) {
			canDoComboattack = true;
		} else {
			canDoComboattack = false;
		}
	}

	public void SecondSwordAttack (int doAttack)
	{
		if (doAttack == 1) {
			canDoSecondAttack = true;
		} else {
			canDoSecondAttack = false;
		}
	}

	/// <summary>
	/// Turning the special collider on with 1 also spawns the explosion effect.
	/// </summary>
	private void SpecialSwordColliderEnable (int _isactive)
	{
		swordCollider.transform.GetComponent<HBWeaponSword> ().SpecialSwordColliderEnable (_isactive == 1);
		if (_isactive == 1) {
			SpecialAttackExplode();
		}
	}

	private void SpecialSecondSwordColliderEnable (int _isactive)
	{
		secondSwordCollider.transform.GetComponent<HBWeaponSword> ().SpecialSwordColliderEnable (_isactive == 1);
	}

	/// <summary>
	/// The orc combo effect plays only on objects whose name contains "HBBlog".
	/// </summary>
	private void ComboEffects ()
	{
		if (transform.name.Contains ("HBBlog")) {
			ComboFinishEffectOrc ();
		}
	}

	/// <summary>
	/// Puts the time scale back to 1 and stops the special attack's slow motion and camera shake.
	/// </summary>
	private void OnCompleteSpecialAttack ()
	{
		HBBattleManager.instance.gameplayUiController.SpecialAttackEnd ();
		HBPlayerManager.instance.playerMainCamera.ShakeCamera (false);
		Time.timeScale = 1f;
		HBBattleManager.instance.canStartSpecialAttackSlowMotion = false;
	}

	/// <summary>
	/// When the combo finisher is turned off with 0, combo mode ends too.
	/// </summary>
	private void FinishCombo (int active)
	{
		swordCollider.GetComponent<HBWeaponSword> ().EnableComboFinisher (active == 1);
		if (active == 0) {
			isInCombeMode = false;
		}
	}

	/// <summary>
	/// With a sword, the weapon plays its own sound. Without one, the shared sound controller plays
	/// it.
	/// </summary>
	private void AtttackSound ()
	{
		if (swordCollider) {
			swordCollider.GetComponent<HBWeaponSword>().PlaySound();
		} else {
			HBGameplaySoundController.instance.PlayAttackSound(audiosource, transform.name);
		}
	}

	/// <summary>
	/// Each call rolls 0–3 against the stored target and re-rolls the target on a match.
	/// </summary>
	private void EffortSound ()
	{
		int effort = Random.Range(0,4);
		if (effort == playOnlySometimeEffortCount) {
			playOnlySometimeEffortCount = Random.Range(0,4);
			if (audiosource) {
				HBGameplaySoundController.instance.PlayEffortSound (audiosource, transform.name);
			}
		}
	}
	
	private void PlaySoundGotHit(){
		int hurtEffort = Random.Range(0,4);
		if (hurtEffort == playOnlySometimeHitCount) {
			playOnlySometimeHitCount = Random.Range(0,4);
			if (audiosource) {
				HBGameplaySoundController.instance.PlayHitSound (audiosource, transform.name);
			}
		}
	}
	
	private void PlayDeathSound(){
		if (audiosource) {
			HBGameplaySoundController.instance.PlayDeathSound (audiosource, transform.name);
		}
	}
	
	private void PlaySpecialAttackSound(){
		if (audiosource) {
			HBGameplaySoundController.instance.PlaySpecialAttackSound (audiosource, transform.name);
		}
	}
	
	private void DefendModeShiled(bool isActive){
		if (effects_Shield) {
			effects_Shield.gameObject.SetActive(isActive);
		}
	}
	
	/// <summary>
	/// Clones the template at its own position with no rotation and activates it, so the template
	/// itself can stay inactive.
	/// </summary>
	private void SpecialAttackExplode(){
		if (effects_specialAttackExplode) {
			GameObject _go = (GameObject) Instantiate (effects_specialAttackExplode.gameObject,
				effects_specialAttackExplode.position, Quaternion.identity);
			_go.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Any value other than 1 fades the trail out over 0.3 s.
	/// </summary>
	private void SimpleTrailMethod (int _active)
	{
		if (_active == 1) {
			SimpleTrail.Activate ();
		} else {
			SimpleTrail.StopSmoothly (0.3f);
		}
	}

	public void SwordHitEnemyEffects(){
		if (swordEffects) {
			var swordHitEnemyEffect = (GameObject)Instantiate (swordEffects, swordEffectParent.transform.position,
				swordEffectParent.transform.rotation);
			swordHitEnemyEffect.transform.parent = swordEffectParent.transform;
		}
	}

	/// <summary>
	/// Spawns from the pool created in Start, skips devices flagged as incompatible, and zeroes the
	/// local pose under the parent.
	/// </summary>
	private void ComboFinishEffectOrc(){
		if (effect_OrcComboFinish && !HBMonoDevelopSingleton.Instance.CheckNotCompatibleDevice ()) {
				var newContainer = effect_OrcComboFinish.transform.Spawn(effect_OrcComboParent.transform.position,
				                                         effect_OrcComboParent.transform.rotation);
				newContainer.parent = effect_OrcComboParent.transform;
				newContainer.localPosition = Vector3.zero;
				newContainer.localEulerAngles = Vector3.zero;
		}
	}

	private void UseSpecialAttack ()
	{
		// With 10 stored presses and an arrow value of 0.4, the power passed on is 10 + 10 = 20.
		// Other weapon states pass nothing.
		if (weaponState == WeaponState.Sword) {
			// The arrow strike's value (0 to 1) counts as up to the 25 presses that cap the mace's power.
			float finalPower = powerForSpecialAttack * 1f + powerForSpecialAttackArrow * 25f;
			script_SpecialAttackSword.UseSpecialAttack (finalPower);
		}
	}

	/// <summary>
	/// Caps presses at 25 and divides by powerforspecial: 30 presses become 25, then 125 at the
	/// default. A divisor of 0 gives float infinity.
	/// </summary>
	public virtual void DoSpecialAttackAnimation(int _specialPower){
		
		if (_specialPower >= 25) {
			_specialPower = 25;
		}
		powerForSpecialAttack = _specialPower;

		float finalPower = _specialPower / powerforspecial;
		swordCollider.transform.GetComponent<HBWeaponSword> ().OnSpecialAttackActive (finalPower);
		
		if (secondSwordCollider) {
			secondSwordCollider.transform.GetComponent<HBWeaponSword> ().OnSpecialAttackActive (finalPower);
		}
		doSpecialAttack = true;
		isSpecialAttackCalled = true;
	}

	/// <summary>
	/// Only the arrow value is stored. AttackManagement sets the special animator bool just for the
	/// sword state, but it still clears the flag and turns on hit immunity.
	/// </summary>
	public virtual void DoSpecialAttackBowAnimation(float _specialPower){
		powerForSpecialAttackArrow = _specialPower;
		doSpecialAttack = true;
	}
}
