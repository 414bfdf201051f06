/*
 * Holds game-wide constants and static lookup tables: event names; race, achievement, task,
 * upgrade and tutorial ids; scene and car tables; and random name and tip pools. Several tables
 * are parallel arrays read by index, so sceneName, sceneStorePos and sceneLightScale must keep the
 * same order and length, as must carNames and carYOffset. Layer numbers are looked up by name on
 * first access and cached in static fields. The static helpers translate between ids, scene names
 * and display strings, falling back to fixed defaults on unknown input.
 */
using UnityEngine;
using System;

public class Var {
	public const string DOWNLOAD_URL="http://cdn.example/v02/";
	public const string DOWNLOAD_URL_PC="http://cdn.example/pc/";
	public const int VERSION_DOWNLOAD=9;
	
	/// <summary>
	/// These are static fields rather than const, so they can be switched at runtime and every
	/// reader sees the new value.
	/// </summary>
	public static bool DOWNLOAD_zip_file=false;
	public static bool DOWNLOAD_FromServer=true;
	
	/// <summary>
	/// Event names as string constants; the Tutorial value is also used as a layer name by
	/// LAYER_Tutorial.
	/// </summary>
	public const string EVENT_ShowCar="ShowCar";
	public const string EVENT_ChangeCarColor="ChangeCarColor";
	public const string EVENT_ChangeCar="ChangeCar";
	public const string EVENT_StartGame="StartGame";
	public const string EVENT_GameOver="GameOver";
	public const string EVENT_CarCrash="CarCrash";
	public const string EVENT_GamePause="GamePause";
	public const string EVENT_GameResume="GameResume";
	public const string EVENT_ShowTutorial="Tutorial";
	public const string EVENT_HideTutorial="TutorialHide";
	public const string EVENT_LEAVE_GAMESCENE="LeaveGameScene";

	public const string NOS_TYPE_BLUE="NOSBlue";
	public const string NOS_TYPE_YELLOW="NOSYellow";
	public const float NOS_TIME_DELAY=2.0f;

	public const float timeElimination=20.0f;   // elimination race, elimination time
	public static bool drawCarGizmos=true;
	public static bool disableBuyColor=false;
	public static bool ENABLE_Nitro_Stop=true;

	// NGUI
	public const string LAYER_NGUI="NGUI";
	/// <summary>
	/// Unity Color channels run from 0 to 1, so 255/255 is full intensity; the X variant is the
	/// default grey at half alpha.
	/// </summary>
	public static Color buttonDefaultColorX=new Color(0.5f,0.5f,0.5f,0.5f);
	public static Color buttonDefaultColor=new Color(0.5f,0.5f,0.5f,255.0f/255.0f);
	public static Color buttonPressedColor=new Color(255.0f/255.0f,255.0f/255.0f,255.0f/255.0f,255.0f/255.0f);

	// achievements
	public const int ACHIEVEMENT_OnlineTime=1;
	public const int ACHIEVEMENT_WinInaRow=2;
	public const int ACHIEVEMENT_SceneNewYork=3;
	public const int ACHIEVEMENT_ScenePairs=4;
	public const int ACHIEVEMENT_SceneRio=5;
	public const int ACHIEVEMENT_SceneMoscow=6;
	public const int ACHIEVEMENT_Car_B=7;
	public const int ACHIEVEMENT_Car_A=8;
	public const int ACHIEVEMENT_Car_S=9;
	public const int ACHIEVEMENT_Car_C_All=10;
	public const int ACHIEVEMENT_Car_B_All=11;
	public const int ACHIEVEMENT_Car_A_All=12;
	public const int ACHIEVEMENT_Car_S_All=13;
	public const int ACHIEVEMENT_Car_All=14;
	// big achievements
	public const int ACHIEVEMENT_CrashTimes=15;
	public const int ACHIEVEMENT_Destroy=16;
	public const int ACHIEVEMENT_Failed=17;
	public const int ACHIEVEMENT_UpgradeCar=18;

	// tasks
	public const int TASK_CHAMPION=1;
	public const int TASK_TOP=2;
	public const int TASK_CRASH=3;
	public const int TASK_DESTROY=4;
	public const int TASK_TIME_LIMITED=5;
	public const int TASK_NO_CRASH=6;
	public const int TASK_DRIFT=7;
	
	/// <summary>
	/// Race types are 1-based; GetRaceName maps them onto raceTypeName.
	/// </summary>
	public const int RACE_TYPE_CLASSIC=0x1; // sprint race
	public const int RACE_TYPE_ELIMINATION=0x2; // knockout race
	public const int RACE_TYPE_1VS1=0x3; // 1 VS 1
	public const int RACE_TYPE_NOS=0x4; // nos race
	public const int RACE_TYPE_CIRCLE=0x5; // throughout race
	
	/// <summary>
	/// Shifts the 1-based type to an array index: RACE_TYPE_NOS (4) becomes index 3, "Unlimited
	/// NOS". Zero, negatives and values above 5 return an empty string.
	/// </summary>
	public static string GetRaceName(int raceType){
		raceType--;
		if(raceType<0 || raceType>=raceTypeName.Length){
			return "";
		}
		return raceTypeName[raceType];
	}
	
	/// <summary>
	/// Order must match the RACE_TYPE values, one entry per type.
	/// </summary>
	static string[] raceTypeName={"Sprint Race","Knockout Race","1 vs. 1","Unlimited NOS","Throughout Race"};

	// car camera path 
	public const float pathNodeDetectDistance=900.0f;

	public static int MAX_CAR_COUNT=18;
	
	// for special offer in shop
	public static string[] SpecialOfferCarName={"jy02","jy15"};
	public static int[] SpecialOfferCarIndex={1,1};
	public static int[] SpecialOfferPriceOld={150,400};
	public static int[] SpecialOfferPriceNew={50,200};
	
	// for buy car
	public const int BUY_TYPE_COIN=1;
	public const int BUY_TYPE_GOLD=2;
	
	// for buy car color
	public const int STATUS_COLOR_LOCK=0;
	public const int STATUS_COLOR_UNLOCKED=1;

	// car names in scene
	public static string[] carNames={
		"Garagejy10","Garagejy11","Garagejy12",	"Garagejy13",
		"Garagejy14","Garagejy15","Garagejy16","Garagejy01",
		"Garagejy02","Garagejy03","Garagejy04","Garagejy05",
		"Garagejy06","Garagejy07","Garagejy08","Garagejy09"};
	public static float[] carYOffset={
		0.6764374f,0.6752551f,0.7317719f,0.681499f,
		0.5959493f,0.9435217f,0.6425767f,-0.04435182f,
		-0.02958441f,0.7416029f,-0.03866243f,-0.01556396f,
		0.0199306f,0.05418682f,-0.02148390f,-0.01553392f};
	
	/// <summary>
	/// carIndex is only checked against the length of carYOffset; the offset itself is found by
	/// matching carName. Example: index 3 with "Garagejy01" returns -0.04435182 from position 7. An
	/// out-of-range index or an unknown name returns 0.
	/// </summary>
	public static float GetCarOffset(int carIndex,string carName){
		if(carIndex<0 || carIndex>=carYOffset.Length){
			return 0f;
		}
		for(int i=0;i<carNames.Length;i++){
			if(carNames[i].Equals(carName)){
				return carYOffset[i];
			}
		}
		return 0f;
	}
	
	// control
	public const int CONTROL_TYPE_BUTTONSTEER=0;
	public const int CONTROL_TYPE_SENSORSTEER=1;
	public const int CONTROL_TYPE_JOYSTICKSTEER=2;
	
	// ai
	public const float AI_MIN_BRAKE_KPH=75.0f;
	public const float AI_MIN_NITRO_DISTANCE=200.0f;
	
	// car
	public const int CAR_ANIMATION_FLIP_OVER=0;
	public const int CAR_ANIMATION_FLIP_LEFT_OVER=1;
	public const int CAR_ANIMATION_FLIP_RIGHT_OVER=2;
	public const int CAR_ANIMATION_FLIP_LEFT=3;
	public const int CAR_ANIMATION_FLIP_RIGHT=4;

	public const int MAX_COLOR_INDEX_COUNT=7;
	// upgrade the car
	public const int MAX_UPGRADE_LEVEL=5;
	public const int TYPE_UPGRADE_SPEED=0;
	public const int TYPE_UPGRADE_SUSPENSION=1;
	public const int TYPE_UPGRADE_TRANSMISSION=2;
	public const int TYPE_UPGRADE_NITRO=3;

	// tutorial (0-goodoldtimes)
	public const int TUTORIAL_0Welcome=0;
	public const int TUTORIAL_0Settings=1;
	public const int TUTORIAL_0Steer0=2;
	public const int TUTORIAL_0Steer1=3;
	public const int TUTORIAL_0Nitro0=4;

	// 1-LongestWay
	public const int TUTORIAL_1Drift0=6;
	public const int TUTORIAL_1Drift1=7;
	public const int TUTORIAL_1Drift2=8;

	// 2-SevenHells
	public const int TUTORIAL_2SevenHells=10;
	public const int TUTORIAL_GAMEOVER=11;

	// home, upgrade new car
	public const int TUTORIAL_MenuWelcome=12;
	public const int TUTORIAL_MenuShop=13;
	public const int TUTORIAL_Upgrade0=14;
	public const int TUTORIAL_Upgrade1=15;
	public const int TUTORIAL_Upgrade2=16;
	public const int TUTORIAL_Upgrade3=17;
	public const int TUTORIAL_UpgradeOver=18;
	public const int TUTORIAL_MenuCareer=19;
	/// <summary>
	/// Evaluates to 16 and is derived from TUTORIAL_2SevenHells, so it moves if that id changes.
	/// </summary>
	public const int TUTORIAL_Over=TUTORIAL_2SevenHells+6;
	
	public static bool UNLOCK_ALL_LEVELS=false;
	public static bool PURCHASE_IMMEDIATELY=false;
	
	// daily task
	// type{0--coin;1--gold;2--hp}
	public static int[] dailyRewardType={1,1,2,1,1,1,2};
	public static int[] dailyReward={500,1000,25,2000,4000,6000,75};
	
	// scene
	public const int SPEED_BASE=0;
	public const int TRANSMISSION_BASE=12;
	public const int MAX_TOPSPEED=200;
	public const float MAX_PROJECT_FAR_PLANE=8.0f;
	public const float MAX_ACCELERATION=2.5f;   // m/s2
	public const float MAX_CONTROL_SCORE=180.0f;
	public const float MAX_NITROACCELERATION=6.0f;  
	
	public static string[] seasonName={"New Car Arrived", 
		"Intense Resistance","Glory Road","Sports Car Zealot"};
	
	// name in scene editor
	public static string[] sceneName={"Scene0Loading",
		"Scene0MainMenu",
		"Scene0NewYorkDay",
		"Scene0NewYorkNight",
		
		"Scene1PairsDayX",
		"Scene1PairsNightX",
		
		"Scene2RioDayX",
		"Scene2RioNightX",

		"Scene3MoscowDayX",
		"Scene3MoscowNightX",
		
		"SceneGalaxy",
		"SceneGalaxyTest",
		"SceneTutorial"};
	
	/// <summary>
	/// Section names for scene ids 2–3 and 6–7, indexed by mapSection.
	/// </summary>
	static string[] nameNewYork={"Central Park","Enlightening","Modern Line"};
	static string[] nameRio={"Heat Pursuit","Miracle Land","Lunge March"};
	
	/// <summary>
	/// A 0 marks a scene that IsSceneLocal reports as local; the order matches sceneName.
	/// </summary>
	public static int[] sceneStorePos={
		0, 0, 0, 0, 
		1, 1, 1, 1,
		1, 1,
		0, 0, 0};
	
	public static int MAX_LEVEL_BIG_COUNT=3;
	public static int MAX_LEVEL_SMALL_COUNT=30;

	/// <summary>
	/// Lighting multipliers by scene index, read by GetSceneLightingScale.
	/// </summary>
	public static float[] sceneLightScale={
		1f, 1f, 0.89F, 0.9f,
		0.9f, 0.9f, 1.0f, 1.1f,
		0.9f, 1.1f, 1f, 1f, 1.2f};

	/// <summary>
	/// -1 means the layer has not been looked up yet.
	/// </summary>
	static int layer_road_mask = -1;
	static int layer_road = -1;
	static int layer_default = -1;
	static int layer_roadside = -1;
	static int layer_car = -1;
	static int layer_NOSEffect = -1;
	static int layer_carDamage = -1;
	static int layer_carNPC = -1;
	static int layer_objectSmall = -1;
	static int layer_objectMedium = -1;
	static int layer_objectBig = -1;
	static int layer_finishLine = -1;
	static int layer_tutorial = -1;
	
	/// <summary>
	/// Bit mask with only the Road layer's bit set, cached once computed; if Road is layer 8, the
	/// mask is 256.
	/// </summary>
	public static int LAYER_Road_Mask {
		get {
			if (layer_road_mask == -1)
			{
				layer_road_mask=1 << LAYER_Road;
			} 
			
			return layer_road_mask;
		}
	}

	/// <summary>
	/// LayerMask.NameToLayer returns -1 for an undefined name, which equals the sentinel, so a
	/// missing layer is looked up again on every access. The other layer properties follow the same
	/// pattern.
	/// </summary>
	public static int LAYER_Road {
		get {
			if (layer_road == -1) {
				layer_road=LayerMask.NameToLayer("Road");
			} 

			return layer_road;
		}
	}

	public static int LAYER_Default {
		get {
			if (layer_default == -1) {
				layer_default=LayerMask.NameToLayer("Default");
			} 

			return layer_default;
		}
	}
	
	public static int LAYER_RoadSide {
		get {
			if (layer_roadside == -1) {
				layer_roadside=LayerMask.NameToLayer("RoadSide");
			} 

			return layer_roadside;
		}
	}

	public static int LAYER_Car {
		get {
			if (layer_car == -1) {
				layer_car=LayerMask.NameToLayer("Car");
			} 

			return layer_car;
		}
	}

	public static int LAYER_NOSEffect {
		get {
			if (layer_NOSEffect == -1) {
				layer_NOSEffect=LayerMask.NameToLayer("NOSEffect");
			} 

			return layer_NOSEffect;
		}
	}
	
	public static int LAYER_CarDamage {
		get {
			if (layer_carDamage == -1) {
				layer_carDamage=LayerMask.NameToLayer("CarDamage");
			} 

			return layer_carDamage;
		}
	}

	public static int LAYER_CarNPC {
		get {
			if (layer_carNPC == -1) {
				layer_carNPC=LayerMask.NameToLayer("CarNPC");
			} 

			return layer_carNPC;
		}
	}

	public static int LAYER_ObjectSmall {
		get {
			if (layer_objectSmall == -1) {
				layer_objectSmall=LayerMask.NameToLayer("ObjectSmall");
			} 

			return layer_objectSmall;
		}
	}

	public static int LAYER_ObjectMedium {
		get {
			if (layer_objectMedium == -1) {
				layer_objectMedium=LayerMask.NameToLayer("ObjectMedium");
			} 

			return layer_objectMedium;
		}
	}

	public static int LAYER_ObjectBig {
		get {
			if (layer_objectBig == -1) {
				layer_objectBig=LayerMask.NameToLayer("ObjectBig");
			} 

			return layer_objectBig;
		}
	}

	public static int LAYER_FinishLine {
		get {
			if (layer_finishLine == -1) {
				layer_finishLine=LayerMask.NameToLayer("FinishLine");
			} 

			return layer_finishLine;
		}
	}
	
	/// <summary>
	/// Looks up the layer named by EVENT_ShowTutorial's value, "Tutorial".
	/// </summary>
	public static int LAYER_Tutorial {
		get {
			if (layer_tutorial == -1) {
				layer_tutorial=LayerMask.NameToLayer(EVENT_ShowTutorial);
			} 

			return layer_tutorial;
		}
	}
	
	/// <summary>
	/// Linear search over sceneName; the matching index selects the multiplier, and an unknown name
	/// gets 1.0.
	/// </summary>
	public static float GetSceneLightingScale(string sceneNameX) {
		for(int i=0;i<sceneName.Length;i++){
			if(sceneName[i].Equals(sceneNameX)){
				return sceneLightScale[i];
			}
		}
		return 1.0f;	
	}

	/// <summary>
	/// Ids below 2 or past the end log an error and fall back to the scene at index 2, so the
	/// result is always a playable scene name.
	/// </summary>
	public static string GetSceneName(int scene_id){
		if(scene_id>=sceneName.Length || scene_id<2){
			Debug.LogError("scene name error:");
			return sceneName[2];
		}
		
		return sceneName[scene_id];
	}

	/// <summary>
	/// Day and night ids share section names. For 2–3 and 6–7, mapSection indexes their arrays,
	/// with an empty string when out of range. For 4–5, section 0 gives one name and any other
	/// section the second. Id 12 is the training scene. Every other id, including unknown ones,
	/// uses the last pair.
	/// </summary>
	public static string GetSceneSectionName(int scene_id,int mapSection){
		if(scene_id==2 || scene_id==3){
			if(mapSection>=0 && mapSection<nameNewYork.Length){
				return nameNewYork[mapSection];
			}
			return "";
		}else if(scene_id==4 || scene_id==5){
			if(mapSection==0){
				return "Triangle Art";
			}else{
				return "The Tower";
			}
		}else if(scene_id==6 || scene_id==7){
			if(mapSection>=0 && mapSection<nameRio.Length){
				return nameRio[mapSection];
			}
			return "";
		}else if(scene_id==12){
			return "Training";
		}else{
			if(mapSection==0){
				return "Freezing Area";
			}else{
				return "Urban Highway";
			}
		}
	}
	
	/// <summary>
	/// Returns whether the named scene's sceneStorePos is 0. Names that Utils.isNull rejects log an
	/// error, and names not in sceneName return false.
	/// </summary>
	public static bool IsSceneLocal(string scene){
		if(Utils.isNull(scene))	{
			Debug.LogError("scene name error");
			return false;
		}
		
		for(int i=0;i<Var.sceneName.Length;i++){
			if(sceneName[i].Equals(scene)){
				return sceneStorePos[i]==0;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// True for any listed scene past index 1, meaning everything except the loading and main menu
	/// entries; unlisted names return false.
	/// </summary>
	public static bool IsSceneGame(string scene){
		if(Utils.isNull(scene))	{
			Debug.LogError("scene name error");
			return false;
		}
		
		for(int i=0;i<Var.sceneName.Length;i++){
			if(sceneName[i].Equals(scene)){
				return i>1;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Name pools read only by GetRandomRacerName.
	/// </summary>
	static string[] nameMale={"Aaron","Abbott","Adair","Adam","Baird","Baldwin","Bancroft","Caesar","Calvin","Carey",
		"Carl","Carr","Dana","Daniel","Darcy","Darnell","Earl","Ed","Eden","Edgar",
		 "Edmund","Edwiin","Egbert","Eli","Elijah","Elliot","Ellis","Gabriel","Gale","Gary",
		 "Hale","Haley","Hamiltion","Hardy","Harlan","Ian","Ingemar","Ingram","Jack","Jacob",
		 "James","Jared","Jason","Keith","Kelly","Ken","Lambert","Lance","Larry","Lawrence",
		 "Leif","Magee","Malcolm","Marlon","Nat","Nathan","Nathaniel","Neil","Ogden","Oliver",
		 "Page","Parker","Paddy","Patrick","Paul","Payne","Perry","Quentin","Rudolf","Rupert",
		 "Ryan","Sam","Sampson","Steven","Stev","Steward","Tab","Taylor","Ted","Ternence",
		 "Theobald","Tyler","Tyrone","Ulysses","Upton","Uriah","Valentine","Valentine","Verne","Vic",
		 "Victor","Vincent","Virgil","Vito","Vivian","Wade","Will","William","Willie","Wythe",
		 "Xavier","Yale","Yehudi","York","Yves","Zachary","Zebulon","Ziv"};
	
	static string[] nameFemale={"Ada","Adele","Agnes","Alice","Angel","Anna","Aura","Belle","Bessy","Blanche",
		"Carol","Catherine","Charlotte","Clara","Crystal","Daisy","Diana","Dora","Doris","Eden",
		"Eddina","Edith","Elizabeth","Ellie","Elsa","Erda","Eureka","Eve","Faith","Fion",
		"Flora","Freda","Georgia","Gloria","Grace","Hazel","Helen","Heidi","Hilda","Hillary",
		"Ingrid","Irene","Iris","Jane","Jessica", "Jill","Joyce","Judy","Karen","Kimberley",
		"Kristy","Laura","Linda","Liz","Louisa","Lucy","Maggie","Mary ","Mavis","May",
		"Mildrette","Mollie","Myron","Natalie","Nicole","Nina","Nora","Odelia","Olivia","Pamela",
		"Pandora","Pearl","Phoebe","Phoenix","Prima","Priscilla","Queenie","Rai","Rebecca","Rita",
		"Rosaline","Ruby","Sabrina","Sandy","Sharon","Shirley","Sophie","Stacey","Starry","Stephanie",
		"Susan","Teresa","Thora","Tina","Tristy","Una","Valentina","Vanessa","Venus","Veronica",
		"Vicky","Virginia","Vivien","Wendy","Winnie","Yettie","Zara","Zoe"};
	
	static string[] nameFamily={"Baker","Hunter","Carter","Smith","Cook","Miller","Turner","London","Hall","Kent",
		"Mill","Brook","Churchill","Hill","Lake","Field","Green","Wood","Well","Brown",
		"White","Longman","Short","Sharp","Hard","Yonng","Sterling","Back","Hand","Finger",
		"Brain","Bird","Bull","Fox","Hawk","Bush","Stock","Cotton","Reed","George",
		"Henry","David","Clinton","Macadam","St.Leger"};
	
	/// <summary>
	/// A Random.value below 0.5 picks a first name from the male pool, otherwise from the female
	/// pool; a family name is appended after a space. Random.Range with int bounds excludes the
	/// upper bound, so every index stays in range.
	/// </summary>
	public static string GetRandomRacerName()
	{
		string firstName=UnityEngine.Random.value<0.5?nameMale[UnityEngine.Random.Range(0,nameMale.Length)]:nameFemale[UnityEngine.Random.Range(0,nameFemale.Length)];
		return firstName+" "+nameFamily[UnityEngine.Random.Range(0,nameFamily.Length)];
	}
	
	/// <summary>
	/// Read only through GetTips.
	/// </summary>
	static string[] gameTips={
	    "Nitro will heavily increse the speed of your car.",
		"Feel difficult? Why not try another car?",
		"Upgrade can always make a car better.",
		"Do not forget to take the achievement rewards.",
		"Feel boring? Try to change another painting of your car.",
		"Do not afraid of failure, try to become strong.",
		"Upgrade is powerful, but it takes a little time to complete.",
		"Be careful when you are retrograding in the street.",
		"When you are drifting, never forget to cut the inside lane.",
		"Be sure to complete the missions of each stage."};
        
    /// <summary>
    /// Prefixes one random entry of gameTips with "Tips: ".
    /// </summary>
    public static string GetTips(){
    	return "Tips: "+gameTips[UnityEngine.Random.Range(0,gameTips.Length)];
    }
}
