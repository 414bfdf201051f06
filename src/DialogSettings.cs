/*
 * Settings dialog with toggles for music, sound, notifications and the direction arrow, plus a
 * choice between two control modes. Awake wires the buttons with ids 10 to 17 to this dialog. Each
 * handled click flips the stored preference and then calls ResetButtonStatus, which redraws every
 * toggle from current state, so the shown sprites always follow the data rather than the click.
 */
using UnityEngine;
/// <summary>
/// 设置对话框，可以查看开关，版权等信息
/// 玩家数据相关
/// 注意点：
/// 关于声音部分会在设计文档中单独议论
/// </summary>
public class DialogSettings : Dialog
	, OnButtonClickListener
{
	public static string DialogName = "DialogSetting";

    public UIButton buttonMusic;
    public UIButton buttonSound;
    public UIButton buttonNotification;
	public UIButton buttonDirectionGuide;
    public UIButton buttonCredits;
    public UIButton buttonControl0;
    public UIButton buttonControl1;
    public UIButton buttonClose;

    private Transform spriteControl0;
    private Transform spriteControl1;
	public override void Awake()
	{
		base.Awake();
        // The child named "Sprite" under each control button works as the mark for the selected
        // control mode.
        spriteControl0 = buttonControl0.transform.Find("Sprite");
        spriteControl1 = buttonControl1.transform.Find("Sprite");

		GameHelper.InitButtonClickListener(this.buttonMusic, 10, this);
		GameHelper.InitButtonClickListener(this.buttonSound, 11, this);
        GameHelper.InitButtonClickListener(this.buttonNotification, 12, this);
        GameHelper.InitButtonClickListener(this.buttonCredits, 13, this);
        GameHelper.InitButtonClickListener(this.buttonControl0, 14, this);
        GameHelper.InitButtonClickListener(this.buttonControl1, 15, this);
        GameHelper.InitButtonClickListener(this.buttonClose, 16, this);
		GameHelper.InitButtonClickListener(this.buttonDirectionGuide, 17, this);
    }
	

	public override string Key()
	{
		return DialogName;
	}
	
	public override void Init(int panelDepth)
	{
		base.Init(panelDepth);
        ResetButtonStatus();
	}

    private void ResetButtonStatus()
    {
        // The credits button is hidden again every time the status is refreshed.
        GameHelper.SetActive(buttonCredits, false);

        GamePreferences pref = GamePreferences.Instance;
        //1.根据按钮的开关显示按钮的状态
        SetOnOrOff(buttonMusic, "BT_on", "BT_off", pref.IsMusicOn);
        SetOnOrOff(buttonSound, "BT_on", "BT_off", pref.IsSoundOn);
        // Notification state is read from Platform, not from GamePreferences.
        SetOnOrOff(buttonNotification, "BT_on", "BT_off", Platform.IsNotificationOn());
        SetOnOrOff(buttonDirectionGuide, "BT_on", "BT_off", pref.IsDirectionArrowShow);
        
        // If ControlType matches neither mode, both marks keep their previous state.
        if (pref.ControlType == Var.CONTROL_TYPE_BUTTONSTEER)
        {
            GameHelper.SetActive(spriteControl0, true);
            GameHelper.SetActive(spriteControl1, false);
        }
        else if (pref.ControlType == Var.CONTROL_TYPE_SENSORSTEER)
        {
            GameHelper.SetActive(spriteControl0, false);
            GameHelper.SetActive(spriteControl1, true);
        }
    }

	public void OnButtonClick(string buttonName, int buttonId)
	{
		// The click sound plays before the switch, so it plays for every id, including ids with no
		// case.
		SoundManager.PlaySound(0, true, false);
		switch (buttonId)
		{
            case 16:
                Dismiss();
                break;
            case 10://开启关闭音乐
                GamePreferences.Instance.IsMusicOn = !GamePreferences.Instance.IsMusicOn;
                // Music has to be applied to MusicManager straight away. The sound toggle only
                // stores the preference.
                MusicManager.SetMusicOn(GamePreferences.Instance.IsMusicOn);
                ResetButtonStatus();
                break;
            case 11://开启关闭音效
                GamePreferences.Instance.IsSoundOn = !GamePreferences.Instance.IsSoundOn;
                ResetButtonStatus();
                break;
            case 12://开启关闭通告
                Platform.SetNotificationStatus(!Platform.IsNotificationOn());
                ResetButtonStatus();
                break;
            case 14://切换到操控方式0
                // Choosing the mode that is already active does nothing and skips the refresh.
                if (GamePreferences.Instance.ControlType == Var.CONTROL_TYPE_BUTTONSTEER) break;
                GamePreferences.Instance.ControlType = Var.CONTROL_TYPE_BUTTONSTEER;
                ResetButtonStatus();
                break;
            case 15://切换到操控方式1
                if (GamePreferences.Instance.ControlType == Var.CONTROL_TYPE_SENSORSTEER) break;
                GamePreferences.Instance.ControlType = Var.CONTROL_TYPE_SENSORSTEER;
                ResetButtonStatus();
                break;
			case 17://开启关闭方向指南
				GamePreferences.Instance.IsDirectionArrowShow = !GamePreferences.Instance.IsDirectionArrowShow;
				ResetButtonStatus();
				break;
		}
	}

    /// <summary>
    /// Normal, pressed and hover sprites are all set to the same image so the button does not flash
    /// the other state when touched.
    /// </summary>
    private void SetOnOrOff(UIButton button, string onSprite, string offSprite, bool onOrOff)
    {
        if (onOrOff)
        {
            button.normalSprite = onSprite;
            button.pressedSprite = onSprite;
            button.hoverSprite = onSprite;
        }
        else
        {
            button.normalSprite = offSprite;
            button.pressedSprite = offSprite;
            button.hoverSprite = offSprite;
        }
    }
}
