using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// A small race scene built in code, as the race scene would hold it: a flat road with a loop of
/// path nodes (400 long, 60 wide, driven anticlockwise seen from above: north on x = 0), six
/// starting points between the second and third node, a finish line just behind them, the car
/// prefabs of every car in the tables registered as bundles, the effects, the follow camera and
/// the race UI root (UIStateManager, UIEventManager, GameScene, states and dialogs).
/// </summary>
public static class RaceSceneBuilder
{
	public const float FinishZ = 36;

	public static Transform Child(Transform parent, string name, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go.transform;
	}

	public static T Add<T>(Transform parent, string name) where T : Component
	{
		return Child(parent, name, Vector3.zero).gameObject.AddComponent<T>();
	}

	static AnimationCurve Curve(float start, float end)
	{
		return new AnimationCurve(new Keyframe(0, start), new Keyframe(1, end));
	}

	/// <summary>
	/// A car as its bundle holds it: body "car" with shadow projector, brake lights (LensFlare and
	/// LensFlareSensor), nitro slots, "body", "body/shadow" and the "Collider"; wheels and their
	/// suspensions; "AI Inputs/Steer" (XAIInput) and "AI Inputs/Brake" (XButtonInput); the crash
	/// clips.
	/// </summary>
	public static GameObject CarPrefab(string name)
	{
		GameObject root = EngineLoop.CreatePrefab(name);
		root.layer = Var.LAYER_Car;
		root.AddComponent<Rigidbody>().mass = 1500;
		Animation animation = root.AddComponent<Animation>();
		string[] clips = { "carFlipOver", "carFlipLeft", "carFlipRight", "carFlipLeftx", "carFlipRightx" };
		animation.animations = new AnimationClip[clips.Length];
		for (int i = 0; i < clips.Length; i++)
			animation.animations[i] = new AnimationClip(clips[i], 1f);

		Transform t = root.transform;
		Transform car = Child(t, "car", Vector3.zero);
		Add<Projector>(car, "Shadow projector");
		Transform lights = Child(car, "lights", new Vector3(0, 0.5f, -2));
		foreach (string light in new string[] { "lightRL", "lightRR" })
		{
			GameObject go = Add<LensFlare>(lights, light).gameObject;
			go.AddComponent<LensFlareSensor>();
		}
		Child(car, "FX_NOS1", new Vector3(-0.4f, 0.3f, -2));
		Child(car, "FX_NOS2", new Vector3(0.4f, 0.3f, -2));
		Child(Child(car, "body", Vector3.zero), "shadow", Vector3.zero);
		BoxCollider collider = Add<BoxCollider>(car, "Collider");
		collider.center = new Vector3(0, 0.4f, 0);
		collider.size = new Vector3(2, 1, 4);
		Transform inputs = Child(t, "AI Inputs", Vector3.zero);
		Add<XAIInput>(inputs, "Steer");
		Add<XButtonInput>(inputs, "Brake");

		XCarController c = root.AddComponent<XCarController>();
		c.frontRotateCenter = Child(t, "frontCenter", new Vector3(0, 0, 1.3f));
		c.backRotateCenter = Child(t, "backCenter", new Vector3(0, 0, -1.3f));
		c.centerRotateCenter = Child(t, "center", Vector3.zero);
		c.COM = Child(t, "COM", Vector3.zero);
		Transform suspensions = Child(t, "WheelSuspensions", Vector3.zero);
		string[] wheels = { "FL", "FR", "RL", "RR" };
		Transform[] wheel = new Transform[4];
		XWheelSuspension[] suspension = new XWheelSuspension[4];
		for (int i = 0; i < 4; i++)
		{
			Vector3 pos = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, -0.15f, i < 2 ? 1.3f : -1.3f);
			wheel[i] = Child(t, "wheel" + wheels[i], pos);
			wheel[i].localScale = new Vector3(0.3f, 0.7f, 0.7f);
			wheel[i].gameObject.AddComponent<MeshRenderer>();
			suspension[i] = Child(suspensions, wheels[i], pos).gameObject.AddComponent<XWheelSuspension>();
		}
		c.wheelFL = wheel[0]; c.wheelFR = wheel[1]; c.wheelRL = wheel[2]; c.wheelRR = wheel[3];
		c.suspensionFL = suspension[0]; c.suspensionFR = suspension[1]; c.suspensionRL = suspension[2]; c.suspensionRR = suspension[3];
		c.torqueCurve = Curve(1, 0.5f);
		c.steerLimitCurve = Curve(1, 0.4f);
		c.driftAngularCurve = Curve(1, 1);
		c.driftAngularSpeedCurve = Curve(1, 0.2f);
		return root;
	}

	// A looping particle effect (nitro flames, skid smoke).
	public static GameObject Particles(string name)
	{
		GameObject prefab = EngineLoop.CreatePrefab(name);
		prefab.AddComponent<ParticleSystem>().startLifetime = 0.3f;
		return prefab;
	}

	// A one-shot pooled effect that switches itself off when done.
	public static GameObject EffectPrefab(string name)
	{
		GameObject prefab = EngineLoop.CreatePrefab(name);
		ParticleSystem particle = prefab.AddComponent<ParticleSystem>();
		particle.loop = false;
		particle.duration = 0.2f;
		particle.startLifetime = 0.3f;
		prefab.AddComponent<FxAutoDestruct>().finishAction = FxAutoDestruct.ActionWhenFinish.Deactivate;
		return prefab;
	}

	/// <summary>
	/// Bundles of every car of the tables, as streaming assets (bundled cars) and in the
	/// persistent data folder (downloaded cars).
	/// </summary>
	public static void RegisterCars(string folder)
	{
		Application.streamingAssetsPath = Path.Combine(folder, "StreamingAssets");
		Directory.CreateDirectory(Application.streamingAssetsPath);
		foreach (DataCar data in DataLoader.GetCarDataArray())
		{
			string bundle = data.carCode + "all.unity3d";
			AssetBundle.Register(bundle, CarPrefab(data.carCode));
			File.WriteAllBytes(Path.Combine(Application.streamingAssetsPath, bundle), new byte[1]);
			File.WriteAllBytes(Path.Combine(Application.persistentDataPath, bundle), new byte[1]);
		}
	}

	public static XGameConfigs Configs()
	{
		GameObject go = new GameObject("XGameConfigs");
		go.SetActive(false);
		XGameConfigs configs = go.AddComponent<XGameConfigs>();
		configs.trailRendererPrefab = EngineLoop.CreatePrefab("trailRenderer");
		configs.trailRendererPrefab.AddComponent<TrailRenderer>();
		configs.FX_NOS = Particles("FX_NOS");
		configs.FX_SkidSmoke = Particles("FX_SkidSmoke");
		configs.flareSceneRearBrightness = 0.8f;
		go.SetActive(true);
		return configs;
	}

	public static ObjectPooling Pool(Transform parent, string name)
	{
		ObjectPooling pool = Add<ObjectPooling>(parent, name);
		pool.prefab = EffectPrefab(name + "FX");
		return pool;
	}

	public static FXManager Effects()
	{
		GameObject go = new GameObject("FXManager");
		go.SetActive(false);
		FXManager fx = go.AddComponent<FXManager>();
		fx.stikeObjectPooling = Pool(go.transform, "spark");
		fx.carDestroyPooling = Pool(go.transform, "explosion");
		fx.carDestroyPooling.prefab.AddComponent<FXDestroyMove>();
		fx.nosParticleBluePooling = Pool(go.transform, "nosBlue");
		fx.nosParticleYellowPooling = Pool(go.transform, "nosYellow");
		go.SetActive(true);
		new GameObject("AnimationBase").AddComponent<AnimationBase>();
		return fx;
	}

	public static GameObject Box(string name, int layer, Vector3 position, Vector3 size, bool trigger)
	{
		GameObject go = new GameObject(name);
		go.layer = layer;
		go.transform.position = position;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return go;
	}

	/// <summary>
	/// The road laid out with XRoadSystem's own editor tools, then fixed up by FixPathNodeData.
	/// </summary>
	public static XRoadSystem Road()
	{
		Box("Road", Var.LAYER_Road, new Vector3(30, -0.5f, 200), new Vector3(400, 1, 800), false);
		GameObject go = new GameObject("RoadSystem");
		go.SetActive(false);
		XRoadSystem road = go.AddComponent<XRoadSystem>();
		for (int z = 0; z <= 400; z += 40)
			road.AddPathNode(new Vector3(0, 0, z));
		road.AddPathNode(new Vector3(20, 0, 400));
		road.AddPathNode(new Vector3(40, 0, 400));
		for (int z = 400; z >= 0; z -= 40)
			road.AddPathNode(new Vector3(60, 0, z));
		road.AddPathNode(new Vector3(40, 0, 0));
		road.AddPathNode(new Vector3(20, 0, 0));
		road.pathNodes[0].SetPreNode(road.pathNodes[road.pathNodes.Length - 1]);

		road.startingPointArray = new StartingPointArray[] { new StartingPointArray() };
		for (int i = 0; i < 6; i++)
			road.AddStartingPoint(new Vector3(i % 2 == 0 ? -3 : 3, 0, 74 - (i / 2) * 8));
		road.npcNodeArray = new XNodeNPC[0];
		road.finishLineTrigger = new Transform[] { Box("FinishLine", Var.LAYER_FinishLine, new Vector3(0, 1, FinishZ), new Vector3(20, 4, 1), true).transform };
		road.FixPathNodeData();
		go.SetActive(true);
		return road;
	}

	static UIButton DialogButton(Transform parent, string name)
	{
		UIButton button = Add<UIButton>(parent, name);
		button.gameObject.AddComponent<ButtonClickListener>();
		return button;
	}

	public static XCarNPC NpcPrefab(string name, NPCType type)
	{
		GameObject prefab = EngineLoop.CreatePrefab(name);
		prefab.layer = Var.LAYER_CarNPC;
		prefab.AddComponent<Rigidbody>().mass = 1500;
		BoxCollider box = prefab.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 0.75f, 0);
		box.size = new Vector3(2, 1.5f, 4);
		Child(prefab.transform, "npccarFrontLight", new Vector3(0, 0.5f, 2));
		Child(prefab.transform, "npccarTailLight", new Vector3(0, 0.5f, -2));
		XCarNPC npc = prefab.AddComponent<XCarNPC>();
		npc.npcType = type;
		return npc;
	}

	public static NPCManager Traffic()
	{
		GameObject go = new GameObject("NPCManager");
		go.SetActive(false);
		NPCManager manager = go.AddComponent<NPCManager>();
		manager.npcPrefabs = new XCarNPC[] { NpcPrefab("npcCar", NPCType.Car), NpcPrefab("npcTrunk", NPCType.Trunk) };
		go.SetActive(true);
		return manager;
	}

	public static XButtonInput Button(Transform parent, string name)
	{
		return Add<XButtonInput>(parent, name);
	}

	/// <summary>
	/// The race UI root: UIStateManager and UIEventManager with the loading and running states,
	/// the task and race-type dialogs, and GameScene wired to the road, the camera and the
	/// player's buttons. The follow camera is a separate object tagged MainCamera.
	/// </summary>
	public static GameScene Race(XRoadSystem road)
	{
		GameObject cameraObject = new GameObject("MainCamera");
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<MotionBlur>();
		XCarCamera carCamera = cameraObject.AddComponent<XCarCamera>();

		GameObject root = new GameObject("UIGameRoot");
		root.SetActive(false);
		Transform t = root.transform;
		Add<Camera>(Child(t, "UIGameRoot3D", Vector3.zero), "CameraUI3D");
		root.AddComponent<UIEventManager>();
		root.AddComponent<UIStateManager>();
		Add<UIGameLoading>(t, "UIGameLoading");
		Add<UIGameRunning>(t, "UIGameRunning");

		Transform task = Child(t, "DialogTask", Vector3.zero);
		task.gameObject.AddComponent<UIPanel>();
		task.gameObject.AddComponent<DialogDismissListener>();
		DialogTask dialogTask = task.gameObject.AddComponent<DialogTask>();
		dialogTask.buttonClose = DialogButton(task, "buttonClose");
		dialogTask.textTask = new UILabel[] { Add<UILabel>(task, "task0"), Add<UILabel>(task, "task1"), Add<UILabel>(task, "task2") };
		task.gameObject.SetActive(false);

		Transform warn = Child(t, "DialogWarnRaceType", Vector3.zero);
		warn.gameObject.AddComponent<UIPanel>();
		warn.gameObject.AddComponent<DialogDismissListener>();
		DialogWarnRaceType dialogWarn = warn.gameObject.AddComponent<DialogWarnRaceType>();
		dialogWarn.buttonOK = DialogButton(warn, "buttonOK");
		dialogWarn.textTitle = Add<UILabel>(warn, "title");
		dialogWarn.textContent = Add<UILabel>(warn, "content");
		dialogWarn.sceneRaceType = Add<UISprite>(warn, "raceType");
		warn.gameObject.SetActive(false);

		GameScene scene = root.AddComponent<GameScene>();
		scene.roadSystem = road;
		scene.carCamera = carCamera;
		Transform controls = Child(t, "Controls", Vector3.zero);
		scene.inputSteerL = Button(controls, "steerL");
		scene.inputSteerR = Button(controls, "steerR");
		scene.inputBrakeL = Button(controls, "brakeL");
		scene.inputBrakeR = Button(controls, "brakeR");
		scene.nitroPercent = Add<TweenPath>(controls, "nitro");
		scene.textCurrentRank = Add<UILabel>(controls, "rank");
		root.SetActive(true);
		return scene;
	}

	/// <summary>
	/// The whole race scene for level (season 0, mission), run until its cars stand on the grid
	/// and the first dialog shows.
	/// </summary>
	public static GameScene Race(int mission, string folder)
	{
		GamePreferences.Instance.SeasonIndex = 0;
		GamePreferences.Instance.MissionIndex = mission;
		RegisterCars(folder);
		Configs();
		Effects();
		GameScene scene = Race(Road());
		for (int i = 0; i < 500 && scene.cars == null; i++)
		{
			EngineLoop.Step(0.02f);
			Thread.Sleep(2);
		}
		// the frame in which the cars' own Starts run
		EngineLoop.Step(0.02f);
		return scene;
	}

	/// <summary>
	/// Taps the OK of whichever dialog the race opened with: the race starts.
	/// </summary>
	public static void TapDialog()
	{
		GameObject button = GameObject.Find("UIGameRoot/DialogWarnRaceType/buttonOK");
		if (button == null)
			button = GameObject.Find("UIGameRoot/DialogTask/buttonClose");
		UICamera.Tap(button);
	}
}

public class RaceTests : GameTest
{
	public RaceTests()
	{
		GamePreferences.Destroy();
	}

	public override void Dispose()
	{
		// The tables are loaded once: give the levels raced here back their unplayed state, read
		// from an empty store.
		DataLoader.LoadDatas();
		GamePreferences.Destroy();
		Application.persistentDataPath = Path.Combine(dataPath, "empty");
		for (int i = 0; i < 20; i++)
			DataLoader.UpdateDataLevels(0, i);
		GamePreferences.Destroy();
		base.Dispose();
		// the quality grade of this machine again
		GlobalDefine.init(true);
	}

	static void Run(float seconds)
	{
		EngineLoop.Run(seconds, 0.02f);
	}

	// A finger down on (or up from) a race button, as NGUI reports it.
	static void Press(XInput button, bool down)
	{
		button.gameObject.SendMessage("OnPress", down, SendMessageOptions.DontRequireReceiver);
	}

	// Job 12: driving.
	[Fact]
	public void PlayerCarSpeedsUpDriftsFillsNitroBoostsBrakesAndPicksUp()
	{
		GlobalDefine.SetQuality(GlobalDefine.QualityGrade_TWO);
		GameScene scene = RaceSceneBuilder.Race(0, dataPath);
		RaceSceneBuilder.TapDialog();
		XCarController car = scene.cars[0];

		Run(7);
		Assert.InRange(car.currentSpeedKPH, car.topSpeedKPH * 0.95f, car.topSpeedKPH * 1.01f);
		Vector3 behind = car.transform.position - Camera.main.transform.position;
		Assert.InRange(Vector3.Dot(behind, car.transform.forward), 3f, 9f);

		float gauge = scene.nitroPercent.percent;
		Press(scene.inputSteerR, true);
		Press(scene.inputBrakeL, true);
		Run(0.2f);
		Assert.Equal(XCarController.CarState.Drift, car.state);
		Assert.True(car.suspensionRL.isTouchGround);
		Assert.True(car.suspensionRL.skidSmoke.IsAlive(false));
		Assert.Equal(0.8f, car.brakeLightL.brightness);
		Press(scene.inputBrakeL, false);
		Run(1f);
		Assert.True(scene.nitroPercent.percent > gauge + 0.05f);
		Press(scene.inputSteerR, false);
		Run(1f);
		Assert.Equal(XCarController.CarState.Run, car.state);
		Assert.False(car.suspensionRL.skidSmoke.IsAlive(false));

		car.ClickNitroButton(true);
		Run(1.5f);
		Assert.True(car.nitroing);
		Assert.True(car.currentSpeedKPH > car.topSpeedKPH * 1.1f);
		car.ClickNitroButton(true);
		Press(scene.inputBrakeL, true);
		float speed = car.currentSpeedKPH;
		Run(1f);
		Assert.True(car.currentSpeedKPH < speed - 30);
		Press(scene.inputBrakeL, false);

		gauge = scene.nitroPercent.percent;
		GameObject pickup = RaceSceneBuilder.Box("NOSYellow", Var.LAYER_NOSEffect, car.transform.position + car.transform.forward * 6 + Vector3.up, new Vector3(3, 3, 3), true);
		pickup.AddComponent<NOSTimer>();
		Run(0.5f);
		Assert.False(pickup.activeSelf);
		Assert.True(scene.nitroPercent.percent > gauge + 0.3f);
	}

	// Job 13: road system.
	[Fact]
	public void RoadIsLinkedSetUpForTheLevelAndMeasured()
	{
		RaceSceneBuilder.Configs();
		XRoadSystem road = RaceSceneBuilder.Road();
		int count = road.pathNodesLength;
		for (int i = 0; i < count; i++)
		{
			XRoadPathNode next = road.pathNodes[(i + 1) % count];
			Assert.Contains(next, road.pathNodes[i].nextPoints);
			Assert.Contains(road.pathNodes[i], next.prePoints);
		}
		Assert.Equal("StartingPoint5", road.startingPointArray[0].startingPoints[5].name);

		road.SetDataLevel(DataLoader.GetLevel(true, 0, 0));
		road.CalcDisToEndXPathNode();
		Assert.Same(road.startingPointArray[0].startingPoints, road.GetStartingPoints());
		Assert.True(road.GetCurrentFinishLine().gameObject.activeSelf);
		// The lap is 920 long and ends at the node behind the grid.
		Assert.Equal(0f, road.pathNodes[1].disToEnd);
		Assert.Equal(40f, road.pathNodes[0].disToEnd, 2);
		Assert.Equal(880f, road.pathNodes[2].disToEnd, 2);

		Assert.Equal(2, road.GetNearestPathNode(new Vector3(1, 0, 75)));
		Assert.Equal(2, road.GetNearestTargetPathNode(new Vector3(1, 0, 70)));
		Assert.Equal(3, road.GetNearestTargetPathNode(new Vector3(1, 0, 90)));

		XCarController car = ((GameObject)Object.Instantiate(RaceSceneBuilder.CarPrefab("jy01"))).GetComponent<XCarController>();
		car.transform.position = new Vector3(5, 3, 100);
		Vector3 direction = road.SetResetPosition(car);
		Assert.Equal(new Vector3(0, 0.5f, 100), car.transform.position);
		Assert.Equal(3, car.currentTargetIndex);
		Assert.True(Vector3.Angle(direction, Vector3.forward) < 0.1f);
	}

	// Job 13: traffic.
	[Fact]
	public void TrafficSpawnsAwayFromTheCameraDrivesItsPathAndGoesBackToThePool()
	{
		RaceSceneBuilder.Configs();
		XRoadSystem road = RaceSceneBuilder.Road();
		RaceSceneBuilder.Traffic();
		XNodeNPC node = road.AddNPCNode(new Vector3(60, 0, 300)).GetComponent<XNodeNPC>();
		node.AddPathNode(new Vector3(60, 0, 200));
		node.AddPathNode(new Vector3(60, 0, 100));
		GameObject cameraObject = new GameObject("MainCamera");
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		cameraObject.transform.position = new Vector3(0, 0, 150);
		GameScene.isGameStarted = true;

		Run(0.1f);
		XCarNPC npc = node.carNPC;
		Assert.True(node.npcGenerated);
		Assert.True(npc.gameObject.activeSelf);
		Assert.False(npc.isAvailable);
		Run(2f);
		Assert.InRange(npc.transform.position.z, 290f, 296f);

		cameraObject.transform.position = new Vector3(0, 0, -200);
		Run(0.1f);
		Assert.False(node.npcGenerated);
		Assert.False(npc.gameObject.activeSelf);
		Assert.True(npc.isAvailable);
	}

	[Fact]
	public void OnlyOneTrunkIsOutAtATime()
	{
		NPCManager manager = RaceSceneBuilder.Traffic();
		int trunks = 0, cars = 0, none = 0;
		for (int i = 0; i < 4; i++)
		{
			XCarNPC npc = manager.GetAvailableInstance();
			if (npc == null) none++;
			else if (npc.npcType == NPCType.Trunk) trunks++;
			else cars++;
		}
		Assert.Equal(1, trunks);
		Assert.Equal(2, cars);
		Assert.Equal(1, none);
	}

	// Job 14: race control.
	[Fact]
	public void RaceStartsAfterTheDialogRanksTheCarsAndRecordsTheResult()
	{
		GameScene scene = RaceSceneBuilder.Race(1, dataPath);
		Assert.Equal(6, scene.cars.Length);
		Run(1f);
		Assert.False(GameScene.isGameStarted);
		Assert.Equal(new Vector3(-3, 0.5f, 74), scene.cars[0].transform.position);

		RaceSceneBuilder.TapDialog();
		Assert.True(GameScene.isGameStarted);
		Run(4f);
		XCarController ai = scene.cars[1];
		Assert.True(ai.isAICar);
		Assert.True(ai.currentTargetIndex > 2);
		Assert.True(ai.transform.position.z > 120);
		int[] ranks = new int[6];
		for (int i = 0; i < 6; i++)
			ranks[scene.cars[i].currentRank - 1]++;
		Assert.Equal(new int[] { 1, 1, 1, 1, 1, 1 }, ranks);
		Assert.Equal(scene.cars[0].currentRank, GameScene.playerRank);

		// The player crosses the finish line first.
		XCarController car = scene.cars[0];
		car.transform.position = new Vector3(0, 0.5f, RaceSceneBuilder.FinishZ - 4);
		car.transform.rotation = Quaternion.identity;
		Run(0.5f);
		Assert.True(car.IsGameOver());
		Assert.Equal(1, GameScene.playerRank);
		GamePreferences pref = GamePreferences.Instance;
		DataLevel level = DataLoader.GetLevel(true, 0, 1);
		Assert.True(pref.GetLevelFinished(level.keyIndex));
		Assert.Equal(1, pref.GetLevelRank(level.keyIndex));
		// Win top 2 and Crash no more than 5 times done, Drift 150 meters not.
		Assert.Equal(2, pref.GetLevelStar(level.keyIndex));
		Assert.Equal(100 + level.reward_coin + 200, pref.GetMoney(1));
		Assert.Equal(1, pref.GetSceneFinished(0, false));
		Assert.Equal(1, pref.GetAchievementCount(Var.ACHIEVEMENT_WinInaRow, false, 0));
		Assert.True(level.finished);
		Assert.Equal(2, level.star_get);
	}

	[Fact]
	public void KnockOutRaceTakesTheLastCarOutEveryTwentySeconds()
	{
		GameScene scene = RaceSceneBuilder.Race(7, dataPath);
		Assert.Equal(Var.RACE_TYPE_ELIMINATION, ItemManager.Instance.dataLevel.race_type);
		RaceSceneBuilder.TapDialog();
		// The player waits on the grid and falls last.
		scene.cars[0].autoGas = false;
		Run(19.5f);
		Assert.False(scene.cars[0].IsGameOver());
		Run(1f);
		Assert.True(scene.cars[0].IsGameOver());
		Assert.Equal(6, GameScene.playerRank);
		for (int i = 1; i < 6; i++)
			Assert.False(scene.cars[i].IsGameOver());
		GamePreferences pref = GamePreferences.Instance;
		Assert.False(pref.GetLevelFinished(ItemManager.Instance.dataLevel.keyIndex));
		Assert.Equal(1, pref.GetAchievementCount(Var.ACHIEVEMENT_Failed, false, 0));
	}

	[Fact]
	public void LapRaceEndsAfterTheLevelsRounds()
	{
		GameScene scene = RaceSceneBuilder.Race(8, dataPath);
		Assert.Equal(5, ItemManager.Instance.dataLevel.race_type);
		Assert.Equal(2, GameScene.totalRoundNumber);
		RaceSceneBuilder.TapDialog();
		XCarController car = scene.cars[0];
		for (int lap = 1; lap <= 2; lap++)
		{
			Assert.False(car.IsGameOver());
			car.transform.position = new Vector3(0, 0.5f, RaceSceneBuilder.FinishZ - 4);
			car.transform.rotation = Quaternion.identity;
			Run(0.5f);
			Assert.Equal(lap, car.currentRoundNumber);
		}
		Assert.True(car.IsGameOver());
	}

	[Fact]
	public void RaceTypeAlreadyMetOpensTheTaskDialog()
	{
		GamePreferences.Instance.SetRaceTypeWarning(1);
		RaceSceneBuilder.Race(0, dataPath);
		Assert.Null(GameObject.Find("UIGameRoot/DialogWarnRaceType"));
		GameObject task = GameObject.Find("UIGameRoot/DialogTask");
		Assert.Equal("Win the champion", task.GetComponent<DialogTask>().textTask[0].text);
		RaceSceneBuilder.TapDialog();
		Assert.True(GameScene.isGameStarted);
	}

	[Fact]
	public void BackKeyPausesTheRaceAndGameResumeRestartsIt()
	{
		RaceSceneBuilder.Race(0, dataPath);
		RaceSceneBuilder.TapDialog();
		Run(1f);
		Input.SetKey(KeyCode.Escape, true);
		EngineLoop.Step(0.02f);
		Input.SetKey(KeyCode.Escape, false);
		EngineLoop.Step(0.02f);
		Assert.Equal(0f, Time.timeScale);
		Singleton<UIStateManager>.Instance.RunFunction("GameResume");
		Assert.Equal(1f, Time.timeScale);
	}

	// Job 12: crash and reset.
	[Fact]
	public void HeadOnWallHitWrecksThePlayerTurnsTheCameraAndResetsTheCar()
	{
		GameScene scene = RaceSceneBuilder.Race(0, dataPath);
		RaceSceneBuilder.TapDialog();
		XCarController car = scene.cars[0];
		Run(4f);
		GameObject wall = RaceSceneBuilder.Box("Wall", Var.LAYER_RoadSide, car.transform.position + new Vector3(0, 1, 8), new Vector3(20, 4, 1), false);
		Run(0.3f);
		Object.Destroy(wall);
		Assert.Equal(0.1f, Time.timeScale);
		Assert.True(GameObject.Find("FXManager/spark/sparkFX0").activeSelf);
		DataTask noCrash = ItemManager.Instance.dataLevel.taskList[1];
		Assert.Equal(Var.TASK_NO_CRASH, noCrash.type);
		Assert.Equal(1, noCrash.countx);

		Run(3f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0f, car.transform.position.x, 2);
		Assert.False(car.IsGameOver());
		Run(2f);
		Vector3 behind = car.transform.position - Camera.main.transform.position;
		Assert.InRange(Vector3.Dot(behind, car.transform.forward), 3f, 9f);
	}

	static GameObject Make(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		return go;
	}

	static Material Paint(GameObject go)
	{
		MeshRenderer renderer = go.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = new Material(Shader.Find("Diffuse"));
		return renderer.material;
	}

	// Job 15: effects and small behaviours.
	[Fact]
	public void EffectsAndSmallBehavioursDoTheirVisibleThing()
	{
		// Pooled effects follow, finish, switch off and are reused.
		FXManager fx = RaceSceneBuilder.Effects();
		GameObject target = Make("target", new Vector3(5, 0, 5));
		GameObject boom = fx.CarExplosion(Vector3.zero);
		boom.GetComponent<FXDestroyMove>().Init(target.transform);
		Run(0.1f);
		Assert.Equal(new Vector3(4.8f, 0.4f, 4.7f), boom.transform.position);
		Run(1.5f);
		Assert.False(boom.activeSelf);
		Assert.Same(boom, fx.CarExplosion(Vector3.one));
		fx.NOSGet(Vector3.up, "NOSBlue");
		Assert.Equal(Vector3.up, GameObject.Find("FXManager/nosBlue/nosBlueFX0").transform.position);
		fx.particleSpeedLine = Make("speedLine", Vector3.zero).AddComponent<ParticleSystem>();
		fx.ShowSpeedLine(true);
		Assert.True(fx.particleSpeedLine.gameObject.activeSelf);

		// Texture and shader animations.
		Material fire = new Material(Shader.Find("Fire"));
		GameObject trail = Make("trail", Vector3.zero);
		trail.SetActive(false);
		CarTrailFire trailFire = trail.AddComponent<CarTrailFire>();
		trailFire.animMaterial = fire;
		trailFire.PartFire = new GameObject[0];
		trail.SetActive(true);
		GameObject fade = Make("fade", Vector3.zero);
		Material fadeMaterial = Paint(fade);
		BlackFadeInOutShader fader = fade.AddComponent<BlackFadeInOutShader>();
		fader.Init(1, 0, 1);
		bool faded = false;
		fader.SetOnFinished(new EventDelegate(delegate { faded = true; }));
		Transform[] path = { Make("from", Vector3.zero).transform, Make("to", new Vector3(10, 0, 0)).transform };
		MoveTween mover = Make("mover", Vector3.zero).AddComponent<MoveTween>();
		mover.Reset(path, 1, 0);
		CircleAnimation circle = Make("circle", Vector3.zero).AddComponent<CircleAnimation>();
		circle.isStopped = false;
		Run(0.06f);
		Assert.Equal(new Vector2(0.5f, 0.5f), fire.GetTextureOffset("_MainTex"));
		Assert.Equal(354f, circle.transform.localEulerAngles.z, 2);
		Run(0.44f);
		Assert.Equal(0.5f, fadeMaterial.GetFloat("_Alpha"), 1);
		Assert.Equal(5f, mover.transform.position.x, 0);
		Run(0.6f);
		Assert.True(faded);
		Assert.Equal(new Vector3(10, 0, 0), mover.transform.position);

		// Lights against the camera.
		GameObject cameraObject = Make("camera", new Vector3(0, 0, -10));
		GameObject lamp = Make("lamp", Vector3.zero);
		lamp.transform.forward = Vector3.back;
		LightRay ray = Add<LensFlare>(lamp, "ray").gameObject.AddComponent<LightRay>();
		ray.cameraTransform = cameraObject.transform;
		ray.lights = ray.GetComponent<LensFlare>();
		EngineLoop.Step(0.02f);
		Assert.Equal(1f, ray.lights.brightness);
		lamp.transform.forward = Vector3.forward;
		EngineLoop.Step(0.02f);
		Assert.Equal(0f, ray.lights.brightness);

		// UI widgets.
		GameObject coins = Make("coins", Vector3.zero);
		coins.SetActive(false);
		CoinAdder adder = coins.AddComponent<CoinAdder>();
		adder.textCoin = coins.AddComponent<UILabel>();
		coins.SetActive(true);
		adder.AddMoney(10, false);
		Assert.Equal("10", adder.textCoin.text);
		adder.AddMoney(50, true);
		for (int i = 0; i < 10; i++)
			EngineLoop.Step(0.02f);
		Assert.Equal("50", adder.textCoin.text);
		TweenPath gauge = Make("gauge", Vector3.zero).AddComponent<TweenPath>();
		gauge.sprite = gauge.gameObject.AddComponent<UISprite>();
		gauge.percent = 0.5f;
		GameObject button = Make("button", Vector3.zero);
		UISprite buttonSprite = button.AddComponent<UISprite>();
		button.AddComponent<UIButton>();
		button.AddComponent<XButton>();
		XButtonInput input = button.AddComponent<XButtonInput>();
		button.AddComponent<XKeyInput>().keycode = KeyCode.Space;
		EngineLoop.Step(0.02f);
		Assert.Equal(0.51f, gauge.sprite.fillAmount, 3);
		Input.SetKey(KeyCode.Space, true);
		Run(0.5f);
		Assert.True(input.pressed);
		Assert.Equal(1f, input.inputValue);
		Assert.Equal(Color.gray, buttonSprite.color);
		Assert.Equal(Vector3.one * 1.1f, button.transform.localScale);
		Input.SetKey(KeyCode.Space, false);
		EngineLoop.Step(0.02f);
		Assert.False(input.pressed);
		Assert.Equal(Vector3.one, button.transform.localScale);

		// Objects kept upright, fitted or coloured.
		GameObject turning = Make("turning", Vector3.zero);
		SkyDome sky = Add<SkyDome>(turning, "sky");
		FixedAxisY fixedAxis = Add<FixedAxisY>(turning, "fixed");
		fixedAxis.transform.rotation = Quaternion.Euler(0, 30, 0);
		EngineLoop.Step(0.02f);
		turning.transform.rotation = Quaternion.Euler(0, 90, 0);
		EngineLoop.Step(0.02f);
		Assert.Equal(0f, Vector3.Angle(Vector3.forward, sky.transform.forward), 1);
		Assert.Equal(0f, Vector3.Angle(Quaternion.Euler(0, 30, 0) * Vector3.forward, fixedAxis.transform.forward), 1);
		GameObject picture = Make("picture", Vector3.zero);
		picture.SetActive(false);
		picture.AddComponent<GUITexture>().pixelInset = new Rect(10, 20, 100, 50);
		picture.AddComponent<PicFitScreen>();
		picture.AddComponent<GUITextureColor>().color = Color.red;
		Screen.width = 1600;
		Screen.height = 960;
		PicFitScreen.flag = false;
		picture.SetActive(true);
		EngineLoop.Step(0.02f);
		Assert.Equal(new Rect(20, 40, 200, 100), picture.guiTexture.pixelInset);
		Assert.Equal(Color.red, picture.guiTexture.color);

		// Arrows of a reversed level point the other way.
		GamePreferences.Instance.MissionIndex = 3;
		Assert.True(ItemManager.Instance.dataLevel.is_reverse);
		GameObject arrows = Make("arrows", Vector3.zero);
		arrows.SetActive(false);
		ArrowCollection collection = arrows.AddComponent<ArrowCollection>();
		GameObject arrow = Add<Transform>(arrows, "arrow").gameObject;
		Material arrowMaterial = Paint(arrow);
		GameObject animated = Add<Transform>(arrows, "animated").gameObject;
		Material animatedMaterial = Paint(animated);
		Animation arrowAnimation = animated.AddComponent<Animation>();
		arrowAnimation.animations = new AnimationClip[] { new AnimationClip("zhishiUVReverse", 1) };
		collection.arrowNormalArray = new GameObject[] { arrow };
		collection.arrowAnimationArray = new Animation[] { arrowAnimation };
		arrows.SetActive(true);
		Assert.Equal(new Vector2(0, 0.5f), arrowMaterial.GetTextureOffset("_MainTex"));
		Assert.Equal(new Vector2(0, 0.5f), animatedMaterial.GetTextureOffset("_MainTex"));
		Assert.True(arrowAnimation.isPlaying);

		// The reflection camera mirrors the main camera's height across the plane.
		GameObject mirror = Make("mirror", Vector3.zero);
		mirror.SetActive(false);
		Paint(mirror);
		NewBehaviourScript reflection = mirror.AddComponent<NewBehaviourScript>();
		reflection.cam = Make("reflectionCamera", new Vector3(0, 5, 0)).AddComponent<Camera>();
		reflection.maincamera = Make("mainCamera", new Vector3(0, 3, 0)).AddComponent<Camera>();
		reflection.reflectplane = Make("plane", new Vector3(0, 1, 0));
		mirror.SetActive(true);
		Run(1.1f);
		Assert.Equal(-1f, reflection.cam.transform.position.y, 3);

		// Static parts are combined, and a kept object goes when the application quits.
		GameObject city = Make("city", Vector3.zero);
		Add<Transform>(city, "house");
		city.AddComponent<CombineStatic>();
		GameObject kept = Make("kept", Vector3.zero);
		kept.AddComponent<DontDestroyed>();
		Application.Quit();
		EngineLoop.Step(0.02f);
		Assert.True(kept == null);
	}

	static T Add<T>(GameObject parent, string name) where T : Component
	{
		if (typeof(T) == typeof(Transform))
			return RaceSceneBuilder.Child(parent.transform, name, Vector3.zero) as T;
		return RaceSceneBuilder.Add<T>(parent.transform, name);
	}

	// Job 12: traffic collision.
	[Fact]
	public void RunningIntoTrafficSlowsThePlayerButATrunkWrecksIt()
	{
		GameScene scene = RaceSceneBuilder.Race(0, dataPath);
		RaceSceneBuilder.TapDialog();
		XCarController car = scene.cars[0];
		Run(4f);
		XCarNPC npc = ((GameObject)Object.Instantiate(RaceSceneBuilder.NpcPrefab("npcCar", NPCType.Car).gameObject)).GetComponent<XCarNPC>();
		npc.transform.position = car.transform.position + new Vector3(0, 0, 5);
		float speed = car.currentSpeedKPH;
		Run(0.1f);
		Assert.True(npc.isStoped);
		Assert.True(car.currentSpeedKPH < speed * 0.9f);
		Assert.Equal(1f, Time.timeScale);

		Object.Destroy(npc.gameObject);
		Run(2f);
		XCarNPC trunk = ((GameObject)Object.Instantiate(RaceSceneBuilder.NpcPrefab("npcTrunk", NPCType.Trunk).gameObject)).GetComponent<XCarNPC>();
		trunk.transform.position = car.transform.position + new Vector3(0, 0, 5);
		Run(0.1f);
		Assert.Equal(0.1f, Time.timeScale);
	}
}
