using UnityEngine;

/// <summary>
/// The car view; the menu camera orbits the garage car while it is current.
/// </summary>
public class UIViewCarState : UINormalState
{
	public static string StateName = "UIViewCarState";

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
