/*
 * These tests drive the game's preferences store, device quality grading, music and sound
 * managers, helper utilities and daily-bonus counting, all under a simulated engine loop. Restart
 * saves play time on quit and then resets the loop, so the next GamePreferences.Instance reads
 * back only what reached PlayerPrefs. The constructor destroys the singleton, so each test builds
 * its own instance from stored prefs.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Progress store, quality grade, music, utilities, and the rules of the
/// platform services under them.
/// </summary>
public class ServicesTests : GameTest
{
	public ServicesTests()
	{
		GamePreferences.Destroy();
	}

	/// <summary>
	/// Quits the way the game does (DownloadManager saves the play time on quit) and starts again:
	/// PlayerPrefs are read back from their file.
	/// </summary>
	void Restart()
	{
		new GameObject("downloader").AddComponent<DownloadManager>();
		Application.Quit();
		EngineLoop.Reset();
	}

	[Fact]
	public void ProgressStoreSurvivesARestart()
	{
		// A store whose car list holds car 3 second, as an earlier catalog order left it.
		UserCarData first = new UserCarData(0), second = new UserCarData(3);
		// The raw keys are written before the singleton is rebuilt, so Instance below loads this
		// two-car list and not a default one.
		GamePreferences.Destroy();
		PlayerPrefs.SetInt("userCarCount", 2);
		PlayerPrefsExtend.Save("userCarItem0", first);
		PlayerPrefsExtend.Save("userCarItem1", second);
		GamePreferences prefs = GamePreferences.Instance;
		int coinsShown = 0;
		// The listener is handed the new coin total, so coinsShown holds the last total announced.
		prefs.coinAddListener += (count, animate) => coinsShown = count;
		// Adding 50 coins and 3 gold leads the asserts to expect 150 and 5, so the starting
		// balances are 100 and 2.
		prefs.SaveMoney(1, 50);
		prefs.SaveMoney(2, 3);
		prefs.IsSoundOn = false;
		prefs.ControlType = 1;
		prefs.InitUserCarData();
		prefs.BuyCar(3);
		prefs.UpgradeCarParts(3, 2, 1, 0, 0);
		// A finished level is read back by a single id that joins both numbers: group 2 and level
		// 15 become 2015. SetLevelRank takes that id, and GetLevelRank takes the pair.
		prefs.SetLevelFinished(2, 15);
		prefs.SetLevelStar(2, 15, 3);
		prefs.SetLevelRank(2015, 1);
		// The offer time counts down, so after the restart it may only have dropped, by at most 5.
		long offer = prefs.GetSpecialOfferTime(0);
		Assert.Equal(150, coinsShown);
		string onlineTime = "OnlineTime" + DateTime.Now.ToShortDateString();
		// Removing today's key means its presence after the restart can only come from the save
		// made on quit.
		PlayerPrefs.DeleteKey(onlineTime);

		Restart();

		Assert.True(PlayerPrefs.HasKey(onlineTime));
		PlayerPrefs.SetInt(onlineTime, 12);
		prefs = GamePreferences.Instance;
		Assert.Equal(150, prefs.GetMoney(1));
		Assert.Equal(5, prefs.GetMoney(2));
		Assert.False(prefs.IsSoundOn);
		Assert.Equal(1, prefs.ControlType);
		// Only two cars were stored, but after loading the list is as long as the car catalog.
		Assert.Equal(DataLoader.GetCarDataArray().Length, prefs.GetUserCarList().Count);
		Assert.True(prefs.IsCarOwned(0));
		Assert.True(prefs.IsCarOwned(3));
		// The filler entries that pad the list out to catalog length are not owned.
		Assert.False(prefs.IsCarOwned(2));
		// The first level passed to UpgradeCarParts comes back as engineLevel.
		Assert.Equal(2, prefs.GetUserCarData(3).engineLevel);
		Assert.True(prefs.GetLevelFinished(2015));
		Assert.Equal(3, prefs.GetLevelStar(2, 15));
		Assert.Equal(1, prefs.GetLevelRank(2, 15));
		Assert.InRange(prefs.GetSpecialOfferTime(0), offer - 5, offer);
		Assert.False(prefs.IsFirstOpen);
		// Saved again (as on each pause), today's minutes stay counted.
		prefs.SavePlayTime();
		prefs.SavePlayTime();
		Assert.Equal(12, PlayerPrefs.GetInt(onlineTime));
	}

	[Fact]
	public void QualityGradeFollowsTheDevice()
	{
		Screen.width = 320;
		Screen.height = 240;
		// init(true) reads the screen again on each call, so the small 320x240 screen counts as
		// the low device: grade ONE, skid smoke off, shadows on, no antialiasing.
		GlobalDefine.init(true);
		Assert.True(GlobalDefine.IsGalaxyY());
		Assert.False(GlobalDefine.IsGoodPhone());
		Assert.Equal(GlobalDefine.QualityGrade_ONE, GlobalDefine.GetQualityGrade());
		Assert.False(GlobalDefine.GetEffectEnable(GlobalDefine.EFFECT_SkidSmoke));
		Assert.True(GlobalDefine.GetEffectEnable(GlobalDefine.EFFECT_CarShadow));
		Assert.Equal(0, QualitySettings.antiAliasing);

		// An Android phone of API level 23 with 2 GB and a full-HD screen.
		Screen.width = 1920;
		Screen.height = 1080;
		SystemInfo.deviceModel = "Phone";
		SystemInfo.systemMemorySize = 2048;
		SystemInfo.operatingSystem = "Android OS 6.0 / API-23 (MDA89E/2296692)";
		// This call reads the model, memory and OS string just set, and rates the device as a good
		// phone with grade THREE.
		GlobalDefine.init(true);
		Assert.False(GlobalDefine.IsGalaxyY());
		Assert.True(GlobalDefine.IsGoodPhone());
		Assert.Equal(GlobalDefine.QualityGrade_THREE, GlobalDefine.GetQualityGrade());
		Assert.True(GlobalDefine.GetEffectEnable(GlobalDefine.EFFECT_SkidSmoke));
	}

	[Fact]
	public void MusicPlaysTheSceneTrackAndPauses()
	{
		// The menu scene starts its track.
		MenuSceneBuilder.Build();
		// One step is needed before the music is playing.
		EngineLoop.Step(0.02f);
		AudioSource source = GameObject.Find("MusicManager").GetComponent<AudioSource>();
		Assert.True(source.isPlaying);
		Assert.Equal("menu", source.clip.name);

		MusicManager.PauseMusic(true);
		Assert.False(source.isPlaying);
		MusicManager.PauseMusic(false);
		Assert.True(source.isPlaying);

		// SetMusicOn picks its track from the loaded scene name, so a game scene switches the clip
		// to "game".
		Application.loadedLevelName = GameHelper.SCENE_GAME_RIO_DAY;
		MusicManager.SetMusicOn(true);
		Assert.Equal("game", source.clip.name);
		Assert.True(source.isPlaying);

		MusicManager.SetMusicOn(false);
		Assert.False(source.isPlaying);
		GamePreferences.Instance.IsMusicOn = false;
		MusicManager.PauseMusic(false);
		// With music switched off in the preferences, unpausing does not start the track again.
		Assert.False(source.isPlaying);
	}

	[Fact]
	public void UtilitiesDoTheirSums()
	{
		Assert.Equal("Unlimited NOS", Var.GetRaceName(Var.RACE_TYPE_NOS));
		Assert.True(Var.IsSceneGame(GameHelper.SCENE_GAME_NEWYORK_DAY));
		Assert.False(Var.IsSceneGame(GameHelper.SCENE_GARAGE));

		Interpolator lerp = Interpolator.CREATE(Interpolator.EaseType.Linear, 0, 10, 2);
		// Going linearly from 0 to 10 over 2 seconds, 1 second gives 0 + 10 × 1/2 = 5. The later
		// overshoot, 6 seconds in all, is held at 10.
		lerp.Update(1);
		Assert.Equal(5f, lerp.Get());
		lerp.Update(5);
		Assert.Equal(10f, lerp.Get());
		Assert.True(lerp.IsCompleted());
		// A zero duration completes on its first update at the end value.
		Interpolator instant = Interpolator.CREATE(Interpolator.EaseType.Linear, 0, 10, 0);
		instant.Update(0.02f);
		Assert.Equal(10f, instant.Get());
		Assert.True(instant.IsCompleted());

		CircleQueue<int> queue = new CircleQueue<int>(3);
		// With a capacity of 3, pushing 4 drops the oldest, 1. The next pop then yields 2, and the
		// tail is 4.
		for (int i = 1; i <= 4; i++)
		{
			queue.Push(i);
		}
		Assert.Equal(3, queue.Count);
		Assert.Equal(2, queue.Pop());
		Assert.Equal(4, queue.TailValue);

		// A difference of 0.00005 is within FloatEqual's tolerance.
		Assert.True(XUtils.Tools.FloatEqual(1f, 1.00005f));
		Assert.False(XUtils.Tools.FloatFlagEqual(0f, 1f));

		GameObject root = GameHelper.CreateEmptyGameObject(null, "root");
		GameObject child = GameHelper.CreateEmptyGameObject(root.transform, "child");
		// The child's activeSelf is expected to turn false as well, so SetActive reaches down to
		// the children.
		GameHelper.SetActive(root, false);
		Assert.False(child.activeSelf);
		Assert.Same(child.transform, GameHelper.GetChildren(root.transform)[0]);
		root.transform.position = new Vector3(0, 10, 0);
		// The position is taken relative to the parent: root at y 10 plus (1, 2, 0) puts the copy
		// at (1, 12, 0).
		GameObject placed = XUtils.Tools.InstantiateUI(child, root.transform, new Vector3(1, 2, 0));
		Assert.Same(root.transform, placed.transform.parent);
		Assert.Equal(new Vector3(1, 12, 0), placed.transform.position);
	}

	// Days pass: the last claim lies that many days further back, as a restart then finds it.
	static void DaysPass(int days)
	{
		PlayerPrefs.SetInt("BonusLastDay", PlayerPrefs.GetInt("BonusLastDay", 0) - days);
	}

	[Fact]
	public void DailyBonusRunsOnConsecutiveDaysAndRestartsAfterAGap()
	{
		// Before any claim the streak index is 0, and claiming marks today as taken (-1).
		Assert.Equal(0, Platform.GetBonusCount());
		Platform.SetBonusCount();
		Assert.Equal(-1, Platform.GetBonusCount());
		Assert.Equal(0, Platform.GetBonusAlreadyGot());

		DaysPass(1);
		Assert.Equal(1, Platform.GetBonusCount());
		Platform.SetBonusCount();
		// A second claim on the same day still leaves one bonus recorded as got.
		Platform.SetBonusCount();
		Assert.Equal(1, Platform.GetBonusAlreadyGot());

		DaysPass(1);
		// The streak survives a restart, so a second consecutive day gives index 2.
		Restart();
		Assert.Equal(2, Platform.GetBonusCount());

		DaysPass(2);
		// A gap of two days restarts the streak at 0.
		Assert.Equal(0, Platform.GetBonusCount());
	}

	[Fact]
	public void SoundStaysSilentWhileSwitchedOff()
	{
		GamePreferences.Instance.IsSoundOn = false;
		RaceSceneBuilder.Sound();

		// The click and engine sounds are played the same way in both halves of the test, so only
		// the sound setting decides the outcome.
		SoundManager.PlaySound(0, true, false);
		SoundManager.PlayEngineSound(true);
		Assert.False(Playing("click"));
		Assert.False(Playing("engine"));

		GamePreferences.Instance.IsSoundOn = true;
		SoundManager.PlaySound(0, true, false);
		SoundManager.PlayEngineSound(true);
		Assert.True(Playing("click"));
		Assert.True(Playing("engine"));
	}
}
