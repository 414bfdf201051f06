using UnityEngine;

/// <summary>
/// The main menu. Its buttons have no listener of their own, so their clicks come here through
/// UIEventManager by button name.
/// </summary>
public class UIMainMenuState : UINormalState
{
	public static string StateName = "UIMainMenuState";

	public override string Key()
	{
		return StateName;
	}

	public override void Enter(UIState preState, bool isBack, params object[] objects)
	{
		base.Enter(preState, isBack, objects);
		Singleton<UIStateManager>.Instance.ShowTopBarAnimation(true);
		Singleton<UIEventManager>.Instance.RegisterListener(OnButtonClick);
	}

	public override void Exit(UIState nextState, bool isBack, params object[] objects)
	{
		base.Exit(nextState, isBack, objects);
		Singleton<UIEventManager>.Instance.UnRegisterListener(OnButtonClick);
	}

	public void OnButtonClick(string buttonName, int buttonId)
	{
		UIStateManager manager = Singleton<UIStateManager>.Instance;
		switch (buttonName)
		{
		case ButtonIds.BUTTON_SETTING:
			manager.ShowDialog(DialogSettings.DialogName);
			break;
		case ButtonIds.BUTTON_MENU_ACHIEVEMENT:
			GoNextState(UIAchievementState.StateName);
			break;
		case ButtonIds.BUTTON_MENU_SPECIALOFFER:
			manager.ShowDialog(DialogPromote.DialogName);
			break;
		case ButtonIds.BUTTON_MENU_MOREGAMES:
			Platform.ShowMoreGames();
			break;
		case ButtonIds.BUTTON_VIEW_CAR_TAP:
			GoNextState(UIViewCarState.StateName);
			break;
		case ButtonIds.BUTTON_MENU_CARVIEW:
		case ButtonIds.BUTTON_MENU_CARSHOP:
			GoNextState(UICarShopState.StateName);
			break;
		}
	}

	/// <summary>
	/// The back key on the main menu asks whether to quit.
	/// </summary>
	public override void HandleKeyUp(KeyCode keyCode)
	{
		if (keyCode == KeyCode.Escape)
		{
			Singleton<UIStateManager>.Instance.ShowDialog(DialogExit.DialogName);
		}
	}
}
