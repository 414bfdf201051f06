// Stand-in for NGUI's UIButton (Tasharen NGUI 3.x): a sprite name per state; a state change shows
// that state's sprite on the UISprite of the same object.
public class UIButton : UIButtonColor
{
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	public override void SetState(State state, bool instant)
	{
		base.SetState(state, instant);
		string sprite = normalSprite;
		if (state == State.Pressed) sprite = pressedSprite;
		else if (state == State.Disabled) sprite = disabledSprite;
		UISprite target = GetComponent<UISprite>();
		if (target != null && !string.IsNullOrEmpty(sprite))
		{
			target.spriteName = sprite;
		}
	}
}
