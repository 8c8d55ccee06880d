using UnityEngine;

/// <summary>
/// Battle-wide references. Carries HBScoreManager and HBCheckPointController on the same object.
/// </summary>
public class HBBattleManager : MonoBehaviour
{
	public static HBBattleManager instance;

	public HBGameplayUIController gameplayUiController;
	public Transform arrowIndicator;

	public float slowMotionTimeScale = 0.15f;
	// Share of the special meter (0 to 100) that one sword hit on an enemy fills.
	public int specialAttackFillPerHit = 10;
	private bool specialAttackSlowMotion;

	/// <summary>
	/// Setting it slows time to slowMotionTimeScale; clearing it restores normal time. Only a
	/// change of the value touches the time scale.
	/// </summary>
	public bool canStartSpecialAttackSlowMotion
	{
		get { return specialAttackSlowMotion; }
		set
		{
			if (specialAttackSlowMotion != value)
			{
				specialAttackSlowMotion = value;
				Time.timeScale = value ? slowMotionTimeScale : 1f;
			}
		}
	}

	void Awake()
	{
		instance = this;
		// A new or restarted battle starts in play.
		Singleton<HBMonoDevelopSingleton>.Instance.isGameOver = false;
		Singleton<HBMonoDevelopSingleton>.Instance.isVictory = false;
	}

	/// <summary>
	/// Ends the battle once: won when the last enemy falls, lost when the user-controlled fighter
	/// is killed. Control freezes and the HUD's GameOver takes over.
	/// </summary>
	public void BattleOver(bool _isWon)
	{
		if (Singleton<HBMonoDevelopSingleton>.Instance.isGameOver)
		{
			return;
		}
		Singleton<HBMonoDevelopSingleton>.Instance.isGameOver = true;
		Singleton<HBMonoDevelopSingleton>.Instance.isVictory = _isWon;
		if (_isWon)
		{
			HBGameplaySoundController.instance.PlayBattleEndVictorySound();
		}
		gameplayUiController.GameOver(_isWon);
	}
}
