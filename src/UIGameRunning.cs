/*
 * Running-game UI state that does nothing on Enter or Exit; its only behavior is key handling.
 */
using UnityEngine;
using DG.Tweening;

public class UIGameRunning : UINormalState
{
    public static string StateName = "UIGameRunning";
    public override string Key()
    {
        return StateName;
    }
    public override void HandleKeyUp(KeyCode keyCode)
    {
        // keyCode is ignored, so releasing any key asks the state manager to run GamePause.
        Singleton<UIStateManager>.Instance.RunFunction("GamePause");
    }
    public override void Enter(UIState preState, bool isBack, params object[] objects)
    {
    }
    public override void Exit(UIState nextState, bool isBack, params object[] objects)
    {
    }
}
