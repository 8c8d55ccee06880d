using UnityEngine;

/// <summary>
/// Holds the game's clips and plays them: music on its own audiosource at the saved music volume,
/// effects on the caller's AudioSource at the saved sound volume. Kept across level loads.
/// </summary>
public class HBGameplaySoundController : MonoBehaviour
{
	public static HBGameplaySoundController instance;

	// Music
	public AudioSource audiosource;
	public AudioClip backgroundMainmenu, backgroundGameplay, battleEndVictory, gameplayMission;

	// Effects
	public AudioSource buttonAudiosource;
	public AudioClip buttonClick, goldBonus, scoreTally, successfulBlock;
	public AudioClip specialAttackOnButtonClick, specialAttackOnButtonPrompt, specialAvailable, specialAttackMeshComplete;
	public AudioClip attack, effort, hit, death, specialAttack, enemySuccessHit;

	void Awake()
	{
		// A second copy, e.g. from reloading the menu, gives way to the one already kept.
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void PlayMusic(AudioClip _clip)
	{
		audiosource.Stop();
		audiosource.clip = _clip;
		audiosource.volume = Singleton<HBMonoDevelopSingleton>.Instance.musicVolume;
		audiosource.mute = Singleton<HBMonoDevelopSingleton>.Instance.muteVolume;
		audiosource.Play();
	}

	void PlaySound(AudioSource _source, AudioClip _clip)
	{
		_source.clip = _clip;
		_source.volume = Singleton<HBMonoDevelopSingleton>.Instance.soundVolume;
		_source.Play();
	}

	/// <summary>
	/// Music slider: applies the volume to the music at once.
	/// </summary>
	public void ChangeAudioSourceVolume(float _volume)
	{
		audiosource.volume = _volume;
	}

	public void PlayBackgroundMainmenuSound()
	{
		PlayMusic(backgroundMainmenu);
	}

	public void PlayBackgroundGameplaySound()
	{
		PlayMusic(backgroundGameplay);
	}

	public void PlayBattleEndVictorySound()
	{
		PlayMusic(battleEndVictory);
	}

	public void PlayButtonClickSound()
	{
		PlaySound(buttonAudiosource, buttonClick);
	}

	public void PlayGameplayMissonSound(AudioSource _source)
	{
		PlaySound(_source, gameplayMission);
	}

	public void PlayGoldBonusSound(AudioSource _source)
	{
		PlaySound(_source, goldBonus);
	}

	public void PlayScoreTally(AudioSource _source)
	{
		PlaySound(_source, scoreTally);
	}

	public void PlaySuccessfulBlock(AudioSource _source)
	{
		PlaySound(_source, successfulBlock);
	}

	public void PlaySpecialAttackOnButtonClick(AudioSource _source)
	{
		PlaySound(_source, specialAttackOnButtonClick);
	}

	public void PlaySpecialAttackOnButtonPrompt(AudioSource _source)
	{
		PlaySound(_source, specialAttackOnButtonPrompt);
	}

	public void PlaySpecialAvailableSound(AudioSource _source)
	{
		PlaySound(_source, specialAvailable);
	}

	public void PlaySpecialAttackMeshComplete(AudioSource _source)
	{
		PlaySound(_source, specialAttackMeshComplete);
	}

	// The fighter's name is passed by every caller; all fighters share one clip per kind.
	public void PlayAttackSound(AudioSource _source, string _playerName)
	{
		PlaySound(_source, attack);
	}

	public void PlayEffortSound(AudioSource _source, string _playerName)
	{
		PlaySound(_source, effort);
	}

	public void PlayHitSound(AudioSource _source, string _playerName)
	{
		PlaySound(_source, hit);
	}

	public void PlayDeathSound(AudioSource _source, string _playerName)
	{
		PlaySound(_source, death);
	}

	public void PlaySpecialAttackSound(AudioSource _source, string _playerName)
	{
		PlaySound(_source, specialAttack);
	}

	public void PlayEnemySuccesHitSound(AudioSource _source, string _playerName)
	{
		PlaySound(_source, enemySuccessHit);
	}
}
