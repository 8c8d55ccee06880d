using UnityEngine;

/// <summary>
/// The battle's own fighters: the hero, the helpers (children of helperPlayerGroup) and which one
/// the player controls.
/// </summary>
public class HBPlayerManager : MonoBehaviour
{
	public static HBPlayerManager instance;

	public Transform mainPlayerCharecter;
	public Transform heroCharecter;
	public Transform helperPlayerGroup;
	public HBCameraController playerMainCamera;

	public bool heroEnteredTheGameScene;
	// Set when the next camera switch must be skipped (HBCameraController.SwitchCameraSmoothly).
	public bool foritweenCameraIssues;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		SetUserControlledFlags(mainPlayerCharecter);
	}

	public void SwitchtoUserControlledPlayer(Transform player)
	{
		SetUserControlledFlags(player);
		playerMainCamera.SwitchCameraSmoothly(player);
	}

	// Only the given fighter takes the player's input.
	private void SetUserControlledFlags(Transform player)
	{
		foreach (Transform helper in helperPlayerGroup)
		{
			SetUserControlled(helper, helper == player);
		}
		if (heroCharecter)
		{
			SetUserControlled(heroCharecter, heroCharecter == player);
		}
		mainPlayerCharecter = player;
	}

	private void SetUserControlled(Transform fighter, bool isUserControlled)
	{
		HBGenericPlayerController playerController = fighter.GetComponent<HBGenericPlayerController>();
		// The fighter losing control stops moving and blocking.
		if (!isUserControlled && !playerController.isCharacterSwitched)
		{
			playerController.SetJoyStickValue(Vector2.zero);
			playerController.BlockButtonPressed(false);
		}
		playerController.isCharacterSwitched = !isUserControlled;
		fighter.GetComponent<HBPlayerSwitchController>().isMainCharacter = isUserControlled;
	}
}
