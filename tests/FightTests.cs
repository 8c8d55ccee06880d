using UnityEngine;
using Xunit;

// Jobs 11 (player control), 12 (sword), 13 (player indicators), 20 (bonus coin), in a battle level.
public class FightTests : EngineTest
{
	const float dt = 1f / 60f;

	static void Step()
	{
		EngineHost.Step(dt);
	}

	// A touch button tapped: pressed for one frame.
	static void Tap(BattleScene s, tk2dUIItem key)
	{
		s.Press(key, true);
		Step();
		s.Press(key, false);
	}

	// An enemy's swing (its animation switches the blade on, then off).
	static void Swing(Collider blade)
	{
		blade.enabled = true;
		Step();
		blade.enabled = false;
		Step();
	}

	static Collider Blade(Transform enemy)
	{
		return enemy.Find("SwordColliderEnemy").collider;
	}

	static float Health(Transform t)
	{
		return t.GetComponent<HBAIPlayerHealth>() ? t.GetComponent<HBAIPlayerHealth>().totalHealth : t.GetComponent<HBGenericPlayerHealth>().totalHealth;
	}

	static bool Shown(Component c)
	{
		return c.GetComponent<MeshRenderer>().enabled;
	}

	static int Score
	{
		get { return Singleton<HBMonoDevelopSingleton>.Instance.overallscore; }
	}

	[Fact]
	public void JoystickMovesAndTurnsTheFighter_ZAttacksAndChainsSwings_XBlocks()
	{
		BattleScene s = BattleScene.Load();
		Transform me = s.Main;
		Animator anim = me.GetComponent<Animator>();
		HBGenericPlayerController c = me.GetComponent<HBGenericPlayerController>();
		// The stick held right turns the fighter that way on screen (the camera looks back at it) and runs it.
		s.hud.joystickScript.HostMove(new Vector2(1f, 0f));
		EngineHost.Run(0.5f);
		Assert.True(c.Grounded);
		Assert.True(Vector3.Dot(me.forward, -Vector3.right) > 0.99f);
		Assert.True(anim.GetFloat("Speed") > 5f && anim.GetBool("SwordState"));
		Assert.True(HBScoreManager.instance.totalTimeMoved > 0.45f);
		s.hud.joystickScript.HostRelease();
		Step();
		Assert.Equal(0f, anim.GetFloat("Speed"));

		// Z: the first swing, turned to the enemy in front; the HUD's combo check runs (no hit yet: it starts over).
		Transform enemy = s.AddEnemy(new Vector3(-1f, 0f, -1f));
		Step();
		Tap(s, s.keyZ);
		Assert.True(anim.GetBool("SwordAttack1"));
		Assert.True(Vector3.Angle(me.forward, enemy.position - me.position) < 1f);
		Assert.Equal(0, s.hud.GetComboHit);
		me.SendMessage("SwordSwing", 1);
		Step();
		me.SendMessage("SwordSwing", 0);
		Assert.Equal(75f, Health(enemy));
		// The animation opens the second swing: Z chains it and the hit counts for the combo; then the combo.
		me.SendMessage("SecondSwordAttack", 1);
		Tap(s, s.keyZ);
		Assert.True(anim.GetBool("SwordAttack2"));
		Assert.Equal(1, s.hud.GetComboHit);
		me.SendMessage("ComboAtttackMode", 1);
		Tap(s, s.keyZ);
		Assert.True(anim.GetBool("SwordAttackCombo") && c.isInCombeMode);

		// X held while running: the fighter blocks behind the shield; the stick and X let go, the block fades out
		// and the fighter stands.
		s.hud.joystickScript.HostMove(new Vector2(1f, 0f));
		s.Press(s.keyX, true);
		EngineHost.Run(0.5f);
		Assert.True(anim.GetBool("Block") && c.isInDefendmode && c.effects_Shield.gameObject.activeSelf);
		s.hud.joystickScript.HostRelease();
		s.Press(s.keyX, false);
		EngineHost.Run(1f);
		Assert.False(anim.GetBool("Block") || c.effects_Shield.gameObject.activeSelf);
		Assert.Equal(0f, anim.GetFloat("Speed"));
	}

	[Fact]
	public void NoControlBeforePlayOrInTheAir_KeyboardWithoutJoystick_ZWaitsOutTheBlock_GameOverFreezes()
	{
		BattleScene s = BattleScene.Load();
		Transform me = s.Main;
		Animator anim = me.GetComponent<Animator>();
		HBGenericPlayerController c = me.GetComponent<HBGenericPlayerController>();
		// Nothing is done before play starts (mission text still up) or with the ground out of reach below.
		Singleton<HBMonoDevelopSingleton>.Instance.canGamestart = false;
		Tap(s, s.keyZ);
		Assert.False(anim.GetBool("SwordAttack1"));
		Singleton<HBMonoDevelopSingleton>.Instance.canGamestart = true;
		me.position += Vector3.up * 2f;
		Tap(s, s.keyZ);
		Assert.False(c.Grounded || anim.GetBool("Grounded") || anim.GetBool("SwordAttack1"));
		me.position -= Vector3.up * 2f;

		// Keyboard (no joystick in use): the axes turn the fighter, X blocks, Z attacks once the block is over.
		c.isUsingJoystick = false;
		EngineHost.SetAxis("Vertical", 1f);
		EngineHost.Run(0.5f);
		Assert.True(Vector3.Dot(me.forward, -Vector3.forward) > 0.99f);
		EngineHost.SetAxis("Vertical", 0f);
		EngineHost.KeyDown(KeyCode.X);
		EngineHost.Run(0.5f);
		EngineHost.KeyDown(KeyCode.Z);
		Step();
		EngineHost.KeyUp(KeyCode.Z);
		EngineHost.Run(0.5f);
		Assert.True(anim.GetBool("Block"));
		Assert.False(anim.GetBool("SwordAttack1"));
		EngineHost.KeyUp(KeyCode.X);
		while (anim.GetBool("Block"))
		{
			Step();
		}
		Assert.True(anim.GetBool("SwordAttack1"));

		// Game over freezes the fighter with its hit requests cleared.
		Singleton<HBMonoDevelopSingleton>.Instance.isGameOver = true;
		anim.SetBool("GotHit", true);
		Step();
		Assert.True(anim.GetBool("GameOver"));
		Assert.False(anim.GetBool("GotHit"));
	}

	[Fact]
	public void EnemyBladeHurts_BlockStopsBlowsFromTheFrontOnly_DeathEndsControl()
	{
		BattleScene s = BattleScene.Load();
		Transform me = s.Main;
		Animator anim = me.GetComponent<Animator>();
		HBGenericPlayerController c = me.GetComponent<HBGenericPlayerController>();
		Collider front = Blade(s.AddEnemy(new Vector3(0f, 0f, 1.5f), true)), back = Blade(s.AddEnemy(new Vector3(0f, 0f, -1.5f), true));
		Step();
		Swing(front);
		Assert.Equal(95f, Health(me));
		Assert.True(anim.GetBool("GotHit"));
		// The hit animation consumes the request, so it plays once.
		EngineHost.SetAnimatorState(anim, "Hit", "Hit", 0.3f);
		Step();
		Assert.False(anim.GetBool("GotHit"));
		EngineHost.SetAnimatorState(anim, "Idle", "Idle", 0f);

		// Blocking: a blow from the front only pushes back; one from behind goes through.
		s.Press(s.keyX, true);
		EngineHost.Run(0.5f);
		Swing(front);
		Assert.Equal(95f, Health(me));
		Assert.True(anim.GetBool("PushBack"));
		EngineHost.SetAnimatorState(anim, "PushBack", "Block", 0.8f);
		Step();
		Assert.False(anim.GetBool("PushBack"));
		Swing(back);
		Assert.Equal(90f, Health(me));
		Assert.True(anim.GetBool("GotHit") && anim.GetInteger("HitType") > 0);

		// Killed on block: the block drops, later blows and Z do nothing.
		while (Health(me) > 0f)
		{
			Swing(back);
		}
		Assert.True(c.isGotKilled);
		Assert.False(anim.GetBool("Block"));
		Swing(front);
		Tap(s, s.keyZ);
		Assert.Equal(0f, Health(me));
		Assert.False(anim.GetBool("Block") || anim.GetBool("SwordAttack1"));
	}

	[Fact]
	public void SpecialAttackPowerStretchesTheBlade_StrikesAround_AndShieldsFromBlows()
	{
		BattleScene s = BattleScene.Load();
		Transform me = s.Main;
		Animator anim = me.GetComponent<Animator>();
		HBGenericPlayerController c = me.GetComponent<HBGenericPlayerController>();
		HBWeaponSword sword = c.swordCollider.GetComponent<HBWeaponSword>();
		Transform far = s.AddEnemy(new Vector3(0f, 0f, 10f)), side = s.AddEnemy(new Vector3(2.5f, 0f, 0f));
		Transform foe = s.AddEnemy(new Vector3(0f, 0f, -1.5f), true);
		foreach (Transform e in s.enemyGroup)
		{
			e.GetComponent<HBAIPlayerHealth>().totalHealth = 500f;
		}
		Step();
		me.SendMessage("SwordSwing", 1);
		Step();
		me.SendMessage("SwordSwing", 0);
		Assert.Equal(500f, Health(far));

		// Power 40 is capped at 25: the special blade reaches 25 / 0.2 = 125 ahead, and blows do no harm.
		c.DoSpecialAttackAnimation(40);
		Step();
		Assert.True(anim.GetBool("SpecialAttackSword"));
		Assert.Equal(125f, sword.specialSwordExtraSize.size.y);
		Swing(Blade(foe));
		Assert.Equal(100f, Health(me));
		me.SendMessage("SpecialSwordColliderEnable", 1);
		Step();
		Assert.Equal(375f, Health(far));
		me.SendMessage("UseSpecialAttack");
		Assert.Equal(400f, Health(side));
		Assert.Equal(400f, Health(foe));
		Assert.Equal(375f, Health(far));
		me.SendMessage("SpecialSwordColliderEnable", 0);
		me.SendMessage("OnCompleteSpecialAttack");
		Assert.Equal(1f, Time.timeScale);
		EngineHost.SetAnimatorState(anim, "SpecialAttack", "SpecialAttackSword", 0.8f, true);
		Step();
		Assert.False(anim.GetBool("SpecialAttackSword") || c.isSpecialAttackCalled);
		Assert.Equal(1.2f, sword.specialSwordExtraSize.size.y, 3);

		// One left early, at half its clip, ends too: the blade shrinks back and blows hurt again.
		EngineHost.SetAnimatorState(anim, "Idle", "Idle", 0f);
		c.DoSpecialAttackAnimation(10);
		Step();
		EngineHost.SetAnimatorState(anim, "SpecialAttack", "SpecialAttackSword", 0.5f, true);
		Step();
		EngineHost.SetAnimatorState(anim, "Idle", "Idle", 0f);
		Assert.Equal(1.2f, sword.specialSwordExtraSize.size.y, 3);
		Swing(Blade(foe));
		Assert.Equal(95f, Health(me));
	}

	[Fact]
	public void OneSwingHitsEachEnemyOnce()
	{
		BattleScene s = BattleScene.Load();
		Transform me = s.Main;
		Transform a = s.AddEnemy(new Vector3(0f, 0f, 1.2f)), b = s.AddEnemy(new Vector3(0.5f, 0f, 1f));
		Step();
		me.SendMessage("SwordSwing", 1);
		EngineHost.Run(0.2f);
		// a steps out of the blade and back in during the same swing
		a.position += Vector3.forward * 5f;
		Step();
		a.position -= Vector3.forward * 5f;
		Step();
		me.SendMessage("SwordSwing", 0);
		Step();
		Assert.Equal(75f, Health(a));
		Assert.Equal(75f, Health(b));
		Assert.Equal(20, Score);
		Assert.Equal("enemySuccessHit", me.GetComponent<HBGenericPlayerController>().swordCollider.GetComponent<AudioSource>().clip.name);
		me.SendMessage("SwordSwing", 1);
		Step();
		me.SendMessage("SwordSwing", 0);
		Assert.Equal(50f, Health(a));
	}

	[Fact]
	public void SwordHitsFillTheMeter_TheLastEnemyFallingWins_TheMainFightersDeathLoses()
	{
		BattleScene s = BattleScene.Load();
		s.HeroJoins();
		Transform me = s.Main;
		Transform a = s.AddEnemy(me.position + me.forward * 1.2f), b = s.AddEnemy(me.position + me.forward * 0.9f);
		b.GetComponent<HBAIPlayerHealth>().totalHealth = 25f;
		Step();
		me.SendMessage("SwordSwing", 1);
		Step();
		me.SendMessage("SwordSwing", 0);
		Step();
		// The hero's meter: a tenth a hit.
		Assert.Equal(0.2f, s.indicators[3].specialAttackBar.Value, 3);
		Assert.False(Singleton<HBMonoDevelopSingleton>.Instance.isGameOver);
		a.GetComponent<HBAIPlayerHealth>().totalHealth = 25f;
		me.SendMessage("SwordSwing", 1);
		Step();
		Assert.True(Singleton<HBMonoDevelopSingleton>.Instance.isGameOver && Singleton<HBMonoDevelopSingleton>.Instance.isVictory);
		Assert.True(s.hud.uI_BattleWon.activeSelf);

		// A new battle starts in play; the fighter in control falling loses it.
		EngineHost.Reset();
		s = BattleScene.Load();
		s.Main.GetComponent<HBGenericPlayerHealth>().totalHealth = 5f;
		Collider blade = Blade(s.AddEnemy(new Vector3(0f, 0f, 1.5f), true));
		Step();
		Assert.False(Singleton<HBMonoDevelopSingleton>.Instance.isGameOver);
		Swing(blade);
		Assert.True(Singleton<HBMonoDevelopSingleton>.Instance.isGameOver);
		Assert.False(Singleton<HBMonoDevelopSingleton>.Instance.isVictory);
		EngineHost.Run(1.6f);
		Assert.True(s.hud.uI_BattleLost.activeSelf);
	}

	[Fact]
	public void BladeOnBladeSparks_EnemyBladesHurtPlayersAndHelpers_PlayerBladesSpareThem()
	{
		BattleScene s = BattleScene.Load();
		Transform me = s.Main, helper = s.helpers[1];
		Transform foe = s.AddEnemy(new Vector3(0f, 0f, 2.2f), true);
		Step();
		Collider mine = me.GetComponent<HBGenericPlayerController>().swordCollider, theirs = Blade(foe);
		// The blades cross, neither reaching the other's body: sparks and the block sound, no one hurt.
		theirs.enabled = true;
		me.SendMessage("SwordSwing", 1);
		Step();
		Assert.NotNull(GameObject.Find("Spark(Clone)"));
		Assert.Equal("successfulBlock", mine.GetComponent<AudioSource>().clip.name);
		Assert.Equal(100f, Health(foe));
		Assert.Equal(100f, Health(me));
		theirs.enabled = false;
		me.SendMessage("SwordSwing", 0);
		Step();

		// Closer, with a helper (a fighter the player doesn't control) beside: one blow each.
		foe.position = new Vector3(0f, 0f, 1.5f);
		helper.tag = "PlayerHelper";
		helper.position = new Vector3(0f, 0f, 0.9f);
		Swing(theirs);
		Assert.Equal(95f, Health(helper), 0);
		me.SendMessage("SwordSwing", 1);
		Step();
		me.SendMessage("SwordSwing", 0);
		Assert.Equal(95f, Health(helper), 0);
		Assert.Equal(75f, Health(foe));
	}

	[Fact]
	public void HealthAndRecoveryBars_LowHealthWarnsAndTipsToSwitch()
	{
		BattleScene s = BattleScene.Load();
		Transform me = s.Main;
		HBPlayerIndicator mine = s.indicators[0];
		HBGenericPlayerHealth health = me.GetComponent<HBGenericPlayerHealth>();
		health.damagePerHit = 35f;
		Collider blade = Blade(s.AddEnemy(new Vector3(0f, 0f, 1.5f), true));
		Step();
		Swing(blade);
		// The bars show the share lost.
		Assert.Equal(0.35f, mine.playerHealthBar.Value, 3);
		Assert.False(Shown(mine.lastHealthBar) || Shown(mine.playerBorderImage));
		Swing(blade);
		Assert.True(Shown(mine.lastHealthBar) && Shown(mine.playerBorderImage));
		EngineHost.Run(1.1f);
		Assert.True(s.tutorial.ui_playerSwitchControl.activeSelf);

		// Switched out, the fighter recovers up to the marker its recovery bar shows; the one in control doesn't.
		s.hud.playerSwitchButton[1].SimulateClick();
		Assert.False(s.tutorial.ui_playerSwitchControl.activeSelf);
		EngineHost.Run(3f);
		Assert.True(Shown(mine.recoverHealthBar));
		Assert.False(Shown(s.indicators[1].recoverHealthBar));
		float marker = health.currentMarker;
		Assert.True(marker > health.totalHealth);
		Assert.Equal(1f - marker / 100f, mine.recoverHealthBar.Value, 3);
		EngineHost.Run(20f, 0.25f);
		Assert.Equal(marker, health.totalHealth);
		Assert.Equal(mine.recoverHealthBar.Value, mine.playerHealthBar.Value);
		Assert.False(Shown(mine.lastHealthBar));
	}

	[Fact]
	public void SpecialMeterReadyOnlyWhenFull_MaceTapsCountTowardThePower()
	{
		BattleScene s = BattleScene.Load("OrcLevel");
		s.HeroJoins();
		HBPlayerIndicator hero = s.indicators[3];
		Collider button = s.hud.ui_specialAttack.transform.parent.collider;
		s.hud.FillSpecialAttackProgress(60);
		Step();
		Tap(s, s.keySpace);
		Assert.Equal(1f, Time.timeScale);
		s.hud.FillSpecialAttackProgress(30);
		Step();
		Assert.Equal(0.9f, hero.specialAttackBar.Value, 3);
		Assert.False(button.enabled || hero.specialFillGlow.gameObject.activeSelf);
		s.hud.FillSpecialAttackProgress(50);
		Step();
		Assert.True(button.enabled && hero.specialFillGlow.gameObject.activeSelf && s.tutorial.ui_specialAttackControl.activeSelf);
		Assert.Equal("specialActive", s.hud.ui_specialAttack.spriteName);

		// The first tap starts the slow-motion window; every tap in it counts.
		for (int i = 0; i < 5; i++)
		{
			Tap(s, s.keySpace);
		}
		Assert.Equal(0.15f, Time.timeScale);
		Assert.True(s.hud.specialattack_meshMobile.activeSelf);
		Assert.Equal(0.2f, s.hud.meshAttackMeterMobile.Value, 3);
		EngineHost.Run(3f);
		Assert.False(s.hud.specialattack_meshMobile.activeSelf || button.enabled);
		Assert.Equal(0f, hero.specialAttackBar.Value);
		// 5 taps: power 5, the hero's special blade reaching 5 / 0.2 = 25.
		Assert.True(s.hero.GetComponent<Animator>().GetBool("SpecialAttackSword"));
		Assert.Equal(25f, s.hero.GetComponent<HBGenericPlayerController>().swordCollider.GetComponent<HBWeaponSword>().specialSwordExtraSize.size.y, 3);
	}

	[Fact]
	public void ArrowStrikeFiresOnTheSecondTapWhileTheBarSweeps()
	{
		BattleScene s = BattleScene.Load("HumanLevel", b => b.hud.specialAttackType = HBGameplayUIController.SpecialAttackType.ArrowStrikeAttack);
		s.HeroJoins();
		s.hud.FillSpecialAttackProgress(100);
		Step();
		Tap(s, s.keySpace);
		Assert.True(s.hud.specialattack_arrowMobile.activeSelf);
		Assert.Equal(0.15f, Time.timeScale);
		EngineHost.Run(1f);
		Transform enemy = s.AddEnemy(s.hero.position + new Vector3(0f, 0f, -1.5f));
		float bar = s.hud.arrowStrikeBarMobile.Value;
		Assert.True(bar > 0f && bar < 1f);
		Tap(s, s.keySpace);
		Assert.False(s.hud.specialattack_arrowMobile.activeSelf);
		Assert.Equal(0.35f, Time.timeScale);
		Assert.True(s.hero.GetComponent<Animator>().GetBool("SpecialAttackSword"));
		// The strike's power: the bar's value, a full bar counting as 25 presses (4 damage each).
		s.hero.SendMessage("UseSpecialAttack");
		Assert.Equal(100f - bar * 100f, Health(enemy), 3);
		EngineHost.Run(1f);
		Assert.Equal(0f, s.hud.arrowStrikeBarMobile.Value);
	}

	static HBCoinRotation Coin(Vector3 at)
	{
		GameObject g = new GameObject("BonusCoin");
		g.transform.position = at;
		g.AddComponent<BoxCollider>();
		g.AddComponent<MeshRenderer>().material = new Material();
		g.AddComponent<AudioSource>();
		HBCoinRotation coin = g.AddComponent<HBCoinRotation>();
		coin.sphereCollider = BattleScene.Child("Sphere", g.transform);
		coin.effects_coinsHighlight = BattleScene.Child("Highlight", g.transform);
		coin.effects_coinCollect = BattleScene.Hidden("CollectEffect", g.transform);
		return coin;
	}

	[Fact]
	public void MainFighterCollectsTheCoinOnce_ItStaysGoneAfterReload()
	{
		HBCoinRotation coin = null;
		BattleScene s = BattleScene.Load(dress: b => coin = Coin(new Vector3(0f, 0.5f, -3f)));
		Vector3 spot = coin.transform.position;
		s.helpers[1].position = spot;
		Step();
		Assert.Equal(0, Score);
		s.helpers[1].position = new Vector3(4f, 0f, 0f);
		s.Main.position = spot;
		Step();
		s.Main.position = Vector3.zero;
		Step();
		s.Main.position = spot;
		Step();
		Assert.Equal(500, Score);
		Assert.True(coin.GetComponent<AudioSource>().isPlaying);
		Assert.Equal("goldBonus", coin.GetComponent<AudioSource>().clip.name);
		EngineHost.Run(0.5f);
		Assert.False(coin.gameObject.activeSelf);
		Assert.True(coin.renderer.material.color.a <= 0f);

		s.hud.SendMessage("RestartLevel"); // a retry after a loss
		Step();
		Step();
		Assert.False(coin.gameObject.activeSelf);
		s.Main.position = spot;
		Step();
		Assert.Equal(500, Score);
	}
}
