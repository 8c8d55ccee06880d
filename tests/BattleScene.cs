// Test helper: a battle level as its scene holds it — battle, score and checkpoint managers, ground, fighters
// (three helpers and the hidden hero), player and enemy managers, camera, HUD with its switch buttons and
// indicators, tutorial and touch controls — loaded by name (the name picks the special attack's overlay).
using System;
using System.Reflection;
using UnityEngine;

public class BattleScene
{
	public HBGameplayUIController hud;
	public HBTutorial tutorial;
	public tk2dUIItem keyZ, keyX, keySpace;
	public HBPlayerIndicator[] indicators = new HBPlayerIndicator[4]; // buttons; 0 shows Soldier3, 3 the hero
	public Transform[] helpers = new Transform[3]; // Soldier1..Soldier3; Soldier3 (at the origin) starts in control
	public Transform hero, enemyGroup;

	public Transform Main { get { return HBPlayerManager.instance.mainPlayerCharecter; } }

	public static BattleScene Load(string level = "OrcLevel", Action<BattleScene> dress = null)
	{
		var s = new BattleScene();
		// Kept from the menus, as in the game: the game-wide singleton (language texts) and the sound controller.
		Singleton<HBMonoDevelopSingleton>.Instance.canGamestart = false;
		Fill(new GameObject("SoundController").AddComponent<HBGameplaySoundController>());
		EngineHost.RegisterScene(level, () => { s.Build(); if (dress != null) dress(s); });
		Application.LoadLevel(level);
		EngineHost.Step(1f / 60f);
		EngineHost.Step(1f / 60f);
		return s;
	}

	void Build()
	{
		GameObject battle = new GameObject("BattleManager");
		battle.AddComponent<HBBattleManager>().arrowIndicator = Hidden("ArrowIndicator", battle.transform).transform;
		battle.AddComponent<HBScoreManager>();
		battle.AddComponent<HBCheckPointController>();
		GameObject ground = new GameObject("Ground");
		ground.transform.position = new Vector3(0f, -0.5f, 0f);
		ground.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
		enemyGroup = new GameObject("Enemies").transform;
		enemyGroup.gameObject.AddComponent<HBEnemyManager>().activeEnemyGroup = enemyGroup;
		Transform group = new GameObject("Helpers").transform;
		for (int i = 0; i < 3; i++)
		{
			helpers[i] = Fighter("Soldier" + (i + 1), new Vector3(4f * (2 - i), 0f, 0f), group);
		}
		hero = Fighter("Blog", new Vector3(-4f, 0f, 0f), null);
		HBPlayerManager players = new GameObject("PlayerManager").AddComponent<HBPlayerManager>();
		players.helperPlayerGroup = group;
		players.heroCharecter = hero;
		players.mainPlayerCharecter = helpers[2];
		GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.transform.position = new Vector3(0f, 4f, 5f);
		cam.AddComponent<Camera>();
		players.playerMainCamera = cam.AddComponent<HBCameraController>();
		players.playerMainCamera.target = helpers[2];

		GameObject ui = new GameObject("HUD");
		ui.AddComponent<AudioSource>();
		hud = ui.AddComponent<HBGameplayUIController>();
		hud.tutorialContols = tutorial = Child("Tutorial", ui.transform).AddComponent<HBTutorial>();
		Fill(tutorial);
		hud.onPauseMenu = Hidden("PauseMenu", ui.transform).AddComponent<HBOnPauseMenu>();
		hud.swipeScaleSpeed = 0.3f; // the switch buttons' scale time as the level sets it
		GameObject special = Child("SpecialAttackButton", ui.transform);
		special.AddComponent<BoxCollider>().enabled = false;
		hud.ui_specialAttack = Child("SpecialAttackSprite", special.transform).AddComponent<tk2dSprite>();
		hud.playerSwitchButton = new tk2dUIItem[4];
		Transform[] shown = { helpers[2], helpers[1], helpers[0], hero };
		for (int i = 0; i < 4; i++)
		{
			GameObject button = Hidden("PlayerButton" + (i + 1), ui.transform);
			tk2dUIItem item = hud.playerSwitchButton[i] = button.AddComponent<tk2dUIItem>();
			button.AddComponent<BoxCollider>();
			item.sendMessageTarget = ui;
			item.SendMessageOnClickMethodName = "OnClickSwitchAvatar";
			HBPlayerIndicator indicator = indicators[i] = button.AddComponent<HBPlayerIndicator>();
			indicator.player = shown[i];
			indicator.keyCode = KeyCode.Alpha1 + i;
			indicator.gameplayUiClass = hud;
			indicator.tutorialClass = tutorial;
			Fill(indicator);
		}
		hud.playerInControl = indicators[0].gameObject;
		Fill(hud);
		hud.combo_FrameButton.transform.localScale = Vector3.zero;
		foreach (GameObject overlay in new[] { hud.specialattack_meshMobile, hud.specialattack_swordSlashMobile, hud.specialattack_BardMashMobile })
		{
			Child("MaceAttackSprite", overlay.transform).AddComponent<tk2dSpriteAnimator>();
		}
		Child("ArrowStrikeSprite", hud.specialattack_arrowMobile.transform).AddComponent<tk2dSpriteAnimator>();
		GameObject pad = Child("TouchController", ui.transform);
		HBDeviceTouchController touch = pad.AddComponent<HBDeviceTouchController>();
		touch.gameplayUi = hud;
		keyZ = Key("KeyZ", pad);
		touch.keyXButton = keyX = Key("KeyX", pad);
		keySpace = Key("KeySpace", pad);
		Fill(touch);
	}

	// A fighter on the ground: animator, character controller, health, switch marker, sword and shield.
	static Transform Fighter(string name, Vector3 position, Transform parent)
	{
		GameObject g = new GameObject(name) { tag = "Player" };
		g.transform.parent = parent;
		g.transform.position = position;
		g.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
		g.AddComponent<Animator>();
		g.AddComponent<AudioSource>();
		g.AddComponent<HBPlayerSwitchController>().playername = name;
		g.AddComponent<HBHumanoidController>().rootBone = g.transform;
		g.AddComponent<HBGenericPlayerHealth>();
		HBGenericPlayerController controller = g.AddComponent<HBGenericPlayerController>();
		controller.swordCollider = Sword("SwordCollider", g.transform).collider;
		controller.effects_Shield = Hidden("Shield", g.transform).transform;
		controller.script_SpecialAttackSword = g.AddComponent<HBSpecialAttackSword>();
		return g.transform;
	}

	// An enemy of the active group facing the fighter in control; armed, it holds a blade.
	public Transform AddEnemy(Vector3 position, bool armed = false)
	{
		GameObject g = new GameObject("Orc") { tag = "Enemy" };
		g.transform.parent = enemyGroup;
		g.transform.position = position;
		g.transform.LookAt(new Vector3(Main.position.x, position.y, Main.position.z));
		g.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
		g.AddComponent<HBAIPlayerHealth>();
		if (armed)
		{
			Sword("SwordColliderEnemy", g.transform);
		}
		return g.transform;
	}

	// A blade held ahead at chest height, pointing forward (0.1 to 1.3 ahead), with its special-attack box,
	// trail and spark effect.
	public static HBWeaponSword Sword(string name, Transform holder)
	{
		GameObject g = Child(name, holder);
		g.tag = "Sword";
		g.transform.localPosition = new Vector3(0f, 1f, 0.7f);
		g.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
		g.AddComponent<BoxCollider>().size = new Vector3(0.2f, 1.2f, 0.2f);
		g.collider.isTrigger = true;
		g.AddComponent<Rigidbody>();
		g.AddComponent<AudioSource>();
		HBWeaponSword sword = g.AddComponent<HBWeaponSword>();
		sword.specialSwordExtraSize = g.AddComponent<BoxCollider>();
		sword.specialSwordExtraSize.size = new Vector3(0.2f, 1.2f, 0.2f);
		sword.specialSwordExtraSize.isTrigger = true;
		MeleeWeaponTrail trail = Child("Trail", g.transform).AddComponent<MeleeWeaponTrail>();
		trail.TrailTip = sword.trailTip = Child("TrailTip", g.transform).transform;
		sword.specialTrailTip = Child("SpecialTrailTip", g.transform).transform;
		sword.specialTrailTip.localPosition = new Vector3(0f, 5f, 0f);
		typeof(HBWeaponSword).GetField("_trail", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(sword, trail);
		sword.effect_hitDefend = Hidden("Spark", g.transform).transform;
		return sword;
	}

	static tk2dUIItem Key(string name, GameObject pad)
	{
		tk2dUIItem key = Button(Child(name, pad.transform), pad, "", "OnButtonUp").GetComponent<tk2dUIItem>();
		key.SendMessageOnDownMethodName = "OnButtonDown";
		return key;
	}

	// A touch button pressed or let go (tk2d sends down and up as the finger lands and lifts).
	public void Press(tk2dUIItem key, bool down)
	{
		key.sendMessageTarget.SendMessage(down ? key.SendMessageOnDownMethodName : key.SendMessageOnUpMethodName, key);
	}

	// The hero enters the battle and, once the HUD's switch animation ends, is the fighter in control.
	public void HeroJoins()
	{
		hero.gameObject.SetActive(true);
		hero.GetComponent<HBPlayerSwitchController>().HeroCharectorEnteringModeFinished();
		EngineHost.Run(3f);
	}

	// A tk2d button as a scene holds it: the UI item and its collider, messaging the screen it belongs to.
	public static GameObject Button(GameObject g, GameObject target, string onClick, string onUp = "")
	{
		tk2dUIItem b = g.AddComponent<tk2dUIItem>();
		if (g.GetComponent<Collider>() == null) g.AddComponent<BoxCollider>();
		b.sendMessageTarget = target;
		b.SendMessageOnClickMethodName = onClick;
		b.SendMessageOnUpMethodName = onUp;
		return g;
	}

	// A player's tap: frames pass until the screen has brought the button in (shown, collider on), then the tap.
	public static void Tap(Component button)
	{
		for (int i = 0; i < 600 && !(button.gameObject.activeInHierarchy && button.collider.enabled); i++)
		{
			EngineHost.Step(1f / 60f);
		}
		button.GetComponent<tk2dUIItem>().SimulateClick();
	}

	public static GameObject Child(string name, Transform parent)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = Vector3.zero;
		return g;
	}

	public static GameObject Hidden(string name, Transform parent)
	{
		GameObject g = Child(name, parent);
		g.SetActive(false);
		return g;
	}

	// Every unassigned public slot of an engine or plug-in type gets an object of its own below the component
	// (GameObject slots — pop-ups, overlays — start hidden), and every audio clip slot a clip named after it.
	public static void Fill(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			Type type = f.FieldType;
			if (f.GetValue(c) as UnityEngine.Object != null || type.Assembly == typeof(HBBattleManager).Assembly)
			{
				continue;
			}
			if (type == typeof(AudioClip))
			{
				f.SetValue(c, new AudioClip(f.Name, 1f));
			}
			else if (type == typeof(GameObject))
			{
				f.SetValue(c, Hidden(f.Name, c.transform));
			}
			else if (type == typeof(Transform))
			{
				f.SetValue(c, Child(f.Name, c.transform).transform);
			}
			else if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject g = Child(f.Name, c.transform);
				Component added = g.AddComponent(type);
				if (!(added is Renderer))
				{
					g.AddComponent<MeshRenderer>();
				}
				Fill(added);
				f.SetValue(c, added);
			}
		}
	}
}
