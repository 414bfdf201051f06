/*
 * Places rank markers over AI cars in screen space. UpdateRank walks the rank slots in order and
 * projects each car's rank position through the main camera. It then moves the marker to the same
 * screen point on the UI camera and scales it by the car's distance from the camera.
 */
using UnityEngine;

public class CarRanker : MonoBehaviour 
{
	public UISprite[] carRank;
	public Camera uiCamera3D;

	private Vector3 tempVector3;
	private float tempFloat;

	public void SetCarListCount(int count)
	{
		for (int i = 0; i < carRank.Length; i++) 
		{
			GameHelper.SetActive(carRank[i], i < count);
		}
	}
	public void HideAll()
	{
		for (int i = 0; i < carRank.Length; i++) 
		{
			GameHelper.SetActive(carRank[i], false);
		}
	}
	public void UpdateRank(XCarController[] cars, PlayerRankInfo[] carRankInfo)
	{
		if (Camera.main == null)
		{
			return;
		}

		Vector3 cameraPos = Camera.main.transform.position;

		for (int i=0; i<cars.Length; i++)
		{
			// Slot i shows the car that carRankInfo puts in rank i. Cars without isAICar get no
			// marker.
			XCarController controller = cars[carRankInfo[i].playerId];
			if (controller == null || !controller.isAICar)
			{
				GameHelper.SetActive(carRank[i], false);
				continue;
			}

			tempVector3 = Camera.main.WorldToScreenPoint (controller.GetCarRankPos ());

			// A negative z means the point is behind the camera, so the marker is hidden.
			if (tempVector3.z < 0)
			{
				GameHelper.SetActive(carRank[i], false);
				continue;
			}
			else
			{
				GameHelper.SetActive(carRank[i], true);
			}

			carRank[i].transform.position = uiCamera3D.ScreenToWorldPoint (new Vector3(tempVector3.x, tempVector3.y, 0));

			tempFloat = Vector3.Distance(cameraPos, controller.transform.position);
			// The camera-to-car distance goes to Utils.ClampScale with the range 0 to 80 and the
			// end scales 1.0 and 0.2.
			tempFloat = Utils.ClampScale(tempFloat, 0, 80, 1.0f, 0.2f);
			carRank[i].transform.localScale = new Vector3(tempFloat, tempFloat, tempFloat);
		}
	}
}
