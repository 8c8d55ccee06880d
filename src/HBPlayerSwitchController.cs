using UnityEngine;

/// <summary>
/// Marks one fighter the player can switch to; the user-controlled one is the main character.
/// </summary>
public class HBPlayerSwitchController : MonoBehaviour
{
	// While set, the background layer stops following the camera (HBCameraViewPortController).
	public static bool StopMakingBGMove;

	public string playername;
	public bool isMainCharacter;
	// Marker shown on the fighter while the player controls it.
	public GameObject indicator;

	public void ActivateIndicator(bool isActive)
	{
		if (indicator)
		{
			indicator.SetActive(isActive);
		}
	}

	/// <summary>
	/// The hero has entered the battle: its switch button is shown and control goes to it.
	/// </summary>
	public void HeroCharectorEnteringModeFinished()
	{
		HBPlayerManager.instance.heroEnteredTheGameScene = true;
		HBCameraController playerCamera = HBPlayerManager.instance.playerMainCamera;
		// After the entry the camera already looks at the hero, and its leftover tweens are being
		// stopped, so the switch that follows skips its camera move.
		HBPlayerManager.instance.foritweenCameraIssues = playerCamera.target == transform;
		playerCamera.cameraMovementState = HBCameraController.CameraMovementState.InControllerState;
		HBBattleManager.instance.gameplayUiController.MainCharacterJoined(transform);
	}
}
