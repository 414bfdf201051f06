/*
 * Daily login reward dialog with one slot per entry in buttonBonus. Awake finds each slot's child
 * widgets, fills in the day title and reward, and gives each claim button its day index as id; the
 * close button gets id 100. Init calls ShowDailyBonus, which asks Platform for the day that can be
 * claimed today and paints every slot as claimed, claiming or still to claim. A claim click pays
 * the reward through GamePreferences, moves the platform counter forward, and sets bonusIndex to
 * -1 so the dialog cannot pay again.
 */
using UnityEngine;

public class DailyBonusManager : Dialog, OnButtonClickListener {



	public static string DialogName = "DialogDailyBonus";

	/// <summary>
	/// These three status values are only read by SetBg to choose the sprites.
	/// </summary>
	private const int CLAIMED = 0;
	private const int CLAIMING = 1;
	private const int TOCLAIM = 2;

	public GameObject buttonClose;
	/// <summary>
	/// Each entry must have the children image, bg, bg2, price, title and button, and the slot
	/// count comes from the length of this array.
	/// </summary>
	public Transform[] buttonBonus;//[7];

	private int dayCount;
	private UILabel[] dayTitle;//  [7];
	private UILabel[] dayPrice;// [7];
	private UISprite[] dayImage; //[7];
	private UISprite[] dayBgImage;
	private UIButton[] buttonClaim;

	private int bonusIndex;

	public override void Awake() {
		base.Awake();
		// Id 100 is outside the day ids 0 to dayCount-1, which lets OnButtonClick tell the close
		// button from the claim buttons.
		GameHelper.InitButtonClickListener(buttonClose, 100, this);
		dayCount = buttonBonus.Length;
		dayImage = new UISprite[dayCount];
		dayPrice = new UILabel[dayCount];
		dayTitle = new UILabel[dayCount];
		buttonClaim = new UIButton[dayCount];
		dayBgImage = new UISprite[dayCount];
		for (int i = 0; i < dayCount; i++)
		{
			// A null slot leaves null entries at that index in every parallel array.
			if (buttonBonus[i] == null)
			{
				continue;
			}
			UISprite image = buttonBonus[i].FindChild("image").GetComponent<UISprite>();
			dayImage[i] = buttonBonus[i].FindChild("bg").GetComponent<UISprite>();
			dayBgImage[i] = buttonBonus[i].FindChild("bg2").GetComponent<UISprite>();
			dayPrice[i] = buttonBonus[i].FindChild("price").GetComponent<UILabel>();
			dayTitle[i] = buttonBonus[i].FindChild("title").GetComponent<UILabel>();
			buttonClaim[i] = buttonBonus[i].FindChild("button").GetComponent<UIButton>();
			dayTitle[i].text = "DAY " + (i + 1);
			dayPrice[i].text = "" + Var.dailyReward[i];
			image.spriteName = Var.dailyRewardType[i] == 1 ? "ICON_silverCoins_1" : "ICON_goldCoins_2";
			GameHelper.InitButtonClickListener(buttonClaim[i], i, this);
		}
		isCancellable = false;

	}

	public override string Key() {
		return DialogName;
	}


	public override void Init(int panelDepth) {
		base.Init(panelDepth);
		ShowDailyBonus();
	}

	public void ShowDailyBonus() {
		bonusIndex = Platform.GetBonusCount();
		GameHelper.isShowingDailyBonus = true;
		Debug.Log("---bonus dialog init: "+bonusIndex);
		// A value of -1 means nothing can be claimed now. The streak is taken mod 7; for example,
		// 9 days already got gives 2, so slots 0 to 2 show as claimed and the others as to claim.
		if (bonusIndex == -1) {
			int continuousDay = Platform.GetBonusAlreadyGot () % 7;
			for (int i = 0; i < buttonBonus.Length; i++) {
				SetBg(dayImage[i],dayBgImage[i],i,i <= continuousDay ? CLAIMED : TOCLAIM);
				GameHelper.SetActive(buttonClaim[i],false);
			}
		} else {
			// For example, a count of 8 becomes 1: slot 1 is claiming, slot 0 is claimed, and
			// slots 2 to 6 are still to claim.
			bonusIndex = bonusIndex % 7;
			Singleton<UIStateManager>.Instance.ShowTopBarAnimation(false);
			SetBg(dayImage[bonusIndex],dayBgImage[bonusIndex],bonusIndex,CLAIMING);
			GameHelper.SetActive(buttonClaim[bonusIndex],true);
			for(int i =0 ;i < buttonBonus.Length; i++) {
				if (i==bonusIndex) {
					continue;
				}
				SetBg(dayImage[i],dayBgImage[i],i,i < bonusIndex ? CLAIMED : TOCLAIM);		
				GameHelper.SetActive(buttonClaim[i],false);
			}
		}
	}

	/// <summary>
	/// The first slot has no separate to-claim art, so any status other than CLAIMED shows its
	/// "now" sprites.
	/// </summary>
	private void SetBg(UISprite sprite, UISprite sprite2, int index, int status) {
		if (index == 0) {
			sprite.spriteName = status == CLAIMED ? "BG_day1get" : "BG_day1now";
			sprite2.spriteName = status == CLAIMED ? "BG_1" : "BG_2";
		} else if (index == 6) {
			if (status == CLAIMED) {
				sprite.spriteName = "BG_day7get";
				sprite2.spriteName = "BG_1";
			} else {
				sprite.spriteName = status == CLAIMING ? "BG_day7now" : "BG_day7";
				sprite2.spriteName = status == CLAIMING ? "BG_2" : "BG_3";
			}
		} else {
			if (status == CLAIMED) {
				sprite.spriteName = "BG_day2get";
				sprite2.spriteName = "BG_1";
			} else {
				sprite.spriteName = status == CLAIMING ? "BG_day2now" : "BG_day2";
				sprite2.spriteName = status == CLAIMING? "BG_2" : "BG_3";
			}
		}
	}

	public void OnButtonClick(string buttonName, int buttonId) {
		Debug.Log ("on button click: " + buttonId);
		if (buttonId == 100) {
			SoundManager.PlaySound (0, true, false);
			Dismiss();
		} else if (buttonId >= 0 && buttonId < dayCount && bonusIndex >= 0) {
			Platform.FlurryLogEventMap("View", "daily_bonus", "" + bonusIndex);
			SoundManager.PlaySound (0, true, false);
			GameHelper.SetActive(buttonClaim[bonusIndex], false);
			GamePreferences.Instance.SaveMoney(Var.dailyRewardType[bonusIndex], Var.dailyReward[bonusIndex]);
			Platform.SetBonusCount();
			SetBg(dayImage[bonusIndex], dayBgImage[bonusIndex], bonusIndex, CLAIMED);
			// Setting this to -1 blocks a second payout from the same dialog.
			bonusIndex = -1;
		}
	}

	public override void Dismiss() {
		base.Dismiss ();
		Singleton<UIStateManager>.Instance.ShowTopBarAnimation(true);
		GameHelper.isShowingDailyBonus = false;
	}

}
