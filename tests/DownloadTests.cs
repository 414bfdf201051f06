/*
 * Runs car downloads end to end against a local Cdn that serves files from a folder under the
 * test's data path. The constructor points AssetBase.downloadBaseUrl and
 * Application.streamingAssetsPath at per-test folders, and Dispose puts the static URL and zip
 * switch back. Each test builds the asset map and asks AssetManager for a car. It then steps
 * frames with RunUntil until the callback given to GetCar has fired, and checks the asset's
 * errorCode, files and loaded state. The last test registers every car's bundle and loads garage
 * and race cars through XGameConfigs' coroutines.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Car download, start-up and car bundles. jy01 is a bundled car, jy15 one the
/// game downloads (carInit's needDownload).
/// </summary>
public class DownloadTests : GameTest
{
	readonly string cdnFolder;
	readonly Cdn cdn;
	readonly string streamingPath;
	readonly byte[] bundleBytes = new byte[20000];

	public DownloadTests()
	{
		GamePreferences.Destroy();
		cdnFolder = Path.Combine(dataPath, "cdn");
		Directory.CreateDirectory(cdnFolder);
		cdn = new Cdn(cdnFolder);
		// With this on, the server file must be LZMA-packed: the first test's packed file unpacks,
		// the third test's raw one fails.
		Var.DOWNLOAD_zip_file = false;
		// Car downloads now go to the local Cdn instead of Var.DOWNLOAD_URL, which Dispose
		// restores.
		AssetBase.downloadBaseUrl = cdn.url;
		streamingPath = Path.Combine(dataPath, "StreamingAssets");
		Directory.CreateDirectory(streamingPath);
		Application.streamingAssetsPath = streamingPath;
		for (int i = 0; i < bundleBytes.Length; i++)
		{
			// A repeating seven-step pattern: i = 8 gives 8 % 7 * 31 = 31 and i = 6 gives 186, so
			// no value passes 255 before the byte cast.
			bundleBytes[i] = (byte)(i % 7 * 31);
		}
	}

	/// <summary>
	/// The zip switch and base URL are static, so they are reset here for the next test; the Cdn is
	/// disposed before base.Dispose deletes dataPath, which holds its folder.
	/// </summary>
	public override void Dispose()
	{
		Var.DOWNLOAD_zip_file = false;
		AssetBase.downloadBaseUrl = Var.DOWNLOAD_URL;
		cdn.Dispose();
		base.Dispose();
	}

	DownloadProgress NewProgress()
	{
		GameObject go = new GameObject("progress");
		DownloadProgress progress = go.AddComponent<DownloadProgress>();
		progress.textPercentage = new GameObject("text").AddComponent<UILabel>();
		GameObject star = new GameObject("star");
		// The star starts hidden, so the first test's final check shows DownloadProgress switched
		// it on.
		star.SetActive(false);
		progress.starArray = new GameObject[] { star };
		return progress;
	}

	[Fact]
	public void ServerCarIsFetchedUnpackedAndFinishes()
	{
		Var.DOWNLOAD_zip_file = true;
		string plain = Path.Combine(cdnFolder, "plain");
		File.WriteAllBytes(plain, bundleBytes);
		// The served file is the packed form of bundleBytes, so the check on the fetched file
		// shows it was unpacked.
		new FileCompress(plain, Path.Combine(cdnFolder, "jy15all.unity3d")).CompressFileLZMA();
		DownloadProgress progress = NewProgress();
		new GameObject("downloader").AddComponent<DownloadManager>();
		AssetManager.Instance.BuildAssetMap();

		AssetBase bundled = null;
		// A bundled car needs no download: GetCar returns null and calls the callback at once with
		// a Local asset.
		Assert.Null(AssetManager.Instance.GetCar("jy01", asset => bundled = asset));
		Assert.Equal(AssetType.Local, bundled.type);

		AssetBase fetched = null;
		// A downloadable car comes back queued with Server type; its callback fires only once the
		// fetch ends.
		AssetBase queued = AssetManager.Instance.GetCar("jy15", asset => fetched = asset);
		Assert.Equal(AssetType.Server, queued.type);
		progress.downloadItem = queued;
		EngineLoop.Step(0.02f);
		Assert.Equal("0%", progress.textPercentage.text);
		RunUntil(() => fetched != null);
		// One more frame after the callback, so DownloadProgress sees the finished item before it
		// is checked.
		EngineLoop.Step(0.02f);

		Assert.Equal(ErrorCode.OK, fetched.errorCode);
		Assert.Equal(bundleBytes, File.ReadAllBytes(fetched.namePath));
		Assert.False(File.Exists(fetched.namePathZip));
		Assert.True(fetched.isLoaded);
		Assert.True(progress.isDownloadOver);
		Assert.True(progress.starArray[0].activeSelf);
	}

	[Fact]
	public void MissingOrUnwritableFileAndNoNetworkEndInFailed()
	{
		DownloadProgress progress = NewProgress();
		new GameObject("downloader").AddComponent<DownloadManager>();
		AssetManager.Instance.BuildAssetMap();

		AssetBase missing = null;
		// The Cdn holds nothing for jy15, so the fetch ends Failed and the label reads Error.
		progress.downloadItem = AssetManager.Instance.GetCar("jy15", asset => missing = asset);
		RunUntil(() => missing != null);
		EngineLoop.Step(0.02f);
		Assert.Equal(ErrorCode.Failed, missing.errorCode);
		Assert.False(missing.isLoaded);
		Assert.Equal("Error", progress.textPercentage.text);

		Application.internetReachability = NetworkReachability.NotReachable;
		AssetBase offline = null;
		// Offline, the callback reports Failed without any frame being run.
		AssetManager.Instance.GetCar("jy15", asset => offline = asset);
		Assert.Equal(ErrorCode.Failed, offline.errorCode);

		// Back online, a download the game can't write fails too, and the next one still runs.
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		File.WriteAllBytes(Path.Combine(cdnFolder, "jy15all.unity3d"), bundleBytes);
		// A directory at the bundle's target path makes the write fail; deleting it lets the next
		// request load.
		Directory.CreateDirectory(missing.namePath);
		AssetBase unwritable = null;
		AssetManager.Instance.GetCar("jy15", asset => unwritable = asset);
		RunUntil(() => unwritable != null);
		EngineLoop.Step(0.02f);
		Assert.Equal(ErrorCode.Failed, unwritable.errorCode);
		Directory.Delete(missing.namePath);
		AssetBase fetched = null;
		AssetManager.Instance.GetCar("jy15", asset => fetched = asset);
		RunUntil(() => fetched != null);
		Assert.True(fetched.isLoaded);
	}

	[Fact]
	public void DamagedPackedDownloadFailsAndLeavesNoFile()
	{
		Var.DOWNLOAD_zip_file = true;
		// Raw bytes with zip on: unpacking fails, and neither the bundle nor its packed file may
		// remain.
		File.WriteAllBytes(Path.Combine(cdnFolder, "jy15all.unity3d"), bundleBytes);
		new GameObject("downloader").AddComponent<DownloadManager>();
		AssetManager.Instance.BuildAssetMap();

		AssetBase damaged = null;
		AssetManager.Instance.GetCar("jy15", asset => damaged = asset);
		RunUntil(() => damaged != null);

		Assert.Equal(ErrorCode.Failed, damaged.errorCode);
		Assert.False(File.Exists(damaged.namePath));
		Assert.False(File.Exists(damaged.namePathZip));
	}

	[Fact]
	public void CarAlreadyOnDiskFinishesAtOnce()
	{
		AssetManager.Instance.BuildAssetMap();
		Assert.False(AssetManager.Instance.GetAsset("jy15").isLoaded);
		// Placed in persistentDataPath, where the rebuilt map finds it; GetCar then calls back at
		// once, with no DownloadManager in the scene.
		File.WriteAllBytes(Path.Combine(dataPath, "jy15all.unity3d"), bundleBytes);

		AssetManager.Instance.BuildAssetMap();
		AssetBase found = null;
		Assert.Null(AssetManager.Instance.GetCar("jy15", asset => found = asset));
		Assert.NotNull(found);
	}

	[Fact]
	public void StartUpLoadsTheGarageAndRaceCarsFromBundles()
	{
		DataCar[] cars = DataLoader.GetCarDataArray();
		GameObject[] prefabs = new GameObject[cars.Length];
		for (int i = 0; i < cars.Length; i++)
		{
			prefabs[i] = EngineLoop.CreatePrefab(cars[i].carCode);
			// Each bundle is keyed by its file name, the same name the WWW stub's assetBundle
			// takes from the URL, and holds the car and its garage prefab.
			AssetBundle.Register(cars[i].carCode + "all.unity3d", prefabs[i], EngineLoop.CreatePrefab("Garage" + cars[i].carCode));
			string folder = cars[i].needDownload ? dataPath : streamingPath;
			File.WriteAllBytes(Path.Combine(folder, cars[i].carCode + "all.unity3d"), bundleBytes);
		}

		XGameConfigs configs = new GameObject("configs").AddComponent<XGameConfigs>();
		// A second XGameConfigs: after one frame the first one is still the instance.
		new GameObject("configs2").AddComponent<XGameConfigs>();
		EngineLoop.Step(0.02f);
		Assert.Same(configs, XGameConfigs.instance);
		Assert.Equal(cars.Length, GamePreferences.Instance.GetUserCarList().Count);
		Assert.Equal(AssetType.Server, AssetManager.Instance.GetAsset("jy15").type);

		configs.StartCoroutine(configs.LoadingMenuSceneCar(0));
		RunUntil(() => configs.IsCarLoaded());
		Assert.Equal("Garage" + cars[0].carCode, configs.GetLoadedCarPrefab("Garage" + cars[0].carCode).name);

		int playerCar = DataLoader.GetCarIndex("jy15");
		GamePreferences.Instance.UserCarIndex = playerCar;
		GamePreferences.Instance.MissionIndex = 1;
		DataRacer[] racers = ItemManager.Instance.dataLevel.racerList;
		Assert.NotEmpty(racers);
		configs.StartCoroutine(configs.LoadingDataLevelCar());
		// Assert.Same below then shows the loaded prefabs are the registered objects themselves.
		RunUntil(() => Array.TrueForAll(racers, racer => configs.GetLoadedCarPrefab(cars[racer.carIndex].carCode) != null));
		Assert.Same(prefabs[playerCar], configs.GetLoadedTempCar());
		foreach (DataRacer racer in racers)
		{
			Assert.Same(prefabs[racer.carIndex], configs.GetLoadedCarPrefab(cars[racer.carIndex].carCode));
		}
	}
}
