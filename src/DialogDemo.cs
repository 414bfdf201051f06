/*
 * Minimal dialog: its close button is wired with id 10001, and that id dismisses it. Init only
 * passes the depth on to the base.
 */
using UnityEngine;

public class DialogDemo:Dialog
	, OnButtonClickListener
{
	
	public static string DialogName = "DialogDemo";
	
	public override string Key()
	{
		return DialogName;
	}
	
	public UIButton buttonClose;

	public override void Awake()
	{
		base.Awake();
		GameHelper.InitButtonClickListener(buttonClose, 10001, this);
	}
	
	public override void Init(int panelDepth)
	{
		base.Init(panelDepth);
	}

	public void OnButtonClick(string buttonName, int buttonId)
	{
		switch (buttonId)
		{
			case 10001:
				Dismiss();
				break;
		}
	}
}
