/// <summary>
/// 这个类管理游戏中按钮用到的id，便于检查和避免重复，同时易于界面和逻辑访问相同的id
/// </summary>
public class ButtonIds {

	/// <summary>
	/// ButtonClickListener reports clicks by GameObject name, so any code that matches a click
	/// against one of these strings only works while the scene object carries exactly that name.
	/// </summary>
	public const string BUTTON_COIN = "ui_TopMenu_Coin";
	public const string BUTTON_GOLD = "ui_TopMenu_Gold";
    public const string BUTTON_SETTING = "ui_TopMenu_Setting";
    public const string BUTTON_MENU_ACHIEVEMENT = "ui_TopMenu_Achievement";
    /// <summary>
    /// The value is "CarShop", which is a different string from BUTTON_CAR_SHOP ("UICarShop"), so
    /// the two constants cannot be swapped.
    /// </summary>
    public const string BUTTON_MENU_CARVIEW = "CarShop";							//新UI：商店板块
	public const string BUTTON_SHOW_COLOR_PALETTE = "showColorPalette";
    public const string BUTTON_VIEW_CAR_TAP = "UIViewCar";   						//新UI：选车板块

    //UIGuide
    public const string BUTTON_BACK = "btBack";   
    public const string BUTTON_PRE_CAR = "btPre";   
    public const string BUTTON_NEXT_CAR = "btNext";
    public const string BUTTON_MODE_TIME = "btModeTime";   
    /// <summary>
    /// "btPaint" is a separate name from BUTTON_CAR_SHOP_PAINT1 and BUTTON_CAR_SHOP_PAINT2
    /// ("btPaint1", "btPaint2"). A match on one does not catch the others.
    /// </summary>
    public const string BUTTON_CAR_SHOP_PAINT = "btPaint";   
    public const string BUTTON_TOPBAR_MAINMENU = "btTopbarMenu";
    public const string BUTTON_COLOR_PAINT_PRE = "btPalettePre";
    public const string BUTTON_COLOR_PAINT_NEXT = "btPaletteNext";
    /// <summary>
    /// Seven consecutive item names, item0 to item6, so a matching name can be built as "item" plus
    /// an index from 0 to 6.
    /// </summary>
    public const string ITEM_0 = "item0";
    public const string ITEM_1 = "item1";
    public const string ITEM_2 = "item2";
    public const string ITEM_3 = "item3";
    public const string ITEM_4 = "item4";
    public const string ITEM_5 = "item5";
    public const string ITEM_6 = "item6";
    public const string ITEM_BUTTON_PRICE = "price";

    //UICarShop
    public const string BUTTON_CAR_SHOP = "UICarShop";
    public const string BUTTON_CAR_SHOP_PAINT1 = "btPaint1";   
    public const string BUTTON_CAR_SHOP_PAINT2 = "btPaint2";   
    public const string BUTTON_CAR_SHOP_BUY = "btBuy";
    public const string BUTTON_CAR_SHOP_UPGRADE = "btUpgrade";
    public const string BUTTON_CAR_SHOP_EQUIP = "btEquip";

    //UIUpgrade
    public const string BUTTON_UPGRADE_PRE = "btUpgradePre";   
    public const string BUTTON_UPGRADE_NEXT = "btUpgradeNext";
    public const string BUTTON_UPGRADE_BUY = "btUpgradeBuy";
    public const string BUTTON_UPGRADE_SPEEDUP = "btUpgradeSpeedUp";

	//UIMainMenu
	public const string BUTTON_MENU_MODECAREER = "btModeCareer";
	public const string BUTTON_MENU_MOREGAMES = "btMoreGame";
    public const string BUTTON_MENU_SPECIALOFFER = "btSpecialOffer";
    public const string BUTTON_MENU_CARSHOP = "btShop";
	
	//UIGameResult
	public const string BUTTON_GAME_RETRY = "btGameRetry";
	public const string BUTTON_GAME_NEXT = "btGameNext";
	public const string BUTTON_GAME_MENU = "btGameMenu";
	public const string BUTTON_GAME_STORE = "btGameStore";
    /// <summary>
    /// The constant's name and its value differ. Code that uses this constant reacts to an object
    /// named "btFreeGold".
    /// </summary>
    public const string BUTTON_FREE_VIDEOADS = "btFreeGold";
	
	//UIGameLose
	public const string BUTTON_GAME_PAUSE_RETRY = "btPauseRestart";
	public const string BUTTON_GAME_PAUSE_RESUME = "btPauseResume";
    public const string BUTTON_GAME_PAUSE_QUIT = "btPauseQuit";
    public const string BUTTON_GAME_PAUSE_MUSIC = "btMusic";
    public const string BUTTON_GAME_PAUSE_SOUND = "btSound";
	public const string BUTTON_GAME_PAUSE_DIRECTION = "btDirection";
    public const string BUTTON_GAME_PAUSE_CONTROL0 = "btControl0";
    public const string BUTTON_GAME_PAUSE_CONTROL1 = "btControl1";

	//UITutorial
	public const string BUTTON_TUTORIAL = "panelTutorial";
	public const string BUTTON_TUTORIAL_OVER = "tutorialOver";
	public const string BUTTON_TUTORIAL_GAME_OVER = "tutorialGameOver";
	public const string BUTTON_TUTORIAL_OKNext ="tutorialOKNext";
	
	
	/// <summary>
	/// These integers are meant for buttonId, not for names. The add ids are 1 to 3 and the minus
	/// ids are 4 to 6, so each minus id is its add id plus 3; for example, max speed uses 1 and 4.
	/// </summary>
	public const int BUTTON_ADD_MAX_SPEED = 1;//＋表示加法
	public const int BUTTON_MINUS_MAX_SPEED = 4;//-表示减法

	public const int BUTTON_ADD_MAX_DRIFT_ANGLE = 2;//＋表示加法
	public const int BUTTON_MINUS_MAX_DRIFT_ANGLE = 5;//-表示减法
	 
	public const int BUTTON_ADD_MAX_STEER_ANGLE = 3;//＋表示加法
	public const int BUTTON_MINUS_MAX_STEER_ANGLE = 6;//-表示减法
	
	
	/// <summary>
	/// The in-game control ids continue at 8 to 12, and none of these constants takes 7. They stay
	/// clear of -1, which ButtonClickListener uses for "no id".
	/// </summary>
	public const int BUTTON_GAME_Pause = 8;
	public const int BUTTON_GAME_Reset = 9;
	public const int BUTTON_GAME_ChangeCamera = 10;
    public const int BUTTON_GAME_NITRO_L = 11;
    public const int BUTTON_GAME_NITRO_R = 12;

}
