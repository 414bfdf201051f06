/*
 * An achievement screen state lists one current stage per achievement chain, sorted so that
 * claimable entries come first. It reuses or creates grid rows for the entries. Claim buttons
 * carry the achievement id plus 10000, and a click pays the reward, records the claim, then
 * rebuilds the list. Enter registers the click listener and builds the list. Exit unregisters the
 * listener, and PreExit plays the closing animation before Exit runs.
 */
using UnityEngine;
using System.Collections;
using System;

public class UIAchievementState : UICoroutineState,OnButtonClickListener {
   public static string StateName = "UIAchievementState";

	public GameObject itemPrefab;
	public UIScrollView uiScrollView;
	public UIGrid grid;
	
	public UIPanel uiScrollViewPanel;
	
	private Transform[] achievementList;
	
	private Animation containerAnimation;

	
	private void UpdateScrollView(bool checkCompletedStatus)
	{
		ItemAchievement[] list = DataLoader.achievementList;
		
		if(list == null)return;
		
		if(checkCompletedStatus)
		{
			// When asked, preferences and achievement statuses are refreshed first, so the
			// completed flags are current before the list is built.
			GamePreferences.Instance.Update();
			DataLoader.UpdateAchievementStatus();
		}
		
		Vector2 panelClipOffset = uiScrollView.panel.clipOffset;
		Debug.Log("panel offset: " + panelClipOffset);
		ArrayList slist = new ArrayList();
		ItemAchievement last = null;
		
		for(int i=0; i< list.Length; i++)
		{
			ItemAchievement item = list[i];
			if(item == null)continue;
			
			// Relies on entries with the same id_big being next to each other. Each run of id_big
			// values gives one entry.
			if(last != null && last.id_big != item.id_big)
			{
				slist.Add(last);
				last = null;
			}
			
			// Moves to a later stage only while the current pick is claimed. For example, stages 1
			// and 2 claimed and stages 3 and 4 open gives stage 3. If every stage is claimed, the
			// last one is shown.
			if(last == null ||
				(item.id_big == last.id_big && item.id_small > last.id_small && last.isClaimed)
			)
			{
				last = item;
			}
		}
		if(last != null)
		{
			slist.Add(last);
		}
		
		int count = grid.transform.childCount;
		
		// Sorting uses ItemAchievement.CompareTo.
		slist.Sort();
		
		for(int i=0; i< slist.Count; i++)
		{
			ItemAchievement achievement = slist[i] as ItemAchievement;
			
			// With an empty grid, new rows are created. Otherwise row i is reused, which expects
			// the grid to already hold at least as many rows as entries.
			AddItem(achievement, count == 0 ? null: grid.transform.GetChild(i));
		}
		
    	grid.repositionNow = true;
    	
		uiScrollView.panel.Invalidate(true);
		uiScrollView.ResetPosition();
	}
	
	void AddItem(ItemAchievement achievement, Transform item)
	{
		if(item == null)
		{
			item = NGUITools.AddChild(grid.gameObject, itemPrefab).transform;
		}
			
		UISprite icon = item.FindChild("icon").GetComponent<UISprite>();
		UILabel textDesp = item.FindChild("bg/textDesp").GetComponent<UILabel>();
		UILabel textName = item.FindChild("bg/textName").GetComponent<UILabel>();
		UILabel textProgress = item.FindChild("bg/count").GetComponent<UILabel>();
		Transform completed = item.FindChild("bg/completed");
		
		UILabel textReward = item.FindChild("bg/coinSprite/Label").GetComponent<UILabel>();
		UISprite spriteReward = item.FindChild("bg/coinSprite").GetComponent<UISprite>();
		
		ButtonClickListener listener = item.FindChild("bg/button").GetComponent<ButtonClickListener>();
		
		icon.spriteName = achievement.icon_name;
		textDesp.text = achievement.desp;
		textName.text = achievement.name;
		// Reward type 1 shows the coin icon, and any other type shows the gold icon.
		spriteReward.spriteName = achievement.rewardType == 1 ? "ICON_Coin" : "ICON_Gold" ;
		textReward.text = "" + achievement.rewardCount;
		// The offset of 10000 marks the button as a claim button, and OnButtonClick subtracts it
		// to get the id back.
		listener.buttonId = achievement.id + 10000;

		// Claimed rows show only the completed mark. Completed but unclaimed rows show only the
		// claim button. Incomplete rows show only the progress text.
		if(achievement.isClaimed)
		{
		    GameHelper.SetActive(listener, false);
		    GameHelper.SetActive(textProgress, false);
		    GameHelper.SetActive(completed, true);
		}
		else if(achievement.isCompleted)
		{
		    GameHelper.SetActive(listener, true);
		    GameHelper.SetActive(textProgress, false);
		    GameHelper.SetActive(completed, false);
		}
		else
		{
	    	GameHelper.SetActive(listener, false);
	    	GameHelper.SetActive(completed, false);
	    	GameHelper.SetActive(textProgress, true);
	    	
	    	textProgress.text = achievement.count_completed + "/" + achievement.count;
	    	textProgress.color = Color.white;
		}
	}
	
	/// <summary>
	/// Updates the scroll position and invalidates the panel every frame.
	/// </summary>
	public void Update()
	{
		uiScrollView.UpdatePosition();
		uiScrollViewPanel.Invalidate(true);
	}
	
	public void OnButtonClick(string buttonName, int buttonId)
	{
		try{
		Debug.Log("onbuttonclick:" + buttonName + " id:" + buttonId);
		// Ids of 10000 and above are claim buttons.
		if(buttonId >= 10000)
		{
			SoundManager.PlaySound(0, true, false);
			int achieveId = buttonId-10000;
		    ItemAchievement achievement = DataLoader.GetAchievement(achieveId);
		    
		    if(achievement != null)
		    {
	    		achievement.isClaimed = true;
				
				Platform.FlurryLogEventMap("Achievement", "Achievement_Claim", "" + achieveId);
				
                // The reward is saved before the claim is recorded. A daily achievement is
                // recorded only for today, and any other achievement is recorded permanently.
                GamePreferences.Instance.SaveMoney(achievement.rewardType, achievement.rewardCount);
				if(achievement.dailyRefresh)
		    	{
		    		GamePreferences.Instance.CollectAchievementToday((achieveId));
		    	}
		    	else
		    	{
		    		GamePreferences.Instance.CollectAchievement((achieveId));
		    	}
				
				// Rebuilds without rechecking status. The claimed flag was already set in memory
				// above.
				UpdateScrollView(false);
			}
		}
		}
		catch(Exception e){
			Debug.Log(e.StackTrace);
		}
	}
	
   public override string Key() {
       return StateName;
   }
   
   public override void Enter (UIState preState, bool isBack, params object[] objects)
   {
		if(containerAnimation == null)
		{
			// The container animation is looked up once and cached for the enter and exit
			// animations.
			containerAnimation = transform.Find("Container").GetComponent<Animation>();
		}
		
		NGUITools.SetActive(gameObject, true);
		// This registration is paired with the unregister call in Exit.
		Singleton<UIEventManager>.Instance.RegisterListener(OnButtonClick);
		
		UpdateScrollView(true);
		
		Platform.ShowFeatureView();
		
		 GameHelper.PlayUICenterInOutAnimation(containerAnimation, true, isBack);
   }
   
   public override void PreExit (UIState nextState, bool isBack, params object[] objects)
   {
	 	Singleton<UIStateManager>.Instance.ShowTopBarAnimation(false);
   
   		GameHelper.PlayUICenterInOutAnimation(containerAnimation, false, isBack);
   }
   
   public override void Exit (UIState nextState, bool isBack, params object[] objects)
   {
   		Platform.HideFeatureView();
		NGUITools.SetActive(gameObject, false);
		Singleton<UIEventManager>.Instance.UnRegisterListener(OnButtonClick);
   }
   
  
}
