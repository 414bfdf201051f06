using UnityEngine;

/// <summary>
/// Hands every click that has no listener of its own on to the registered listeners (usually the
/// current state). Also hosts the coroutines of the UI states.
/// </summary>
public class UIEventManager : Singleton<UIEventManager>
{
	public delegate void ButtonClickDelegate(string buttonName, int buttonId);

	ButtonClickDelegate listeners;

	public void RegisterListener(ButtonClickDelegate listener)
	{
		listeners += listener;
	}

	public void UnRegisterListener(ButtonClickDelegate listener)
	{
		listeners -= listener;
	}

	public void HandleEvent(string buttonName, int buttonId)
	{
		Debug.Log("ui event: " + buttonName + " id:" + buttonId);
		// The listeners are read once, so a listener that changes state here does not reach the
		// state it enters.
		ButtonClickDelegate call = listeners;
		if (call != null)
		{
			call(buttonName, buttonId);
		}
	}
}
