using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Screens, dialogs and buttons, built as the game's scenes hold them: a UI root with
/// UIStateManager and UIEventManager, the states and dialogs as switched-off children, buttons with
/// ButtonClickListener named by ButtonIds. Touches arrive through UICamera.Tap.
/// </summary>
public class UITests : GameTest
{
	// Records the functions UIStateManager.RunFunction sends to the UI root.
	public class FunctionLog : MonoBehaviour
	{
		public List<string> calls = new List<string>();
		void GamePause() { calls.Add("GamePause"); }
		void StartGame() { calls.Add("StartGame"); }
	}

	GameObject root;
	UIStateManager manager;
	FunctionLog functions;
	// The loaded achievement table, put back after a test that replaced it.
	ItemAchievement[] savedAchievements;

	public UITests()
	{
		GamePreferences.Destroy();
		Platform.serviceCalls.Clear();
	}

	public override void Dispose()
	{
		if (savedAchievements != null)
			DataLoader.achievementList = savedAchievements;
		GamePreferences.Destroy();
		base.Dispose();
	}

	GameObject Find(string path)
	{
		return root.transform.Find(path).gameObject;
	}

	static void Tap(Component button)
	{
		UICamera.Tap(button.gameObject);
	}

	void BuildUI()
	{
		manager = MenuSceneBuilder.BuildUI();
		root = manager.gameObject;
		functions = root.AddComponent<FunctionLog>();
	}

	// The menu scene around the UI (MenuSceneBuilder.Build).
	CameraMove BuildMenuScene()
	{
		CameraMove cameraMove = MenuSceneBuilder.Build();
		manager = Singleton<UIStateManager>.Instance;
		root = manager.gameObject;
		return cameraMove;
	}

	static ItemAchievement Achievement(int idBig, int idSmall, int count, int reward)
	{
		ItemAchievement a = new ItemAchievement();
		a.id_big = idBig;
		a.id_small = idSmall;
		a.id = idBig * 100 + idSmall;
		a.name = "Group " + idBig + "/" + idSmall;
		a.count = count;
		a.rewardType = 1;
		a.rewardCount = reward;
		return a;
	}

	[Fact]
	public void AchievementScreenShowsProgressAndClaimsTheReward()
	{
		// 12 minutes online today in earlier sessions.
		PlayerPrefs.SetInt("OnlineTime" + System.DateTime.Now.ToShortDateString(), 12);
		DataLoader.LoadDatas();
		savedAchievements = DataLoader.achievementList;
		DataLoader.achievementList = new ItemAchievement[] { Achievement(1, 1, 10, 50), Achievement(2, 1, 1, 300), Achievement(2, 2, 3, 500) };
		// Progress made since the table loaded: one win in a row.
		GamePreferences.Instance.AddAchievementCount(2, false);
		BuildUI();
		manager.ChangeState(UIMainMenuState.StateName, false);
		int coins = GamePreferences.Instance.GetMoney(1);

		UICamera.Tap(Find("TopBar/" + ButtonIds.BUTTON_MENU_ACHIEVEMENT));
		EngineLoop.Step(0.02f);
		Assert.Equal(UIAchievementState.StateName, manager.currentState.Key());
		Transform grid = Find("UIAchievement/ScrollView/Grid").transform;
		Assert.True(grid.GetChild(0).FindChild("bg/button").gameObject.activeSelf);
		Transform row = grid.GetChild(1);
		Assert.True(row.FindChild("bg/button").gameObject.activeSelf);

		UICamera.Tap(row.FindChild("bg/button").gameObject);
		EngineLoop.Run(1.5f, 0.02f);
		Assert.Equal(coins + 300, GamePreferences.Instance.GetMoney(1));
		Assert.True(GamePreferences.Instance.IsAchievementCollected(201));
		// The row moves on to the group's next achievement, which shows its progress.
		Assert.Equal("Group 2/2", row.FindChild("bg/textName").GetComponent<UILabel>().text);
		Assert.Equal("1/3", row.FindChild("bg/count").GetComponent<UILabel>().text);
		Assert.Equal((coins + 300).ToString(), manager.coinAdder.textCoin.text);
	}

	[Fact]
	public void DailyBonusDialogOpensOnTheMenuAndPaysTheDay()
	{
		BuildMenuScene();
		EngineLoop.Step(0.02f);
		DailyBonusManager bonus = Find("DialogDailyBonus").GetComponent<DailyBonusManager>();
		Assert.True(bonus.gameObject.activeSelf);
		Assert.False(manager.topBar.activeSelf);
		int coins = GamePreferences.Instance.GetMoney(1);

		Tap(bonus.buttonBonus[0].FindChild("button"));
		Assert.True(Playing("click"));
		Assert.Equal(coins + Var.dailyReward[0], GamePreferences.Instance.GetMoney(1));
		Assert.Equal(-1, Platform.GetBonusCount());
		Assert.Equal("BG_day1get", bonus.buttonBonus[0].FindChild("bg").GetComponent<UISprite>().spriteName);

		UICamera.Tap(bonus.buttonClose);
		EngineLoop.Run(0.3f, 0.02f);
		Assert.False(bonus.gameObject.activeSelf);
		Assert.True(manager.topBar.activeSelf);
	}

	[Fact]
	public void SettingsDialogTogglesAndKeepsTheSettings()
	{
		BuildUI();
		manager.ChangeState(UIMainMenuState.StateName, false);
		UICamera.Tap(Find("TopBar/" + ButtonIds.BUTTON_SETTING));
		DialogSettings settings = Find("DialogSettings").GetComponent<DialogSettings>();
		Assert.True(settings.gameObject.activeSelf);
		Assert.Equal("BT_on", settings.buttonSound.normalSprite);

		Tap(settings.buttonSound);
		Tap(settings.buttonNotification);
		Tap(settings.buttonControl1);
		Assert.Equal("BT_off", settings.buttonSound.normalSprite);
		Assert.Equal("BT_off", settings.buttonNotification.normalSprite);
		Assert.True(settings.buttonControl1.transform.Find("Sprite").gameObject.activeSelf);
		Assert.False(settings.buttonControl0.transform.Find("Sprite").gameObject.activeSelf);

		GamePreferences.Destroy();
		Assert.False(GamePreferences.Instance.IsSoundOn);
		Assert.Equal(1, GamePreferences.Instance.ControlType);
		Assert.False(Platform.IsNotificationOn());
	}

	[Fact]
	public void OtherDialogsShowAnswerTheirButtonsAndClose()
	{
		BuildUI();
		manager.ChangeState(UIMainMenuState.StateName, false);

		// Exit: the back key on the menu opens it, again closes it with the animation backwards.
		PressKey(KeyCode.Escape);
		GameObject exit = Find("DialogExit");
		Assert.True(exit.activeSelf);
		PressKey(KeyCode.Escape);
		Assert.True(exit.transform.Find("Container").GetComponent<Animation>().isPlaying);
		EngineLoop.Run(0.3f, 0.02f);
		Assert.False(exit.activeSelf);
		PressKey(KeyCode.Escape);
		UICamera.Tap(exit.GetComponent<DialogExit>().buttonExit);
		Assert.Contains("SetNotificationAlarm", Platform.serviceCalls);

		// Promote: buying goes to the store, which answers unpaid, so nothing is granted.
		int gold = GamePreferences.Instance.GetMoney(2);
		UICamera.Tap(Find("UIMainMenu/" + ButtonIds.BUTTON_MENU_SPECIALOFFER));
		DialogPromote promote = Find("DialogPromote").GetComponent<DialogPromote>();
		Assert.NotNull(promote.textureSpecialOffer.mainTexture);
		UICamera.Tap(promote.buttonBuy);
		Assert.Contains("Billing gift0", Platform.serviceCalls);
		Assert.Equal(gold, GamePreferences.Instance.GetMoney(2));
		Assert.False(GamePreferences.Instance.IsCarOwned(Var.SpecialOfferCarIndex[0]));

		Tap(((DialogRate)manager.ShowDialog(DialogRate.DialogName)).buttonRate);
		Assert.Contains("Rating", Platform.serviceCalls);

		// Task and race-type warning can't be closed with the back key; their button starts the race.
		DialogTask task = (DialogTask)manager.ShowDialog(DialogTask.DialogName);
		PressKey(KeyCode.Escape);
		Assert.False(task.IsDismissing());
		Tap(task.buttonClose);
		DialogWarnRaceType warnRace = (DialogWarnRaceType)manager.ShowDialog(DialogWarnRaceType.DialogName);
		warnRace.Show(2);
		Assert.Equal("ICON_MatchType2", warnRace.spriteRaceType.spriteName);
		Tap(warnRace.buttonOK);
		Assert.Equal(new string[] { "StartGame", "StartGame" }, functions.calls.ToArray());

		DialogWarning warning = (DialogWarning)manager.ShowDialog(DialogWarning.DialogName);
		warning.Show(DialogWarning.WARNING_NO_NETWORK);
		Assert.Equal("no network access!", warning.textContent.text);
		Tap(warning.buttonClose);
		Tap(((DialogDemo)manager.ShowDialog(DialogDemo.DialogName)).buttonClose);
		EngineLoop.Run(0.3f, 0.02f);
		foreach (string name in new string[] { "DialogPromote", "DialogRate", "DialogTask", "DialogWarnRaceType", "DialogWarning", "DialogDemo" })
			Assert.False(Find(name).activeSelf);
	}

	[Fact]
	public void ButtonsChangeStatesAndTheRaceScreensFollowButtonsAndKeys()
	{
		BuildUI();
		manager.ChangeState(UIMainMenuState.StateName, false);
		UICamera.Tap(Find("UIMainMenu/" + ButtonIds.BUTTON_MENU_MOREGAMES));
		Assert.Contains("ShowMoreGames", Platform.serviceCalls);
		UICamera.Tap(Find("UIMainMenu/" + ButtonIds.BUTTON_MENU_CARSHOP));
		Assert.Equal(UICarShopState.StateName, manager.currentState.Key());
		Assert.True(Find("UICarShop").activeSelf);
		Assert.False(Find("UIMainMenu").activeSelf);
		PressKey(KeyCode.Escape);
		Assert.Equal(UIMainMenuState.StateName, manager.currentState.Key());

		manager.ChangeState(UIGameLoading.StateName, false);
		UICamera.Tap(Find("UIGameLoading/btStart"));
		Assert.Equal(UIGameRunning.StateName, manager.currentState.Key());
		Assert.False(Find("UIGameLoading").activeSelf);
		PressKey(KeyCode.Escape);
		Assert.Equal(new string[] { "GamePause" }, functions.calls.ToArray());
	}

	[Fact]
	public void MenuCameraTakesTheShotOfEachState()
	{
		RaceSceneBuilder.RegisterCars(dataPath, false);
		GamePreferences.Instance.UpdateCarColorData(0, 4);
		CameraMove cameraMove = BuildMenuScene();
		Camera camera = cameraMove.GetComponent<Camera>();
		EngineLoop.Step(0.02f);
		UICamera.Tap(Find("DialogDailyBonus").GetComponent<DailyBonusManager>().buttonClose);
		RunUntil(() => cameraMove.cameraTBOrbit.target.childCount > 0);
		// Main menu: a fade to black, then a drift along a camera path at field of view 50.
		EngineLoop.Run(1f, 0.02f);
		Assert.Equal(50f, camera.fieldOfView);
		Assert.Equal(new Rect(0.25f, 0.25f, 0.5f, 0.5f), camera.rect);
		Assert.True(cameraMove.transform.position.z < 0);
		Assert.False(cameraMove.cameraTBOrbit.enabled);

		// Car view: the camera comes to the view pose and orbits the player's garage car.
		UICamera.Tap(Find("UIMainMenu/" + ButtonIds.BUTTON_VIEW_CAR_TAP));
		EngineLoop.Run(0.1f, 0.02f);
		Assert.True(cameraMove.cameraTBOrbit.enabled);
		Transform garageCar = cameraMove.cameraTBOrbit.target.GetChild(0);
		Assert.Equal("Garage" + DataLoader.GetCarDataArray()[0].carCode, garageCar.name);
		// in the paint the player chose
		Assert.Equal(new Color(0.95f, 0.95f, 0.95f, 1f), garageCar.Find("body").renderer.material.GetColor("_Color"));
		Assert.Equal(new Rect(0, 0, 1, 1), camera.rect);

		// Shop: after the fade, the camera sweeps between the shop poses at field of view 35.
		PressKey(KeyCode.Escape);
		UICamera.Tap(Find("UIMainMenu/" + ButtonIds.BUTTON_MENU_CARSHOP));
		EngineLoop.Run(0.5f, 0.02f);
		Assert.Equal(35f, camera.fieldOfView);

		// Any other screen switches the menu camera off.
		PressKey(KeyCode.Escape);
		UICamera.Tap(Find("TopBar/" + ButtonIds.BUTTON_MENU_ACHIEVEMENT));
		EngineLoop.Step(0.02f);
		Assert.False(cameraMove.gameObject.activeSelf);
	}

	[Fact]
	public void BackKeyClosesOnlyTheTopDialogAndDialogsStackByDepth()
	{
		BuildUI();
		manager.ChangeState(UIMainMenuState.StateName, false);
		Dialog exit = manager.ShowDialog(DialogExit.DialogName);
		Dialog rate = manager.ShowDialog(DialogRate.DialogName);
		Assert.True(rate.GetComponent<UIPanel>().depth > exit.GetComponent<UIPanel>().depth);

		PressKey(KeyCode.Escape);
		Assert.True(rate.IsDismissing());
		Assert.False(exit.IsDismissing());
		PressKey(KeyCode.Escape);
		Assert.True(exit.IsDismissing());
		// Pressed again while it closes, the menu's exit dialog opens afresh and stays.
		PressKey(KeyCode.Escape);
		EngineLoop.Run(0.3f, 0.02f);
		Assert.True(exit.gameObject.activeSelf);
		Assert.False(exit.IsDismissing());
	}

	[Fact]
	public void CoroutineStateLeavesAfterItsAnimationAndTakesNoChangeMeanwhile()
	{
		BuildUI();
		manager.ChangeState(UIMainMenuState.StateName, false);
		manager.ChangeState(UIAchievementState.StateName, false);
		EngineLoop.Step(0.02f);

		PressKey(KeyCode.Escape);
		Assert.False(manager.topBar.activeSelf);
		manager.ChangeState(UICarShopState.StateName, false);
		Assert.Equal(UIAchievementState.StateName, manager.currentState.Key());
		EngineLoop.Run(0.4f, 0.02f);
		// Back to the screen it came from.
		Assert.Equal(UIMainMenuState.StateName, manager.currentState.Key());
		Assert.False(Find("UIAchievement").activeSelf);
		Assert.True(manager.topBar.activeSelf);
	}

	[Fact]
	public void FeatureViewOnceASessionAndNoBonusOnceClaimed()
	{
		BuildMenuScene();
		EngineLoop.Step(0.02f);
		Tap(Find("DialogDailyBonus").GetComponent<DailyBonusManager>().buttonBonus[0].FindChild("button"));

		// The menu scene again, same session: no feature view, no bonus dialog.
		EngineLoop.Reset();
		Platform.serviceCalls.Clear();
		BuildMenuScene();
		EngineLoop.Step(0.02f);
		Assert.DoesNotContain("ShowFeatureView", Platform.serviceCalls);
		Assert.False(Find("DialogDailyBonus").activeSelf);

		// A new session shows the feature view again.
		EngineLoop.Reset();
		GamePreferences.Destroy();
		BuildMenuScene();
		EngineLoop.Step(0.02f);
		Assert.Contains("ShowFeatureView", Platform.serviceCalls);
	}

	[Fact]
	public void MenuCameraIgnoresDragsOnTheUI()
	{
		CameraMove cameraMove = BuildMenuScene();
		EngineLoop.Step(0.02f);
		// In the car view the camera orbits the car, and a drag away from the buttons turns the orbit.
		UICamera.Tap(Find("UIMainMenu/" + ButtonIds.BUTTON_VIEW_CAR_TAP));
		EngineLoop.Step(0.02f);
		float yaw = cameraMove.cameraTBOrbit.IdealYaw;
		FingerGestures.Drag(cameraMove.gameObject, new Vector2(100, 100), new Vector2(10, 0));
		Assert.NotEqual(yaw, cameraMove.cameraTBOrbit.IdealYaw);

		// A drag that starts on a button (the top bar's, in the middle of the screen) is held back.
		yaw = cameraMove.cameraTBOrbit.IdealYaw;
		FingerGestures.Drag(cameraMove.gameObject, new Vector2(400, 240), new Vector2(10, 0));
		Assert.Equal(yaw, cameraMove.cameraTBOrbit.IdealYaw);
	}
}
