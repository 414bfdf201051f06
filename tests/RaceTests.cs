using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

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

	// The player's car put just before the race's finish line, heading over it.
	static void BeforeFinish(GameScene scene)
	{
		Transform car = scene.cars[0].transform;
		car.position = scene.roadSystem.GetCurrentFinishLine().position - car.forward * 4 + Vector3.down * 0.5f;
	}

	// A roll in degrees, from -180 to 180.
	static float Roll(Transform camera)
	{
		float z = camera.eulerAngles.z;
		return z > 180 ? z - 360 : z;
	}

	// Driving.
	[Fact]
	public void PlayerCarSpeedsUpDriftsFillsNitroBoostsBrakesAndPicksUp()
	{
		// The device's grade is read first, else the game's first look at it would undo the one
		// set here.
		GlobalDefine.init(false);
		GlobalDefine.SetQuality(GlobalDefine.QualityGrade_TWO);
		// Past the tutorial races, the road lays its nitro pick-ups.
		GamePreferences.Instance.TutorialGame0 = false;
		GamePreferences.Instance.TutorialGame1 = false;
		GameScene scene = RaceSceneBuilder.Race(0, dataPath);
		RaceSceneBuilder.TapDialog();
		XCarController car = scene.cars[0];

		Run(7);
		Assert.InRange(car.currentSpeedKPH, car.topSpeedKPH * 0.95f, car.topSpeedKPH * 1.01f);
		Vector3 behind = car.transform.position - Camera.main.transform.position;
		Assert.InRange(Vector3.Dot(behind, car.transform.forward), 3f, 9f);
		// The gauge starts half full; the two pick-ups on the way (40% each) fill it.
		Assert.Equal(1f, scene.nitroPercent.percent);

		// Nitro shows the flames, their texture stepping, and the speed lines, and sounds.
		UICamera.Tap(GameObject.Find("UIGameRoot/Controls/nitroL"));
		Run(0.1f);
		Assert.True(car.nitroParticleL.activeSelf);
		Assert.Equal(new Vector2(0.5f, 0.5f), car.nitroParticleL.GetComponent<CarTrailFire>().animMaterial.GetTextureOffset("_MainTex"));
		Assert.True(Singleton<FXManager>.Instance.particleSpeedLine.gameObject.activeSelf);
		Assert.True(Playing("nitro"));
		Run(1.4f);
		Assert.True(car.nitroing);
		Assert.True(car.currentSpeedKPH > car.topSpeedKPH * 1.1f);
		UICamera.Tap(GameObject.Find("UIGameRoot/Controls/nitroL"));
		RaceSceneBuilder.Press(scene.inputBrakeL, true);
		float speed = car.currentSpeedKPH;
		Run(1f);
		Assert.True(car.currentSpeedKPH < speed - 30);
		RaceSceneBuilder.Press(scene.inputBrakeL, false);

		float gauge = scene.nitroPercent.percent;
		RaceSceneBuilder.Press(scene.inputSteerR, true);
		RaceSceneBuilder.Press(scene.inputBrakeL, true);
		Run(0.2f);
		Assert.Equal(XCarController.CarState.Drift, car.state);
		Assert.True(car.suspensionRL.isTouchGround);
		Assert.True(car.suspensionRL.skidSmoke.IsAlive(false));
		Assert.Equal(0.8f, car.brakeLightL.brightness);
		RaceSceneBuilder.Press(scene.inputBrakeL, false);
		Run(1f);
		Assert.True(scene.nitroPercent.percent > gauge + 0.05f);
		// The camera leans into the turn; the race UI's camera only a little.
		Assert.True(Roll(Camera.main.transform) < -3f);
		Assert.InRange(Roll(GameObject.Find("UIGameRoot/UIGameRoot3D/CameraUI3D").transform), -0.5f, 0f);
		RaceSceneBuilder.Press(scene.inputSteerR, false);
		Run(1f);
		Assert.Equal(XCarController.CarState.Run, car.state);
		Assert.False(car.suspensionRL.skidSmoke.IsAlive(false));
	}

	// Road system.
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
		// The editor's first starting point on a road that has none yet.
		XRoadSystem newRoad = new GameObject("newRoad").AddComponent<XRoadSystem>();
		GameObject first = newRoad.AddStartingPoint(Vector3.zero);
		Assert.Same(first.transform, newRoad.startingPointArray[0].startingPoints[0]);

		road.SetDataLevel(DataLoader.GetLevel(true, 0, 0));
		road.CalcDisToEndXPathNode();
		Assert.Same(road.startingPointArray[0].startingPoints, road.GetStartingPoints());
		Assert.Same(road.finishLineTrigger[1], road.GetCurrentFinishLine());
		Assert.True(road.GetCurrentFinishLine().gameObject.activeSelf);
		// The lap is 6040 long and ends at the node behind the grid.
		Assert.Equal(0f, road.pathNodes[3].disToEnd);
		Assert.Equal(40f, road.pathNodes[2].disToEnd, 2);
		Assert.Equal(6000f, road.pathNodes[4].disToEnd, 2);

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

	// Traffic.
	[Fact]
	public void TrafficSpawnsAwayFromTheCameraDrivesItsPathAndGoesBackToThePool()
	{
		RaceSceneBuilder.Configs();
		XNodeNPC node = RaceSceneBuilder.Road(true).npcNodeArray[0];
		RaceSceneBuilder.Traffic();
		GameObject cameraObject = new GameObject("MainCamera");
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		cameraObject.transform.position = new Vector3(0, 0, 450);
		GameScene.isGameStarted = true;

		Run(0.1f);
		XCarNPC npc = node.carNPC;
		Assert.True(node.npcGenerated);
		Assert.True(npc.gameObject.activeSelf);
		Assert.False(npc.isAvailable);
		Run(2f);
		Assert.InRange(npc.transform.position.z, 604f, 610f);
		Assert.Equal(0f, npc.transform.position.y, 1);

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

	// Race control.
	[Fact]
	public void RaceStartsAfterTheDialogRanksTheCarsAndRecordsTheResult()
	{
		GameScene scene = RaceSceneBuilder.Race(1, dataPath);
		Assert.Equal(6, scene.cars.Length);
		Run(1f);
		Assert.False(GameScene.isGameStarted);
		// Newyork 2 is the road's second section: its own grid, the third section's finish line.
		XRoadSystem road = scene.roadSystem;
		Assert.Equal(new Vector3(-3, 0.5f, 2194), scene.cars[0].transform.position);
		Assert.Same(road.startingPointArray[1].startingPoints, road.GetStartingPoints());
		Assert.Same(road.finishLineTrigger[2], road.GetCurrentFinishLine());
		Assert.False(scene.carCamera.directionGuide.gameObject.activeSelf);
		// No rival fires its nitro on the grid.
		Assert.DoesNotContain(scene.cars, c => c.nitroing);

		RaceSceneBuilder.TapDialog();
		Assert.True(GameScene.isGameStarted);
		// A rival's nitro goes out with its tank.
		FieldInfo tank = typeof(XCarController).GetField("nitroTime", BindingFlags.NonPublic | BindingFlags.Instance);
		for (int i = 0; i < 200; i++)
		{
			EngineLoop.Step(0.02f);
			Assert.DoesNotContain(scene.cars, c => c.nitroing && (float)tank.GetValue(c) <= 0f);
		}
		XCarController ai = scene.cars[1];
		Assert.True(ai.isAICar);
		Assert.True(ai.currentTargetIndex > 56);
		Assert.True(ai.transform.position.z > 2240);
		int[] ranks = new int[6];
		for (int i = 0; i < 6; i++)
			ranks[scene.cars[i].currentRank - 1]++;
		Assert.Equal(new int[] { 1, 1, 1, 1, 1, 1 }, ranks);
		Assert.Equal(scene.cars[0].currentRank, GameScene.playerRank);

		// A rival drifts round the corner at the end of the straight: not the player's drift.
		ai.transform.position = new Vector3(0, 0.5f, RaceSceneBuilder.RoadLength - 60);
		Run(2f);
		Assert.Equal(0, ItemManager.Instance.dataLevel.taskList[2].countx);

		// The player crosses the finish line first.
		XCarController car = scene.cars[0];
		BeforeFinish(scene);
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
		GameScene scene = RaceSceneBuilder.Race(3, dataPath);
		Assert.Equal(Var.RACE_TYPE_ELIMINATION, ItemManager.Instance.dataLevel.race_type);
		RaceSceneBuilder.TapDialog();
		// A rival waits on the grid and falls last.
		scene.cars[5].autoGas = false;
		Run(19.5f);
		Assert.False(scene.cars[5].IsGameOver());
		Run(1f);
		Assert.True(scene.cars[5].IsGameOver());
		// Then the player stops: the rivals run on, over 1200 down the road by the next knock-out,
		// and the player, with least road covered, is out.
		scene.cars[0].autoGas = false;
		Run(20f);
		Assert.True(scene.cars[0].IsGameOver());
		Assert.Equal(5, GameScene.playerRank);
		for (int i = 1; i < 5; i++)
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
		XRoadSystem road = scene.roadSystem;
		Assert.Same(road.startingPointArray[2].startingPoints, road.GetStartingPoints());
		Assert.Same(road.finishLineTrigger[2], road.GetCurrentFinishLine());
		RaceSceneBuilder.TapDialog();
		XCarController car = scene.cars[0];
		for (int lap = 1; lap <= 2; lap++)
		{
			Assert.False(car.IsGameOver());
			BeforeFinish(scene);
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
		GameScene scene = RaceSceneBuilder.Race(0, dataPath);
		GameObject panel = scene.pausePanel;
		RaceSceneBuilder.TapDialog();
		Run(1f);
		PressKey(KeyCode.Escape);
		Run(0.1f);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(panel.activeSelf);
		UICamera.Tap(panel.transform.Find(ButtonIds.BUTTON_GAME_PAUSE_RESUME).gameObject);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(panel.activeSelf);
		Assert.True(scene.cars[0].transform.Find("car/body").gameObject.activeSelf);
		UICamera.Tap(GameObject.Find("UIGameRoot/Controls/pause"));
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void ReversedLevelRunsDownTheRoadToItsOwnFinishWithTheDirectionGuideOn()
	{
		GamePreferences.Instance.IsDirectionArrowShow = true;
		GameScene scene = RaceSceneBuilder.Race(5, dataPath);
		Assert.True(ItemManager.Instance.dataLevel.is_reverse);
		// Newyork 3 driven back: from the first section's grid to the third section's finish line.
		XRoadSystem road = scene.roadSystem;
		Assert.Same(road.startingPointArray[0].startingPoints, road.GetStartingPoints());
		Assert.Same(road.finishLineTrigger[2], road.GetCurrentFinishLine());
		XCarController car = scene.cars[0];
		Assert.True(Vector3.Dot(car.transform.forward, Vector3.back) > 0.99f);
		Assert.False(car.CheckReverse());
		Assert.True(scene.carCamera.directionGuide.gameObject.activeSelf);

		RaceSceneBuilder.TapDialog();
		Run(3f);
		Assert.False(car.IsGameOver());
		BeforeFinish(scene);
		Run(0.5f);
		Assert.True(car.IsGameOver());
		Assert.Equal(1, GameScene.playerRank);
	}

	// The keys work the race buttons.
	[Fact]
	public void HeldArrowKeySteersAndSpaceFiresNitro()
	{
		GameScene scene = RaceSceneBuilder.Race(0, dataPath);
		RaceSceneBuilder.TapDialog();
		XCarController car = scene.cars[0];
		Run(3f);
		Input.SetKey(KeyCode.LeftArrow, true);
		Run(0.5f);
		Input.SetKey(KeyCode.LeftArrow, false);
		// The road runs north: steering left turns the car to the west.
		Assert.True(car.transform.forward.x < -0.05f);
		PressKey(KeyCode.Space);
		Assert.True(car.nitroing);
	}

	// The stored paint reaches the cars.
	[Fact]
	public void CarsWearTheirStoredPaint()
	{
		GamePreferences.Instance.UpdateCarColorData(GamePreferences.Instance.UserCarIndex, 4);
		GameScene scene = RaceSceneBuilder.Race(1, dataPath);
		Assert.Equal(new Color(0.95f, 0.95f, 0.95f, 1f), Paint(scene.cars[0]));
		// The racers' table gives them no colour: index 0.
		Assert.Equal(new Color(0.35f, 0.35f, 0.38f, 1f), Paint(scene.cars[1]));
	}

	static Color Paint(XCarController car)
	{
		return car.transform.Find("car/body").renderer.material.GetColor("_Color");
	}

	// Crash and reset.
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
		// The shadow projector shows under the wreck and keeps its rotation as the car flips.
		Transform projector = car.transform.Find("car/Shadow projector");
		Quaternion level = projector.rotation;
		car.transform.rotation *= Quaternion.Euler(0, 0, 30);
		EngineLoop.Step(0.02f);
		Assert.True(projector.gameObject.activeSelf);
		Assert.Equal(0f, Vector3.Angle(level * Vector3.up, projector.up), 1);
		DataTask noCrash = ItemManager.Instance.dataLevel.taskList[1];
		Assert.Equal(Var.TASK_NO_CRASH, noCrash.type);
		Assert.Equal(1, noCrash.countx);

		// The camera turns to the wreck, with no script error on the way.
		StringWriter errors = new StringWriter();
		TextWriter console = System.Console.Error;
		System.Console.SetError(errors);
		Run(1.2f);
		System.Console.SetError(console);
		Assert.Equal("", errors.ToString());
		Vector3 toWreck = (car.transform.position - Camera.main.transform.position).normalized;
		Assert.True(Vector3.Dot(toWreck, Camera.main.transform.forward) > 0.99f);
		Run(1.8f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0f, car.transform.position.x, 2);
		Assert.False(car.IsGameOver());
		Run(2f);
		Vector3 behind = car.transform.position - Camera.main.transform.position;
		Assert.InRange(Vector3.Dot(behind, car.transform.forward), 3f, 9f);
	}

	static GameObject Make(string name, Vector3 position)
	{
		return RaceSceneBuilder.Child(null, name, position).gameObject;
	}

	static Material Paint(GameObject go)
	{
		MeshRenderer renderer = go.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = new Material(Shader.Find("Diffuse"));
		return renderer.material;
	}

	// Effects and small behaviours, as the race and menu scenes hold them.
	[Fact]
	public void EffectsAndSmallBehavioursDoTheirVisibleThing()
	{
		// A reversed level, waiting for its start.
		GameScene scene = RaceSceneBuilder.Race(3, dataPath);
		Assert.True(ItemManager.Instance.dataLevel.is_reverse);
		XCarController car = scene.cars[0];
		// Its arrows point the other way.
		ArrowCollection arrows = GameObject.Find("Scenery/Arrows").GetComponent<ArrowCollection>();
		Assert.Equal(new Vector2(0, 0.5f), arrows.arrowNormalArray[0].renderer.material.GetTextureOffset("_MainTex"));
		Assert.Equal(new Vector2(0, 0.5f), arrows.arrowAnimationArray[0].renderer.material.GetTextureOffset("_MainTex"));
		Assert.True(arrows.arrowAnimationArray[0].isPlaying);

		// The loading screen's circle spins.
		Transform circle = GameObject.Find("UIGameRoot/UIGameLoading/circle").transform;
		float turn = circle.localEulerAngles.z;
		EngineLoop.Step(0.02f);
		Assert.Equal(2f, (turn - circle.localEulerAngles.z + 360) % 360, 2);

		// Pooled effects follow, finish, switch off and are reused.
		FXManager fx = Singleton<FXManager>.Instance;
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

		// The reflection camera mirrors the main camera's height across the road.
		NewBehaviourScript reflection = GameObject.Find("Scenery/RoadSurface").GetComponent<NewBehaviourScript>();
		Assert.Equal(-Camera.main.transform.position.y, reflection.cam.transform.position.y, 3);

		// The sky dome on the camera, turned down the reversed road, keeps level.
		Assert.Equal(0f, Vector3.Angle(Vector3.forward, Camera.main.transform.Find("SkyDome").forward), 1);

		// Lights against the camera: the headlights show only when they face it.
		LensFlare headlight = car.transform.Find("car/lights/lightFL").GetComponent<LensFlare>();
		Assert.Equal(0f, headlight.brightness);
		car.transform.rotation *= Quaternion.Euler(0, 180, 0);
		EngineLoop.Step(0.02f);
		Assert.Equal(1f, headlight.brightness);

		// Texture and shader animations.
		GameObject fade = Make("fade", Vector3.zero);
		Material fadeMaterial = Paint(fade);
		BlackFadeInOutShader fader = fade.AddComponent<BlackFadeInOutShader>();
		fader.Init(1, 0, 1);
		bool faded = false;
		fader.SetOnFinished(new EventDelegate(delegate { faded = true; }));
		Transform[] path = { Make("from", Vector3.zero).transform, Make("to", new Vector3(10, 0, 0)).transform };
		MoveTween mover = Make("mover", Vector3.zero).AddComponent<MoveTween>();
		mover.Reset(path, 1, 0);
		Run(0.5f);
		Assert.Equal(0.5f, fadeMaterial.GetFloat("_Alpha"), 1);
		Assert.Equal(5f, mover.transform.position.x, 0);
		Run(0.6f);
		Assert.True(faded);
		Assert.Equal(new Vector3(10, 0, 0), mover.transform.position);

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
		// An input whose maximum is negative ramps down to it, and back up to 0 once let go.
		input.maxValue = -1;
		Input.SetKey(KeyCode.Space, true);
		Run(1f);
		Assert.Equal(-1f, input.inputValue);
		Input.SetKey(KeyCode.Space, false);
		Run(0.5f);
		Assert.Equal(0f, input.inputValue);

		// The menu's backdrop picture is fitted to the screen and tinted.
		EngineLoop.Reset();
		MenuSceneBuilder.Build();
		Screen.width = 1600;
		Screen.height = 960;
		PicFitScreen.flag = false;
		EngineLoop.Step(0.02f);
		GameObject picture = GameObject.Find("Backdrop");
		Assert.Equal(new Rect(0, 0, 1600, 960), picture.guiTexture.pixelInset);
		Assert.Equal(Color.gray, picture.guiTexture.color);

		// The game's configs, kept from scene to scene, go when the application quits.
		GameObject kept = GameObject.Find("XGameConfigs");
		Application.Quit();
		EngineLoop.Step(0.02f);
		Assert.True(kept == null);
	}

	// Traffic collision.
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
		Assert.True(npc.isStopped);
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
