/*
 * Base for dialogs. Awake makes sure a DialogDismissListener and a UIPanel exist, so subclasses
 * that override Awake must call base.Awake first. Init sets the panel depth, and Dismiss starts
 * the closing animation and tells UIStateManager to drop the dialog by Key.
 */
using UnityEngine;

/// <summary>
/// 所有对话框的基类
/// </summary>
[RequireComponent(typeof(DialogDismissListener))]
[RequireComponent(typeof(UIPanel))]
public abstract class Dialog:MonoBehaviour
{
	protected DialogDismissListener dialogDismissListener;
	protected UIPanel uiPanel;
	
	//对话框的唯一id，用于区分
	public abstract string Key();

	//是否可以取消（按返回键可以取消，大多数情况可以取消，特殊情况不可取消，必须点击其他按钮）
	public bool isCancellable = true;

	public virtual void Awake()
	{
		dialogDismissListener = this.GetComponent<DialogDismissListener>();
		if (dialogDismissListener == null)
		{
			dialogDismissListener = gameObject.AddComponent<DialogDismissListener>();
		}
		uiPanel = this.GetComponent<UIPanel>();
		if (uiPanel == null)
		{
			uiPanel = gameObject.AddComponent<UIPanel>();
		}
	}

	public void SetOnFinished(EventDelegate del)
	{
		dialogDismissListener.SetOnFinished(del);
	}
	
	//对话框是否正在dismiss
	public bool IsDismissing()
	{
		return dialogDismissListener.IsDismissing();
	}
	
	//dismiss对话框
	public virtual void Dismiss()
	{
		// This guard makes repeated Dismiss calls notify UIStateManager only once for each
		// closing.
		if (!dialogDismissListener.IsDismissing())
		{
			// Enabling the listener first matters: if it was disabled, its OnEnable resets the
			// dismiss flag and replays the opening animation, and the Dismiss call after it then
			// reverses that.
			dialogDismissListener.enabled = true;
			dialogDismissListener.Dismiss();
			Singleton<UIStateManager>.Instance.DismissDialog(Key());
		}
	}
	
	//panelDepth控制对话框的覆盖问题
	public virtual void Init(int panelDepth)
	{
		uiPanel.depth = panelDepth;
		uiPanel.SetDirty();
	}
	
}
