/*
 * A Unity camera rig that follows a target's root bone each frame and hands the transform to
 * iTween tweens for scripted moves: hero entry, checkpoint focus, switching targets, special
 * attacks, victory and a shake. Update reads the input axes, then LateUpdate acts on
 * cameraMovementState and calls UpdateCameraMovement, which computes adjustPosition and
 * adjustRotation from the target's facing and two raycasts. It writes them to the transform only
 * while following is enabled and no switch or shake holds the camera. Tween sequences chain
 * through iTween oncomplete callbacks named by string, so those method names must stay in step.
 * One-shot flags stop repeated calls from restarting a running tween, and the completion callbacks
 * re-arm them.
 */
using UnityEngine;
using System.Collections;

public class HBCameraController : MonoBehaviour {

	public enum CameraState
	{
		FollowPlayerControllerState,
		HeroEntryState,
		CheckPointBreakState,
		IdleMode,
		FollowHeroState,
		SpecialAttackEnterState,
		SpecialAttackExitState,
		MoveTowardsPlayer,
		BackToNormalPos,
		GetToCheckpoint,
		CheckpointbreakState,
		SwitchCamera,
		VictoryCelebration,
	}
	public CameraState cameraState;

	/// <summary>
	/// Drives LateUpdate: InControllerState turns following on, NormalState and VictoryState turn
	/// it off, HeroEntryState runs MoveCameraUpdate and CameraShake runs OnUpdateShakeCamera each
	/// frame.
	/// </summary>
	public enum CameraMovementState
	{
		InControllerState,
		NormalState,
		HeroEntryState,
		CameraShake,
		VictoryState,
	}
	public CameraMovementState cameraMovementState;

	/// <summary>
	/// Must carry an HBHumanoidController with rootBone assigned, because UpdateCameraMovement
	/// reads it every frame; its y rotation also picks the facing case.
	/// </summary>
	public Transform target;

	public float switchSpeed 		= 10;
	/// <summary>
	/// Lerp rate, scaled by Time.deltaTime, at which zAxis moves toward its goal.
	/// </summary>
	public float heightDamping 		= 2;
	public float cameraXDamping 	= 3;
	/// <summary>
	/// Side offset the camera drifts to when the target faces Right (positive) or Left (negative)
	/// and there is no horizontal input.
	/// </summary>
	public float maxCameraXpos 		= 2;

	/// <summary>
	/// Current z offset from the root bone; Start copies its Inspector value into originalZDistance
	/// as the baseline.
	/// </summary>
	public float zAxis 				= 3; 
	public float facingBackDist		= 3;
	/// <summary>
	/// Goal for zAxis in the Forward and Back cases; it is recomputed only on frames when the
	/// boundary ray hits, so otherwise the last goal stays.
	/// </summary>
	private float nextZDistance 	= 3;

	/// <summary>
	/// An absolute world height, not an offset, nudged each frame so the camera's distance to the
	/// ground below tends toward MinimumGroundHeight.
	/// </summary>
	private float yAxis 			= 3.14f;
	/// <summary>
	/// Serves as the desired ground distance, the lower clamp of the camera height, and the low end
	/// of the height range used to push the camera back.
	/// </summary>
	public float MinimumGroundHeight = 3.14f;

	/// <summary>
	/// True only when the vertical axis reads exactly 1; any partial push leaves it false.
	/// </summary>
	private bool isTargetMovingFront		= false;
	/// <summary>
	/// While true, UpdateCameraMovement leaves position alone so a switch tween owns it; rotation
	/// is still written.
	/// </summary>
	private bool isSwitching 				= false;
	/// <summary>
	/// Gates the position and rotation writes and the ground-height correction; LateUpdate sets it
	/// from cameraMovementState.
	/// </summary>
	private bool cameraControllerEnabled 	= true;
	public bool GetIsCameraSwitching {
		get{ return isSwitching; }
		set{ isSwitching = value; }
	}

	public float xAxis 						= 0;
	private float originalZDistance 		= 0;

	public float cameraAnimationHeight 		= 6;
	public float itween_cameraMoveSpeed 	= 10;
	public float itween_cameraRotaSpeed 	= 15;
	public iTween.EaseType itween_cameraMoveEase = iTween.EaseType.linear;
	public iTween.EaseType itween_cameraRotaEase = iTween.EaseType.linear;

	private TargetFacing targetDirection;
	private float horizontal;
	private float vertical;

	public float switchTime 				= 10;
	public LayerMask playarea;
	public LayerMask boundary;

	private Transform targetrootbone;


	/// <summary>
	/// While true, UpdateCameraMovement stops writing rotation so the shake is not overwritten.
	/// </summary>
	private bool canShakeCamera 			= false;
	public bool CanCameraShake {
		get{ return canShakeCamera; }
		set{ canShakeCamera = value; }
	}

	public float camerashakeTime = 2;
	public float shakeMagnitute = 2;



	/// <summary>
	/// Runs before the first LateUpdate, so originalZDistance holds the Inspector zAxis before any
	/// lerp changes it.
	/// </summary>
	void Start () {
		thisTransform = transform;
		Application.targetFrameRate = 60;
		originalZDistance = zAxis;
	}

	void Update () {
		horizontal = Input.GetAxis("Horizontal");
		vertical = Input.GetAxis("Vertical");

		if (vertical == 1) 
		{
			isTargetMovingFront = true;
		} else {
			isTargetMovingFront = false;
		}
	}

	/// <summary>
	/// Start overwrites this with the component's own transform, so a value set in the Inspector is
	/// replaced.
	/// </summary>
	[SerializeField]
	private Transform thisTransform;

	/// <summary>
	/// Recomputed every frame even when not applied; BringCameraToNormal reads them through
	/// GetAdjustPosition and GetAdjustRotation as its tween destination.
	/// </summary>
	Vector3 adjustPosition;
	Vector3 adjustRotation;


	/// <summary>
	/// Shared scratch goals for many tween methods; each overwrites them before use, so they carry
	/// nothing between methods.
	/// </summary>
	private Vector3 checkpoint_currentPosition;
	private Vector3 checkpoint_currentRotation;

	void LateUpdate()
	{
		switch (cameraMovementState) 
		{
		case CameraMovementState.InControllerState:
			cameraControllerEnabled = true;
			break;
		case CameraMovementState.NormalState:
			cameraControllerEnabled = false;
			break;
		case CameraMovementState.HeroEntryState:
			// HeroEntryMode has already turned following off, so UpdateCameraMovement below still
			// computes but does not move the camera.
			MoveCameraUpdate();
			break;

		case CameraMovementState.CameraShake:
			OnUpdateShakeCamera();
			break;
		case CameraMovementState.VictoryState:
			cameraControllerEnabled = false;
			break;

		}	

		// Runs in every state so adjustPosition and adjustRotation stay current for the getters.
		UpdateCameraMovement();
	}

	void UpdateCameraMovement()
	{
		// Only logs; it does not return, so the later read of targetrootbone.position depends on
		// rootBone being set.
		if(target.GetComponent<HBHumanoidController>().rootBone == null)
		{
			Debug.LogError("***** Attach Root Bone in HBHumanoidController First *******");
		}

		targetrootbone = target.GetComponent<HBHumanoidController>().rootBone ;


		targetDirection = GetTargetAngle ();


		RaycastHit hit;
		// Casts along world +Z from the main camera against the boundary layers; without a hit the
		// previous nextZDistance is kept.
		if (Physics.Raycast (Camera.main.transform.position, Vector3.forward, out hit, Mathf.Infinity, boundary.value))
		{
			Debug.DrawLine (Camera.main.transform.position, hit.point, Color.red);

			if (isTargetMovingFront) 
			{

				nextZDistance = originalZDistance;

			} else if (targetDirection == TargetFacing.Back) 
			{

				// Lower camera means a longer back distance. With originalZDistance 3, a camera at
				// y 3.5 gives 3 + 3 × (4.5 − 3.5) = 6; at y 4.5 it gives 3.
				float currentHeightOfCamera = thisTransform.position.y;
				float clampedHeight = returnValueBetweenBoundryValues (currentHeightOfCamera, MinimumGroundHeight, 4.5f);

				nextZDistance = originalZDistance + ( originalZDistance * ((4.5f - clampedHeight) / 1));

			} else {

				nextZDistance = originalZDistance;
			}

			// Keeps the goal in [originalZDistance, 6]; because the minimum is tested first, a
			// baseline above 6 always wins.
			nextZDistance = returnValueBetweenBoundryValues (nextZDistance, originalZDistance, 6f);
		}
			


			// Forward and Back ease toward nextZDistance and recenter x; Right and Left return z
			// to the baseline and swing x to the side.
			switch (targetDirection) {
			case TargetFacing.Forward:			

			zAxis = Mathf.Lerp (zAxis, nextZDistance, Time.deltaTime * heightDamping);
			xAxis = Mathf.Lerp (xAxis, 0, Time.deltaTime * cameraXDamping);

			break;
			case TargetFacing.Right:

			zAxis = Mathf.Lerp (zAxis, originalZDistance, Time.deltaTime * heightDamping);

			// The side offset only builds while the player is not steering; any horizontal input
			// pulls x back to centre.
			if (horizontal == 0)
				xAxis = Mathf.Lerp (xAxis, maxCameraXpos, Time.deltaTime * cameraXDamping);
			else 
				xAxis = Mathf.Lerp (xAxis, 0, Time.deltaTime * cameraXDamping);


			break;
			case TargetFacing.Back:

			zAxis = Mathf.Lerp (zAxis, nextZDistance, Time.deltaTime * heightDamping);
			xAxis = Mathf.Lerp (xAxis, 0, Time.deltaTime * cameraXDamping);

			break;
			case TargetFacing.Left:

			zAxis = Mathf.Lerp (zAxis, originalZDistance, Time.deltaTime * heightDamping);

			if (horizontal == 0)
				xAxis = Mathf.Lerp (xAxis, -maxCameraXpos, Time.deltaTime * cameraXDamping);
			else 
				xAxis = Mathf.Lerp (xAxis, 0, Time.deltaTime * cameraXDamping);
			
			break;
		}



		// The ray runs first, then the flag is tested. With MinimumGroundHeight 3.14 and a hit at
		// 2.14, the error is +1, and yAxis moves about deltaTime of it per frame, about 0.017 at
		// 60 fps.
		if (Physics.Raycast (Camera.main.transform.position, Vector3.down, out hit, 100, playarea.value) && cameraControllerEnabled) 
		{
			Debug.DrawLine (Camera.main.transform.position, hit.point, Color.yellow);

			float camDistFromGround = 0f;

			camDistFromGround = MinimumGroundHeight - hit.distance;

			yAxis = Mathf.Lerp (yAxis, yAxis + camDistFromGround, Time.deltaTime);
		}





		// x and z follow the root bone plus offsets; y is replaced by the absolute yAxis.
		adjustPosition = targetrootbone.position;
		adjustPosition.x += xAxis;
		adjustPosition.y = yAxis;
		adjustPosition.z += zAxis;

		// With MinimumGroundHeight 3.14 the height stays in [3.14, 5.44].
		adjustPosition.y = returnValueBetweenBoundryValues(adjustPosition.y, MinimumGroundHeight, MinimumGroundHeight + 2.3f);

		if(cameraControllerEnabled && !isSwitching)
			thisTransform.position = adjustPosition;


		var getCurrentHeight 	= adjustPosition.y;
		var rotaDist 			= 15f;
		// Pitch grows with height: y 3.3 gives 13°, y 5.44 gives about 24.1°; y 3.14 gives about
		// 12.2°, clamped up to 13.
		rotaDist = 13f + (13f*((getCurrentHeight - 3.3f)/2.5f));
		rotaDist = returnValueBetweenBoundryValues(rotaDist,13f, 30f);
		adjustRotation 		= thisTransform.eulerAngles;
		adjustRotation.x 	= rotaDist;
		// Yaw is fixed at 180, so the camera looks along world −Z toward a target it sits in front
		// of on +Z; roll is kept.
		adjustRotation.y 	= 180;

		adjustRotation.z 	= thisTransform.eulerAngles.z;

		// Unlike the position write, this ignores isSwitching, so pitch keeps tracking height
		// during a switch tween.
		if(cameraControllerEnabled && !canShakeCamera)	
			thisTransform.eulerAngles =	 adjustRotation;



	}

	public Vector3 GetAdjustPosition
	{
		get {return adjustPosition;}
	}
	public Vector3 GetAdjustRotation
	{
		get {return adjustRotation;}
	}

	void FollowControllerPlayer()
	{
		
	}
	/// <summary>
	/// The goal is the current pose raised to y 6 and pushed 2 along z; the rotation tween uses its
	/// own pitch of 25.
	/// </summary>
	void CheckpointMode()
	{
		checkpoint_currentPosition 				= thisTransform.position;
		checkpoint_currentRotation 				= thisTransform.localEulerAngles;
		checkpoint_currentPosition.y 			= 6f;
		checkpoint_currentPosition.z 			+= 2f;
		checkpoint_currentRotation.x 			= 25f;

		CameraAnimationCheckPointMode();

	}

	/// <summary>
	/// Cleared only by OnCompleteCameraAnim, the move tween's callback, so calls while the move
	/// runs start nothing.
	/// </summary>
	bool isCalledOneTime = false;
	void CameraAnimationCheckPointMode()
	{
		if (!isCalledOneTime) {
			isCalledOneTime = true;
			Hashtable hash = new Hashtable ();
			hash ["position"] 				= checkpoint_currentPosition;
			hash ["speed"] 					= itween_cameraMoveSpeed;
			hash ["easetype"] 				= itween_cameraMoveEase;
			// iTween sends this method name to oncompletetarget when the move ends.
			hash ["oncomplete"] 			= "OnCompleteCameraAnim";
			hash ["oncompletetarget"] 		= gameObject;

			Hashtable hashRotate = new Hashtable ();
			hashRotate ["x"] 				= 25;
			hashRotate ["speed"] 			= itween_cameraRotaSpeed;
			hashRotate ["easetype"] 		= itween_cameraRotaEase;

			iTween.MoveTo (gameObject, hash);
			iTween.RotateTo (gameObject, hashRotate);
		}
	}

	/// <summary>
	/// MoveUpdate eases only a little per call, so this must be called every frame; height is kept.
	/// </summary>
	void CameraIdleMode()
	{
		checkpoint_currentPosition 				= thisTransform.position;
		checkpoint_currentPosition.z 			= target.position.z + cameraAnimationHeight;
		checkpoint_currentPosition.x 			= target.position.x;

		Hashtable hash = new Hashtable ();
		hash ["position"] 		= checkpoint_currentPosition;
		iTween.MoveUpdate (gameObject, hash);


	}
	void OnCompleteCameraAnim()
	{
		cameraState = CameraState.IdleMode;

		isCalledOneTime		= false;
	}

	/// <summary>
	/// The move to y 6 ends in OnCompleteAdjustCameraForHeroEntry, which turns to look at the
	/// target and then calls OnCompleteLookToHero, clearing isSwitching.
	/// </summary>
	void AdjustCameraForHeroEntry()
	{
		Hashtable hash = new Hashtable ();
		hash ["y"] 						= 6;
		hash ["speed"] 					= 10;
		hash ["oncomplete"] 			= "OnCompleteAdjustCameraForHeroEntry";
		hash ["oncompletetarget"] 		= gameObject;

		Hashtable hashRotate = new Hashtable ();
		hashRotate ["x"] 				= 30;
		hashRotate ["speed"] 			= 80;
		hashRotate ["easetype"] 		= iTween.EaseType.linear;

		iTween.MoveTo (gameObject, hash);
		iTween.RotateTo (gameObject, hashRotate);
	}

	void OnCompleteAdjustCameraForHeroEntry()
	{
		Hashtable hash = new Hashtable ();
		hash ["looktarget"] 			= target;
		// Limits the look rotation to yaw, so the pitch of 30 set before is kept.
		hash ["axis"] 					= "y";
		hash ["speed"] 					= 50;
		hash ["easetype"] 				= iTween.EaseType.linear;
		hash ["oncomplete"] 			= "OnCompleteLookToHero";
		hash ["oncompletetarget"] 		= gameObject;

		iTween.LookTo (gameObject, hash);
	}

	private bool callOnlyOneTimeHE = false;

	/// <summary>
	/// Sets the same flag as OnCompleteLookToHero, 1.5 s after the coroutine starts.
	/// </summary>
	IEnumerator StartMovingHero()
	{
		yield return new WaitForSeconds (1.5f);

		onCompleteLookToHero = true;
	}

	void OnCompleteLookToHero()
	{

		isSwitching 				= false;

		onCompleteLookToHero		= true;

	}

	/// <summary>
	/// This class sets it but never clears it.
	/// </summary>
	public bool onCompleteLookToHero 		= false;


	/// <summary>
	/// Guards the setup in FocusCameraToCheckpoint; FocusTowardsPlayer clears it, as it does
	/// onCompleteLookAt and canStartFollowPlayer.
	/// </summary>
	private bool canCallOnlyOneTime 		= false;
	public bool onCompleteLookAt 			= false;
	public bool canStartFollowPlayer 		= false;


	GameObject cloneCheckPoint;
	/// <summary>
	/// First call sets up the focus; moving to a helper object ends with a pitch of 40, then
	/// OnCompleteFocusRotation turns to the obstacle and OnCompleteFocusLookAt raises
	/// onCompleteLookAt.
	/// </summary>
	void FocusCameraToCheckpoint()
	{
		if (!canCallOnlyOneTime) 
		{
			Debug.Log("FocusCameraToCheckpoint");

			canCallOnlyOneTime 				= true;

			// A helper object parented to the cleared checkpoint obstacle serves as the move goal;
			// the aiWaitingPointCenter's parent position is reused in the obstacle's local space,
			// then y and z are set to 0.4 and 3.8.
			cloneCheckPoint = new GameObject ("cloneCheckPoint");
			cloneCheckPoint.transform.parent = HBBattleManager.instance.transform.GetComponent<HBCheckPointController>().currentClearedCheckpointObstacle.transform;

			cloneCheckPoint.transform.localPosition = Vector3.zero;
			cloneCheckPoint.transform.localEulerAngles = Vector3.zero;
			cloneCheckPoint.transform.localScale = Vector3.zero; 

			cloneCheckPoint.transform.localPosition = HBBattleManager.instance.transform.GetComponent<HBCheckPointController>().currentClearedCheckpointObstacle.GetComponent<HBCheckPoint>().aiWaitingPointCenter.parent.localPosition;
			Vector3 newCamPos = cloneCheckPoint.transform.localPosition;


			newCamPos.y = 0.4f;
			newCamPos.z = 3.8f;

			cloneCheckPoint.transform.localPosition = newCamPos;

			Hashtable hash = new Hashtable ();
			Hashtable hashRota = new Hashtable ();
			// Passing a Transform makes iTween move to that object's world position.
			hash ["position"] 				= cloneCheckPoint.transform;
			hash ["speed"] 					= 15;
			hash ["easetype"] 				= iTween.EaseType.linear;

			hashRota ["x"] 					= 40;
			hashRota ["speed"] 				= 50;
			hashRota ["easetype"] 			= iTween.EaseType.linear;
			hashRota ["oncomplete"] 		= "OnCompleteFocusRotation";
			hashRota ["oncompletetarget"] 	= this.gameObject;

			iTween.MoveTo (gameObject, hash);
			iTween.RotateTo (gameObject, hashRota);
		}
			// Each call eases toward the camera's position mirrored through the target: target x 0
			// and camera x −2 give goal x 2; height is fixed at 4.
			if (canStartFollowPlayer) {
				Vector3 checkpoint_destinationPosition = target.position;
				checkpoint_destinationPosition.x = target.position.x + (target.position.x - thisTransform.position.x);
				checkpoint_destinationPosition.y = 4f;
				checkpoint_destinationPosition.z = target.position.z + (target.position.z - thisTransform.position.z);

				Hashtable hash = new Hashtable ();
				hash ["position"] = checkpoint_destinationPosition;
				hash ["time"] = 20;
				iTween.MoveUpdate (gameObject, hash);
			}


	}

	void OnCompleteFocusRotation()
	{
		Transform checkPointTarget = HBBattleManager.instance.transform.GetComponent<HBCheckPointController>().currentClearedCheckpointObstacle;

		Hashtable hashLookTo = new Hashtable ();
		hashLookTo ["looktarget"] 			= checkPointTarget;
		hashLookTo ["axis"] 				= "y";
		hashLookTo ["speed"] 				= 40;
		hashLookTo ["easetype"] 			= iTween.EaseType.linear;
		hashLookTo ["oncomplete"] 			= "OnCompleteFocusLookAt";
		hashLookTo ["oncompletetarget"] 	= this.gameObject;

		iTween.LookTo (gameObject, hashLookTo);
		// The helper goes 1.5 s after the look turn starts.
		Destroy (cloneCheckPoint, 1.5f);
	}

	void OnCompleteFocusLookAt()
	{
		
		onCompleteLookAt = true;
	}

	/// <summary>
	/// Clearing the flags lets the next FocusCameraToCheckpoint call rebuild the helper and restart
	/// the sequence.
	/// </summary>
	void FocusTowardsPlayer()
	{
		onCompleteLookAt = false;
		canCallOnlyOneTime = false;

		canStartFollowPlayer = false;

		MoveCameraToPlayer();
	}

	/// <summary>
	/// Cleared by OnCompleteMoveCameraToPlayer, so a second move cannot start before the first
	/// rotation ends.
	/// </summary>
	bool moveCameraToPlayerCallOnce = false;
	public bool moveCameraToPlayerFinished = false;

	void MoveCameraToPlayer()
	{
		if (moveCameraToPlayerCallOnce)
			return;

		moveCameraToPlayerCallOnce = true;

		// Goal is 4 above ground level at the target's x and 4 along +z, pitched 15 and facing yaw
		// 180.
		Vector3 adjustedPos = target.position;
		adjustedPos.y = 4f;
		adjustedPos.z += 4f;

		Vector3 adjustedRota = new Vector3 (15f, 180f, 0f);

		Hashtable hash = new Hashtable ();
		hash["position"] = adjustedPos;
		hash["speed"] = 20;
		hash ["easetype"] 				= iTween.EaseType.linear;

		Hashtable hashRota = new Hashtable ();
		hashRota["rotation"] = adjustedRota;
		hashRota["speed"] = 30;
		hashRota ["easetype"] 				= iTween.EaseType.linear;
		// Only the rotation carries a callback, so moveCameraToPlayerFinished marks the end of the
		// turn, not of the move.
		hashRota ["oncomplete"] 	= "OnCompleteMoveCameraToPlayer";
		hashRota ["oncompletetarget"] 	= gameObject;


		iTween.RotateTo (gameObject, hashRota);
		iTween.MoveTo (gameObject, hash);
	}

	void OnCompleteMoveCameraToPlayer()
	{
		// This class sets it but never clears it.
		moveCameraToPlayerFinished = true;

		moveCameraToPlayerCallOnce = false;
	}



	void CameraLookTowardsHero()
	{
	}


	/// <summary>
	/// MoveUpdate needs a call every frame; the goal keeps the current height at
	/// cameraAnimationHeight along +z from the target.
	/// </summary>
	void FollowHeroCharacter(){

		checkpoint_currentPosition 				= thisTransform.position;
		checkpoint_currentPosition.x 			= target.position.x;
		checkpoint_currentPosition.z 			= target.position.z + cameraAnimationHeight;
		checkpoint_currentRotation 				= new Vector3 (25, 180, 0);

		Hashtable hash = new Hashtable ();
		hash ["position"] 		= checkpoint_currentPosition;
		RotateCameraToOriginal ();
		iTween.MoveUpdate (gameObject, hash);


	}

	/// <summary>
	/// No code in this class clears it, so only the first RotateCameraToOriginal call ever starts a
	/// rotation.
	/// </summary>
	private bool callOnlyOneTime = false;

	void RotateCameraToOriginal()
	{
		if (!callOnlyOneTime) {
			callOnlyOneTime = true;

			Hashtable hash = new Hashtable ();
			hash ["rotation"] 				= checkpoint_currentRotation;
			hash ["speed"] 					= 50;
			iTween.RotateTo (gameObject, hash);
		}
	}


	/// <summary>
	/// Same path as FollowHeroCharacter but aims for pitch 15, which applies only if
	/// RotateCameraToOriginal has not yet run.
	/// </summary>
	void BackToCharacterSmoothly()
	{
		checkpoint_currentPosition 				= thisTransform.position;
		checkpoint_currentPosition.x 			= target.position.x;
		checkpoint_currentPosition.z 			= target.position.z + cameraAnimationHeight;
		checkpoint_currentRotation 				= new Vector3 (15, 180, 0);

		Hashtable hash = new Hashtable ();
		hash ["position"] 		= checkpoint_currentPosition;
		RotateCameraToOriginal ();
		iTween.MoveUpdate (gameObject, hash);

	}

	/// <summary>
	/// Maps the target's yaw to quadrants: 10° and 340° give Back, 90° Right, 180° Forward, 270°
	/// Left; each upper edge is inclusive, so 45° is Back and 315° is Left.
	/// </summary>
	TargetFacing GetTargetAngle()
	{
		TargetFacing returnValue = TargetFacing.Forward;

		float currentAngle = target.eulerAngles.y;

		currentAngle = (currentAngle < 0) ? 360f + (currentAngle % 360f) : (currentAngle % 360f);

		if ((currentAngle >= 0 && currentAngle <= 45 ) || (currentAngle > 315 && currentAngle <= 360))
		{
			returnValue = TargetFacing.Back;
		} 
		else if (currentAngle > 45 && currentAngle <= 135)
		{
			returnValue = TargetFacing.Right;
		}
		else if (currentAngle > 135 && currentAngle <= 225)
		{
			returnValue = TargetFacing.Forward;
		}
		else if (currentAngle > 225 && currentAngle <= 315)
		{
			returnValue = TargetFacing.Left;
		}

		return returnValue;
	}


	public enum TargetFacing
	{
		Forward, 
		Back,
		Right, 
		Left 

	}

	/// <summary>
	/// A clamp that tests the minimum first, so with min above max it returns min. Example: (7, 3,
	/// 6) returns 6.
	/// </summary>
	float returnValueBetweenBoundryValues(float inputVal ,float minVal, float maxValue)
	{
		if (inputVal <= minVal)
			return minVal;

		else if (inputVal >= maxValue)
			return maxValue;

		else
			return inputVal;
	}

	/////**************SWITCHING CAMERA SMOOTHLY TO ANOTHER OBJECT *********************////////


	public void SwitchCameraSmoothly(Transform _target)
	{
		// With no target yet, the first call just assigns it and starts no tween.
		if (target == null) 
		{
			target = _target;
			return;
		}

		//FIX FOR SWITCH CAMERA CONFLICT
		if (HBPlayerManager.instance.foritweenCameraIssues) 
		{
			// The manager's flag drops exactly one request, then is cleared.
			HBPlayerManager.instance.foritweenCameraIssues = false;
			return;
		}

		// Stays true until OnCompleteCameraSwitch, which also assigns the new target.
		isSwitching 				= true;

		Hashtable hash 				= new Hashtable();
		// Keeps the camera's z gap to the old target: camera z 8, old target z 5 and new target z
		// 10 give goal z 13; x snaps to the new target and y is kept.
		float currentZpos			= thisTransform.position.z - target.position.z;
		switchZDistance				= thisTransform.position.z - target.position.z;

		Vector3 targetPos			= thisTransform.position;
		targetPos.x					= _target.position.x;
		targetPos.z					= _target.position.z + currentZpos;
		// The speed scales with the distance between targets, so when they share a height the move
		// takes about 1/5 s whatever the distance.
		switchSpeed					= Vector3.Distance(target.position, _target.position) * 5f;

		hash["position"]			= targetPos;
		hash["speed"]				= switchSpeed;
		hash["oncomplete"]			= "OnCompleteCameraSwitch";
		hash["oncompletetarget"]	= gameObject;
		// The new target is only assigned in OnCompleteCameraSwitch. Until then, following leaves
		// the camera to this tween.
		hash["oncompleteparams"]	= _target;

		iTween.MoveTo (gameObject, hash);
	}

	/// <summary>
	/// Waits distance / 18 seconds, e.g. 0.5 s for 9 units, then clears isSwitching and assigns the
	/// target.
	/// </summary>
	IEnumerator TurnOnIsSwitching(float distance, Transform _target) 
	{
		float _time = distance / 18;
		Debug.Log (isSwitching);
		yield return new WaitForSeconds(_time);
		isSwitching = false;
		target = _target;
	}


	void SwitchCameraOnUpdate()
	{
		float currentZpos			= thisTransform.position.z - target.position.z;

		Vector3 targetPos			= thisTransform.position;
		targetPos.x					= switchTarget.position.x;
		targetPos.z					= switchTarget.position.z + switchZDistance;

		Hashtable hash				= new Hashtable();

		hash["position"]			= targetPos;
		hash["tme"]					= switchTime;
	}


	/// <summary>
	/// Moves slowly, at speed 2, to y 4 and z + 4 from the given transform; it has no callback and
	/// leaves isSwitching unchanged.
	/// </summary>
	public void BackToCharacterSmoothly(Transform _target)
	{
		Hashtable hash				= new Hashtable();

		Vector3 targetPos			= thisTransform.position;
		targetPos.x					= _target.position.x;
		targetPos.y					= 4f;
		targetPos.z					= _target.position.z + 4f;

		hash["position"]			= targetPos;
		hash["speed"]				= 2f;

		iTween.MoveTo (gameObject, hash);
	}



	/// <summary>
	/// Sets isSwitching, which this method never clears; the caller's completion method or the
	/// GetIsCameraSwitching setter can. The camera keeps its height and goes to 4 along +z from the
	/// target.
	/// </summary>
	public void SwitchCameraToHeroSmoothly(GameObject _callBack, string _methodName)
	{
		isSwitching 						= true;

		checkpoint_currentPosition 			= thisTransform.position;
		checkpoint_currentPosition.x 		= target.position.x;
		checkpoint_currentPosition.z 		= target.position.z + 4;
		checkpoint_currentRotation 			= thisTransform.localEulerAngles;
		// The final rotation is (14.5, 180, 0); the 18 is overwritten.
		checkpoint_currentRotation 			= new Vector3 (18, 180, 0);
		checkpoint_currentRotation.x 		= 14.5f;

		Hashtable hash 						= new Hashtable ();
		hash ["position"] 					= checkpoint_currentPosition;
		hash ["speed"] 						= 8;
		hash ["easetype"] 					= itween_cameraMoveEase;
		hash ["oncomplete"] 				= _methodName;
		hash ["oncompletetarget"] 			= _callBack;

		Hashtable hashRotate 				= new Hashtable ();
		hashRotate ["rotation"] 			= checkpoint_currentRotation;
		hashRotate ["speed"] 				= 6;
		hashRotate ["easetype"] 			= itween_cameraRotaEase;

		iTween.MoveTo (gameObject, hash);
		iTween.RotateTo (gameObject, hashRotate);
	}

	private Transform switchTarget;
	private float switchZDistance;



	/// <summary>
	/// Receives the transform passed as oncompleteparams.
	/// </summary>
	void OnCompleteCameraSwitch(Transform _target)
	{
		Debug.Log (Time.time);
		target = _target;
		isSwitching = false;
	}

	/// <summary>
	/// Both start true, which blocks their methods; OnCompleteSpecialAttack clears both and
	/// OnCompleteGotoNormalPosition clears the exit flag.
	/// </summary>
	bool callForOnceEnterMode = true;
	bool callForOnceExitMode = true;
	/// <summary>
	/// Raises the camera 1.5, moves it 2 along +z over the target's x, and pitches to 20.
	/// </summary>
	void SpecialAttackEnterMode()
	{
		if (!callForOnceEnterMode) 
		{
			callForOnceEnterMode = true;

			checkpoint_currentPosition 				= thisTransform.position;
			checkpoint_currentPosition.x 			= target.position.x;
			checkpoint_currentPosition.y 			+= 1.5f;
			checkpoint_currentPosition.z 			= thisTransform.position.z + 2;

			Hashtable hash = new Hashtable ();
			hash ["position"] 				= checkpoint_currentPosition;
			hash ["speed"] 					= 8;
			hash ["easetype"] 				= itween_cameraMoveEase;

			Hashtable hashRotate = new Hashtable ();
			hashRotate ["x"] 				= 20;
			hashRotate ["speed"] 			= 6;
			hashRotate ["easetype"] 		= itween_cameraRotaEase;

			iTween.MoveTo (gameObject, hash);
			iTween.RotateTo (gameObject, hashRotate);
		}
	}

	/// <summary>
	/// Goes to height 4, 2 back along −z, at rotation (14.5, 180, 0); its completion re-arms both
	/// special attack flags.
	/// </summary>
	void SpecialAttackExitMode()
	{
		if (!callForOnceExitMode) {
			checkpoint_currentPosition = thisTransform.position;
			callForOnceExitMode = true;
			checkpoint_currentPosition.x = target.position.x;
			checkpoint_currentPosition.y = 4f;
			checkpoint_currentPosition.z = thisTransform.position.z - 2;
			checkpoint_currentRotation 				= new Vector3 (14.5f, 180, 0);


			Hashtable hash = new Hashtable ();
			hash ["position"] 				= checkpoint_currentPosition;
			hash ["speed"] 					= 8;
			hash ["easetype"] 				= itween_cameraMoveEase;
			hash ["oncomplete"] 				= "OnCompleteSpecialAttack";
			hash ["oncompletetarget"] 			= gameObject;

			Hashtable hashRotate = new Hashtable ();
			hashRotate ["rotation"] 		= checkpoint_currentRotation;
			hashRotate ["speed"] 			= 6;
			hashRotate ["easetype"] 		= itween_cameraRotaEase;

			iTween.MoveTo (gameObject, hash);
			iTween.RotateTo (gameObject, hashRotate);
		}
	}

	void OnCompleteSpecialAttack()
	{
		callForOnceEnterMode = false;
		callForOnceExitMode = false;
	}



	/// <summary>
	/// Set only here and never cleared, so after one completion GotoNormalPosition starts nothing
	/// more.
	/// </summary>
	public bool onCompleteCameraSet = false;

	/// <summary>
	/// Shares callForOnceExitMode with SpecialAttackExitMode, so neither can start while the
	/// other's tween runs; checkPointTarget must be assigned.
	/// </summary>
	void GotoNormalPosition()
	{
		if (!callForOnceExitMode && !onCompleteCameraSet) 
		{
			callForOnceExitMode = true;
			checkpoint_currentPosition = thisTransform.position;
			checkpoint_currentPosition.x = checkPointTarget.position.x;
			checkpoint_currentPosition.y = 4f;
			checkpoint_currentPosition.z = checkPointTarget.position.z + 7;
			checkpoint_currentRotation 				= new Vector3 (15, 180, 0);


			Hashtable hash = new Hashtable ();
			hash ["position"] 				= checkpoint_currentPosition;
			hash ["speed"] 					= 4;
			hash ["easetype"] 				= itween_cameraMoveEase;
			hash ["oncomplete"] 				= "OnCompleteGotoNormalPosition";
			hash ["oncompletetarget"] 			= gameObject;

			Hashtable hashRotate = new Hashtable ();
			hashRotate ["rotation"] 		= checkpoint_currentRotation;
			hashRotate ["speed"] 			= 3;
			hashRotate ["easetype"] 		= itween_cameraRotaEase;

			iTween.MoveTo (gameObject, hash);
			iTween.RotateTo (gameObject, hashRotate);
		}
	}

	void OnCompleteGotoNormalPosition()
	{

		onCompleteCameraSet = true;
		callForOnceExitMode = false;

	}

	//*************END OF CAMERA PAN**********//

	public Transform checkPointTarget;

	private Transform victorySecondCameraPos;

	/// <summary>
	/// VictoryState turns following off in the same frame's LateUpdate, before UpdateCameraMovement
	/// runs. The camera snaps to the point, then after 0.2 s tweens for 3 s to the first child's
	/// pose, ignoring time scale; the point needs at least one child or GetChild throws.
	/// </summary>
	public void VictoryCelebration (Transform _cameraPoint)
	{
		victorySecondCameraPos = _cameraPoint.GetChild (0);


		cameraMovementState = CameraMovementState.VictoryState;

		thisTransform.position = _cameraPoint.position;
		thisTransform.rotation = _cameraPoint.rotation;

		float _time = 3;

		Vector3 _adjustPos = victorySecondCameraPos.position;

		Hashtable posHash = new Hashtable ();
		posHash ["position"] = _adjustPos;
		posHash ["time"] = _time;
		posHash ["delay"] = 0.2;
		posHash ["easetype"] = iTween.EaseType.easeOutQuad;
		posHash["ignoretimescale"] 			= true;

		iTween.MoveTo (gameObject, posHash);


		Vector3 _adjustRota = victorySecondCameraPos.eulerAngles;

		Hashtable rotaHash = new Hashtable ();
		rotaHash ["rotation"] = _adjustRota;
		rotaHash ["time"] = _time;
		rotaHash ["delay"] = 0.2;
		rotaHash ["easetype"] = iTween.EaseType.easeOutQuad;
		rotaHash["ignoretimescale"] = true;

		iTween.RotateTo (gameObject, rotaHash);
	}

	private bool isBringCameraToNormalCalled = false;

	/// <summary>
	/// Places the camera 2.5 left, 2.5 up and 5.5 toward −z of the hero, the opposite z side from
	/// the follow offset; HeroEntryState then runs MoveCameraUpdate each frame.
	/// </summary>
	public void HeroEntryMode (Transform heroCharacter)
	{
		cameraMovementState 	= CameraMovementState.HeroEntryState;
		cameraControllerEnabled = false;
		target 					= heroCharacter;

		thisTransform.SetPositionX(heroCharacter.position.x-2.5f);
		thisTransform.SetPositionY(heroCharacter.position.y+2.5f);
		thisTransform.SetPositionZ(heroCharacter.position.z-5.5f);

		thisTransform.eulerAngles = new Vector3 (30, 25, 0);

	}

	private int countCall = 0;

	/// <summary>
	/// The goal mirrors the camera through the target: target (0, 0) and camera x −2.5, z −5.5 give
	/// goal x 2.5, z 5.5 at height 4.5. It is recomputed every frame while looking at the target on
	/// yaw only.
	/// </summary>
	void MoveCameraUpdate()
	{
		checkpoint_currentPosition 	= thisTransform.position;
		checkpoint_currentPosition.x 	= target.position.x + (target.position.x - thisTransform.position.x);
		checkpoint_currentPosition.y 	= 4.5f;
		checkpoint_currentPosition.z 	= target.position.z + (target.position.z - thisTransform.position.z);

		Hashtable hash = new Hashtable ();
		hash ["position"] 				= checkpoint_currentPosition;
		hash ["time"] 					= 6;
		hash ["axis"] 					= "y";
		hash ["looktarget"] 			= target;

		iTween.MoveUpdate (gameObject, hash);
	}

	/// <summary>
	/// NormalState keeps following off while the camera tweens to the latest follow position at
	/// height 4.5 and yaw 180. The guard is never reset here, so later calls only set the state.
	/// </summary>
	public void BringCameraToNormal()
	{
		Debug.Log ("BringCameraToNormal");
		
		cameraMovementState = CameraMovementState.NormalState;

		if (!isBringCameraToNormalCalled) {
			isBringCameraToNormalCalled = true;

			Vector3 checkpoint_destinationPosition = GetAdjustPosition;
			checkpoint_destinationPosition.y 			= 4.5f;

			Vector3 checkpoint_destinationRotation = GetAdjustRotation;
			checkpoint_destinationRotation.y 			= 180.6f;

			Hashtable hash = new Hashtable ();
			hash ["position"] = checkpoint_destinationPosition;
			hash ["speed"] = 15;
			hash ["easetype"] = iTween.EaseType.easeOutQuad;
			// Both the move and the rotation call this on completion. OnCompleteBringCameraToNormal
			// waits for the second call.
			hash ["oncomplete"] = "OnCompleteBringCameraToNormal";
			hash ["oncompletetarget"] = gameObject;


			Hashtable hash2 = new Hashtable ();
			hash2 ["y"] = 180;
			hash2 ["speed"] = 150;
			hash2 ["easetype"] = iTween.EaseType.easeOutQuad;
			hash2 ["oncomplete"] = "OnCompleteBringCameraToNormal";
			hash2 ["oncompletetarget"] = gameObject;

			iTween.RotateTo (gameObject, hash2);
			iTween.MoveTo (gameObject, hash);
		}
	}

	/// <summary>
	/// On the second call it tells the hero's HBPlayerSwitchController that entry is finished,
	/// stops every tween on this object and resets the count for reuse.
	/// </summary>
	void OnCompleteBringCameraToNormal()
	{
		countCall = countCall + 1;
		if (countCall ==  2) {

			HBPlayerManager.instance.heroCharecter.GetComponent<HBPlayerSwitchController> ().HeroCharectorEnteringModeFinished ();

			iTween.Stop (gameObject);
			countCall = 0;
		}
	}

	public bool testStartCameraShake = false;

	/// <summary>
	/// Setting canShakeCamera stops UpdateCameraMovement writing rotation.
	/// </summary>
	public void SpecialAttackShakeCamera()
	{
		canShakeCamera = true;

		Vector3 _shakeMagni = new Vector3 (shakeMagnitute, shakeMagnitute, 0 );

		Hashtable hash = new Hashtable();
		hash ["amount"] 				= _shakeMagni;
		hash ["time"] 					= camerashakeTime;
		hash ["looptype"] 				= iTween.LoopType.pingPong;
		hash ["ignoretimescale"] 		= true;
		hash ["oncomplete"] 			= "OnCompleteShakeCamera";
		hash ["oncompletetarget"] 		= gameObject;
	}	

	void OnCompleteShakeCamera()
	{
		if(!canShakeCamera)
			canShakeCamera = true;
	}

	/// <summary>
	/// Copied into shakeInt and shakeDec when a shake starts, so later edits apply only from the
	/// next start.
	/// </summary>
	public float shake_intensity = .01f;
	public float shake_decay = 0.5f;

	private Vector3 originPosition;
	private Quaternion originRotation;

	private float shakeInt = 0;
	private float shakeDec = 0;


	private bool startCameraShake = false;

	/// <summary>
	/// On true, saves the pose and switches to CameraShake; on false, restores the saved pose and
	/// returns to InControllerState, which turns following back on at the next LateUpdate.
	/// </summary>
	public void ShakeCamera(bool _active)
	{
		if (_active) 
		{
			canShakeCamera = true;
			originPosition = thisTransform.position;
			originRotation = thisTransform.rotation;

			shakeInt = shake_intensity;
			shakeDec = shake_decay;

			cameraMovementState = CameraMovementState.CameraShake;

		} else {
			thisTransform.position = originPosition;
			thisTransform.rotation = originRotation;
			canShakeCamera = false;
			cameraMovementState = CameraMovementState.InControllerState;
		}
	}

	/// <summary>
	/// Each frame jitters the raw quaternion components around the saved rotation, not the previous
	/// frame's, so it never drifts; with 0.01 and 0.5 each component moves at most ±0.005.
	/// </summary>
	void OnUpdateShakeCamera()
	{
		thisTransform.rotation = new Quaternion(
				originRotation.x+Random.Range(-shakeInt,shakeInt)*shakeDec,
				originRotation.y+Random.Range(-shakeInt,shakeInt)*shakeDec,
				originRotation.z+Random.Range(-shakeInt,shakeInt)*shakeDec,
				originRotation.w+Random.Range(-shakeInt,shakeInt)*shakeDec);
	}
}
