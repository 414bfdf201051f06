using UnityEngine;

/// <summary>
/// The car shop; the menu camera sweeps between its two shop poses while it is current.
/// </summary>
public class UICarShopState : UINormalState
{
	public static string StateName = "UICarShopState";

	public override string Key()
	{
		return StateName;
	}

	public override void Enter(UIState preState, bool isBack, params object[] objects)
	{
		NGUITools.SetActive(gameObject, true);
	}

	public override void Exit(UIState nextState, bool isBack, params object[] objects)
	{
		NGUITools.SetActive(gameObject, false);
	}
}
