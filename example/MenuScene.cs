using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menu scene built in code, as the scene would hold it: a UI root with UIStateManager and
/// UIEventManager, the states and dialogs as switched-off children, buttons with
/// ButtonClickListener named by ButtonIds, the top bar; around it the menu camera, the game's
/// configs, the downloader, sound, music and the scene controller.
/// </summary>
public static class MenuSceneBuilder
{
	public static GameObject Add(GameObject parent, string name)
	{
		return GameHelper.CreateEmptyGameObject(parent != null ? parent.transform : null, name);
	}

	// A screen or dialog: switched off until the game shows it.
	static GameObject Hidden(GameObject parent, string name)
	{
		GameObject go = Add(parent, name);
		go.SetActive(false);
		return go;
	}

	public static UIButton Button(GameObject parent, string name)
	{
		GameObject go = Add(parent, name);
		go.AddComponent<UISprite>();
		UIButton button = go.AddComponent<UIButton>();
		go.AddComponent<ButtonClickListener>();
		// NGUI finds the button under a touch by its collider on the NGUI layer.
		go.layer = LayerMask.NameToLayer("NGUI");
		go.AddComponent<BoxCollider>();
		return button;
	}

	static T Widget<T>(GameObject parent, string name) where T : Component
	{
		return Add(parent, name).AddComponent<T>();
	}

	static CoinAdder Adder(GameObject parent, string name)
	{
		UILabel label = Widget<UILabel>(parent, name);
		CoinAdder adder = label.gameObject.AddComponent<CoinAdder>();
		adder.textCoin = label;
		return adder;
	}

	static T NewDialog<T>(GameObject root, string name) where T : Dialog
	{
		GameObject go = Hidden(root, name);
		// The opening animation: played forwards when shown, backwards when dismissed.
		Widget<Animation>(go, "Container").clip = new AnimationClip("DialogIn", 0.17f);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// The UI root "UIRoot", switched on once every state and dialog is under it.
	/// </summary>
	public static UIStateManager BuildUI()
	{
		GameObject root = new GameObject("UIRoot");
		root.SetActive(false);
		UIStateManager manager = root.AddComponent<UIStateManager>();
		root.AddComponent<UIEventManager>();

		manager.topBar = Add(root, "TopBar");
		manager.coinAdder = Adder(manager.topBar, ButtonIds.BUTTON_COIN);
		manager.goldAdder = Adder(manager.topBar, ButtonIds.BUTTON_GOLD);
		Button(manager.topBar, ButtonIds.BUTTON_SETTING);
		Button(manager.topBar, ButtonIds.BUTTON_MENU_ACHIEVEMENT);

		GameObject menu = Hidden(root, "UIMainMenu");
		menu.AddComponent<UIMainMenuState>();
		foreach (string name in new string[] { ButtonIds.BUTTON_MENU_SPECIALOFFER, ButtonIds.BUTTON_MENU_MOREGAMES, ButtonIds.BUTTON_VIEW_CAR_TAP, ButtonIds.BUTTON_MENU_CARSHOP })
			Button(menu, name);
		BuildCarShop(Hidden(root, "UICarShop"));
		Hidden(root, "UIViewCar").AddComponent<UIViewCarState>();
		GameObject loading = Hidden(root, "UIGameLoading");
		loading.AddComponent<UIGameLoading>();
		Button(loading, "btStart");
		Hidden(root, "UIGameRunning").AddComponent<UIGameRunning>();
		BuildAchievementState(root);

		DialogSettings settings = NewDialog<DialogSettings>(root, "DialogSettings");
		settings.buttonMusic = Button(settings.gameObject, "music");
		settings.buttonSound = Button(settings.gameObject, "sound");
		settings.buttonNotification = Button(settings.gameObject, "notification");
		settings.buttonDirectionGuide = Button(settings.gameObject, "direction");
		settings.buttonCredits = Button(settings.gameObject, "credits");
		settings.buttonControl0 = Button(settings.gameObject, "control0");
		settings.buttonControl1 = Button(settings.gameObject, "control1");
		Add(settings.buttonControl0.gameObject, "Sprite");
		Add(settings.buttonControl1.gameObject, "Sprite");
		settings.buttonClose = Button(settings.gameObject, "close");

		DailyBonusManager bonus = NewDialog<DailyBonusManager>(root, "DialogDailyBonus");
		bonus.buttonClose = Button(bonus.gameObject, "close").gameObject;
		bonus.buttonBonus = new Transform[7];
		for (int i = 0; i < 7; i++)
		{
			GameObject day = Add(bonus.gameObject, "day" + i);
			Widget<UISprite>(day, "image");
			Widget<UISprite>(day, "bg");
			Widget<UISprite>(day, "bg2");
			Widget<UILabel>(day, "price");
			Widget<UILabel>(day, "title");
			Button(day, "button");
			bonus.buttonBonus[i] = day.transform;
		}

		DialogExit exit = NewDialog<DialogExit>(root, "DialogExit");
		exit.title = Add(exit.gameObject, "title");
		exit.buttonExit = Button(exit.gameObject, "exit").gameObject;
		exit.buttonMoreGame = Button(exit.gameObject, "more").gameObject;
		exit.buttonCancel = Button(exit.gameObject, "cancel").gameObject;

		DialogPromote promote = NewDialog<DialogPromote>(root, "DialogPromote");
		promote.buttonCancel = Button(promote.gameObject, "cancel").gameObject;
		promote.buttonBuy = Button(promote.gameObject, "buy").gameObject;
		promote.textureSpecialOffer = Widget<UITexture>(promote.gameObject, "offer");
		promote.textCountingDown = Widget<UILabel>(promote.gameObject, "time");

		DialogRate rate = NewDialog<DialogRate>(root, "DialogRate");
		rate.buttonClose = Button(rate.gameObject, "close");
		rate.buttonRate = Button(rate.gameObject, "rate");

		RaceDialogs(root);

		DialogDemo demo = NewDialog<DialogDemo>(root, "DialogDemo");
		demo.buttonClose = Button(demo.gameObject, "close");

		DialogWarning warning = NewDialog<DialogWarning>(root, "DialogWarning");
		warning.buttonClose = Button(warning.gameObject, "close");
		warning.textTitle = Widget<UILabel>(warning.gameObject, "title");
		warning.textContent = Widget<UILabel>(warning.gameObject, "content");

		root.SetActive(true);
		return manager;
	}

	/// <summary>
	/// The dialogs before a race: the level's tasks, and the warning the first race of a type shows.
	/// </summary>
	public static void RaceDialogs(GameObject root)
	{
		DialogTask task = NewDialog<DialogTask>(root, "DialogTask");
		task.buttonClose = Button(task.gameObject, "close");
		task.textTask = new UILabel[] { Widget<UILabel>(task.gameObject, "task0"), Widget<UILabel>(task.gameObject, "task1"), Widget<UILabel>(task.gameObject, "task2") };

		DialogWarnRaceType warnRace = NewDialog<DialogWarnRaceType>(root, "DialogWarnRaceType");
		warnRace.buttonOK = Button(warnRace.gameObject, "ok");
		warnRace.textTitle = Widget<UILabel>(warnRace.gameObject, "title");
		warnRace.textContent = Widget<UILabel>(warnRace.gameObject, "content");
		warnRace.spriteRaceType = Widget<UISprite>(warnRace.gameObject, "raceType");
	}

	// The car shop with the download progress of a car: ring, percentage and the stars shown
	// once the car is there.
	static void BuildCarShop(GameObject shop)
	{
		shop.AddComponent<UICarShopState>();
		DownloadProgress progress = Widget<DownloadProgress>(shop, "DownloadProgress");
		progress.progressCircle = Add(progress.gameObject, "circle").transform;
		progress.progressSprite = Widget<UISprite>(progress.gameObject, "fill");
		progress.textPercentage = Widget<UILabel>(progress.gameObject, "percentage");
		progress.starArray = new GameObject[3];
		for (int i = 0; i < 3; i++)
			progress.starArray[i] = Hidden(progress.gameObject, "star" + i);
	}

	static void BuildAchievementState(GameObject root)
	{
		GameObject go = Hidden(root, "UIAchievement");
		UIAchievementState state = go.AddComponent<UIAchievementState>();
		Add(go, "Container");
		GameObject view = Add(go, "ScrollView");
		state.uiScrollViewPanel = view.AddComponent<UIPanel>();
		state.uiScrollView = view.AddComponent<UIScrollView>();
		state.grid = Widget<UIGrid>(view, "Grid");

		GameObject row = EngineLoop.CreatePrefab("ItemAchievement");
		Widget<UISprite>(row, "icon");
		GameObject bg = Add(row, "bg");
		Widget<UILabel>(bg, "textDesp");
		Widget<UILabel>(bg, "textName");
		Widget<UILabel>(bg, "count");
		Add(bg, "completed");
		Widget<UILabel>(Widget<UISprite>(bg, "coinSprite").gameObject, "Label");
		Button(bg, "button");
		state.itemPrefab = row;
	}

	// A blank placeholder clip under the name the scene gives it.
	public static AudioClip Clip(string name)
	{
		Object clip = Object.Instantiate(Resources.Load("sound/blank", typeof(AudioClip)));
		clip.name = name;
		return (AudioClip)clip;
	}

	/// <summary>
	/// The scene's SoundManager with its clips by index: 0 click, 2 crash of a rival, 3 wall, 4-7
	/// nitro by car grade, 9 traffic cone.
	/// </summary>
	public static SoundManager Sound()
	{
		GameObject go = Hidden(null, "SoundManager");
		SoundManager sound = go.AddComponent<SoundManager>();
		string[] names = { "click", null, "crash", "wall", "nitro", "nitro", "nitro", "nitro", null, "cone" };
		sound.clips = new AudioClip[names.Length];
		for (int i = 0; i < names.Length; i++)
			sound.clips[i] = names[i] == null ? null : Clip(names[i]);
		go.SetActive(true);
		return sound;
	}

	// The names of the clips the scene's SoundManager is playing.
	public static List<string> Playing()
	{
		List<string> clips = new List<string>();
		foreach (AudioSource source in GameObject.Find("SoundManager").GetComponentsInChildren<AudioSource>())
			if (source.isPlaying)
				clips.Add(source.clip.name);
		return clips;
	}

	/// <summary>
	/// The menu scene around the UI: the menu camera (which leaves touches on the UI camera's
	/// buttons alone), the game's configs (kept from scene to scene), the downloader, sound, music,
	/// the backdrop picture and the scene controller, with the game tables loaded as the loading
	/// scene leaves them. Returns the menu camera.
	/// </summary>
	public static CameraMove Build()
	{
		Application.loadedLevelName = GameHelper.SCENE_GARAGE;
		DataLoader.LoadDatas();
		UIStateManager manager = BuildUI();
		GameObject configs = Add(null, "XGameConfigs");
		configs.AddComponent<XGameConfigs>();
		configs.AddComponent<DontDestroyed>();
		Add(null, "DownloadManager").AddComponent<DownloadManager>();
		Sound();
		GameObject music = Add(null, "MusicManager");
		music.AddComponent<AudioSource>();
		music.AddComponent<MusicManager>();

		GameObject cameraObject = Hidden(null, "MenuCamera");
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<MoveTween>();
		CameraMove cameraMove = cameraObject.AddComponent<CameraMove>();
		cameraMove.cameraTBOrbit = cameraObject.AddComponent<TBOrbit>();
		cameraMove.cameraTBOrbit.target = Add(null, "GarageCar").transform;
		cameraMove.cameraFadeShader = Widget<BlackFadeInOutShader>(cameraObject, "Fade");
		cameraMove.cameraFadeShader.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
		CameraPath path = new CameraPath();
		path.path = new Transform[] { Add(null, "PathStart").transform, Add(null, "PathEnd").transform };
		path.path[1].position = new Vector3(0, 2, -10);
		cameraMove.cameraPaths = new CameraPath[] { path };
		// The menu camera draws into the frame of the main menu's background sprite.
		cameraMove.backGroundX = Widget<UIWidget>(manager.transform.Find("UIMainMenu").gameObject, "BackgroundX");
		cameraMove.backGroundSprite = Widget<UISprite>(cameraMove.backGroundX.gameObject, "Background");
		cameraMove.backGroundSprite.width = 400;
		cameraMove.backGroundSprite.height = 240;
		// The UI camera looks at the UI from in front, so camera gestures leave touches on it alone.
		cameraMove.nguiCamera = Widget<Camera>(manager.gameObject, "Camera");
		cameraMove.nguiCamera.transform.localPosition = new Vector3(0, 0, -10);
		cameraObject.SetActive(true);

		// The backdrop picture, fitted to the screen and tinted.
		GameObject picture = Hidden(null, "Backdrop");
		picture.AddComponent<GUITexture>().pixelInset = new Rect(0, 0, 800, 480);
		picture.AddComponent<PicFitScreen>();
		picture.AddComponent<GUITextureColor>().color = Color.gray;
		picture.SetActive(true);

		Add(null, "SceneMainMenu").AddComponent<SceneMainMenu>().cameraMove = cameraMove;
		return cameraMove;
	}
}
