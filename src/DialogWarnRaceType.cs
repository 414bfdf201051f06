/*
 * A blocking dialog describes the race type of the coming match with one of five preset texts and
 * an icon. Its OK button plays a sound, dismisses the dialog and runs "StartGame" on the UI state
 * manager.
 */
using UnityEngine;

public class DialogWarnRaceType : Dialog,OnButtonClickListener {
   public static string DialogName = "DialogWarnRaceType";

   public UIButton buttonOK;
   public UILabel textTitle;
   public UILabel textContent;
   public UISprite spriteRaceType;
   
   public const int WARNING_NO_NETWORK = 0;
   static string[] textWarn = new string[]{
	   "[000000]This match is [ff0000]Sprint Race[-], 6 racers compete for the top 3 prizes.\nShow them who is the champion![-]",
	   "[000000]This match is [ff0000]Knock Out Race[-], the last racer will be knocked out for every 20 seconds.\nDo not fall behind![-]",
	   "[000000]This match is [ff0000]1 V.S 1 Race[-], you have only one competitor.\nTry your best to take the first place![-]",
		"[000000]This match is [ff0000]Unlimited NOS Race[-], the NOS will be charged automatically.\nFree yourself to beat them all![-]",
		"[000000]This match is [ff0000]Throughout Race[-], all competitors need to finish the whole track.\nTime to prove yourself![-]",
   };
   
   public override string Key() {
		return DialogName;
   }
   
   public override void Awake() 
   {
   		base.Awake();
   		GameHelper.InitButtonClickListener(buttonOK, 10001, this);
   		isCancellable = false;
   }
   
   public void Show(int raceType)
   {
		// Race types are 1-based and the clamp keeps any value on a valid text. For example, type
		// 0 gives index -1, which becomes 0, and type 9 gives index 8, which becomes 4.
		int idx = raceType -1;
		idx = Mathf.Clamp(idx, 0, textWarn.Length-1);
		
		textContent.text = textWarn[idx];
		textContent.color = Color.white;
		// The icon name uses the raw, unclamped race type, so an out-of-range type still looks up
		// "ICON_MatchType" plus that number.
		spriteRaceType.spriteName = "ICON_MatchType" + raceType;
		
		Debug.Log("dialog race type: show");
		// Marks the panel dirty so the new text and sprite are redrawn.
		uiPanel.SetDirty();
   }
   
   public void OnButtonClick(string buttonName, int buttonId)
   {
		switch(buttonId)
		{
			case 10001:
				SoundManager.PlaySound(0, true, false);
				Dismiss();
				
				Singleton<UIStateManager>.Instance.RunFunction("StartGame", -1);
				break;
		}
   }
}
