/*
 * Rating prompt: both close (10001) and rate (10002) play the click sound and dismiss the dialog,
 * and rate also calls Platform.Rating once the closing has begun.
 */
using UnityEngine;

public class DialogRate : Dialog
	, OnButtonClickListener
{
	public static string DialogName = "DialogRate";

	public override string Key()
	{
		return DialogName;
	}
	
	public UIButton buttonClose;
	public UIButton buttonRate;
	
	public override void Awake()
	{
		base.Awake();
		GameHelper.InitButtonClickListener(buttonClose, 10001, this);
		GameHelper.InitButtonClickListener(buttonRate, 10002, this);
	}
	
	public void OnButtonClick(string buttonName, int buttonId)
	{
		switch (buttonId)
		{
			case 10001:
				SoundManager.PlaySound(0, true, false);
				Dismiss();
				break;
			case 10002:
				SoundManager.PlaySound(0, true, false);
				Dismiss();
				Platform.Rating();
				break;

		}
	}
}
