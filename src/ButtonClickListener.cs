/*
 * Sends each click on this object's UIButton to the assigned listener, or to the shared
 * UIEventManager when none is set, passing the GameObject name and buttonId; the click is ignored
 * when the button is missing or disabled.
 */
using UnityEngine;

/// <summary>
/// 这个类使用方式，挂在响应点击事件的的GameObject上，在inspector面板指定OnButtonClickListener
/// </summary>
[ExecuteInEditMode]
public class ButtonClickListener : MonoBehaviour
{
    private UIButton button;
	
    //要响应按钮的回调对象，如果不指定就转发到Singleton<UIEventManager>.Instance.HandleEvent(base.name, buttonId);
	public OnButtonClickListener buttonClickListener;
	
	//Id为-1说明不是paramId，否则会传入参数
    public int buttonId = -1;//按钮上的Id，按钮的回调参数里可能包含Id值，方便区分

	/// <summary>
	/// Awake caches the UIButton once, so an object without one never forwards clicks.
	/// </summary>
	private void Awake()
	{
		//获取按钮的类型要用base.getcomponent
		button = base.GetComponent<UIButton>();
	}

	private void OnClick() {
		if (button == null || !button.enabled) {
			return;
		}
		if (buttonClickListener != null)
		{
			buttonClickListener.OnButtonClick(base.name, buttonId);
		}
		else
		{
			Singleton<UIEventManager>.Instance.HandleEvent(base.name, buttonId);
		}
	}
}
