using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the UI states and dialogs found under its object, moves between states, shows and
/// dismisses dialogs, and hands the back key to the top dialog or else to the current state.
/// </summary>
public class UIStateManager : Singleton<UIStateManager>
{
	public delegate void StateChangeDelegate(UIState preState, UIState state);

	// Raised once a state has entered, with the state it came from.
	public event StateChangeDelegate onStateChange;

	// Depth of the first dialog shown; each dialog shown over it goes DIALOG_DEPTH_STEP higher.
	const int DIALOG_DEPTH_BASE = 100;
	const int DIALOG_DEPTH_STEP = 10;

	public GameObject topBar;
	public CoinAdder coinAdder;
	public CoinAdder goldAdder;

	Dictionary<string, UIState> states = new Dictionary<string, UIState>();
	Dictionary<string, Dialog> dialogs = new Dictionary<string, Dialog>();
	// Dialogs now shown, the top one last.
	List<Dialog> shownDialogs = new List<Dialog>();

	UIState _currentState;

	public UIState currentState
	{
		get { return _currentState; }
	}

	protected override void Awake()
	{
		base.Awake();
		if (_instance != this)
			return;

		UIState[] stateList = GetComponentsInChildren<UIState>(true);
		for (int i = 0; i < stateList.Length; i++)
		{
			states[stateList[i].Key()] = stateList[i];
		}
		Dialog[] dialogList = GetComponentsInChildren<Dialog>(true);
		for (int i = 0; i < dialogList.Length; i++)
		{
			dialogs[dialogList[i].Key()] = dialogList[i];
		}

		GamePreferences pref = GamePreferences.Instance;
		if (coinAdder != null)
		{
			coinAdder.AddMoney(pref.GetMoney(Var.BUY_TYPE_COIN), false);
			pref.coinAddListener += coinAdder.AddMoney;
		}
		if (goldAdder != null)
		{
			goldAdder.AddMoney(pref.GetMoney(Var.BUY_TYPE_GOLD), false);
			pref.goldAddListener += goldAdder.AddMoney;
		}
	}

	protected override void OnDestroy()
	{
		if (_instance == this && GamePreferences.HasInstance())
		{
			if (coinAdder != null)
				GamePreferences.Instance.coinAddListener -= coinAdder.AddMoney;
			if (goldAdder != null)
				GamePreferences.Instance.goldAddListener -= goldAdder.AddMoney;
		}
		base.OnDestroy();
	}

	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			HandleKeyUp(KeyCode.Escape);
		}
	}

	/// <summary>
	/// A shown dialog takes the key: it closes if it is cancellable and otherwise keeps it. With no
	/// dialog the current state gets it, unless it is still changing.
	/// </summary>
	void HandleKeyUp(KeyCode keyCode)
	{
		if (shownDialogs.Count > 0)
		{
			Dialog top = shownDialogs[shownDialogs.Count - 1];
			if (top.isCancellable)
			{
				top.Dismiss();
			}
			return;
		}
		if (_currentState != null && _currentState.Enable)
		{
			_currentState.HandleKeyUp(keyCode);
		}
	}

	/// <summary>
	/// Leaves the current state, then enters the one with this key. Ignored while the current
	/// state is still entering or leaving.
	/// </summary>
	public void ChangeState(string key, bool isBack, params object[] objects)
	{
		UIState next;
		if (!states.TryGetValue(key, out next))
		{
			Debug.LogError("no ui state: " + key);
			return;
		}
		UIState pre = _currentState;
		if (pre == next || (pre != null && !pre.Enable))
		{
			return;
		}
		Debug.Log("ui state change: " + (pre == null ? "none" : pre.Key()) + " -> " + key);
		if (pre == null)
		{
			EnterState(null, next, isBack, objects);
			return;
		}
		pre.InternalExit(next, isBack, null, delegate { EnterState(pre, next, isBack, objects); }, objects);
	}

	void EnterState(UIState pre, UIState next, bool isBack, object[] objects)
	{
		_currentState = next;
		next.InternalEnter(pre, isBack, null, null, objects);
	}

	public void NotifyStateChange(UIState preState)
	{
		if (onStateChange != null)
		{
			onStateChange(preState, _currentState);
		}
	}

	/// <summary>
	/// Shows the dialog with this key above the dialogs already shown and returns it, or null
	/// when there is none.
	/// </summary>
	public Dialog ShowDialog(string key)
	{
		Dialog dialog;
		if (!dialogs.TryGetValue(key, out dialog))
		{
			Debug.LogError("no dialog: " + key);
			return null;
		}
		if (shownDialogs.Contains(dialog))
		{
			return dialog;
		}
		shownDialogs.Add(dialog);
		// A dialog still closing is switched off first, so it opens afresh instead of being hidden.
		if (dialog.gameObject.activeSelf && dialog.IsDismissing())
		{
			GameHelper.SetActive(dialog.gameObject, false);
		}
		GameHelper.SetActive(dialog.gameObject, true);
		dialog.Init(DIALOG_DEPTH_BASE + shownDialogs.Count * DIALOG_DEPTH_STEP);
		return dialog;
	}

	/// <summary>
	/// Called by Dialog.Dismiss: the dialog leaves the shown list while its closing animation runs.
	/// </summary>
	public void DismissDialog(string key)
	{
		Dialog dialog;
		if (dialogs.TryGetValue(key, out dialog))
		{
			shownDialogs.Remove(dialog);
		}
	}

	/// <summary>
	/// Sends the function name, with the first argument if any, to the current state's object and
	/// to this object; whichever has the method runs it.
	/// </summary>
	public void RunFunction(string functionName, params object[] args)
	{
		object param = args != null && args.Length > 0 ? args[0] : null;
		Debug.Log("ui run function: " + functionName);
		if (_currentState != null && _currentState.gameObject != gameObject)
		{
			_currentState.gameObject.SendMessage(functionName, param, SendMessageOptions.DontRequireReceiver);
		}
		gameObject.SendMessage(functionName, param, SendMessageOptions.DontRequireReceiver);
	}

	public void ShowTopBarAnimation(bool show)
	{
		GameHelper.SetActive(topBar, show);
	}
}
