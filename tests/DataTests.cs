using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Game tables, car upgrades and paint presets, on the data shipped in Resources.
/// </summary>
public class DataTests : GameTest
{
	const BindingFlags Statics = BindingFlags.NonPublic | BindingFlags.Static;
	readonly string shippedFilePath = ShaderDataNewManager.filePath;

	public DataTests()
	{
		ResetTables();
	}

	public override void Dispose()
	{
		ResetTables();
		ShaderDataNewManager.filePath = shippedFilePath;
		base.Dispose();
	}

	// The tables, the progress store and the presets are loaded once per process; the game has no
	// way to drop them, so a test that needs a fresh load clears them here.
	static void ResetTables()
	{
		GamePreferences.Destroy();
		typeof(DataLoader).GetField("levelLoaded", Statics).SetValue(null, false);
		((Dictionary<string, int>)typeof(DataLoader).GetField("carDict", Statics).GetValue(null)).Clear();
		typeof(ShaderDataNewManager).GetField("_instance", Statics).SetValue(null, null);
	}

	// The painted body of a car made from its prefab.
	static ShaderReaderNew PaintedBody()
	{
		RaceSceneBuilder.Configs();
		GameObject car = (GameObject)UnityEngine.Object.Instantiate(RaceSceneBuilder.CarPrefab("jy01"));
		return car.transform.Find("car/body").GetComponent<ShaderReaderNew>();
	}

	// A shipped table file beside the program.
	static string TablePath(string name)
	{
		return Path.Combine(AppContext.BaseDirectory, "Resources", "data", name + ".txt");
	}

	[Fact]
	public void TablesLoad()
	{
		// On a device whose locale writes decimal commas.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			DataLoader.LoadDatas();
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}

		DataCar[] cars = DataLoader.GetCarDataArray();
		Assert.Equal(new[] { "jy01", "jy02", "jy05", "jy15" }, Array.ConvertAll(cars, c => c.carCode));
		Assert.Equal(new[] { 2, 1, 0, 3 }, Array.ConvertAll(cars, c => c.carLevelInt));
		Assert.Equal(4.5f, cars[0].nitroAcceleration);
		Assert.Equal(new[] { 0, 2, 4, 7, 10, 14 }, cars[0].upgradeTopSpeed[0..6]);
		Assert.Equal(new[] { 1, 3 }, Var.SpecialOfferCarIndex);

		for (int group = Var.ACHIEVEMENT_OnlineTime; group <= Var.ACHIEVEMENT_UpgradeCar; group++)
		{
			Assert.NotNull(DataLoader.GetAchievement(group * 100 + 1));
		}
		// The starting car is the only grade C car, so "own every grade C car" is done at once.
		Assert.True(DataLoader.GetAchievement(Var.ACHIEVEMENT_Car_C_All * 100 + 1).isCompleted);

		DataLevel level = DataLoader.GetLevel(true, 1, 3);
		Assert.Equal("Scene1PairsDayX", level.sceneName);
		Assert.Equal("The Tower", level.sceneSectionName);
		Assert.Equal(Var.TASK_CHAMPION, level.taskList[0].type);
		Assert.Equal(5, level.racerList.Length);
		Assert.All(level.racerList, r => Assert.Equal(r.carCode, cars[r.carIndex].carCode));
		Assert.Equal(DataLoader.MAP_SEASON_COUNT, DataLoader.mapSeasons.Length);
		foreach (DataSeason season in DataLoader.mapSeasons)
		{
			Assert.Equal(20, season.levels.Length);
			Assert.All(season.levels, l => Assert.NotNull(l.racerList));
			Assert.All(season.levels, l => Assert.All(l.taskList, t => Assert.NotEqual(0, t.type)));
		}
	}

	[Fact]
	public void CarUpgradeRunsOnItsTimerAndRaisesStats()
	{
		UserCarData car = GamePreferences.Instance.GetUserCarData(0);
		Assert.Equal(120, car.TopSpeed);
		Assert.Equal(200, car.GetUpgradePrice(Var.TYPE_UPGRADE_SPEED));

		car.Upgrade(Var.TYPE_UPGRADE_SPEED, Utils.GetTimeNow() - 20);
		Assert.Equal(60, car.GetUpgradeTimeTotal(Var.TYPE_UPGRADE_SPEED));
		Assert.InRange(car.GetUpgradeTime(Var.TYPE_UPGRADE_SPEED), 39, 40);

		car.UpgradeFinished(Var.TYPE_UPGRADE_SPEED);
		Assert.Equal(0, car.GetUpgradeTime(Var.TYPE_UPGRADE_SPEED));
		Assert.Equal(122, car.TopSpeed);
		Assert.Equal(400, car.GetUpgradePrice(Var.TYPE_UPGRADE_SPEED));

		car.UpgradeFull();
		Assert.True(car.IsReachMaxLevel());
		Assert.Equal(car.TopSpeedMax, car.TopSpeed);
		Assert.Equal(148, car.TopSpeed);
		Assert.Equal(0, car.GetUpgradeTimeTotal(Var.TYPE_UPGRADE_NITRO));
		Assert.Equal(1, GamePreferences.Instance.GetAllUpgradeCarCount());

		// After a restart, a car not owned and not read yet loads its table on the first timing.
		GamePreferences.Instance.InitUserCarData();
		GamePreferences.Destroy();
		Assert.Equal(60, GamePreferences.Instance.GetUserCarData(3).GetUpgradeTimeTotal(Var.TYPE_UPGRADE_SPEED));
	}

	[Fact]
	public void PaintPresetAppliesSavesAndReadsBack()
	{
		ShaderReaderNew reader = PaintedBody();
		Material material = reader.renderer.material;
		Assert.Equal(new Color(0.8f, 0.05f, 0.05f, 1f), material.GetColor("_Color"));
		reader.SetColorIndex(3, true);
		Assert.Equal(new Color(0.05f, 0.05f, 0.05f, 1f), material.GetColor("_Color"));

		// As in the editor, the preset file saved is the one Resources reads.
		string path = Path.Combine(AppContext.BaseDirectory, "Resources", ShaderDataNewManager.fileName + ".txt");
		string shipped = File.ReadAllText(path);
		ShaderDataNewManager.filePath = path;
		try
		{
			ShaderDataNewManager manager = ShaderDataNewManager.Instance;
			ShaderParametersNew paint = reader.GetParameters();
			paint.index = manager.GetAvailableColorIndex();
			paint.mainColor = new Color(0.5f, 0f, 0.5f, 1f);
			manager.SaveParameter(paint);
			ShaderParametersNew red = reader.GetParameters();
			red.index = 1;
			red.shininess = 0.9f;
			manager.SaveParameter(red);

			typeof(ShaderDataNewManager).GetField("_instance", Statics).SetValue(null, null);
			Resources.UnloadUnusedAssets();
			manager = ShaderDataNewManager.Instance;
			Assert.Equal(9, paint.index);
			Assert.Equal(new Color(0.5f, 0f, 0.5f, 1f), manager.GetShaderParameter(9).mainColor);
			Assert.Equal(0.9f, manager.GetShaderParameter(1).shininess);
			Assert.Equal(10, manager.GetAvailableColorIndex());
		}
		finally
		{
			File.WriteAllText(path, shipped);
			Resources.UnloadUnusedAssets();
		}
	}

	[Fact]
	public void TablesAreReadToTheirLastRow()
	{
		string cars = File.ReadAllText(TablePath("carInit"));
		string achievements = File.ReadAllText(TablePath("achieve"));
		try
		{
			// A car row short of its last column ends the car list; the achievement file's last
			// row has no line break.
			File.WriteAllText(TablePath("carInit"), cars + "jy09,Short Row,B,1,500,140,13,5.0,1.0,-17,-6.0,17,8.0,95,130,210,0,1,2,3,4,5,6,7,0\n");
			File.WriteAllText(TablePath("achieve"), achievements.TrimEnd('\n'));
			Resources.UnloadUnusedAssets();
			DataLoader.mapSeasons = null;
			DataLoader.achievementList = null;
			DataLoader.LoadDatas();

			Assert.Equal(4, DataLoader.GetCarDataArray().Length);
			Assert.NotNull(DataLoader.GetAchievement(Var.ACHIEVEMENT_UpgradeCar * 100 + 1));
			Assert.NotNull(DataLoader.GetLevel(true, 3, 19));
		}
		finally
		{
			File.WriteAllText(TablePath("carInit"), cars);
			File.WriteAllText(TablePath("achieve"), achievements);
			Resources.UnloadUnusedAssets();
		}
	}

	[Fact]
	public void SeasonStarTotalsRunOnAcrossSeasons()
	{
		// Every level of the first three seasons won with three stars, but the very first.
		for (int season = 0; season < 3; season++)
		{
			for (int level = 0; level < 20; level++)
			{
				GamePreferences.Instance.SetLevelStar(season, level, season + level == 0 ? 0 : 3);
			}
		}
		ResetTables();
		DataLoader.LoadDatas();
		Assert.Equal(new[] { 57, 117, 177, 177 }, Array.ConvertAll(DataLoader.mapSeasons, s => s.star_got_all));

		GamePreferences.Instance.SetLevelStar(0, 0, 3);
		DataLoader.UpdateDataLevels(0, 0);
		Assert.Equal(new[] { 60, 120, 180, 180 }, Array.ConvertAll(DataLoader.mapSeasons, s => s.star_got_all));
		Assert.True(DataLoader.mapSeasons[3].star_got_all >= DataLoader.mapSeasons[3].star_need);
	}

	[Fact]
	public void LevelsFollowTheirRaceType()
	{
		// The first and third levels are sprints without rivals, whatever their rows say.
		Assert.Empty(DataLoader.GetLevel(true, 0, 0).racerList);
		Assert.Equal(Var.RACE_TYPE_CLASSIC, DataLoader.GetLevel(true, 0, 2).race_type);
		Assert.Empty(DataLoader.GetLevel(true, 0, 2).racerList);
		DataLevel duel = DataLoader.GetLevel(true, 0, 4);
		Assert.Equal(Var.RACE_TYPE_1VS1, duel.race_type);
		Assert.Single(duel.racerList);
		Assert.Null(DataLoader.GetLevel(true, 0, 20));
		Assert.Null(DataLoader.GetLevel(true, DataLoader.MAP_SEASON_COUNT, 0));
	}

	[Fact]
	public void DailyAchievementCountsAsClaimedOnlyWithTodaysClaim()
	{
		GamePreferences.Instance.CollectAchievementToday(101);
		GamePreferences.Instance.CollectAchievement(201);
		GamePreferences.Instance.CollectAchievement(202);
		ResetTables();
		DataLoader.LoadDatas();

		Assert.True(DataLoader.GetAchievement(101).isClaimed);
		Assert.False(DataLoader.GetAchievement(201).isClaimed);
		Assert.True(DataLoader.GetAchievement(202).isClaimed);
	}

	[Fact]
	public void MissingPresetIsAppliedOnceSaved()
	{
		ShaderDataNewManager.filePath = Path.Combine(dataPath, "shaderDataNew.txt");
		ShaderReaderNew reader = PaintedBody();
		reader.SetColorIndex(99, true);
		Assert.Equal(new Color(0.8f, 0.05f, 0.05f, 1f), reader.renderer.material.GetColor("_Color"));

		ShaderDataNewManager.Instance.SaveParameter(new ShaderParametersNew { index = 99, mainColor = Color.white });
		reader.LoadParameters();
		Assert.Equal(Color.white, reader.renderer.material.GetColor("_Color"));
		Assert.Contains("99\n", File.ReadAllText(ShaderDataNewManager.filePath));
	}

	[Fact]
	public void NextFreeColorIndexSkipsATakenOne()
	{
		ShaderDataNewManager.filePath = Path.Combine(dataPath, "shaderDataNew.txt");
		ShaderDataNewManager.Instance.SaveParameter(new ShaderParametersNew { index = 10 });
		// Nine presets: the search starts at 10, which is taken.
		Assert.Equal(11, ShaderDataNewManager.Instance.GetAvailableColorIndex());
	}
}
