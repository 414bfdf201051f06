using UnityEngine;

public abstract class UINormalState : UIState
{
    protected UINormalState () { }
    /// <summary>
    /// Internal Enter State
    /// </summary>
    /// <param name="preState">Pre state.</param>
    /// <param name="isBack">If set to <c>true</c> used to return to the PreState</param>
    public override void InternalEnter (UIState preState, bool isBack, System.Action onStart, System.Action onFinish, params object[] objects) 
    {
		// Enter and exit both complete in the same call, so onFinish runs before this method
		// returns.
		if (onStart != null)
			onStart ();
        Enable = false;
        // Same guard as the coroutine state: PreState never points back at a state whose own
        // PreState is this.
        if (preState != null && preState.PreState != this)
            PreState = preState;
		Enter (preState,isBack, objects);
        Singleton<UIStateManager>.Instance.NotifyStateChange (preState);
		Enable = true;
		if (onFinish != null)
			onFinish ();
    }
    /// <summary>
    /// Internal Exit State
    /// </summary>
    /// <param name="nextState">Next.</param>
    /// <param name="isBack">If set to <c>true</c> used to return this State.</param>
    public override void InternalExit (UIState nextState, bool isBack, System.Action onStart, System.Action onFinish, params object[] objects) 
    {
		if (onStart != null)
			onStart ();
        Enable = false;
		Exit (nextState,isBack, objects);
        Enable = true;
		if (onFinish != null)
			onFinish ();
    }
}
