using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: plays Unity's part and no more. It gives the game a data folder and a CDN on this
/// machine, builds the menu and race scenes, touches buttons and presses keys as a player would,
/// runs the frames and prints what the game did. Every value printed is read from the game.
/// The game's own log (Debug.Log) goes to Player.log beside the program, as a player's log does.
/// </summary>
static class Program
{
	static TextWriter output;
	static HashSet<Dialog> shownDialogs = new HashSet<Dialog>();
	static List<string> sounds = new List<string>();

	static int Main()
	{
		string home = AppContext.BaseDirectory;
		output = Console.Out;
		Console.SetOut(new StreamWriter(Path.Combine(home, "Player.log")) { AutoFlush = true });

		// A fresh device: empty data folder; the CDN holds the car the game downloads.
		string data = Path.Combine(home, "PersistentData");
		if (Directory.Exists(data))
			Directory.Delete(data, true);
		Directory.CreateDirectory(data);
		Application.persistentDataPath = data;
		string download = Path.Combine(home, "Download");
		Directory.CreateDirectory(download);
		WriteServerBundle(download, "jy15all.unity3d");

		using (Cdn cdn = new Cdn(download))
		{
			AssetBase.downloadBaseUrl = cdn.url;
			Print("cdn: " + cdn.url + " (packed: " + Var.DOWNLOAD_zip_file + ")");
			Menu(home);
			// The player has the two tutorial races behind him: only then does the road lay its
			// nitro pick-ups.
			GamePreferences.Instance.TutorialGame0 = false;
			GamePreferences.Instance.TutorialGame1 = false;
			// The player has painted his car white (preset 4).
			GamePreferences.Instance.UpdateCarColorData(GamePreferences.Instance.UserCarIndex, 4);
			Race(home, 0);
			Race(home, 1);
		}
		return 0;
	}

	// A placeholder bundle of 1 MB of noise, LZMA-packed by the game's FileCompress when the game
	// downloads packed files.
	static void WriteServerBundle(string folder, string name)
	{
		string path = Path.Combine(folder, name);
		byte[] bundle = new byte[1 << 20];
		new System.Random(15).NextBytes(bundle);
		File.WriteAllBytes(path + ".plain", bundle);
		if (Var.DOWNLOAD_zip_file)
			new FileCompress(path + ".plain", path).CompressFileLZMA();
		else
			File.Copy(path + ".plain", path, true);
		File.Delete(path + ".plain");
	}

	static void Menu(string home)
	{
		Print("== menu scene");
		RaceSceneBuilder.RegisterCars(home, false);
		MenuSceneBuilder.Build();
		UIStateManager manager = Watch();
		Frames(0.1f);

		// The daily bonus: claim today's day, then close.
		DailyBonusManager bonus = Find<DailyBonusManager>(manager, "DialogDailyBonus");
		int coins = GamePreferences.Instance.GetMoney(1);
		UICamera.Tap(bonus.buttonBonus[Platform.GetBonusCount()].Find("button").gameObject);
		Print("coins: " + coins + " -> " + GamePreferences.Instance.GetMoney(1));
		UICamera.Tap(bonus.buttonClose);
		Frames(0.5f);

		// Settings: switch the music off, then back.
		UICamera.Tap(manager.topBar.transform.Find(ButtonIds.BUTTON_SETTING).gameObject);
		Frames(0.3f);
		DialogSettings settings = Find<DialogSettings>(manager, "DialogSettings");
		string before = settings.buttonMusic.normalSprite;
		UICamera.Tap(settings.buttonMusic.gameObject);
		Print("settings: music " + before + " -> " + settings.buttonMusic.normalSprite + " (music on: " + GamePreferences.Instance.IsMusicOn + ")");
		// The back key closes the dialog.
		Input.SetKey(KeyCode.Escape, true);
		Input.SetKey(KeyCode.Escape, false);
		Frames(0.5f);

		// The car shop: download car jy15 with its progress shown.
		UICamera.Tap(manager.transform.Find("UIMainMenu/" + ButtonIds.BUTTON_MENU_CARSHOP).gameObject);
		Frames(0.5f);
		DownloadProgress progress = Find<DownloadProgress>(manager, "UICarShop/DownloadProgress");
		AssetBase done = null;
		progress.downloadItem = AssetManager.Instance.GetCar("jy15", delegate(AssetBase asset) { done = asset; });
		string shown = "download jy15:";
		for (int i = 0; i < 3000 && !progress.isDownloadOver && progress.textPercentage.text != "Error"; i++)
		{
			Frames(0.02f);
			Thread.Sleep(5);
			if (!shown.EndsWith(" " + progress.textPercentage.text))
				shown += " " + progress.textPercentage.text;
		}
		Print(shown + " ... " + done.errorCode + " (on disk: " + done.isLoaded + ", stars shown: " + progress.starArray[0].activeSelf + ")");
		Print("sounds played: " + string.Join(", ", sounds));
	}

	static void Race(string home, int mission)
	{
		// The level the player picked.
		GamePreferences.Instance.SeasonIndex = 0;
		GamePreferences.Instance.MissionIndex = mission;
		DataLevel level = ItemManager.Instance.dataLevel;
		Print("== race scene: season 1 level " + (mission + 1) + ": " + Var.GetRaceName(level.race_type) + ", " + level.racerList.Length + " rivals, reward " + level.reward_coin);

		// Loading another scene: the menu scene goes, the bundles are registered again.
		EngineLoop.Reset();
		RaceSceneBuilder.RegisterCars(home, false);
		GameScene scene = RaceSceneBuilder.Race(true);
		Watch();
		Frames(0.02f);
		string grid = "grid:";
		foreach (XCarController car in scene.cars)
			grid += " " + car.name + (car.isAICar ? "" : " (player)");
		Print(grid);
		foreach (XCarController car in scene.cars)
		{
			ShaderReaderNew paint = car.transform.Find("car/body").GetComponent<ShaderReaderNew>();
			Color colour = paint.renderer.material.GetColor("_Color");
			Print("paint " + car.name + ": preset " + paint.colorIndex + ", colour " + colour.r + " " + colour.g + " " + colour.b);
		}
		int pickups = 0;
		foreach (Transform slot in scene.roadSystem.nitroRegions)
			pickups += slot.GetComponentsInChildren<NOSTimer>(true).Length;
		Print("nitro pick-ups on the road: " + pickups);
		DialogTask task = Find<DialogTask>(scene, "DialogTask");
		if (task.gameObject.activeSelf)
			Print("tasks: " + task.textTask[0].text + " | " + task.textTask[1].text + " | " + task.textTask[2].text);

		int coins = GamePreferences.Instance.GetMoney(1);
		RaceSceneBuilder.TapDialog();
		Drive(scene);
		Frames(1);

		GamePreferences pref = GamePreferences.Instance;
		Print("race rank: " + GameScene.playerRank + "/" + scene.cars.Length + " (race time " + scene.cars[0].timeGameTime.ToString("F1") + " s)");
		foreach (DataTask t in level.taskList)
			Print("task: " + DataLoader.GetTaskDesp(t) + ": " + (t.isCompleted ? "done" : "not done"));
		Print("result: level finished " + pref.GetLevelFinished(level.keyIndex) + ", stars " + pref.GetLevelStar(level.keyIndex) + ", coins " + coins + " -> " + pref.GetMoney(1));
		Print("sounds played: " + string.Join(", ", sounds));
	}

	// The player holds left or right to steer at the road ahead, brakes too to drift through the
	// sharp corners and taps nitro on the straights, until the race is over.
	static void Drive(GameScene scene)
	{
		XCarController car = scene.cars[0];
		bool flamesShown = false;
		for (int frame = 1; frame <= 6000 && !car.IsGameOver(); frame++)
		{
			Vector3 ahead = scene.roadSystem.pathNodes[(car.currentTargetIndex + 1) % scene.roadSystem.pathNodesLength].transform.position - car.transform.position;
			float side = Vector3.Cross(car.transform.forward, ahead.normalized).y;
			RaceSceneBuilder.Press(scene.inputSteerR, side > 0.1f);
			RaceSceneBuilder.Press(scene.inputSteerL, side < -0.1f);
			RaceSceneBuilder.Press(scene.inputBrakeL, Mathf.Abs(side) > 0.8f && car.currentSpeedKPH > 60);
			if (Mathf.Abs(side) < 0.05f && !car.nitroing && car.CanNitroing())
				UICamera.Tap(GameObject.Find("UIGameRoot/Controls/nitroL"));
			Frames(0.02f);
			if (car.nitroing && !flamesShown)
			{
				flamesShown = true;
				Print("nitro at " + frame / 50 + " s: flames shown " + (car.nitroParticleL.activeSelf && car.nitroParticleR.activeSelf) + ", speed lines shown " + Singleton<FXManager>.Instance.particleSpeedLine.gameObject.activeSelf);
			}
			if (frame % 250 == 0)
				Print("race " + frame / 50 + " s: rank " + car.currentRank + "/" + scene.cars.Length + ", " + car.currentSpeedKPH.ToString("F0") + " km/h, " + car.state + ", nitro " + scene.nitroPercent.percent.ToString("P0") + ", rank markers shown " + Shown(scene.carRanker.carRank));
		}
		RaceSceneBuilder.Press(scene.inputSteerR, false);
		RaceSceneBuilder.Press(scene.inputSteerL, false);
		RaceSceneBuilder.Press(scene.inputBrakeL, false);
	}

	// Prints the states the UI enters from now on.
	static UIStateManager Watch()
	{
		shownDialogs.Clear();
		sounds.Clear();
		UIStateManager manager = Singleton<UIStateManager>.Instance;
		manager.onStateChange += delegate(UIState pre, UIState state) { Print("state: " + state.Key()); };
		return manager;
	}

	// Runs frames, noting the clips that play, then prints the dialogs that opened or closed.
	static void Frames(float seconds)
	{
		for (float t = 0; t < seconds - 0.001f; t += 0.02f)
		{
			Listen();
			EngineLoop.Step(0.02f);
		}
		Listen();
		foreach (Dialog dialog in Singleton<UIStateManager>.Instance.GetComponentsInChildren<Dialog>(true))
		{
			bool active = dialog.gameObject.activeSelf;
			if (active && shownDialogs.Add(dialog))
				Print("dialog shown: " + dialog.Key());
			else if (!active && shownDialogs.Remove(dialog))
				Print("dialog closed: " + dialog.Key());
		}
	}

	// Notes the clips of the scene's SoundManager that are playing.
	static void Listen()
	{
		foreach (string clip in MenuSceneBuilder.Playing())
			if (!sounds.Contains(clip))
				sounds.Add(clip);
	}

	static int Shown(Component[] items)
	{
		int shown = 0;
		foreach (Component item in items)
			if (item.gameObject.activeSelf)
				shown++;
		return shown;
	}

	static T Find<T>(Component root, string path) where T : Component
	{
		return root.transform.Find(path).GetComponent<T>();
	}

	static void Print(string line)
	{
		output.WriteLine(line);
	}
}
