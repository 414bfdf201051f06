/*
 * Loading-screen UI state: Enter shows its object and subscribes to UI button events, Exit hides
 * it and unsubscribes, and any click in between moves on to UIGameRunning.
 */
using UnityEngine;
using DG.Tweening;

public class UIGameLoading : UINormalState
{
    public static string StateName = "UIGameLoading";
	public void OnButtonClick(string buttonName ,int buttonId)
    {
        // Button name and id are ignored, so every button advances.
        GoNextState(UIGameRunning.StateName);
    }

    public override string Key()
    {
        return StateName;
    }
    public override void Enter(UIState preState, bool isBack, params object[] objects)
    {
        NGUITools.SetActive(gameObject, true);
        Singleton<UIEventManager>.Instance.RegisterListener(OnButtonClick);
    }

    public override void Exit(UIState nextState, bool isBack, params object[] objects)
    {
        NGUITools.SetActive(gameObject, false);
        Singleton<UIEventManager>.Instance.UnRegisterListener(OnButtonClick);
    }
}
