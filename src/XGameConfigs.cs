/*
 * Loads car prefabs from asset bundles and caches them by name for scenes to instantiate, in one
 * shared instance that survives scene loads. Awake builds the asset map before anything else,
 * because both loading coroutines look cars up through AssetManager.GetAsset. Each coroutine first
 * calls UnloadAssets, so the cache holds only the cars of the latest load. They must be run with
 * StartCoroutine and allowed to finish before GetLoadedCarPrefab or GetLoadedTempCar can return
 * those cars. Each downloaded bundle's WWW stays in loadedWWWList until UnloadAssets releases it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class XGameConfigs : MonoBehaviour {

	private static XGameConfigs _instance;

	// trail renderer prefab
	public GameObject trailRendererPrefab;
	// blue NOS road fx
	public GameObject RoadNOSBlue;
	// yellow NOS road fx
	public GameObject RoadNOSYellow;
	// fx_NOS for xcar
	public GameObject FX_NOS;
	// speed line fx for xcar
	public GameObject FX_SpeedLine;
	// skid smoke fx for xcar
	public GameObject FX_SkidSmoke;
	// flare of sun in menu scene
	public Flare flareGarageFront;
	// flare of sun in car select scene
	public Flare flareGarageRear;
	// flare of sun for scene
	public Flare flareSceneRear;
	// flare of sun for xcar AI
	public Flare flareSceneRearAI;
	// brightness of rear flare
	public float flareSceneRearBrightness;

	// loaded prefab of new level
	private Dictionary<string, Object> loadedPrefabs = new Dictionary<string, Object>();

	// loaded temp car prefab
	private Object loadedTempObject;

	// loaded www list
	private ArrayList loadedWWWList = new ArrayList();

	/// <summary>
	/// Null until the first XGameConfigs has run Awake.
	/// </summary>
	public static XGameConfigs instance {
		get{ return _instance; }
	}

	/// <summary>
	/// Maps a match type to its display label; any value not listed here gives an empty string.
	/// </summary>
	public static string GetMatchTypeName(MatchType t){
		switch(t){
		case MatchType.Classic:
			return "CLASSIC";
		case MatchType.Elimination:
			return "ELIMINATION";
		case MatchType.OneVsOne:
			return "1 VS 1";
		case MatchType.TimeTrail:
			return "TIME TRAIL";
		case MatchType.TestDrive:
			return "TEST DRIVE";
		}
		return string.Empty;
	}
	
	void Awake(){
		// record unique instance
		if (_instance == null) {
			_instance = this;
		} else {
			// A later copy destroys itself so only the first instance survives, and returning here
			// means the setup below runs once.
			if(_instance != this) {
				Debug.LogWarning("There is already an instance created :" + _instance.name);		
				Destroy(gameObject);
				return;
			} else if (_instance == this){
				return;
			}			
		}		
		// Keeps this object and its prefab cache alive through scene loads.
		DontDestroyOnLoad(gameObject);
		
		// temp codes
		GamePreferences.Instance.InitUserCarData();
		// end temp codes

		// build asset manager first
		AssetManager.Instance.BuildAssetMap ();

		Debug.Log("xgame configs init!");
	}
	
	public Object GetLoadedCarPrefab(string key){
		
		Object res = null;
		// TryGetValue leaves res null when the key is absent, so a missing car is logged and null
		// is returned rather than an exception.
		loadedPrefabs.TryGetValue (key, out res);
			
		if (res == null) {
			Debug.Log("error getloaded car prefab not found: " + key);
		}
				
		return res;
	}

	public Object GetLoadedTempCar(){
		return loadedTempObject;
	}
	
	/// <summary>
	/// True once any load has cached a prefab; UnloadAssets makes it false again.
	/// </summary>
	public bool IsCarLoaded(){
		return loadedPrefabs.Count > 0;
	}

	public void UnloadAssets(){
		Debug.Log("xgameconfigs: unload level cars in xgameconifgs");
		loadedPrefabs.Clear ();
		loadedTempObject = null;
		for(int i = 0; i < loadedWWWList.Count; i++){
			WWW tempWWW = loadedWWWList[i] as WWW;
			// Unload(false) frees each bundle but keeps objects already loaded from it, so cars
			// already in the scene stay intact; UnloadUnusedAssets then drops whatever nothing
			// references.
			tempWWW.assetBundle.Unload(false);
			tempWWW.Dispose();
		}
		loadedWWWList.Clear();
		Resources.UnloadUnusedAssets ();
	}

	/// <summary>
	/// Caches only the garage model of the car at carIndex, keyed by "Garage" plus the car code, so
	/// code X is stored as "GarageX". On a download error the WWW is disposed and nothing is
	/// cached.
	/// </summary>
	public IEnumerator LoadingMenuSceneCar(int carIndex){
		Debug.Log("xgameconfigs: loading menu scene car!");

		instance.UnloadAssets();
		
		Resources.UnloadUnusedAssets ();

		DataCar[] carDataArray = DataLoader.GetCarDataArray ();

		AssetBase carAssetPlayer = AssetManager.Instance.GetAsset (carDataArray [carIndex].carCode);

		// Local assets are read from streaming assets by full name, others from a file URL built
		// from their path.
		string url = (carAssetPlayer.type == AssetType.Local ? Utils.GetStreamingAssetsWWWURL () + carAssetPlayer.nameFull : "file://" + carAssetPlayer.namePath);
		
		// for PC platform
		if (Application.platform == RuntimePlatform.OSXEditor ||
			Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.WindowsPlayer ||
			Application.platform == RuntimePlatform.OSXPlayer) {
			// In the editor and on desktop players the streaming assets URL is used whatever the
			// asset type.
			url = Utils.GetStreamingAssetsWWWURL() + carAssetPlayer.nameFull;
		}

		WWW itemBundle = new WWW(url);
		yield return itemBundle;

		if (itemBundle.error != null){
			Debug.Log("error: " + itemBundle.error);
			itemBundle.Dispose();
		}
		else{
			string carGarageName = "Garage" + carDataArray[carIndex].carCode;
			Object carGarageInstance = itemBundle.assetBundle.Load(carGarageName, typeof(GameObject));
			loadedPrefabs.Add (carGarageName, carGarageInstance);
			loadedWWWList.Add(itemBundle);
		}
		Debug.Log("xgameconfigs: loading menu scene car over!");
	}

	/// <summary>
	/// Caches the player's car and then every racer's car for the current level, each under its car
	/// code.
	/// </summary>
	public IEnumerator LoadingDataLevelCar(){
		
		instance.UnloadAssets();

		Resources.UnloadUnusedAssets ();

		DataLevel dataLevel = ItemManager.Instance.dataLevel;
		
		DataCar[] carDataArray = DataLoader.GetCarDataArray();
		
		int carIndex = ItemManager.Instance.GetUser().GetCarIndex();
			
		string carName = carDataArray[carIndex].carCode;
		
		AssetBase carAssetPlayer = AssetManager.Instance.GetAsset(carName);

		string url = (carAssetPlayer.type == AssetType.Local ? Utils.GetStreamingAssetsWWWURL() + carAssetPlayer.nameFull : "file://" + carAssetPlayer.namePath);
		
		// for PC platform
		if (Application.platform == RuntimePlatform.OSXEditor ||
			Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.WindowsPlayer ||
			Application.platform == RuntimePlatform.OSXPlayer) {
			url = Utils.GetStreamingAssetsWWWURL() + carAssetPlayer.nameFull;
		}
		
		Debug.Log("load car url: " + url);
		WWW itemBundle = new WWW(url);
		yield return itemBundle;
		
		// A failed player load caches nothing, so the racer loop downloads this code again if a
		// racer drives the same car.
		if (itemBundle.error != null){
			Debug.Log("error: " + itemBundle.error);
			itemBundle.Dispose();
		}
		else{
			Object carInstance = itemBundle.assetBundle.Load(carName, typeof(GameObject));
			Debug.Log("load scene level player car success!" + carName);
			loadedPrefabs.Add (carName, carInstance);
			loadedWWWList.Add(itemBundle);
			// loadedTempObject holds the first prefab that loaded, which is the player's car
			// unless that load failed.
			if(loadedTempObject == null){
				loadedTempObject = carInstance;
			}
		}

		DataRacer[] racers = dataLevel.racerList;
		
		for (int i=0; i<racers.Length; ++i) {
			
			carIndex = racers [i].carIndex;
			
			string carNameRacer = carDataArray [carIndex].carCode;
			
			AssetBase carAssetRacer = AssetManager.Instance.GetAsset(carNameRacer);
			
			Object prefab = null;
			
			// Codes already cached are skipped. With player car A and racers A, B, B, only A and B
			// are downloaded, once each.
			instance.loadedPrefabs.TryGetValue (carNameRacer, out prefab);
			
			if (prefab == null) {

				url = (carAssetRacer.type == AssetType.Local ? Utils.GetStreamingAssetsWWWURL() + carAssetRacer.nameFull : "file://" + carAssetRacer.namePath);
				
				// for PC platform
				if (Application.platform == RuntimePlatform.OSXEditor ||
					Application.platform == RuntimePlatform.WindowsEditor ||
					Application.platform == RuntimePlatform.WindowsPlayer ||
					Application.platform == RuntimePlatform.OSXPlayer) {
					url = Utils.GetStreamingAssetsWWWURL() + carAssetRacer.nameFull;
				}

				Debug.Log(url);
				WWW carRacer = new WWW(url);
				yield return carRacer;
				
				if (carRacer.error != null){
					Debug.Log("error: " + carRacer.error);
					carRacer.Dispose();
				}
				else{
					prefab = carRacer.assetBundle.Load(carNameRacer, typeof(GameObject));
					
					loadedPrefabs.Add (carNameRacer, prefab);
					loadedWWWList.Add(carRacer);

					if(loadedTempObject == null){
						loadedTempObject = prefab;
					}
				}
			}
		}
	}
}
