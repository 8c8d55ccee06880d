/*
 * Gathers the string keys the game shares: PlayerPrefs keys, object tags, scene names, a player
 * name and network message codes. Most are constants, but the four battle-scene names are
 * properties that call HBMonoDevelopSingleton.IsLowPerformanceDevice on every read and return the
 * "Low" variant once it reports true, so comparisons against them follow the device flag.
 */
using UnityEngine;

public class HBTagManager : MonoBehaviour
{
	public class PlayerPrefsName
	{
		/// <summary>
		/// These three must match the literal keys HBMonoDevelopSingleton uses for the audio
		/// settings, and a change here has to be made there too.
		/// </summary>
		public const string musicVolume="MusicVolume";
		public const string soundVolume="SoundVolume";
		public const string muteVolume="MuteVolume";
		public const string tutorial="Tutorial";
		public const string dwarvesLocalScore="DwarvesScore";
		public const string elvesLocalScore="ElvesScore";
		public const string humansLocalScore="HumansScore";
		public const string orcsLocalScore="OrcsScore";
		public const string tutorialSwitch="TutorialSwitch";
		public const string tutorialMove="TutorialMove";
		public const string tutorialAttack="TutorialAttack";
		public const string tutorialSpecialAttack="TutorialSpecialAttack";
		public const string battleLossWaitTime="BattleLossWaitTime";
	}

	public class TagName
	{
		/// <summary>
		/// Each value must equal a tag defined in the Unity project for tag lookups such as
		/// FindGameObjectWithTag to find it.
		/// </summary>
		public const string aiEnemy="Enemy";
		public const string player="Player";
		public const string playerCamera="MainCamera";
		public const string playerHelper="PlayerHelper";
		public const string borderCollider="BorderCollision";
		public const string gameplayUi="GameplayUI";
		public const string BackgroundMusic="BGMusic";
		public const string specialSwordCollider="SpecialSwordCollider";
		public const string bonusCoin="BonusCoin";
		public const string shield="Shield";
		public const string swordtag="Sword";
	}
	
	public class SceneName
	{
		/// <summary>
		/// Plain constants that do not depend on device performance, unlike the battle levels
		/// below.
		/// </summary>
		public const string mainMenu="MainMenu";
		public const string loadingScene="LoadingScene";
		public const string selectArmyScene="SelectArmy";
		public const string levelComplete="LevelComplete";

		/// <summary>
		/// Each read logs the frame rate through IsLowPerformanceDevice, and once that returns true
		/// it keeps doing so, so from then on the name is always "DwarfLevelLow"; the other three
		/// levels follow the same rule.
		/// </summary>
		public static string dwarfLevel
		{
			get
			{
				if(Singleton<HBMonoDevelopSingleton>.Instance.IsLowPerformanceDevice())
				{
					return "DwarfLevelLow";
				}
				else
				{
					return "DwarfLevel";
				}
			}
		}

		public static string elfLevel
		{
			get
			{
				if(Singleton<HBMonoDevelopSingleton>.Instance.IsLowPerformanceDevice())
				{
					return "ElfLevelLow";
				}
				else
				{
					return "ElfLevel";
				}
			}
		}

		public static string humanLevel
		{
			get
			{
				if(Singleton<HBMonoDevelopSingleton>.Instance.IsLowPerformanceDevice())
				{
					return "HumanLevelLow";
				}
				else
				{
					return "HumanLevel";
				}
			}
		}

		public static string orcLevel
		{
			get
			{
				if(Singleton<HBMonoDevelopSingleton>.Instance.IsLowPerformanceDevice())
				{
					return "OrcLevelLow";
				}
				else
				{
					return "OrcLevel";
				}
			}
		}
	}
	
	public class PlayerName
	{
		public const string blog="Blog";
	}

	public class NetworkMessage
	{
		/// <summary>
		/// Passed as message codes to the loading bar's DecreaseProgressBar, as
		/// HBMonoDevelopSingleton does with serverError.
		/// </summary>
		public const string noInternet="NointernetConnection";
		public const string serverError="ServerError";
		public const string shareCancelled="ShareCancelled";
		public const string shareSuccess="ShareSuccess";
	}
}
