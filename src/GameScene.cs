using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller of the race scene. It sits on the race UI root beside UIStateManager, so the
/// functions run through UIStateManager.RunFunction (StartGame, GameOver, GamePause, GameResume,
/// CarCrash, Tutorial) reach it. Start loads the level's cars, sets the level up on the road,
/// puts the cars on the starting points and shows the race-type warning (first time only) or the
/// task dialog; the dialog's button starts the race. cars[0] is the player.
/// </summary>
public class GameScene : MonoBehaviour
{
	public static bool isGameStarted;
	public static int playerRank;
	public static int totalRoundNumber;

	public XRoadSystem roadSystem;
	public XCarCamera carCamera;
	public CarRanker carRanker;
	public MiniMap miniMap;

	// the player's controls and dashboard
	public XInput inputSteerL;
	public XInput inputSteerR;
	public XInput inputBrakeL;
	public XInput inputBrakeR;
	public UISprite nitroEffectL;
	public UISprite nitroEffectR;
	public UILabel textSpeed;
	public UILabel textCurrentRank;
	public UILabel textTotalTimeMinute;
	public UILabel textTotalTimeSecond;
	public TweenPath nitroPercent;
	public GameObject pausePanel;

	[HideInInspector]
	public XCarController[] cars;

	DataLevel dataLevel;

	// rankInfos[i] belongs to cars[i]; rankOrder lists them from first to last
	PlayerRankInfo[] rankInfos;
	PlayerRankInfo[] rankOrder;
	List<PlayerRankInfo> runningInfos = new List<PlayerRankInfo>();
	List<XCarController> finishedCars = new List<XCarController>();
	List<XCarController> knockedOutCars = new List<XCarController>();

	float timeElimination;
	bool isResultRecorded;

	void Start()
	{
		isGameStarted = false;
		playerRank = 1;
		Singleton<UIStateManager>.Instance.ChangeState(UIGameLoading.StateName, false);
		MusicManager.SetMusicOn(GamePreferences.Instance.IsMusicOn);
		StartCoroutine(SetUpRace());
	}

	IEnumerator SetUpRace()
	{
		dataLevel = ItemManager.Instance.dataLevel;
		totalRoundNumber = dataLevel.total_round;
		Debug.Log("game scene: " + dataLevel);

		yield return StartCoroutine(XGameConfigs.instance.LoadingDataLevelCar());

		roadSystem.SetDataLevel(dataLevel);
		roadSystem.CalcDisToEndXPathNode();
		roadSystem.ResetALLNPC();
		roadSystem.EnableTutorialTrigger(GamePreferences.Instance.TutorialGame0 || GamePreferences.Instance.TutorialGame1);

		for (int i = 0; i < dataLevel.taskList.Length; i++)
		{
			dataLevel.taskList[i].countx = 0;
			dataLevel.taskList[i].isCompleted = false;
		}

		Transform[] points = roadSystem.GetStartingPoints();
		DataRacer[] racers = dataLevel.racerList;
		cars = new XCarController[racers.Length + 1];
		rankInfos = new PlayerRankInfo[cars.Length];
		rankOrder = new PlayerRankInfo[cars.Length];

		UserCarData userCar = GamePreferences.Instance.GetUserCarData(ItemManager.Instance.GetUser().GetCarIndex());
		cars[0] = CreateCar(userCar, points[0], 0, false, 1f);
		for (int i = 0; i < racers.Length; i++)
		{
			cars[i + 1] = CreateCar(new UserCarData(racers[i]), points[i + 1], i + 1, true, dataLevel.topSpeedRatio);
		}

		if (carRanker != null)
		{
			carRanker.SetCarListCount(cars.Length);
		}
		if (miniMap != null)
		{
			miniMap.SetMiniMap(roadSystem.miniMapTexture, roadSystem.miniMapScale);
		}
		UpdateRank();

		int raceType = dataLevel.race_type;
		UIStateManager uiStateManager = Singleton<UIStateManager>.Instance;
		if (GamePreferences.Instance.GetRaceTypeWarning(raceType))
		{
			DialogWarnRaceType dialogWarn = uiStateManager.ShowDialog(DialogWarnRaceType.DialogName) as DialogWarnRaceType;
			dialogWarn.Show(raceType);
			GamePreferences.Instance.SetRaceTypeWarning(raceType);
		}
		else
		{
			DialogTask dialogTask = uiStateManager.ShowDialog(DialogTask.DialogName) as DialogTask;
			dialogTask.InitTask(dataLevel);
		}
	}

	/// <summary>
	/// Makes the car from its loaded bundle, gives it the stats and paint of data and stands it on
	/// point, waiting for StartGame. AI cars drive through XAICar with the brake input under
	/// "AI Inputs/Brake".
	/// </summary>
	XCarController CreateCar(UserCarData data, Transform point, int id, bool isAI, float speedRatio)
	{
		DataCar dataCar = data.GetCarData();
		GameObject go = GameHelper.CreateGameObject(XGameConfigs.instance.GetLoadedCarPrefab(dataCar.carCode), null, dataCar.carCode + "_" + id);
		XCarController car = go.GetComponent<XCarController>();

		car.playerId = id;
		car.isAICar = isAI;
		car.raceType = dataLevel.race_type;
		car.roadSystem = roadSystem;
		car.carData = data;
		go.transform.FindChild("car/body").GetComponent<ShaderReaderNew>().SetColorIndex(data.ColorIndex, true);
		car.carCode = dataCar.carCode;
		car.carLevelInt = dataCar.carLevelInt;
		car.maxAcceleration = data.MaxAcceleration;
		car.nitroAcceleration = data.NitroAcceleration;
		car.brakeAcceleration = data.BrakeAcceleration;
		car.driftAcceleration = data.DriftAcceleration;
		car.driftAccelerationABS = Mathf.Abs(data.DriftAcceleration);
		car.driftNitroRatio = data.DriftNitroRatio;
		car.maxSteerAngle = data.MaxSteerAngle;
		car.offsetY = data.OffsetY;
		car.autoGas = false;
		car.SetTopSpeed(data.TopSpeed * speedRatio);

		rankInfos[id] = new PlayerRankInfo();
		rankInfos[id].playerId = id;

		if (isAI)
		{
			car.playerName = Var.GetRandomRacerName();
			car.SetRearFlare(XGameConfigs.instance.flareSceneRearAI);
			XAICar ai = go.AddComponent<XAICar>();
			ai.steerInput = car.inputSteer;
			ai.brakeInput = go.transform.FindChild("AI Inputs/Brake").GetComponent<XInput>();
			ai.roadSystem = roadSystem;
			ai.init();
		}
		else
		{
			car.SetRearFlare(XGameConfigs.instance.flareSceneRear);
			car.inputSteerL = inputSteerL;
			car.inputSteerR = inputSteerR;
			car.inputBrakeL = inputBrakeL;
			car.inputBrakeR = inputBrakeR;
			car.nitroEffectL = nitroEffectL;
			car.nitroEffectR = nitroEffectR;
			car.textSpeed = textSpeed;
			car.textCurrentRank = textCurrentRank;
			car.textTotalTimeMinute = textTotalTimeMinute;
			car.textTotalTimeSecond = textTotalTimeSecond;
			car.nitroPercent = nitroPercent;
			car.carCamera = carCamera;
			carCamera.SetXCarController(car);
			carCamera.ShowDirectionGuide(GamePreferences.Instance.IsDirectionArrowShow);
		}

		go.transform.position = point.position + Vector3.up * (0.5f + car.offsetY);
		// On a reversed level the cars face back along the road, as SetDataLevel turns the finish line.
		go.transform.rotation = roadSystem.antiClockwise ? Quaternion.AngleAxis(180, Vector3.up) * point.rotation : point.rotation;
		car.InitData();
		return car;
	}

	void StartGame()
	{
		if (isGameStarted || cars == null)
		{
			return;
		}
		Debug.Log("game scene: start game");
		isGameStarted = true;
		timeElimination = 0;
		Singleton<UIStateManager>.Instance.ChangeState(UIGameRunning.StateName, false);
		Singleton<UIEventManager>.Instance.RegisterListener(OnButtonClick);

		for (int i = 0; i < cars.Length; i++)
		{
			cars[i].autoGas = true;
			cars[i].SetState(XCarController.CarState.Run);
			cars[i].SetStartUp(true);
		}
	}

	/// <summary>
	/// The race's buttons go by their ButtonIds number: nitro on either side, pause and reset; the
	/// pause panel's resume button goes by its name.
	/// </summary>
	void OnButtonClick(string buttonName, int buttonId)
	{
		if (buttonName == ButtonIds.BUTTON_GAME_PAUSE_RESUME)
		{
			GameResume();
		}
		switch (buttonId)
		{
		case ButtonIds.BUTTON_GAME_NITRO_L:
		case ButtonIds.BUTTON_GAME_NITRO_R:
			cars[0].ClickNitroButton(buttonId == ButtonIds.BUTTON_GAME_NITRO_L);
			break;
		case ButtonIds.BUTTON_GAME_Pause:
			GamePause();
			break;
		case ButtonIds.BUTTON_GAME_Reset:
			cars[0].ResetCar();
			break;
		}
	}

	void Update()
	{
		if (!isGameStarted || cars == null)
		{
			return;
		}

		UpdateRank();

		// Knock-out race: every timeElimination seconds the last car still racing is out.
		if (dataLevel.race_type == Var.RACE_TYPE_ELIMINATION && !cars[0].IsGameOver())
		{
			timeElimination += Time.deltaTime;
			if (timeElimination >= Var.timeElimination)
			{
				timeElimination = 0;
				KnockOutLast();
			}
		}
	}

	void KnockOutLast()
	{
		XCarController last = null;
		int racing = 0;
		for (int i = rankOrder.Length - 1; i >= 0; i--)
		{
			XCarController car = cars[rankOrder[i].playerId];
			if (car.IsGameOver())
			{
				continue;
			}
			racing++;
			if (last == null)
			{
				last = car;
			}
		}
		if (last == null)
		{
			return;
		}

		Debug.Log("game scene: knock out " + last.name);
		knockedOutCars.Add(last);
		last.Elimination();

		// The player alone is left: the race is won.
		if (racing == 2 && !cars[0].IsGameOver())
		{
			cars[0].Elimination();
		}
	}

	/// <summary>
	/// Finished cars keep the order they finished in, the cars still racing follow by laps and
	/// distance to the end, and knocked-out cars come last, the latest first.
	/// </summary>
	void UpdateRank()
	{
		for (int i = 0; i < cars.Length; i++)
		{
			if (cars[i].IsGameOver() && !finishedCars.Contains(cars[i]) && !knockedOutCars.Contains(cars[i]))
			{
				finishedCars.Add(cars[i]);
			}
		}

		int rank = 0;
		for (int i = 0; i < finishedCars.Count; i++)
		{
			rankOrder[rank++] = rankInfos[finishedCars[i].playerId];
		}

		runningInfos.Clear();
		for (int i = 0; i < cars.Length; i++)
		{
			if (!cars[i].IsGameOver())
			{
				cars[i].GetPlayerRankInfo(rankInfos[i]);
				runningInfos.Add(rankInfos[i]);
			}
		}
		runningInfos.Sort();
		for (int i = 0; i < runningInfos.Count; i++)
		{
			rankOrder[rank++] = runningInfos[i];
		}

		for (int i = knockedOutCars.Count - 1; i >= 0; i--)
		{
			rankOrder[rank++] = rankInfos[knockedOutCars[i].playerId];
		}

		for (int i = 0; i < rankOrder.Length; i++)
		{
			cars[rankOrder[i].playerId].UpdateRank(i + 1);
		}
		playerRank = cars[0].currentRank;

		if (carRanker != null)
		{
			carRanker.UpdateRank(cars, rankOrder);
		}
		if (miniMap != null)
		{
			miniMap.UpdatePlayerPos(cars, roadSystem.GetCurrentFinishLine());
		}
	}

	/// <summary>
	/// The player's race is over: finished, or knocked out. A rank within the level's limit wins
	/// the level: it is recorded with its rank, a star for each task done, and the level's coins
	/// plus the tasks' rewards.
	/// </summary>
	void GameOver()
	{
		if (isResultRecorded || cars == null)
		{
			return;
		}
		isResultRecorded = true;

		UpdateRank();
		int rank = playerRank;
		bool win = !knockedOutCars.Contains(cars[0]) && rank <= dataLevel.limit_rank;
		Debug.Log("game scene: game over rank " + rank + " win " + win);

		if (carCamera != null)
		{
			carCamera.isGameOverLookCarHead = true;
		}

		GamePreferences pref = GamePreferences.Instance;
		int keyIndex = dataLevel.keyIndex;
		int coins = dataLevel.reward_coin;
		int stars = 0;
		for (int i = 0; i < dataLevel.taskList.Length; i++)
		{
			DataTask task = dataLevel.taskList[i];
			task.isCompleted = win && IsTaskCompleted(task, rank);
			if (task.isCompleted)
			{
				stars++;
				coins += task.reward;
				pref.SetLevelTaskCompleted(keyIndex, i);
			}
		}

		pref.SetSceneFinished(dataLevel.map_scene_id / 2 - 1);
		if (win)
		{
			pref.SetLevelFinished(keyIndex);
			pref.SetLevelRank(keyIndex, rank);
			pref.SetLevelStar(keyIndex, stars);
			pref.SaveMoney(1, coins);
			pref.AddAchievementCountBoth(Var.ACHIEVEMENT_WinInaRow);
			// A finished race ends the tutorial that was still pending.
			if (pref.TutorialGame0)
			{
				pref.TutorialGame0 = false;
			}
			else if (pref.TutorialGame1)
			{
				pref.TutorialGame1 = false;
			}
		}
		else
		{
			pref.AddAchievementCountBoth(Var.ACHIEVEMENT_Failed);
			pref.SetAchievementCount(Var.ACHIEVEMENT_WinInaRow, false, 0);
			pref.SetAchievementCount(Var.ACHIEVEMENT_WinInaRow, true, 0);
		}

		DataLoader.UpdateDataLevels(keyIndex / 1000, keyIndex % 1000);
	}

	bool IsTaskCompleted(DataTask task, int rank)
	{
		switch (task.type)
		{
		case Var.TASK_CHAMPION:
			return rank == 1;
		case Var.TASK_TOP:
			return rank <= 2;
		case Var.TASK_CRASH:
			return task.countx <= task.count;
		case Var.TASK_DESTROY:
		case Var.TASK_DRIFT:
			return task.countx >= task.count;
		case Var.TASK_TIME_LIMITED:
			return cars[0].timeGameTime <= task.count;
		case Var.TASK_NO_CRASH:
			return task.countx == 0;
		}
		return false;
	}

	void GamePause()
	{
		Time.timeScale = 0;
		GameHelper.SetActive(pausePanel, true);
		MusicManager.PauseMusic(true);
		SoundManager.PlayEngineSound(false);
	}

	void GameResume()
	{
		Time.timeScale = 1;
		GameHelper.SetActive(pausePanel, false);
		MusicManager.PauseMusic(false);
		if (isGameStarted && !cars[0].IsGameOver())
		{
			SoundManager.PlayEngineSound(true);
		}
	}

	/// <summary>
	/// The camera leaves the player's wreck in view for a second, then follows the car again.
	/// </summary>
	void CarCrash()
	{
		if (carCamera == null)
		{
			return;
		}
		carCamera.RotateDestroyCar(cars[0].transform);
		StartCoroutine(FollowCarLater());
	}

	IEnumerator FollowCarLater()
	{
		yield return new WaitForSeconds(1);
		carCamera.SetXCarController(cars[0]);
	}

	void Tutorial()
	{
		Debug.Log("game scene: tutorial step " + GamePreferences.TutorialStep);
	}
}
