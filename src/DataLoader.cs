/*
 * Loads the game's static tables from comma-separated text assets under Resources/data and keeps
 * them in static fields: cars with their upgrade curves, achievements, and four seasons of twenty
 * levels with their AI racers. LoadDatas runs the loaders at most once, in the order cars,
 * achievements, maps. That order matters because the level AI rows resolve car codes through the
 * dictionary that the car loader fills. Saved progress from GamePreferences is merged in during
 * loading, and UpdateDataLevels and UpdateAchievementStatus can refresh it later. GetLevel and the
 * car getters call LoadDatas first, so the first access to any of them starts loading. Two XML
 * helpers read and write position, rotation and scale nodes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

public class DataLoader
{
	public const int MAP_TYPE_NORMAL = 0;
	public const int MAP_TYPE_REWARD = 1;
	public const int MAP_TYPE_GIFT = 2;
	public const int TARGET_TYPE_STATIC = 0;
	public const int TARGET_TYPE_DYNAMIC = 1;
	public const int MAP_SEASON_COUNT = 4;
	/// <summary>
	/// Number of comma-separated columns that each AI racer takes in a levelai row.
	/// </summary>
	private const int RACER_WIDTH = 6;
	public static ItemAchievement[] achievementList;
	public static DataSeason[] mapSeasons;
	private static DataCar[] carDataArray;
	/// <summary>
	/// Set at the very start of LoadDatas, so every later call returns at once, including after a
	/// load that threw.
	/// </summary>
	private static bool levelLoaded = false;
	/// <summary>
	/// Maps a car code to its row index in carInit. LoadCarData fills it, and GetCarIndex reads it,
	/// including when level AI racers are resolved.
	/// </summary>
	private static Dictionary<string, int> carDict = new Dictionary<string, int>();
	/// <summary>
	/// Per-car Z offsets indexed by car row; any row past the end of this table gets 0 in
	/// LoadCarData.
	/// </summary>
	private static float[] zOffset = {0.03296471f, 0, -0.5153513f, -0.1802902f, -0.2575579f, -0.3410854f, -0.379838f, -0.1287785f, -0.3348246f,-0.2058086f,-0.3478212f,-0.3443236f,-0.567874f,-0.2647195f,-0.4254284f,-0.4670177f};
	/// <summary>
	/// Levels per season; loading and UpdateDataLevels both assume that every season has exactly
	/// this many.
	/// </summary>
	private static int mapSeasonLevelCount = 20;

	//achievement
	public static ItemAchievement GetAchievement(int id)
	{
		// Linear search on the combined id (id_big*100+id_small). Returns null when the list is
		// not loaded or no entry matches.
		if(achievementList == null)return null;
		for(int i=0;i<achievementList.Length;i++){
			if(achievementList[i]==null)continue;
			if(achievementList[i].id==id){
				return achievementList[i];
			}
		}
		return null;
	}
	/// <summary>
	/// Recomputes progress for each achievement that is neither claimed nor completed, and marks it
	/// completed once progress reaches its target. Completion is one-way: completed entries are
	/// skipped on later calls, so their progress stops updating. Returns without changes when the
	/// list is not loaded or GamePreferences has no instance.
	/// </summary>
	public static void UpdateAchievementStatus()
	{
		ItemAchievement[] list=achievementList;
		if(list==null)return;
		GamePreferences gamePref = GamePreferences .Instance ;
		if(gamePref==null)return;
		// Called before the loop, ahead of the carCount and carOwnedCount reads below.
		gamePref.UpdateKindCarCount();
		for(int i=0;i<list.Length;i++){
			if(list[i]==null ||list[i].isClaimed||list[i].isCompleted)continue;
			int id=list[i].id_big;
			// Scene achievements map to scene indexes 0 to 3; the counter achievements pass the
			// big id itself to GetAchievementCount. A big id that matches no case keeps its old
			// count_completed but is still checked against the target below.
			switch(list[i].id_big){
			case Var.ACHIEVEMENT_SceneNewYork:
				list [i].count_completed=gamePref.GetSceneFinished(0,list[i].dailyRefresh);
				break;
			case Var.ACHIEVEMENT_ScenePairs:
				list [i].count_completed=gamePref.GetSceneFinished(1,list[i].dailyRefresh);
				break;
			case Var.ACHIEVEMENT_SceneRio:
				list [i].count_completed=gamePref.GetSceneFinished(2,list[i].dailyRefresh);
				break;
			case Var.ACHIEVEMENT_SceneMoscow:
				list [i].count_completed=gamePref.GetSceneFinished(3,list[i].dailyRefresh);
				break;
			case Var.ACHIEVEMENT_WinInaRow:
			case Var.ACHIEVEMENT_CrashTimes:	
			case Var.ACHIEVEMENT_Destroy:
			case Var.ACHIEVEMENT_Failed:
				list [i].count_completed=gamePref.GetAchievementCount(id,list[i].dailyRefresh,0);
				break;
			case Var.ACHIEVEMENT_UpgradeCar:
				list [i].count_completed=gamePref.GetAllUpgradeCarCount();
				break;
			// The single and All variants of a grade read the same carCount slot, so they differ
			// only in their target count.
			case Var.ACHIEVEMENT_Car_A:
			case Var.ACHIEVEMENT_Car_A_All:
				list[i].count_completed=gamePref.carCount[0];
				break;
			case Var.ACHIEVEMENT_Car_B:
			case Var.ACHIEVEMENT_Car_B_All:
				list[i].count_completed=gamePref.carCount[1];
				break;
			case Var.ACHIEVEMENT_Car_C_All:
				list[i].count_completed=gamePref.carCount[2];
				break;
			case Var.ACHIEVEMENT_Car_S:
			case Var.ACHIEVEMENT_Car_S_All:
				list[i].count_completed=gamePref.carCount[3];
				break;
			case Var.ACHIEVEMENT_Car_All:
				list[i].count_completed=gamePref.carOwnedCount;
				break;
			}
			if(list[i].count_completed>=list[i].count){  
				list[i].isCompleted=true;
			}
		}
	}

	/// <summary>
	/// Builds the text for a level task. The crash and destroy texts add a plural s only when count
	/// is above 1: count 1 gives "Destroy 1 car" and count 3 gives "Destroy 3 cars". A null task or
	/// an unknown type gives an empty string.
	/// </summary>
	public static string GetTaskDesp(DataTask task)
	{

		if(task==null)return string.Empty;
		switch(task.type){
		case Var.TASK_CHAMPION:
			return "Win the champion";
		case Var.TASK_TOP:
			return "Win Top 2";
		case Var.TASK_CRASH:
			return string.Format("Crash no more than {0} time"+(task.count>1?"s":string.Empty),task.count);
		case Var.TASK_DESTROY:
			return string.Format("Destroy {0} car"+(task.count>1?"s":string.Empty),task.count);
		case Var.TASK_TIME_LIMITED:
			return string.Format("Finish in {0} seconds",task.count);
		case Var.TASK_NO_CRASH:
			return "No Crash";
		case Var.TASK_DRIFT:
			return string.Format("Drift {0} meters",task.count);
		}
		return string.Empty;
	}
	/// <summary>
	/// True when at least one achievement is completed but not yet claimed; false when the list is
	/// not loaded.
	/// </summary>
	public static bool HasAchievementNotCollected()
	{
		ItemAchievement[] list=achievementList;
		if(list==null)return false;
		for(int i=0;i<list.Length;i++){
			if(list[i]==null)continue;
			if(list[i].isCompleted && !list[i].isClaimed){
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// Returns the level at the given season and level index. With check true, out-of-range indexes
	/// give null. With check false, the arrays are indexed directly, so a bad index throws.
	/// </summary>
	public static DataLevel GetLevel(bool check,int seasonIndex,int levelIndex){
		LoadDatas();
		if(check){
			if(mapSeasons == null)
				LoadDatas();
			if(seasonIndex<0 || seasonIndex>=mapSeasons.Length) return null;
			if(mapSeasons[seasonIndex].levels==null || levelIndex<0 || levelIndex>=mapSeasons[seasonIndex].levels.Length) return null;
			
		}

        return mapSeasons[seasonIndex].levels[levelIndex];
	}
	/// <summary>
	/// Rereads saved progress for one level and rebuilds its season's star and rank totals from all
	/// of that season's levels. The level key is seasonIndex*1000+levelIndex, the same key
	/// LoadMapLevelData uses; for example, season 2, level 5 gives 2005.
	/// </summary>
	public static void UpdateDataLevels(int seasonIndex, int levelIndex){
		GamePreferences gamePref = GamePreferences.Instance;
		int levelKey=seasonIndex*1000+levelIndex;
		//update individual level
		mapSeasons[seasonIndex].levels[levelIndex].finished=gamePref.GetLevelFinished(levelKey);
		mapSeasons[seasonIndex].levels[levelIndex].star_get=gamePref.GetLevelStar(levelKey);
		mapSeasons[seasonIndex].levels[levelIndex].rank=gamePref.GetLevelRank(levelKey);

		//update this season
		mapSeasons[seasonIndex].star_got=0;
		mapSeasons[seasonIndex].rank1_got=0;
		mapSeasons[seasonIndex].rank2_got=0;
		mapSeasons[seasonIndex].rank3_got=0;
		for(int i=0;i<DataLoader.mapSeasonLevelCount;i++)
		{
			DataLevel level=mapSeasons[seasonIndex].levels[i];
			mapSeasons[seasonIndex].star_got+=level.star_get;
			mapSeasons[seasonIndex].rank1_got+=(level.rank==1?1:0);
			mapSeasons[seasonIndex].rank2_got+=(level.rank==2?1:0);
			mapSeasons[seasonIndex].rank3_got+=(level.rank==3?1:0);
		}
		// The running totals from this season on take the new stars.
		for(int i=seasonIndex;i<mapSeasons.Length;i++)
			mapSeasons[i].star_got_all=mapSeasons[i].star_got+(i>0?mapSeasons[i-1].star_got_all:0);
	}


	/// <summary>
	/// Returns the shared array itself, which holds one entry per loaded car row.
	/// </summary>
	public static DataCar[] GetCarDataArray(){
		LoadDatas();
		return carDataArray;
	}
	
	/// <summary>
	/// Finds the car whose index field matches. LoadCarData sets index equal to array position, so
	/// the match is at that position. Returns null when the index is out of range or nothing is
	/// loaded.
	/// </summary>
	public static DataCar GetCarData(int carIndex){
		LoadDatas();
        if (carDataArray == null || carIndex < 0 || carIndex >= carDataArray.Length)return null;
        for (int i = 0; i < carDataArray.Length; i++)
        {
            if (carDataArray[i] == null) continue;
            if(carDataArray[i].index==carIndex)return carDataArray[i];
        }
        return null;
	}
	/// <summary>
	/// Returns the row index for a car code. An unknown code gives 0 because TryGetValue leaves the
	/// out value at its default, so such codes resolve to the first car.
	/// </summary>
	public static int GetCarIndex(string carcode){
		int index = 0;
		carDict.TryGetValue(carcode,out index);
		return index;
	}
	/// <summary>
	/// Runs the three loaders at most once. An exception in any loader is logged and stops the
	/// loaders after it, and the finished message is logged either way.
	/// </summary>
	public static void LoadDatas(){
		if(levelLoaded) return;
		levelLoaded = true;

        try
        {
            LoadCarData();
            LoadAchievementData();
	        LoadMapLevelData();

        }
        catch (Exception e)
        {
            Debug.LogError(e.StackTrace);
        }
		Debug.Log("load data finished!!!");
	}
	/// <summary>
	/// Parses carInit: the first line is a header and every later line is one car. Loading stops at
	/// the first line with fewer than 26 fields or an empty code, and Var.MAX_CAR_COUNT becomes the
	/// number of cars read before that line.
	/// </summary>
	private static void LoadCarData(){
		TextAsset data = (TextAsset)Resources.Load("data/carInit",typeof(TextAsset));
		// Splits on line feeds; when that yields a single piece, the text is split on carriage
		// returns instead. Every loader below repeats the same split.
		String[] lines = data.text.Split("\n"[0]);
		int count = lines.Length-1;
		if(count<=0){
			lines = data.text.Split("\r"[0]);
			count = lines.Length-1;
		}
		
		DataCar[] tempDatas = new DataCar[count];
		Var.MAX_CAR_COUNT = count;
		for(int i=1;i<=count;i++){
			int ii = i-1;
			String[] items = lines[i].Split(',');
			if(items.Length<26 || Utils.isNull(items[0])){
				
				Var.MAX_CAR_COUNT = ii;
				break;
			}
			//0-carCode,1-displayName,2-grade,3-buyType,4-buyPrice,5-topSpeed,6-maxAcceleration,7-nitroAcceleration,8-driftNitroRatio,9-brakeAcceleration,10-driftAcceleration,11-maxSteerAngle(diff),12-estMaxAccelTime(diff),13-controlScore(param),14-initScore,15-maxScore,16-offset
			carDict.Add(items[0],ii);
			
			tempDatas[ii] = new DataCar();
			tempDatas[ii].index = ii;
			tempDatas[ii].carCode = items[0];
			tempDatas[ii].carName = items[1];
			tempDatas[ii].carLevel = items[2].Trim();
			tempDatas[ii].buyType = Utils.parseInt(items[3]);
			tempDatas[ii].buyPrice = Utils.parseInt(items[4]);
			
			tempDatas[ii].topSpeed = Utils.parseInt(items[5]);
			tempDatas[ii].maxAcceleration = float.Parse(items[6], CultureInfo.InvariantCulture);
			tempDatas[ii].nitroAcceleration = float.Parse(items[7], CultureInfo.InvariantCulture);
			tempDatas[ii].driftNitroRatio = float.Parse(items[8], CultureInfo.InvariantCulture);
			tempDatas[ii].brakeAcceleration = float.Parse(items[9], CultureInfo.InvariantCulture);
			tempDatas[ii].driftAcceleration = float.Parse(items[10], CultureInfo.InvariantCulture);
			tempDatas[ii].maxSteerAngle = float.Parse(items[11], CultureInfo.InvariantCulture);
			tempDatas[ii].maxAccelTime = float.Parse(items[12], CultureInfo.InvariantCulture);
			tempDatas[ii].controlScore = Utils.parseInt(items[13]);
			tempDatas[ii].initScore = Utils.parseInt(items[14]);
			tempDatas[ii].maxScore = Utils.parseInt(items[15]);
			tempDatas[ii].offsetY = float.Parse(items[16], CultureInfo.InvariantCulture);
			tempDatas[ii].offsetZ=(ii>=0 && ii<zOffset.Length)?zOffset[ii]:0;
			tempDatas[ii].colorIndex[0]=Utils.parseInt(items[17]);	
			tempDatas[ii].colorIndex[1]=Utils.parseInt(items[18]);	
			tempDatas[ii].colorIndex[2]=Utils.parseInt(items[19]);	
			tempDatas[ii].colorIndex[3]=Utils.parseInt(items[20]);	
			tempDatas[ii].colorIndex[4]=Utils.parseInt(items[21]);	
			tempDatas[ii].colorIndex[5]=Utils.parseInt(items[22]);
			tempDatas[ii].colorIndex[6]=Utils.parseInt(items[23]);

			// needDownload ends up true only when column 24 is 1 and Var.DOWNLOAD_FromServer is
			// also true.
			tempDatas[ii].needDownload = Utils.parseInt(items[24])==1;
			tempDatas[ii].cameraOffset=Utils.parseFloat(items[25]);
			tempDatas[ii].needDownload &= Var.DOWNLOAD_FromServer;

            // Grades A, B, C and S map to 0 to 3; any other grade leaves carLevelInt at its
            // default.
            if (tempDatas[ii].carLevel != null)
            {
                if (tempDatas[ii].carLevel.Equals("A"))
                {
                    tempDatas[ii].carLevelInt = 0;
                }
                if (tempDatas[ii].carLevel.Equals("B"))
                {
                    tempDatas[ii].carLevelInt = 1;
                }
                if (tempDatas[ii].carLevel.Equals("C"))
                {
                    tempDatas[ii].carLevelInt = 2;
                }
                if (tempDatas[ii].carLevel.Equals("S"))
                {
                    tempDatas[ii].carLevelInt = 3;
                }
            }
	        
		}
		// carDataArray must be assigned before LoadCarUpgradeParameters runs, because that method
		// writes into carDataArray[i]. Only the cars read before the stop are kept.
		carDataArray = new DataCar[Var.MAX_CAR_COUNT];
		for(int i=0;i<Var.MAX_CAR_COUNT;i++){
			carDataArray[i] = tempDatas[i];
            LoadCarUpgradeParameters(i, tempDatas[i].carCode);
		}
		{
			// Resolves the special-offer car codes to row indexes; a code missing from carInit
			// maps to 0.
			int carIndex=0;
			for(int i=0;i<Var.SpecialOfferCarName.Length;i++)
			{
				carIndex=GetCarIndex(Var.SpecialOfferCarName[i]);
				Var.SpecialOfferCarIndex[i]=carIndex;
			}
		}
		
	}

    /// <summary>
    /// Reads the upgrade table named after the car code. Data rows start on the third line, and at
    /// most 20 are read. Every five rows form one of four groups, and each group is stored in six
    /// slots: slot 6g is a zero base and slots 6g+1 to 6g+5 hold running sums within the group.
    /// Prices, price types and times go one slot earlier, into slots 6g to 6g+4. Example: top speed
    /// steps 2, 3, 1 in group 0 give 2, 5, 6 in slots 1 to 3.
    /// </summary>
    public static void LoadCarUpgradeParameters(int ii, string carCode)
    {
        TextAsset data = (TextAsset)Resources.Load("data/" + carCode, typeof(TextAsset));
        String[] lines = data.text.Split("\n"[0]);
        int count = lines.Length - 1;
        if (count <= 0)
        {
            lines = data.text.Split("\r"[0]);
            count = lines.Length - 1;
        }
        // Four groups of six slots give the 24-entry arrays. The nitro, brake, drift, steer and
        // control arrays each hold one 6-entry curve.
        int upgradeCount = 6;
        int arrayCount = 4 * upgradeCount;
        carDataArray[ii].upgradePriceType = new int[arrayCount];
        carDataArray[ii].upgradePrice = new int[arrayCount];
        carDataArray[ii].upgradeTime = new int[arrayCount];
        carDataArray[ii].upgradeTopSpeed = new int[arrayCount];
        carDataArray[ii].upgradeMaxAcceleration = new float[arrayCount];
        carDataArray[ii].upgradeMaxAccelTime = new float[arrayCount];

        carDataArray[ii].upgradeNitroAcceleration = new float[upgradeCount];
        carDataArray[ii].upgradeBrakeAcceleration = new float[upgradeCount];
        carDataArray[ii].upgradeDriftAcceleration = new float[upgradeCount];
        carDataArray[ii].upgradeMaxSteerAngle = new float[upgradeCount];
        carDataArray[ii].scoreControl = new int[upgradeCount];
        carDataArray[ii].scoreTotal = new int[arrayCount];

        int upgradeIndex = 0;
        int upgradeSlot = 0;
        for (; upgradeIndex < 20 && upgradeIndex <= count; upgradeIndex++)
        {
            String[] items = lines[upgradeIndex + 2].Split(',');
            // On entering a new group, the zero base is written into slot 6g and the slot steps
            // past it, so the sums below restart from 0.
            if (upgradeSlot % 6 == 0)
            {
                carDataArray[ii].upgradeTopSpeed[upgradeSlot] = 0;
                carDataArray[ii].upgradeMaxAcceleration[upgradeSlot] = 0;
                if (upgradeSlot == 0)
                {
                    carDataArray[ii].upgradeNitroAcceleration[upgradeSlot] = 0;
                    carDataArray[ii].upgradeBrakeAcceleration[upgradeSlot] = 0;
                    carDataArray[ii].upgradeDriftAcceleration[upgradeSlot] = 0;
                    carDataArray[ii].upgradeMaxSteerAngle[upgradeSlot] = 0f;
                    carDataArray[ii].scoreControl[upgradeSlot] = 0;
                }
                carDataArray[ii].scoreTotal[upgradeSlot] = 0;
                upgradeSlot++;
            }
            carDataArray[ii].upgradePriceType[upgradeSlot - 1] = Utils.parseInt(items[1]);
            carDataArray[ii].upgradePrice[upgradeSlot - 1] = Utils.parseInt(items[2]);
            carDataArray[ii].upgradeTime[upgradeSlot - 1] = Utils.parseInt(items[3]);
            // Column 5 is the top speed step, 7 the acceleration step, 17 the acceleration time
            // step and 21 the score step; each is added to the previous slot's value.
            carDataArray[ii].upgradeTopSpeed[upgradeSlot] = Utils.parseInt(items[5]);
            carDataArray[ii].upgradeMaxAcceleration[upgradeSlot] = float.Parse(items[7], CultureInfo.InvariantCulture);
            carDataArray[ii].upgradeMaxAccelTime[upgradeSlot] = float.Parse(items[17], CultureInfo.InvariantCulture);
            carDataArray[ii].scoreTotal[upgradeSlot] = Utils.parseInt(items[21]);

            carDataArray[ii].upgradeTopSpeed[upgradeSlot] += carDataArray[ii].upgradeTopSpeed[upgradeSlot - 1];
            carDataArray[ii].upgradeMaxAcceleration[upgradeSlot] += carDataArray[ii].upgradeMaxAcceleration[upgradeSlot - 1];
            carDataArray[ii].upgradeMaxAccelTime[upgradeSlot] += carDataArray[ii].upgradeMaxAccelTime[upgradeSlot - 1];
            carDataArray[ii].scoreTotal[upgradeSlot] += carDataArray[ii].scoreTotal[upgradeSlot - 1];

            // Rows 15 to 19, the fourth group, give the nitro curve at indexes 1 to 5, summed from
            // index 0.
            if (upgradeIndex >= 15 && upgradeIndex < 20)
            {
                carDataArray[ii].upgradeNitroAcceleration[upgradeIndex - 14] = float.Parse(items[9], CultureInfo.InvariantCulture);
                carDataArray[ii].upgradeNitroAcceleration[upgradeIndex - 14] += carDataArray[ii].upgradeNitroAcceleration[upgradeIndex - 15];
            }
            // Rows 5 to 9, the second group, give the brake, drift, steer and control curves at
            // indexes 1 to 5, from columns 11, 13, 15 and 19.
            if (upgradeIndex >= 5 && upgradeIndex < 10)
            {
                carDataArray[ii].upgradeBrakeAcceleration[upgradeIndex - 4] = float.Parse(items[11], CultureInfo.InvariantCulture);
                carDataArray[ii].upgradeDriftAcceleration[upgradeIndex - 4] = float.Parse(items[13], CultureInfo.InvariantCulture);
                carDataArray[ii].upgradeMaxSteerAngle[upgradeIndex - 4] = float.Parse(items[15], CultureInfo.InvariantCulture);
                carDataArray[ii].scoreControl[upgradeIndex - 4] = Utils.parseInt(items[19]);

                carDataArray[ii].upgradeBrakeAcceleration[upgradeIndex - 4] += carDataArray[ii].upgradeBrakeAcceleration[upgradeIndex - 5];
                carDataArray[ii].upgradeDriftAcceleration[upgradeIndex - 4] += carDataArray[ii].upgradeDriftAcceleration[upgradeIndex - 5];
                carDataArray[ii].upgradeMaxSteerAngle[upgradeIndex - 4] += carDataArray[ii].upgradeMaxSteerAngle[upgradeIndex - 5];
                carDataArray[ii].scoreControl[upgradeIndex - 4] += carDataArray[ii].scoreControl[upgradeIndex - 5];
            }
            upgradeSlot++;
        }
    }
	/// <summary>
	/// Parses the achieve table and skips blank lines and rows with an empty first field or fewer
	/// than 9 fields, so the kept entries are packed at the front. The array is then trimmed to the
	/// kept count, and UpdateAchievementStatus computes progress at the end.
	/// </summary>
	private static void LoadAchievementData(){
		
		TextAsset data = (TextAsset)Resources.Load("data/achieve",typeof(TextAsset));
		String[] lines = data.text.Split("\n"[0]);
		int count = lines.Length-1;
		if(count<=0){
			lines = data.text.Split("\r"[0]);
			count = lines.Length-1;
		}
		
		achievementList = new ItemAchievement[count];
		
		int index=0;
		for(int i=1;i<=count;i++){
			
			if(Utils.isNull(lines[i]))continue;
			String[] items = lines[i].Split(',');
			if(Utils.isNull(items[0])||items.Length<9)continue;
			// id_big,id_small,icon_name,title,description,count,rewardType,rewardCount,daily
			achievementList[index]=new ItemAchievement();
			achievementList[index].id_big=Utils.parseInt(items[0]);
			achievementList[index].id_small=Utils.parseInt(items[1]);
			achievementList[index].icon_name=Utils.formatString(items[2]);
			achievementList[index].name=Utils.formatString(items[3]);
			achievementList[index].desp=Utils.formatString(items[4]);
			achievementList[index].count=Utils.parseInt(items[5]);

			// The stored reward type is one above the column value, so 0 in the file becomes 1.
			achievementList[index].rewardType=Utils.parseInt(items[6])+1;
			achievementList[index].rewardCount=Utils.parseInt(items[7]);
			achievementList[index].dailyRefresh=Utils.parseInt(items[8])==1;

			// Combined id: for example, big id 3 and small id 2 give 302. Claim state is read by
			// this id, from the daily record for daily entries and from the lasting record
			// otherwise.
			int id=achievementList[index].id_big*100+achievementList[index].id_small;
			achievementList[index].id =id;
			if(achievementList[index].dailyRefresh){
				achievementList[index].isClaimed= GamePreferences.Instance.IsAchievementCollectedToday(id);
			}
			else{
				achievementList[index].isClaimed= GamePreferences.Instance.IsAchievementCollected(id);
			}
			index++;
			
			
		}
		
		Array.Resize(ref achievementList,index);
		
		UpdateAchievementStatus();
		
	}
    /// <summary>
    /// Builds four seasons of 20 levels from levelx, reading rows one after another from the second
    /// line, so the file needs at least 81 lines. Saved finish, star and rank values are merged in
    /// by the key season*1000+level, and season totals are summed as levels are added. All 80
    /// levels are also gathered in season order for GetAIData.
    /// </summary>
    public static void LoadMapLevelData()
    {
        TextAsset data = (TextAsset)Resources.Load("data/levelx", typeof(TextAsset));
        String[] lines = data.text.Split("\n"[0]);
        int count = lines.Length - 1;
        if (count <= 0)
        {
            lines = data.text.Split("\r"[0]);
            count = lines.Length - 1;
        }
        ArrayList levelList = new ArrayList();
        int index = 1;
        mapSeasons = new DataSeason[MAP_SEASON_COUNT];
        GamePreferences gamePref = GamePreferences.Instance;

        // Stars needed to open each season, indexed by season; the array must have
        // MAP_SEASON_COUNT entries.
        int[] starArray = { 0, 40 , 90, 160 };
        for (int i = 0; i < MAP_SEASON_COUNT; i++)
        {
            mapSeasons[i] = new DataSeason();
            mapSeasons[i].star_need = starArray[i];
            mapSeasons[i].star_got = 0;
            mapSeasons[i].rank1_got = 0;
            mapSeasons[i].rank2_got = 0;
            mapSeasons[i].rank3_got = 0;
            mapSeasons[i].count = mapSeasonLevelCount;
            mapSeasons[i].levels = new DataLevel[mapSeasonLevelCount];
            for (int j = 0; j < mapSeasonLevelCount; j++)
            {
                DataLevel level = GetDataLevel(lines[index++]);
                mapSeasons[i].levels[j] = level;
                int levelKey = i * 1000 + j;
                level.finished = gamePref.GetLevelFinished(levelKey);
                level.star_get = gamePref.GetLevelStar(levelKey);
                level.rank = gamePref.GetLevelRank(levelKey);
                mapSeasons[i].levels[j].keyIndex = levelKey;
				mapSeasons[i].star_got += level.star_get;
				mapSeasons[i].rank1_got += (level.rank == 1 ? 1 : 0);
                mapSeasons[i].rank2_got += (level.rank == 2 ? 1 : 0);
                mapSeasons[i].rank3_got += (level.rank == 3 ? 1 : 0);
			
				levelList.Add(level);
				// Each finished level's key is assigned in turn, and keys rise through the loops,
				// so the last assignment is the highest finished key, e.g. 1007 for season 1,
				// level 7.
				if(level.finished)
                {
                    gamePref.MaxLevelFinished = levelKey;
                }
            }
			mapSeasons[i].star_got_all=mapSeasons[i].star_got;
			// Adds the previous season's running total. For example, 30, 25, 10 give 30, 55, 65.
			if(i>0)mapSeasons[i].star_got_all+=mapSeasons[i-1].star_got_all;
        }
		// Runs only after every level exists, because AI rows are matched to levels by position.
		GetAIData(levelList);
    }
    /// <summary>
    /// Row i+1 of levelai belongs to the i-th level in levelList, and only as many pairs as both
    /// sides have are processed. Each racer takes six columns starting at column 1, so racer j uses
    /// columns 6j+1 to 6j+6 and the fifth racer ends at column 30. Column 31 holds the top speed
    /// ratio.
    /// </summary>
    private static void GetAIData(ArrayList levelList)
    {

        TextAsset data = (TextAsset)Resources.Load("data/levelai", typeof(TextAsset));
        String[] lines = data.text.Split("\n"[0]);
        int count = lines.Length - 1;

        if (count <= 0)
        {
            lines = data.text.Split("\r"[0]);
            count = lines.Length - 1;
        }

        int levelCount = levelList.Count;
        for (int i = 0; i < count && i < levelCount; i++)
        {
            String[] items = lines[i + 1].Split(',');
            DataLevel level = levelList[i] as DataLevel;
            int racerCount = 0;
			// The first and third levels are forced to classic races with no AI racers, whatever
			// their row says.
			if(i==0 || i==2){
				racerCount=0;			
				level.race_type = Var.RACE_TYPE_CLASSIC;
			}
            else if (level.race_type == Var.RACE_TYPE_1VS1)
            {
                racerCount = 1;
            }
            else
            {
                // Every other race type gets five racers.
                racerCount = 5;
            }
            level.racerList = new DataRacer[racerCount];
            for (int j = 0; j < racerCount; j++)
            {
                DataRacer racer = new DataRacer();
                level.racerList[j] = racer;
                racer.carCode = items[RACER_WIDTH * j + 1];
                racer.engineLevel = Utils.parseInt(items[RACER_WIDTH * j + 2]);
                racer.suspensionLevel = Utils.parseInt(items[RACER_WIDTH * j + 3]);
                racer.transmissionLevel = Utils.parseInt(items[RACER_WIDTH * j + 4]);
                racer.nosLevel = Utils.parseInt(items[RACER_WIDTH * j + 5]);
                racer.nosProbability = Utils.parseInt(items[RACER_WIDTH * j + 6]);

                // Relies on LoadCarData having filled carDict; an unknown code gives car 0.
                racer.carIndex = GetCarIndex(racer.carCode);
            }
			level.topSpeedRatio=Utils.parseFloat(items[31]);
        }
    }

    /// <summary>
    /// Parses one levelx row: column 0 is the id, 1 the name, 2 the direction (2 means reverse), 3
    /// the scene variant, 4 the race type and 5 the coin reward. Columns 6 to 14 hold three tasks,
    /// each as type, count and reward.
    /// </summary>
    private static DataLevel GetDataLevel(String lineString)
    {
        String[] items = lineString.Split(',');
        DataLevel level = new DataLevel();
        level.name = items[1];
        level.id = Utils.parseInt(items[0]);
        // When column 3 is 1, the map's base scene id is kept; any other value adds 1. For
        // example, a Paris name with column 3 set to 2 gives scene 5.
        level.map_scene_id = GetMapId(items[1]) + (Utils.parseInt(items[3]) == 1 ? 0 : 1);

        // The name's last digit is the section, shifted to zero-based: a name ending in 3 gives
        // section 2.
        level.map_scene_section = GetMapSection(items[1]) - 1;
        level.sceneName = Var.GetSceneName(level.map_scene_id);
        level.sceneSectionName = Var.GetSceneSectionName(level.map_scene_id, level.map_scene_section);
        level.is_reverse = Utils.parseInt(items[2]) == 2;
        level.race_type = Utils.parseInt(items[4]);
        level.reward_coin = Utils.parseInt(items[5]);

		level.taskList=new DataTask[3];
		level.taskCount=3;
		for(int i=0;i<3;i++){
			level.taskList[i]=new DataTask();
			level.taskList[i].type=GetTaskType(items[6+i*3]);
			level.taskList[i].count=Utils.parseInt(items[6 +i*3+ 1]);
			level.taskList[i].reward=Utils.parseInt(items[6 +i*3+ 2]);
		}
		// Circle races are never reversed, whatever column 2 says.
		if(level.race_type == Var.RACE_TYPE_CIRCLE)level.is_reverse = false;
		return level;
	}

    /// <summary>
    /// The first matching city name wins; a name that matches none falls back to 2, the same id as
    /// Newyork.
    /// </summary>
    private static int GetMapId(String name)
    {
        if (name.Contains("Newyork")) return 2;
        if (name.Contains("Paris")) return 4;
        if (name.Contains("Rio")) return 6;
        if (name.Contains("Moscow")) return 8;
        if (name.Contains("Training")) return 12;
        return 2;
    }
    /// <summary>
    /// Reads the last character of the trimmed name as a number. When Utils.isNull reports the name
    /// as empty, section 1 is returned.
    /// </summary>
    private static int GetMapSection(String name)
    {
        if (Utils.isNull(name)) return 1;
        String s = name.Trim().Substring(name.Trim().Length - 1);
        return Utils.parseInt(s);
    }
    /// <summary>
    /// Matches the trimmed text exactly, case included; unknown text gives type 0.
    /// </summary>
    private static int GetTaskType(String task)
    {
        task = task.Trim();
        if (task.Equals("No crash")) return Var.TASK_NO_CRASH;
        if (task.Equals("Champion")) return Var.TASK_CHAMPION;
        if (task.Equals("Win top 2")) return Var.TASK_TOP;
        if (task.Equals("Destroy")) return Var.TASK_DESTROY;
        if (task.Equals("Drift")) return Var.TASK_DRIFT;
        if (task.Equals("Time")) return Var.TASK_TIME_LIMITED;
        if (task.Equals("Crash")) return Var.TASK_CRASH;
        return 0;
    }

   
    /// <summary>
    /// Fills position, rotation and scale from the x, y and z attributes of the pos, rot and sca
    /// child elements. Missing children leave position and rotation at zero and scale at one, and a
    /// repeated child overwrites the earlier one.
    /// </summary>
    private static void LoadNodePos(XmlElement scene, out Vector3 pos, out Vector3 rot, out Vector3 sca)
    {
        pos = Vector3.zero;
        rot = Vector3.zero;
        sca = Vector3.one;
        foreach (XmlElement xe in scene.ChildNodes)
        {
            if (xe.Name == "pos")
            {
                pos.x = Utils.parseFloat(xe.GetAttribute("x"));
                pos.y = Utils.parseFloat(xe.GetAttribute("y"));
                pos.z = Utils.parseFloat(xe.GetAttribute("z"));
            }
            else if (xe.Name == "rot")
            {
                rot.x = Utils.parseFloat(xe.GetAttribute("x"));
				rot.y = Utils.parseFloat(xe.GetAttribute("y"));
				rot.z = Utils.parseFloat(xe.GetAttribute("z"));
            }
            else if (xe.Name == "sca")
            {
                sca.x = Utils.parseFloat(xe.GetAttribute("x"));
                sca.y = Utils.parseFloat(xe.GetAttribute("y"));
                sca.z = Utils.parseFloat(xe.GetAttribute("z"));
			}
		}
	}
	
    /// <summary>
    /// Writes the object's name, world position and Euler rotation as child elements. When asked,
    /// it also adds a sca element from the BoxCollider size and one from local scale. With both
    /// flags set, two sca elements are appended, and LoadNodePos would keep the later one, the
    /// local scale.
    /// </summary>
    private static void ExportLeafItem(string nameValue, XmlDocument xmlDoc, XmlElement item, GameObject gameObject, bool saveScale, bool saveBoxColliderSize)
    {
        item.SetAttribute("name", nameValue);

        XmlElement pos = xmlDoc.CreateElement("pos");
        pos.SetAttribute("x", gameObject.transform.position.x + "");
        pos.SetAttribute("y", gameObject.transform.position.y + "");
        pos.SetAttribute("z", gameObject.transform.position.z + "");
        item.AppendChild(pos);

        XmlElement rot = xmlDoc.CreateElement("rot");
        rot.SetAttribute("x", gameObject.transform.rotation.eulerAngles.x + "");
        rot.SetAttribute("y", gameObject.transform.rotation.eulerAngles.y + "");
        rot.SetAttribute("z", gameObject.transform.rotation.eulerAngles.z + "");
        item.AppendChild(rot);

        // The collider size is written only when the object has a BoxCollider.
        if (saveBoxColliderSize)
        {
			BoxCollider bcl=gameObject.GetComponent<BoxCollider>();
			if(bcl!=null){
	            XmlElement sca = xmlDoc.CreateElement("sca");
	            sca.SetAttribute("x", bcl.size.x + "");
	            sca.SetAttribute("y", bcl.size.y + "");
	            sca.SetAttribute("z", bcl.size.z + "");
	            item.AppendChild(sca);
			}
        }
        if (saveScale)
        {
            XmlElement sca = xmlDoc.CreateElement("sca");
            sca.SetAttribute("x", gameObject.transform.localScale.x + "");
            sca.SetAttribute("y", gameObject.transform.localScale.y + "");
            sca.SetAttribute("z", gameObject.transform.localScale.z + "");
            item.AppendChild(sca);
		} 
    }
}
