using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Jobs 14 (camera), 22 (victory celebration), 23 (background troops), 24 (controls help overlay).
public class CameraAndSceneryTests : EngineTest
{
	const int PlayArea = 9, BoundaryLayer = 10;

	static void Near(Vector3 want, Vector3 got, float tolerance = 0.05f)
	{
		Assert.True(Vector3.Distance(want, got) < tolerance, "want " + want + " got " + got);
	}

	static void Facing(Vector3 euler, Transform t)
	{
		Assert.True(Quaternion.Angle(Quaternion.Euler(euler), t.rotation) < 0.5f, "want " + euler + " got " + t.eulerAngles);
	}

	// A new object under parent (or a root) placed at the world position.
	static GameObject Child(string name, Transform parent, Vector3 position, float yaw = 0, float pitch = 0)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = position;
		go.transform.eulerAngles = new Vector3(pitch, yaw, 0);
		return go;
	}

	static void Box(int layer, Vector3 center, Vector3 size)
	{
		GameObject go = Child("Box", null, center);
		go.layer = layer;
		go.AddComponent<BoxCollider>().size = size;
	}

	// The battle ground (top at y 0), a boundary wall far behind the camera and the main camera following target.
	static HBCameraController MainCamera(Transform target)
	{
		Box(PlayArea, new Vector3(0, -0.5f, 0), new Vector3(400, 1, 400));
		Box(BoundaryLayer, new Vector3(0, 0, 100), new Vector3(400, 50, 1));
		GameObject go = Child("Main Camera", null, new Vector3(0, 3.14f, 3));
		go.tag = "MainCamera";
		go.AddComponent<Camera>();
		var cam = go.AddComponent<HBCameraController>();
		cam.target = target;
		cam.playarea = 1 << PlayArea;
		cam.boundary = 1 << BoundaryLayer;
		return cam;
	}

	// A fighter whose root bone (the point the camera follows) is 1 above its feet.
	static Transform Fighter(string name, Vector3 position, float yaw)
	{
		GameObject go = Child(name, null, position, yaw);
		go.AddComponent<HBHumanoidController>().rootBone = Child("Root", go.transform, position + Vector3.up).transform;
		return go.transform;
	}

	[Fact]
	public void CameraFollowsTheFighterByFacingAndTheBackgroundKeepsItsDistance()
	{
		HBPlayerSwitchController.StopMakingBGMove = false;
		Transform fighter = Fighter("Fighter", Vector3.zero, 90f);
		HBCameraController cam = MainCamera(fighter);
		var bg = new GameObject("BackgroundLayer");
		bg.transform.localPosition = new Vector3(5, 2, 0);
		bg.AddComponent<HBCameraViewPortController>();

		// Facing right with no steering: maxCameraXpos aside, 3 behind, at the minimum height, looking down the track.
		EngineHost.Run(4f);
		Near(new Vector3(2, 3.14f, 3), cam.transform.position);
		Facing(new Vector3(13, 180, 0), cam.transform);
		Near(new Vector3(5, 2, 3 - 130), bg.transform.localPosition);

		// Facing the camera: it hangs back to the 6-unit limit.
		fighter.position = new Vector3(4, 0, -10);
		fighter.eulerAngles = Vector3.zero;
		EngineHost.Run(4f);
		Near(new Vector3(4, 3.14f, -4), cam.transform.position);

		// Full forward input keeps the base distance whatever the facing.
		EngineHost.SetAxis("Vertical", 1f);
		EngineHost.Run(4f);
		Near(new Vector3(4, 3.14f, -7), cam.transform.position);

		// While the background is told to stop, it stays put.
		HBPlayerSwitchController.StopMakingBGMove = true;
		fighter.position = new Vector3(4, 0, -40);
		EngineHost.Run(4f);
		Near(new Vector3(4, 3.14f, -37), cam.transform.position);
		Near(new Vector3(5, 2, -137), bg.transform.localPosition);
		HBPlayerSwitchController.StopMakingBGMove = false;
	}

	[Fact]
	public void CameraSwitchesShakesBringsTheHeroInFocusesTheCheckpointAndFramesTheVictory()
	{
		BattleScene s = BattleScene.Load(dress: b =>
		{
			HBCameraController c = GameObject.Find("Main Camera").GetComponent<HBCameraController>();
			c.playarea = 1;
			c.boundary = 1 << BoundaryLayer;
			Box(BoundaryLayer, new Vector3(0, 0, 100), new Vector3(400, 50, 1));
		});
		HBCameraController cam = HBPlayerManager.instance.playerMainCamera;
		EngineHost.Run(3f);
		Near(new Vector3(0, 3.14f, 6), cam.transform.position);

		// The switch button: the camera glides over and then follows the new fighter.
		s.hud.playerSwitchButton[1].SimulateClick();
		Assert.True(cam.GetIsCameraSwitching);
		EngineHost.Step(1f / 60f);
		Assert.InRange(cam.transform.position.x, 1f, 3f);
		EngineHost.Run(3f);
		Assert.False(cam.GetIsCameraSwitching);
		Assert.Same(s.helpers[1], cam.target);
		Near(new Vector3(4, 3.14f, 6), cam.transform.position);

		// Hero entry: the camera sweeps in on the hero looking at it, then returns behind it; once both moves end the
		// hero has joined and takes control, and the camera follows it.
		s.hero.gameObject.SetActive(true);
		cam.HeroEntryMode(s.hero);
		EngineHost.Run(0.05f);
		Near(s.hero.position + new Vector3(-2.5f, 2.5f, -5.5f), cam.transform.position, 0.3f);
		EngineHost.Run(2f);
		Vector3 toHero = s.hero.position - cam.transform.position;
		Assert.True(toHero.magnitude < 5f && cam.transform.position.y > 3f);
		Assert.True(Mathf.Abs(Quaternion.LookRotation(toHero).eulerAngles.y - cam.transform.eulerAngles.y) < 1f);
		cam.BringCameraToNormal();
		EngineHost.Run(3f);
		Assert.Same(s.hero, s.Main);
		EngineHost.Run(3f);
		Assert.Same(s.hero, cam.target);
		Near(new Vector3(-4, 3.14f, 6), cam.transform.position);

		// Shaking jitters the view a little; stopping restores the pose and following.
		Quaternion pose = cam.transform.rotation;
		cam.ShakeCamera(true);
		EngineHost.Run(0.5f);
		Quaternion shaken = cam.transform.rotation;
		Assert.True(shaken.x != pose.x && shaken.y != pose.y && Quaternion.Angle(pose, shaken) < 3f);
		cam.ShakeCamera(false);
		EngineHost.Run(0.1f);
		Assert.Equal(HBCameraController.CameraMovementState.InControllerState, cam.cameraMovementState);
		Facing(new Vector3(13, 180, 0), cam.transform);

		// Checkpoint cleared: with following off, the camera flies in front of the enemies' waiting place, tilts down
		// and turns to the obstacle; then it comes back above and behind the fighter.
		GameObject obstacle = Child("CheckPointObstacle", null, new Vector3(10, 0, -20));
		Transform waiting = Child("AIWaitingPoint", obstacle.transform, new Vector3(11, 0, -23)).transform;
		obstacle.AddComponent<HBCheckPoint>().aiWaitingPointCenter = Child("Center", waiting, waiting.position).transform;
		HBBattleManager.instance.GetComponent<HBCheckPointController>().currentClearedCheckpointObstacle = obstacle.transform;
		cam.cameraMovementState = HBCameraController.CameraMovementState.NormalState;
		cam.SendMessage("FocusCameraToCheckpoint");
		EngineHost.Run(4f);
		Assert.True(cam.onCompleteLookAt);
		Near(new Vector3(11, 0.4f, -16.2f), cam.transform.position);
		Assert.Equal(40f, cam.transform.eulerAngles.x, 1);
		cam.SendMessage("FocusTowardsPlayer");
		EngineHost.Run(3f);
		Assert.True(cam.moveCameraToPlayerFinished);
		Near(new Vector3(-4, 4, 4), cam.transform.position, 0.1f);
		Facing(new Vector3(15, 180, 0), cam.transform);

		// Victory: the shot starts at the camera point and eases to its child's pose, even with time stopped.
		GameObject shot = Child("VictoryCameraPoint", null, new Vector3(0, 5, 10), 200, 20);
		GameObject end = Child("End", shot.transform, new Vector3(3, 2, 6), 160, 10);
		Time.timeScale = 0f;
		cam.VictoryCelebration(shot.transform);
		EngineHost.Run(0.1f);
		Near(shot.transform.position, cam.transform.position);
		EngineHost.Run(3.5f);
		Near(end.transform.position, cam.transform.position);
		Facing(new Vector3(10, 160, 0), cam.transform);
	}

	// ---- Victory celebration ----

	static Animator Celebrant(Transform group, string name, float x, bool hero, int winType)
	{
		GameObject go = Child(name, group, new Vector3(x, 3, 0));
		Animator animator = go.AddComponent<Animator>();
		go.AddComponent<CharacterController>();
		var gameover = go.AddComponent<HBPlayerOnGameover>();
		gameover.isHerocharacter = hero;
		gameover.winAnimationType = winType;
		return animator;
	}

	// The game-over group the scene holds hidden until the battle is won.
	static GameObject VictoryGroup(out Animator[] fighters)
	{
		HBPlayerOnGameover.helperPlayer = 0;
		Box(PlayArea, new Vector3(0, -0.5f, 0), new Vector3(400, 1, 400));
		var group = new GameObject("VictoryCharacters");
		group.SetActive(false);
		fighters = new[]
		{
			Celebrant(group.transform, "Hero", 0, true, 0),
			Celebrant(group.transform, "Helper1", 2, false, 0),
			Celebrant(group.transform, "Helper2", 4, false, 0),
			Celebrant(group.transform, "Helper3", 6, false, 1),
		};
		return group;
	}

	[Fact]
	public void VictoryFightersStandOnTheGroundAndCelebrateByType()
	{
		GameObject group = VictoryGroup(out Animator[] fighters);
		group.SetActive(true);
		Assert.All(fighters, a => Assert.Equal(0.01f, a.transform.position.y, 3));
		Assert.True(fighters[0].GetBool("IsHero"));
		Assert.Equal(new[] { 0, 1, 2, 1 }, System.Array.ConvertAll(fighters, a => a.GetInteger("VictoryType")));

		EngineHost.Run(0.45f);
		Assert.DoesNotContain(fighters, a => a.GetBool("Victory"));
		EngineHost.Run(0.1f);
		Assert.All(fighters, a => Assert.True(a.GetBool("Victory")));
	}

	[Fact]
	public void VictoryClipPicksAFollowUpAfterSeventyPercentAndTheCountRestartsNextTime()
	{
		GameObject group = VictoryGroup(out Animator[] fighters);
		group.SetActive(true);
		Animator hero = fighters[0];
		EngineHost.SetAnimatorState(hero, "Victory", "VictoryTag", 0.6f);
		EngineHost.Run(0.1f);
		Assert.Equal(0, hero.GetInteger("VictoryType"));
		EngineHost.SetAnimatorState(hero, "Victory", "VictoryTag", 0.8f);
		EngineHost.Run(0.1f);
		Assert.InRange(hero.GetInteger("VictoryType"), 1, 3);

		// Hidden and shown again (a later win): the helpers are numbered from 1 again.
		group.SetActive(false);
		group.SetActive(true);
		Assert.Equal(1, fighters[1].GetInteger("VictoryType"));
		Assert.Equal(2, fighters[2].GetInteger("VictoryType"));
	}

	// ---- Background troops ----

	// A hidden troop template (two fighting soldiers), a hidden original baker under "Bakers", and the manager.
	static MeshBakerManager TroopScene(out Transform troops, out Transform bakers)
	{
		troops = new GameObject("BGTroops").transform;
		GameObject troop = Child("Troop", troops, new Vector3(0, 0.5f, 0));
		var fight = troop.AddComponent<HBBackgroundFightController>();
		fight.rendererSoldierA = Child("SoldierA", troop.transform, Vector3.zero).AddComponent<SkinnedMeshRenderer>();
		fight.rendererSoldierB = Child("SoldierB", troop.transform, Vector3.zero).AddComponent<SkinnedMeshRenderer>();
		troop.SetActive(false);
		bakers = new GameObject("Bakers").transform;
		GameObject original = Child("MeshBaker", bakers, Vector3.zero);
		original.AddComponent<MB2_MeshBaker>();
		original.SetActive(false);

		var go = new GameObject("MeshBakerManager");
		TroopsBaker baker = go.AddComponent<TroopsBaker>();
		baker.objectToClone = troop;
		baker.originalMeshBaker = original.GetComponent<MB2_MeshBaker>();
		MeshBakerManager manager = go.AddComponent<MeshBakerManager>();
		manager.soldierBaker = baker;
		return manager;
	}

	static List<MB2_MeshBaker> Bakers(Transform bakers)
	{
		var found = new List<MB2_MeshBaker>();
		foreach (Transform b in bakers)
		{
			if (b.gameObject.activeSelf) found.Add(b.GetComponent<MB2_MeshBaker>());
		}
		return found;
	}

	[Fact]
	public void TroopsAreBakedInBatchesHandedOutAndRemoved()
	{
		const MeshBakerManager.BGSoldierType human = MeshBakerManager.BGSoldierType.Human;
		MeshBakerManager manager = TroopScene(out Transform troops, out Transform bakers);
		manager.RefreshAndBakeBunchOfTroopsForType(human, 300);
		EngineHost.Step(0.02f);

		// 300 hidden troops, baked 140 to a baker (two soldiers each); the baked meshes stay hidden until used.
		Assert.Equal(301, troops.childCount);
		Assert.Equal("Human_299", troops.GetChild(300).name);
		List<MB2_MeshBaker> made = Bakers(bakers);
		Assert.Equal(new[] { 280, 280, 40 }, made.ConvertAll(b => b.meshCombiner.GetObjectsInCombined().Count).ToArray());
		Assert.All(made, b => Assert.False(b.meshCombiner.targetRenderer.enabled));

		// A troop is handed out: the first baked one, shown where asked, its baker's mesh shown.
		BakedGameObject first = manager.InstantiateFromFactory(human, new Vector3(5, 0, 20));
		Assert.Equal("Human_0", first.gameObject.name);
		Assert.True(first.gameObject.activeSelf && first.gameObject.transform.position == new Vector3(5, 0, 20));
		Assert.Same(made[0], first.meshBakerFactory);
		Assert.True(made[0].meshCombiner.targetRenderer.enabled);

		// Removed: the troop goes, its soldiers leave the combined mesh, its baker (still holding others) stays.
		manager.DestroyGameObjectFromFactory(human, first);
		EngineHost.Step(0.02f);
		Assert.True(first.gameObject == null && made[0] != null);
		Assert.Equal(278, made[0].meshCombiner.GetObjectsInCombined().Count);

		// All removed: every baker and its combined mesh go.
		manager.DestroyAllTroopsofType(human);
		EngineHost.Step(0.02f);
		Assert.Empty(Bakers(bakers));
		Assert.All(made, b => Assert.True(b == null && b.resultSceneObject == null));

		// The troops go with them; a troop asked for afterwards is a fresh one in a new baker.
		Assert.Equal(1, troops.childCount);
		BakedGameObject again = manager.InstantiateFromFactory(human, Vector3.zero);
		Assert.Equal("Human_0", again.gameObject.name);
		Assert.Same(Bakers(bakers)[0], again.meshBakerFactory);
	}

	[Fact]
	public void RebakingReplacesOldTroopsAndExtraTroopsFillTheSpareBaker()
	{
		const MeshBakerManager.BGSoldierType human = MeshBakerManager.BGSoldierType.Human;
		MeshBakerManager manager = TroopScene(out Transform troops, out Transform bakers);
		manager.RefreshAndBakeBunchOfTroopsForType(human, 3);
		EngineHost.Step(0.02f);
		GameObject old = troops.GetChild(1).gameObject;
		MB2_MeshBaker oldBaker = Bakers(bakers)[0];

		// Exactly one full batch: the old troops and baker go, a spare empty baker is left ready.
		manager.RefreshAndBakeBunchOfTroopsForType(human, 140);
		EngineHost.Step(0.02f);
		Assert.True(old == null && oldBaker == null);
		Assert.Equal(141, troops.childCount);
		List<MB2_MeshBaker> made = Bakers(bakers);
		Assert.Equal(new[] { 280, 0 }, made.ConvertAll(b => b.meshCombiner.GetObjectsInCombined().Count).ToArray());

		// Asking past the baked troops makes one more, baked into the spare baker.
		for (int i = 0; i < 140; i++) manager.InstantiateFromFactory(human, Vector3.zero);
		BakedGameObject extra = manager.InstantiateFromFactory(human, new Vector3(1, 0, 1));
		Assert.Equal("Human_140", extra.gameObject.name);
		Assert.Same(made[1], extra.meshBakerFactory);
		Assert.True(made[1].meshCombiner.GetObjectsInCombined().Count == 2 && Bakers(bakers).Count == 2);

		// Removing the only troop of a baker removes that baker too.
		manager.DestroyGameObjectFromFactory(human, extra);
		EngineHost.Step(0.02f);
		Assert.True(made[1] == null && Bakers(bakers).Count == 1);
	}

	// ---- Controls help overlay ----

	// Marks the spawned characters.
	public class SpawnedCharacter : MonoBehaviour
	{
		public static readonly List<Transform> all = new List<Transform>();
		void Awake() { all.Add(transform); }
	}

	static ControlsGUI ControlsOverlay()
	{
		var prefab = new GameObject("Player");
		prefab.AddComponent<SpawnedCharacter>();
		EngineHost.RegisterPrefab("Player", prefab);
		SpawnedCharacter.all.Clear();
		var go = new GameObject("ControlsGUI");
		ControlsGUI gui = go.AddComponent<ControlsGUI>();
		InstanPlayer spawner = go.AddComponent<InstanPlayer>();
		spawner.playerPrefab = prefab;
		spawner.spawnPoint = Child("SpawnPoint", null, new Vector3(10, 0, 5), 90).transform;
		spawner.controlsGUI = gui;
		gui._player = spawner;
		return gui;
	}

	[Fact]
	public void ControlsOverlayListsKeysAndSpawnsACharacter()
	{
		ControlsOverlay();
		EngineHost.Step(0.02f);
		IList<string> texts = EngineHost.DrawnGUITexts;
		Assert.Contains(texts, t => t.Contains("X  : Use Sword") && t.Contains("Space  : Special Attack"));
		Assert.Contains("TotalPlayer = 1", texts);

		EngineHost.ClickGUI("Spawn more character");
		EngineHost.Step(0.02f);
		Transform spawned = Assert.Single(SpawnedCharacter.all);
		Vector3 offset = spawned.position - new Vector3(10, 0, 5);
		Assert.True(Mathf.Abs(offset.x) <= 2f && Mathf.Abs(offset.z) <= 2f && offset.y == 0f);
		Facing(new Vector3(0, 90, 0), spawned);
		EngineHost.Step(0.02f);
		Assert.Contains("TotalPlayer = 2", EngineHost.DrawnGUITexts);
	}

	[Fact]
	public void ControlsOverlayStopsAtTwentyCharactersAndHides()
	{
		ControlsGUI gui = ControlsOverlay();
		for (int i = 0; i < 25; i++)
		{
			EngineHost.ClickGUI("Spawn more character");
			EngineHost.Step(0.02f);
		}
		Assert.Equal(19, SpawnedCharacter.all.Count);
		Assert.Equal(20, gui.totalPlayer);

		// Hidden: only the toggle is drawn, and the spawn button is gone.
		EngineHost.ClickGUI("Show input settings");
		EngineHost.Step(0.02f);
		Assert.Equal(new[] { "Show input settings" }, EngineHost.DrawnGUITexts);
	}
}
