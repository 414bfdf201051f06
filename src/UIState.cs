using UnityEngine;

/// <summary>
/// One screen of the UI. UIStateManager moves between states through InternalExit and
/// InternalEnter; Enable is false while a state is entering or leaving, and the manager sends it
/// no keys and starts no other change then.
/// </summary>
public abstract class UIState : MonoBehaviour
{
	public UIState PreState;

	public bool Enable = true;

	// Seconds a coroutine state waits between PreExit and Exit, for its exit animation.
	public float animTime = 0.3f;

	public abstract string Key();

	public abstract void InternalEnter(UIState preState, bool isBack, System.Action onStart, System.Action onFinish, params object[] objects);

	public abstract void InternalExit(UIState nextState, bool isBack, System.Action onStart, System.Action onFinish, params object[] objects);

	/// <summary>
	/// A state shows its object while it is current.
	/// </summary>
	public virtual void Enter(UIState preState, bool isBack, params object[] objects)
	{
		NGUITools.SetActive(gameObject, true);
	}

	public virtual void Exit(UIState nextState, bool isBack, params object[] objects)
	{
		NGUITools.SetActive(gameObject, false);
	}

	public virtual void PreExit(UIState nextState, bool isBack, params object[] objects)
	{
	}

	/// <summary>
	/// The back key returns to PreState; without one it does nothing.
	/// </summary>
	public virtual void HandleKeyUp(KeyCode keyCode)
	{
		if (keyCode == KeyCode.Escape && PreState != null)
		{
			Singleton<UIStateManager>.Instance.ChangeState(PreState.Key(), true);
		}
	}

	public void GoNextState(string stateName)
	{
		Singleton<UIStateManager>.Instance.ChangeState(stateName, false);
	}
}
