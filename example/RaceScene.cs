using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// A small race scene built in code, as the race scene would hold it: a flat road with a loop of
/// path nodes (RoadLength long, 60 wide, driven anticlockwise seen from above: north on x = 0) in
/// three sections, each with its six starting points and its finish line, the car
/// prefabs of every car in the tables registered as bundles, the effects, the traffic, the follow
/// camera and the race UI root (UIStateManager, UIEventManager, GameScene, states and dialogs,
/// rank markers and minimap).
/// </summary>
public static class RaceSceneBuilder
{
	public const int RoadLength = 2960;

	public static Transform Child(Transform parent, string name, Vector3 localPosition)
	{
		Transform t = GameHelper.CreateEmptyGameObject(parent, name).transform;
		t.localPosition = localPosition;
		return t;
	}

	public static T Add<T>(Transform parent, string name) where T : Component
	{
		return Child(parent, name, Vector3.zero).gameObject.AddComponent<T>();
	}

	static AnimationCurve Curve(float start, float end)
	{
		return new AnimationCurve(new Keyframe(0, start), new Keyframe(1, end));
	}

	// The car's "body", painted by ShaderReaderNew.
	static Transform PaintedBody(Transform car)
	{
		Transform body = Child(car, "body", Vector3.zero);
		body.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Car/Paint"));
		body.gameObject.AddComponent<ShaderReaderNew>();
		return body;
	}

	/// <summary>
	/// A car as its bundle holds it: body "car" with shadow projector (held level by FixedAxisY),
	/// brake lights (LensFlare and LensFlareSensor), headlights (LensFlare and LightRay), nitro slots
	/// with their flames (CarTrailFire), the painted "body" (ShaderReaderNew), "body/shadow" and the
	/// "Collider"; wheels and their suspensions; "AI Inputs/Steer" (XAIInput) and "AI Inputs/Brake"
	/// (XButtonInput); the crash clips.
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
		Add<Projector>(car, "Shadow projector").gameObject.AddComponent<FixedAxisY>();
		Transform lights = Child(car, "lights", new Vector3(0, 0.5f, -2));
		foreach (string light in new string[] { "lightRL", "lightRR" })
		{
			GameObject go = Add<LensFlare>(lights, light).gameObject;
			go.AddComponent<LensFlareSensor>();
		}
		foreach (string light in new string[] { "lightFL", "lightFR" })
		{
			LensFlare flare = Add<LensFlare>(lights, light);
			flare.gameObject.AddComponent<LightRay>().lights = flare;
		}
		Material fire = new Material(Shader.Find("Fire"));
		Child(car, "FX_NOS1", new Vector3(-0.4f, 0.3f, -2)).gameObject.AddComponent<CarTrailFire>().animMaterial = fire;
		Child(car, "FX_NOS2", new Vector3(0.4f, 0.3f, -2)).gameObject.AddComponent<CarTrailFire>().animMaterial = fire;
		Child(PaintedBody(car), "shadow", Vector3.zero);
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
	/// Bundles of every car of the tables (the race car and the painted garage car), as streaming
	/// assets (bundled cars) and, when downloaded, in the persistent data folder (cars the game
	/// downloads).
	/// </summary>
	public static void RegisterCars(string folder, bool downloaded = true)
	{
		Application.streamingAssetsPath = Path.Combine(folder, "StreamingAssets");
		Directory.CreateDirectory(Application.streamingAssetsPath);
		foreach (DataCar data in DataLoader.GetCarDataArray())
		{
			string bundle = data.carCode + "all.unity3d";
			GameObject garageCar = EngineLoop.CreatePrefab("Garage" + data.carCode);
			PaintedBody(garageCar.transform);
			AssetBundle.Register(bundle, CarPrefab(data.carCode), garageCar);
			File.WriteAllBytes(Path.Combine(Application.streamingAssetsPath, bundle), new byte[1]);
			if (downloaded)
				File.WriteAllBytes(Path.Combine(Application.persistentDataPath, bundle), new byte[1]);
		}
	}

	// A nitro pick-up on the road: a trigger across the lane, with the timer that brings it back.
	static GameObject Pickup(string name)
	{
		GameObject prefab = EngineLoop.CreatePrefab(name);
		prefab.layer = Var.LAYER_NOSEffect;
		BoxCollider box = prefab.AddComponent<BoxCollider>();
		box.size = new Vector3(6, 3, 3);
		box.isTrigger = true;
		prefab.AddComponent<NOSTimer>();
		return prefab;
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
		configs.RoadNOSBlue = Pickup("RoadNOSBlue");
		configs.RoadNOSYellow = Pickup("RoadNOSYellow");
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
		fx.strikeObjectPooling = Pool(go.transform, "spark");
		fx.carDestroyPooling = Pool(go.transform, "explosion");
		fx.carDestroyPooling.prefab.AddComponent<FXDestroyMove>();
		fx.nosParticleBluePooling = Pool(go.transform, "nosBlue");
		fx.nosParticleYellowPooling = Pool(go.transform, "nosYellow");
		fx.particleSpeedLine = Add<ParticleSystem>(go.transform, "speedLine");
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
	/// The road laid out with XRoadSystem's own editor tools, then fixed up by FixPathNodeData: a
	/// loop of path nodes 40 apart, north up x = 0 and back south down x = 60, long enough that no car
	/// laps it in a knock-out race. Three sections, as SetDataLevel takes them: grid s starts section
	/// s, which ends at finish line s+1; a lap race laps to finish line s; a reversed race runs from
	/// grid s+1 back to finish line s. Each finish line spans its side of the road and lies 40 behind
	/// the node behind its grid, so cars cross it before they aim past that node. The traffic lanes
	/// (on the first two sections), if any, are laid before the fix-up, which puts them on the road.
	/// </summary>
	public static XRoadSystem Road(bool traffic = false)
	{
		Box("Road", Var.LAYER_Road, new Vector3(30, -0.5f, RoadLength / 2), new Vector3(400, 1, RoadLength + 400), false);
		GameObject go = new GameObject("RoadSystem");
		go.SetActive(false);
		XRoadSystem road = go.AddComponent<XRoadSystem>();
		for (int z = 0; z <= RoadLength; z += 40)
			road.AddPathNode(new Vector3(0, 0, z));
		road.AddPathNode(new Vector3(20, 0, RoadLength));
		road.AddPathNode(new Vector3(40, 0, RoadLength));
		for (int z = RoadLength; z >= 0; z -= 40)
			road.AddPathNode(new Vector3(60, 0, z));
		road.AddPathNode(new Vector3(40, 0, 0));
		road.AddPathNode(new Vector3(20, 0, 0));
		road.pathNodes[0].SetPreNode(road.pathNodes[road.pathNodes.Length - 1]);

		// the node behind each grid: sections 0 and 1 head north on x = 0, section 2 south on x = 60
		Vector3[] behind = { new Vector3(0, 0, 120), new Vector3(0, 0, 2160), new Vector3(60, 0, 1840) };
		road.startingPointArray = new StartingPointArray[] { new StartingPointArray(), new StartingPointArray(), new StartingPointArray() };
		road.finishLineTrigger = new Transform[3];
		for (int s = 0; s < 3; s++)
		{
			float yaw = s < 2 ? 0 : 180;
			Quaternion heading = Quaternion.Euler(0, yaw, 0);
			for (int i = 0; i < 6; i++)
				road.AddStartingPointFromXML(s, behind[s] + heading * new Vector3(i % 2 == 0 ? -3 : 3, 0, 34 - (i / 2) * 8), new Vector3(0, yaw, 0), 0);
			Transform line = Box("FinishLine" + s, Var.LAYER_FinishLine, behind[s] + heading * new Vector3(0, 1, -40), new Vector3(60, 4, 1), true).transform;
			line.rotation = heading;
			road.finishLineTrigger[s] = line;
		}
		road.npcNodeArray = new XNodeNPC[0];
		if (traffic)
		{
			TrafficNode(road, new Vector3(-3, 0, 600), new Vector3(-3, 0, 700), new Vector3(-3, 0, 800));
			TrafficNode(road, new Vector3(-3, 0, 2500), new Vector3(-3, 0, 2600), new Vector3(-3, 0, 2700));
		}
		road.FixPathNodeData();
		go.SetActive(true);
		return road;
	}

	// A race button that goes by its ButtonIds number, with its pressed look (XButton).
	static GameObject RaceButton(Transform parent, string name, int buttonId)
	{
		GameObject button = MenuSceneBuilder.Button(parent.gameObject, name).gameObject;
		button.GetComponent<ButtonClickListener>().buttonId = buttonId;
		button.AddComponent<XButton>();
		return button;
	}

	// A key that works the button as a finger on it does (XKeyInput).
	static void Key(Component button, KeyCode key)
	{
		button.gameObject.AddComponent<XKeyInput>().keycode = key;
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

	// A finger down on (or up from) a race button, as NGUI reports it.
	public static void Press(XInput button, bool down)
	{
		if (button.pressed != down)
			button.gameObject.SendMessage("OnPress", down, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// A traffic node: NPC cars start at the first point and drive on through the others.
	/// </summary>
	public static XNodeNPC TrafficNode(XRoadSystem road, params Vector3[] path)
	{
		XNodeNPC node = road.AddNPCNode(path[0]).GetComponent<XNodeNPC>();
		for (int i = 1; i < path.Length; i++)
			node.AddPathNode(path[i]);
		return node;
	}

	// The rank markers over the rivals, placed through the 3D UI camera.
	static CarRanker Ranker(Transform parent, Camera uiCamera)
	{
		CarRanker ranker = Add<CarRanker>(parent, "CarRanker");
		ranker.uiCamera3D = uiCamera;
		ranker.carRank = new UISprite[6];
		for (int i = 0; i < ranker.carRank.Length; i++)
			ranker.carRank[i] = Add<UISprite>(ranker.transform, "rank" + i);
		return ranker;
	}

	static GameObject Painted(Transform parent, string name)
	{
		GameObject go = Child(parent, name, Vector3.zero).gameObject;
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("MiniMap"));
		return go;
	}

	// The minimap: a textured quad whose corners map the box around the road, the rivals' flags
	// and the finish line.
	static MiniMap Map(Transform parent, XRoadSystem road)
	{
		GameObject go = Child(parent, "MiniMap", Vector3.zero).gameObject;
		go.SetActive(false);
		MiniMap map = go.AddComponent<MiniMap>();
		map.mapBgX = Painted(go.transform, "mapBg");
		Mesh quad = new Mesh();
		quad.uv = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
		map.mapBgX.AddComponent<MeshFilter>().sharedMesh = quad;
		map.worldCornerLeftUpperObject = Child(road.transform, "cornerLeftUpper", new Vector3(-20, 0, RoadLength + 20)).gameObject;
		map.worldCornerRightDownObject = Child(road.transform, "cornerRightDown", new Vector3(80, 0, -20)).gameObject;
		map.playerFlag = new GameObject[6];
		for (int i = 0; i < map.playerFlag.Length; i++)
			map.playerFlag[i] = Painted(go.transform, "flag" + i);
		map.finishLine = Painted(go.transform, "finishLine");
		road.miniMapTexture = new Texture2D();
		go.SetActive(true);
		return map;
	}

	/// <summary>
	/// The race UI root: UIStateManager and UIEventManager with the loading and running states,
	/// the task and race-type dialogs, and GameScene wired to the road, the camera, the player's
	/// buttons, the pause panel with its resume button, the rank markers and the minimap. The arrow
	/// keys steer and brake, space fires nitro and R resets the car. The follow camera is a separate
	/// object tagged MainCamera, with the arrow that guides the way.
	/// </summary>
	public static GameScene Race(XRoadSystem road)
	{
		Application.loadedLevelName = GameHelper.SCENE_GAME_NEWYORK_DAY;
		GameObject cameraObject = new GameObject("MainCamera");
		cameraObject.SetActive(false);
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<MotionBlur>();
		XCarCamera carCamera = cameraObject.AddComponent<XCarCamera>();
		carCamera.directionGuide = Child(cameraObject.transform, "directionGuide", new Vector3(0, -1, 4));
		cameraObject.SetActive(true);

		GameObject root = new GameObject("UIGameRoot");
		root.SetActive(false);
		Transform t = root.transform;
		// The UI root sits below the road, where its buttons' colliders are out of the cars' way.
		t.position = new Vector3(0, -100, 0);
		Camera uiCamera = Add<Camera>(Child(t, "UIGameRoot3D", Vector3.zero), "CameraUI3D");
		root.AddComponent<UIEventManager>();
		root.AddComponent<UIStateManager>();
		Add<UIGameLoading>(t, "UIGameLoading");
		Add<UIGameRunning>(t, "UIGameRunning");

		MenuSceneBuilder.RaceDialogs(root);

		GameScene scene = root.AddComponent<GameScene>();
		scene.roadSystem = road;
		scene.carCamera = carCamera;
		Transform controls = Child(t, "Controls", Vector3.zero);
		scene.inputSteerL = Button(controls, "steerL");
		scene.inputSteerR = Button(controls, "steerR");
		scene.inputBrakeL = Button(controls, "brakeL");
		scene.inputBrakeR = Button(controls, "brakeR");
		Key(scene.inputSteerL, KeyCode.LeftArrow);
		Key(scene.inputSteerR, KeyCode.RightArrow);
		Key(scene.inputBrakeL, KeyCode.DownArrow);
		scene.nitroPercent = Add<TweenPath>(controls, "nitro");
		Key(RaceButton(controls, "nitroL", ButtonIds.BUTTON_GAME_NITRO_L).transform, KeyCode.Space);
		RaceButton(controls, "nitroR", ButtonIds.BUTTON_GAME_NITRO_R);
		RaceButton(controls, "pause", ButtonIds.BUTTON_GAME_Pause);
		Key(RaceButton(controls, "reset", ButtonIds.BUTTON_GAME_Reset).transform, KeyCode.R);
		scene.pausePanel = Child(t, "PausePanel", Vector3.zero).gameObject;
		MenuSceneBuilder.Button(scene.pausePanel, ButtonIds.BUTTON_GAME_PAUSE_RESUME);
		scene.pausePanel.SetActive(false);
		scene.textCurrentRank = Add<UILabel>(controls, "rank");
		scene.carRanker = Ranker(t, uiCamera);
		scene.miniMap = Map(t, road);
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
		return Race(false);
	}

	/// <summary>
	/// The race scene's SoundManager, with the engine and skid sources.
	/// </summary>
	public static SoundManager Sound()
	{
		SoundManager sound = MenuSceneBuilder.Sound();
		sound.engineSource = Add<AudioSource>(sound.transform, "engine");
		sound.engineSource.clip = MenuSceneBuilder.Clip("engine");
		sound.skidSource = Add<AudioSource>(sound.transform, "skid");
		sound.skidSource.clip = MenuSceneBuilder.Clip("skid");
		return sound;
	}

	/// <summary>
	/// The rest of the race scene: sound; StartingPoint on the grid points; the nitro pick-up slots
	/// (XRoadSystem's nitro regions, which get their pick-ups when the level is set up); the
	/// direction arrows and the mirroring road surface, batched as static scenery; the sky dome on
	/// the camera; the loading screen's spinning circle.
	/// </summary>
	static void Parts(XRoadSystem road, GameScene scene)
	{
		Sound();
		foreach (StartingPointArray points in road.startingPointArray)
			foreach (Transform point in points.startingPoints)
				point.gameObject.AddComponent<StartingPoint>();
		// Two pick-up slots ahead of each grid, one group a section.
		road.nitroPrefabBlue = EngineLoop.CreatePrefab("NOSBlue");
		Vector3[] slots = { new Vector3(0, 0, 240), new Vector3(0, 0, 320), new Vector3(0, 0, 2280), new Vector3(0, 0, 2360), new Vector3(60, 0, 1720), new Vector3(60, 0, 1640) };
		road.nosAccPosArray = new Transform[3];
		for (int s = 0; s < 3; s++)
		{
			road.AddNitroRegion(slots[2 * s], 0);
			road.nosAccPosArray[s] = road.AddNitroRegion(slots[2 * s + 1], 0).transform.parent;
			road.nosAccPosArray[s].name = "_NitroRegion" + s;
		}

		GameObject scenery = new GameObject("Scenery");
		scenery.SetActive(false);
		ArrowCollection arrows = Add<ArrowCollection>(scenery.transform, "Arrows");
		arrows.arrowNormalArray = new GameObject[] { Painted(arrows.transform, "arrow") };
		Animation animated = Painted(arrows.transform, "arrowAnimated").AddComponent<Animation>();
		animated.animations = new AnimationClip[] { new AnimationClip("zhishiUVReverse", 1) };
		arrows.arrowAnimationArray = new Animation[] { animated };
		NewBehaviourScript mirror = Painted(scenery.transform, "RoadSurface").AddComponent<NewBehaviourScript>();
		mirror.cubemap = new Cubemap();
		mirror.cam = Add<Camera>(null, "ReflectionCamera");
		mirror.maincamera = scene.carCamera.camera;
		mirror.reflectplane = mirror.gameObject;
		scenery.AddComponent<CombineStatic>();
		scenery.SetActive(true);

		Add<SkyDome>(scene.carCamera.transform, "SkyDome");
		Add<CircleAnimation>(scene.transform.Find("UIGameLoading"), "circle").isStopped = false;
	}

	/// <summary>
	/// The whole race scene for the level the preferences name, its car bundles registered, with
	/// or without traffic, run until its cars stand on the grid and the first dialog shows.
	/// </summary>
	public static GameScene Race(bool traffic)
	{
		Configs();
		Effects();
		XRoadSystem road = Road(traffic);
		if (traffic)
			Traffic();
		GameScene scene = Race(road);
		Parts(road, scene);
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
		GameObject button = GameObject.Find("UIGameRoot/DialogWarnRaceType/ok");
		if (button == null)
			button = GameObject.Find("UIGameRoot/DialogTask/close");
		UICamera.Tap(button);
	}
}
