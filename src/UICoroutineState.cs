/*
 * Runs UI state enter and exit transitions as coroutines hosted on the UIEventManager singleton,
 * so both methods return before the transition completes and onFinish fires later. Entry records
 * the previous state, calls Enter, notifies UIStateManager and waits one frame. Exit calls
 * PreExit, waits animTime seconds of real time, then calls Exit. Enable is false throughout each
 * transition.
 */
using UnityEngine;
using System.Collections;

public abstract class UICoroutineState : UIState 
{
    protected UICoroutineState () { }
    /// <summary>
    /// Internal Enter State
    /// </summary>
    /// <param name="preState">Pre state.</param>
    /// <param name="isBack">If set to <c>true</c> used to return to the PreState</param>
    public override void InternalEnter (UIState preState, bool isBack, System.Action onStart, System.Action onFinish, params object[] objects) 
    {
		Singleton<UIEventManager>.Instance.StartCoroutine(EnterCoroutine(preState, isBack, onStart, onFinish, objects));
    }

    IEnumerator EnterCoroutine(UIState preState, bool isBack, System.Action onStart, System.Action onFinish, params object[] objects)
    {
        if (onStart != null)
            onStart();
        Enable = false;
        // Skips recording when preState already points back to this state, so going back does not
        // make the two states each other's PreState.
        if (preState != null && preState.PreState != this)
            PreState = preState;
        Enter (preState, isBack, objects);
        Singleton<UIStateManager>.Instance.NotifyStateChange (preState);
        // Enable stays false until the next frame.
        yield return null;
        Enable = true;

        if (onFinish != null)
            onFinish();
    }

    /// <summary>
    /// Internal Exit State
    /// </summary>
    /// <param name="nextState">Next.</param>
    /// <param name="isBack">If set to <c>true</c> used to return this State.</param>
    public override void InternalExit (UIState nextState, bool isBack, System.Action onStart, System.Action onFinish, params object[] objects) 
    {
		Singleton<UIEventManager>.Instance.StartCoroutine(ExitCoroutine(nextState, isBack, onStart, onFinish, objects));
    }

    IEnumerator ExitCoroutine(UIState nextState, bool isBack,  System.Action onStart,System.Action onFinish, params object[] objects)
    {
		if (onStart != null)
			onStart();

		Enable = false;
        PreExit (nextState, isBack, objects);
        // Real time is used so the wait still elapses when Time.timeScale is zero; with animTime
        // zero or less the loop yields no frames.
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + animTime)
        {
            yield return null;
        }
        Exit (nextState, isBack, objects);
        Enable = true;

		if (onFinish != null)
			onFinish();
    }
}
