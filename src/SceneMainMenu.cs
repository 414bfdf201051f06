using UnityEngine;
using System.Collections;

/// <summary>
/// Controller of the menu scene: points the menu camera at the UI states, opens the main menu,
/// shows the feature view once a session and the daily bonus when one is waiting, and loads the
/// garage car and stands it in the garage.
/// </summary>
public class SceneMainMenu : MonoBehaviour
{
	// Cleared when a new GamePreferences instance starts a session.
	public static bool isFeatureViewShowed = false;

	public CameraMove cameraMove;

	void Start()
	{
		UIStateManager manager = Singleton<UIStateManager>.Instance;
		if (cameraMove != null)
		{
			manager.onStateChange += cameraMove.ChangeState;
		}
		manager.ChangeState(UIMainMenuState.StateName, false);
		MusicManager.SetMusicOn(GamePreferences.Instance.IsMusicOn);

		if (!isFeatureViewShowed)
		{
			isFeatureViewShowed = true;
			Platform.ShowFeatureView();
		}
		// -1 means today's bonus is already claimed.
		if (Platform.GetBonusCount() != -1)
		{
			manager.ShowDialog(DailyBonusManager.DialogName);
		}

		StartCoroutine(LoadGarageCar(GamePreferences.Instance.UserCarIndex));
	}

	/// <summary>
	/// Loads the player's garage car in its stored paint and stands it where the menu camera's orbit
	/// looks.
	/// </summary>
	IEnumerator LoadGarageCar(int carIndex)
	{
		yield return StartCoroutine(XGameConfigs.instance.LoadingMenuSceneCar(carIndex));
		string carName = "Garage" + DataLoader.GetCarDataArray()[carIndex].carCode;
		if (cameraMove != null)
		{
			GameObject car = GameHelper.CreateGameObject(XGameConfigs.instance.GetLoadedCarPrefab(carName), cameraMove.cameraTBOrbit.target, carName);
			car.transform.FindChild("body").GetComponent<ShaderReaderNew>().SetColorIndex(GamePreferences.Instance.GetUserCarData(carIndex).ColorIndex, true);
		}
	}
}
