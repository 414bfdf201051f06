/*
 * Exit confirmation dialog with Exit, More Games and Cancel buttons. If the platform's small
 * full-screen view is ready, OnEnable shows it and spreads the layout apart. Otherwise OnEnable
 * uses a compact layout. When the platform reports that view closed, or when button id 13 hides
 * it, MoveToPos tweens everything back to the compact layout.
 */
using UnityEngine;

public class DialogExit : Dialog, OnButtonClickListener 
{
	public static string DialogName = "DialogExit";

	public GameObject title;
	public GameObject buttonExit;
	public GameObject buttonMoreGame;
	public GameObject buttonCancel;

	/// <summary>
	/// Layout offsets: verticalOffset moves the title up and the buttons down, and buttonSpacing
	/// spaces the buttons sideways.
	/// </summary>
	float verticalOffset = 170;
	float buttonSpacing = 145;

	public override void Awake () 
	{
		base.Awake ();
		
		// These ids, 10, 11 and 12, are the values OnButtonClick switches on.
		GameHelper.InitButtonClickListener(buttonExit, 10, this);
		GameHelper.InitButtonClickListener(buttonCancel, 11, this);
		GameHelper.InitButtonClickListener(buttonMoreGame, 12, this);
		Platform.Instance.RegisterFullScreenExitClosedListener (MoveToPos);
	}

	public override string Key()
	{
		return DialogName;
	}

	void OnEnable()
	{
		if(Platform.IsFullScreenSmallReady())
		{
			Debug.Log("11111111111111");
			Platform.ShowFullScreenExitSmall();
			title.transform.localPosition = new Vector3(0, verticalOffset, 0);
			
			buttonExit.transform.localPosition = new Vector3(-buttonSpacing, -verticalOffset, 0);
			buttonMoreGame.transform.localPosition = new Vector3(0, -verticalOffset, 0);
			buttonCancel.transform.localPosition = new Vector3(buttonSpacing, -verticalOffset, 0);	
			Platform.HideFeatureView();
		}
		else
		{
			Debug.Log("22222222222");
			title.transform.localPosition = new Vector3(0, 100, 0);
			
			buttonExit.transform.localPosition = new Vector3(-buttonSpacing, 0, 0);
			buttonMoreGame.transform.localPosition = new Vector3(0, 0, 0);
			buttonCancel.transform.localPosition = new Vector3(buttonSpacing, 0, 0);	
			Platform.ShowFeatureView();
		}
	}

	public void OnButtonClick(string buttonName, int buttonId)
	{
		switch(buttonId)
		{
		case 11://取消
		{
			Platform.HideFullScreenSmall();
			Dismiss();
			break;
		}
		case 10://退出
		{
			Platform.SetNotificationAlarm();
			Application.Quit();
			break;
		}
		case 12://更多
		{
			Platform.ShowMoreGames();
			Platform.HideFullScreenSmall();
			Dismiss();
			break;
		}
		// Id 13: if the small full-screen view is showing, the press hides it and restores the
		// compact layout. Otherwise it closes the dialog.
		case 13:
		{
			if(Platform.IsFullScreenSmallShowing())
			{
				Platform.HideFullScreenSmall();
				MoveToPos();
			}
			else
			{
				Dismiss();
			}
			break;
		}
		}
	}

	/// <summary>
	/// Dismiss also hides the feature view that the compact layout shows.
	/// </summary>
	public override void Dismiss()
	{
		base.Dismiss ();	
		Platform.HideFeatureView ();
	}

	public void MoveToPos()
	{
		// Does nothing while the dialog is inactive or closing. The targets match the compact
		// layout in OnEnable and are reached over 0.2 seconds.
		if(!gameObject.active || IsDismissing())
			return;

		TweenPosition.Begin (title, 0.2f, new Vector3 (0, 100, 0));	
		TweenPosition.Begin (buttonExit, 0.2f, new Vector3 (-buttonSpacing, 0, 0));		
		TweenPosition.Begin (buttonMoreGame, 0.2f, new Vector3 (0, 0, 0));		
		TweenPosition.Begin (buttonCancel, 0.2f, new Vector3 (buttonSpacing, 0, 0));	
	}
}
