/*
 * A task-briefing dialog shows the three task descriptions of a level, and its close button
 * dismisses it and asks the UI state manager to run "StartGame".
 */
using UnityEngine;

public class DialogTask : Dialog , OnButtonClickListener {
	public static string DialogName = "DialogTask";
   
   public UIButton buttonClose;
   public UILabel[] textTask;
   
   public override string Key() {
		return DialogName;
   }
   
   public override void Awake() 
   {
   		base.Awake();
   		// The dialog cannot be cancelled, so the close button is the only way out, and that button
   		// always starts the game.
   		isCancellable = false;
   		
   		GameHelper.InitButtonClickListener(buttonClose, 10001, this);
   }
   
   public void InitTask( DataLevel level)
   {
   		if(level == null)
   		{
   			return;
   		}
   		
   		// Expects at least three labels and at least three tasks on the level. A null level leaves
   		// the labels as they were.
   		for(int i=0; i< 3; i++)
   		{
   			textTask[i].text = DataLoader.GetTaskDesp(level.taskList[i]);
   		}
   }
   
   public void OnButtonClick(string buttonName, int buttonId)
   {
		switch(buttonId)
		{
			case 10001:
				Dismiss();
				Singleton<UIStateManager>.Instance.RunFunction("StartGame", -1, null);
				break;
		}
   }
}
