/*
 * Routes input to the main character's controller. EasyJoystick move events set its joystick
 * value. tk2d buttons named KeySpace, KeyX and KeyZ map to the special attack, block and attack
 * presses and releases. A mouse-raycast path tracks whether KeyX is held, swaps its hover sprites
 * and ignores joystick input while it is held. Event handlers are added in OnEnable and removed on
 * disable or destroy.
 */
using UnityEngine;

public class HBDeviceTouchController : MonoBehaviour {
	
	public HBGameplayUIController gameplayUi;
	public tk2dCamera tkcamera;
	public tk2dUIItem keyXButton;
	public tk2dSprite hoverOn,hoverOff;
	/// <summary>
	/// True from a KeyX press until its release; while it is true, joystick events are dropped.
	/// </summary>
	bool isXbuttonIsPressing = false;

	void Start () {
		
	}
	
	void Updatess () {
		if(Input.GetMouseButtonDown(0)){
			Ray ray = tkcamera.camera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast (ray,out hit)){
				// branch onto game object clicked
				if( hit.collider == keyXButton.transform.collider){
					if(!isXbuttonIsPressing){
						isXbuttonIsPressing = true;
					}
					if(!hoverOn.gameObject.activeInHierarchy){
						hoverOn.gameObject.SetActive(true);
					}
					if(hoverOff.gameObject.activeInHierarchy){
						hoverOff.gameObject.SetActive(false);
					}
					OnButtonDown(keyXButton);
				} else if(isXbuttonIsPressing){
					isXbuttonIsPressing = false;
					if(hoverOn.gameObject.activeInHierarchy){
						hoverOn.gameObject.SetActive(false);
					}
					if(!hoverOff.gameObject.activeInHierarchy){
						hoverOff.gameObject.SetActive(true);
					}
					OnButtonUp(keyXButton);
				}
			}
		} else if(Input.GetMouseButtonUp(0)) {
			Debug.Log("KeyX Up");
			if(isXbuttonIsPressing){
				isXbuttonIsPressing = false;
				if(hoverOn.gameObject.activeInHierarchy){
					hoverOn.gameObject.SetActive(false);
				}
				if(!hoverOff.gameObject.activeInHierarchy){
					hoverOff.gameObject.SetActive(true);
				}
				OnButtonUp(keyXButton);
			}
		}
	}
	
	void OnEnable() {
		// These are static events, so without the matching removal a disabled or destroyed
		// component would still be called.
		EasyJoystick.On_JoystickMove += new EasyJoystick.JoystickMoveHandler(On_JoyStickMove);
		EasyJoystick.On_JoystickMoveEnd += new EasyJoystick.JoystickMoveEndHandler(On_JoystickMoveEnd);
		EasyButton.On_ButtonUp += new EasyButton.ButtonUpHandler(On_ButtonUp);
		EasyButton.On_ButtonDown += new EasyButton.ButtonDownHandler(On_ButtonDown);
	}
	 
	void OnDisable() {
		UnSubscribeEvent();
	}
	 
	void OnDestroy() {
		UnSubscribeEvent();
	}
	 
	void UnSubscribeEvent() {
		// Removing a newly built delegate works because delegate equality compares the target and
		// the method. Removing one that was never added does nothing, so running this on both
		// disable and destroy is harmless.
		EasyJoystick.On_JoystickMove -= new EasyJoystick.JoystickMoveHandler (On_JoyStickMove);
		EasyJoystick.On_JoystickMoveEnd -= new EasyJoystick.JoystickMoveEndHandler (On_JoystickMoveEnd);
		EasyButton.On_ButtonUp -= new EasyButton.ButtonUpHandler (On_ButtonUp);
		EasyButton.On_ButtonDown -= new EasyButton.ButtonDownHandler (On_ButtonDown);
	}
	 
	void On_JoyStickMove (MovingJoystick move){
		if(isXbuttonIsPressing){
			return;
		}
		HBPlayerManager.instance.mainPlayerCharecter.GetComponent<HBGenericPlayerController>().SetJoyStickValue(move.joystickAxis);
	}
	 
	void On_JoystickMoveEnd (MovingJoystick move){
		if(isXbuttonIsPressing){
			return;
		}
		HBPlayerManager.instance.mainPlayerCharecter.GetComponent<HBGenericPlayerController>().SetJoyStickValue(move.joystickAxis);
	}
	 
	void On_ButtonUp (string buttonName){
		
	}
	 
	void On_ButtonDown (string buttonName){
		
	}
	
	/// <summary>
	/// The button name selects the action, and an unrecognised name does nothing.
	/// </summary>
	void OnButtonDown (tk2dUIItem button) {
		if (button.name == "KeySpace") {
			gameplayUi.playerInControl.GetComponent<HBPlayerIndicator>().SpecialAttackInput();
		} else if (button.name == "KeyX") { 	
			HBPlayerManager.instance.mainPlayerCharecter.GetComponent<HBGenericPlayerController>().BlockButtonPressed(true);
		} else if (button.name == "KeyZ") {
			HBPlayerManager.instance.mainPlayerCharecter.GetComponent<HBGenericPlayerController>().AttackButtonPressed(true);
		}
	}
	void OnButtonUp (tk2dUIItem button) {
		if (button.name == "KeySpace") {
	 	} else if (button.name == "KeyX") { 	
			HBPlayerManager.instance.mainPlayerCharecter.GetComponent<HBGenericPlayerController>().BlockButtonPressed(false);
	 	} else if (button.name == "KeyZ") {
			HBPlayerManager.instance.mainPlayerCharecter.GetComponent<HBGenericPlayerController>().AttackButtonPressed(false);
	 	}
	}
}
