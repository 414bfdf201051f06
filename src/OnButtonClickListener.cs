/// <summary>
/// Receiver of button clicks. ButtonClickListener calls it with the button object's name and its
/// buttonId.
/// </summary>
public interface OnButtonClickListener
{
	void OnButtonClick(string buttonName, int buttonId);
}
