// Stand-in for NGUI's UIButtonColor (Tasharen NGUI 3.x): the button's state; a press on an enabled
// button shows it pressed until released.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Pressed,
		Disabled,
	}

	State mState = State.Normal;

	public State state
	{
		get { return mState; }
		set { SetState(value, false); }
	}

	public virtual void SetState(State state, bool instant)
	{
		mState = state;
	}

	void OnPress(bool isPressed)
	{
		if (enabled)
		{
			SetState(isPressed ? State.Pressed : State.Normal, false);
		}
	}
}
