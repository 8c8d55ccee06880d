using UnityEngine;
using System.Collections;

/// <summary>
/// The battle's tip pop-ups: the hero has joined, switch your fighter, special attack ready.
/// </summary>
public class HBTutorial : MonoBehaviour
{
	public enum TutorialControlScreen
	{
		HeroHasJoined,
		PlayerSwitchControls,
		SpecialAttackControls
	}

	public GameObject ui_heroHasJoined;
	public GameObject ui_playerSwitchControl;
	public GameObject ui_specialAttackControl;
	public float heroHasJoinedShowTime = 3f;

	// Cleared while a special attack is used, so the ready tip stays away until it has finished.
	private bool canShowSpecialAttack = true;

	public void PopUpScreen(TutorialControlScreen screen)
	{
		switch (screen)
		{
		case TutorialControlScreen.HeroHasJoined:
			ui_heroHasJoined.SetActive(true);
			StartCoroutine(HideAfterSeconds(ui_heroHasJoined, heroHasJoinedShowTime));
			break;
		case TutorialControlScreen.PlayerSwitchControls:
			// The switch tip is shown once per game session.
			if (!Singleton<HBMonoDevelopSingleton>.Instance.isSwitchplayerTutorialPlayed)
			{
				Singleton<HBMonoDevelopSingleton>.Instance.isSwitchplayerTutorialPlayed = true;
				ui_playerSwitchControl.SetActive(true);
			}
			break;
		case TutorialControlScreen.SpecialAttackControls:
			if (canShowSpecialAttack)
			{
				ui_specialAttackControl.SetActive(true);
			}
			break;
		}
	}

	private IEnumerator HideAfterSeconds(GameObject popUp, float seconds)
	{
		yield return new WaitForSeconds(seconds);
		popUp.SetActive(false);
	}

	public void HideSpecialAttackPopUp()
	{
		ui_specialAttackControl.SetActive(false);
		canShowSpecialAttack = false;
	}

	public void CanShowSpecialAttack()
	{
		canShowSpecialAttack = true;
	}

	/// <summary>
	/// The player has switched fighters, so the switch tip goes away.
	/// </summary>
	public void SwitchYourArmyScreenBackFromSwitch()
	{
		ui_playerSwitchControl.SetActive(false);
	}
}
