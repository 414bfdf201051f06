/*
 * Mirrors a download's progress each frame: it fills the sprite, spins the circle while not
 * stopped and shows a percentage. On failure it shows Error. On success it hides the progress
 * parts and reveals the stars.
 */
using UnityEngine;

public class DownloadProgress : MonoBehaviour 
{
	float angle = 0;
	public Transform progressCircle;
	public UISprite progressSprite;
	public UILabel textPercentage;
	public GameObject[] starArray;
	public AssetBase downloadItem;

	public bool isDownloadOver = false;

	public float speed = 2;
	public bool isStopped = true;

	void Update()
	{
		if(downloadItem == null)
			return;

		float percent = Mathf.Clamp01(downloadItem.downloadProgress);

		if(progressSprite != null)
		{
			progressSprite.fillAmount = percent;
		}

		if(progressCircle != null && !isStopped)
		{
			angle -= speed;		
			progressCircle.localEulerAngles = new Vector3(0, 0, angle);
		}

		// F0 rounds to a whole percent, so 0.456 shows 46%.
		textPercentage.text = string.Format("{0:F0}%", (percent * 100));

		if(downloadItem.errorCode == ErrorCode.Failed)
		{
			// Clearing downloadItem stops polling until a new item is assigned.
			downloadItem = null;
			isStopped = true;
			isDownloadOver = false;
			textPercentage.text = "Error";
		}
		else if(percent >= 1.0f && downloadItem.IsDownloadSuccess)
		{
			downloadItem = null;
			isDownloadOver = true;
			GameHelper.SetActive(progressSprite, false);
			GameHelper.SetActive(textPercentage, false);
			GameHelper.SetActive(progressCircle, false);

			for(int i=0; i<starArray.Length; i++)
			{
				GameHelper.SetActive(starArray[i], true);
			}
		}
	}
}
