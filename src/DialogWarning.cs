/*
 * A plain warning dialog with one close button. Show sets the message for a known warning type,
 * and closing plays a sound and dismisses the dialog without starting anything.
 */
using UnityEngine;

public class DialogWarning : Dialog,OnButtonClickListener {
   public static string DialogName = "DialogWarning";

   public UIButton buttonClose;
   public UILabel textTitle;
   public UILabel textContent;
   
   public const int WARNING_NO_NETWORK = 0;
    
   public override string Key() {
		return DialogName;
   }
   
   
   public override void Awake() 
   {
   		base.Awake();
   		
   		GameHelper.InitButtonClickListener(buttonClose, 10001, this);
   }
   
   
   public override void Init(int panelDepth){
   		base.Init(panelDepth);
   }
   
   public void Show(int warnType)
   {
		switch(warnType)
		{
			case WARNING_NO_NETWORK:
				// Any other warning type falls through to the default case and leaves whatever
				// text the label already held.
				textContent.text = "no network access!";
				break;
			default:
			
				break;
		}
   }
   
   public void OnButtonClick(string buttonName, int buttonId)
   {
		switch(buttonId)
		{
			case 10001:
				SoundManager.PlaySound(0, true, false);
				Dismiss();
				break;
		}
   }
}
