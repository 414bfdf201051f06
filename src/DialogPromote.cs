/*
 * Promotes the current special offer. Init loads the offer's image, Update shows its remaining
 * time each frame, and Buy closes the dialog and starts billing.
 */
using UnityEngine;

public class DialogPromote : Dialog, OnButtonClickListener 
{
	public static string DialogName = "DialogPromote";

	public GameObject buttonCancel;
	public GameObject buttonBuy;
	public UITexture textureSpecialOffer;
	public UILabel textCountingDown;
	
	public static int specialOfferIndex = 0;

	public override string Key()
	{
		return DialogName;
	}

	public override void Awake ()
	{
		base.Awake ();

		GameHelper.InitButtonClickListener(buttonCancel, 11, this);	
		GameHelper.InitButtonClickListener(buttonBuy, 12, this);
	}

	public override void Init (int panelDepth)
	{
		base.Init (panelDepth);

		specialOfferIndex = GamePreferences.Instance.GetSpecialOfferIndex();
		// An index of -1 means there is no offer, so the dialog closes before loading anything.
		if(specialOfferIndex == -1)
		{
			Dismiss();
			return;
		}

		Texture2D texture = (Texture2D)Resources.Load("image/SpecialOffer" + specialOfferIndex, typeof(Texture2D));
		textureSpecialOffer.mainTexture = texture;
	}
	
	void Update()
	{
		if(textCountingDown == null)
			return;
		textCountingDown.text = Utils.FormatTimeWithHour(GamePreferences.Instance.GetSpecialOfferTime(specialOfferIndex));
	}
	
	public void OnButtonClick(string buttonName, int buttonId)
	{
		switch(buttonId)
		{
		case 11:
		{
			Dismiss();
			break;	
		}
		case 12:
		{
			Dismiss();
			// The product id is built from the index. For example, index 2 bills gift2, matching
			// the image image/SpecialOffer2.
			Platform.Billing("gift" + specialOfferIndex);
			break;							
		}
		}
	}
}
