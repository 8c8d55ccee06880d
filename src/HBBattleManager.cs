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
	}
}
