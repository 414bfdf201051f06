/*
 * Keeps the player's saved progress and settings in a lazily built singleton backed by Unity
 * PlayerPrefs. Instance creates the object and runs Init once, which loads money, settings,
 * tutorial flags and the car list into fields. Property getters then read those fields, and most
 * setters write both the field and the stored key at once. Per-level, achievement and offer data
 * bypass the fields and go straight to PlayerPrefs under keys built from indices, with dateString
 * appended to counters that start over each day. Car entries are saved by list position, so the
 * list order must be kept.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GamePreferences
{
    /// <summary>
    /// Listeners receive the new total after a change, not the amount added, and SaveMoney always
    /// passes true for animate.
    /// </summary>
    public delegate void AddMoneyDelegate(int count, bool animate);

    public event AddMoneyDelegate coinAddListener = null;

    public event AddMoneyDelegate goldAddListener = null;

    /// <summary>
    /// Ticks in one day: 10,000,000 ticks per second times 86,400 seconds gives 864,000,000,000.
    /// </summary>
    public const long DAY = 10000000L * 60 * 60 * 24;

    static GamePreferences _instance = null;
    /// <summary>
    /// The first access builds the instance and loads every stored value through Init, so callers
    /// never get an unloaded object.
    /// </summary>
    public static GamePreferences Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GamePreferences();
                _instance.Init ();
            }
            return _instance;
        }
    }

    public static bool HasInstance ()
    {
        return _instance != null;
    }

    /// <summary>
    /// Saves pending play time, clears both listener lists and drops the singleton, so the next
    /// Instance access builds a fresh object and reads PlayerPrefs again. An exception is only
    /// logged, and the instance stays set if the exception came before the reset.
    /// </summary>
    public static void Destroy ()
    {
        try
        {
            if (_instance != null)
            {
                _instance.SavePlayTime ();
                _instance.coinAddListener = null;
                _instance.goldAddListener = null;
                _instance = null;
            }
        }
        catch(Exception e)
        {
            LogUtils.w (e);
        }
    }

    private int userCoin = 0;
    private int userGold = 0;
    /// <summary>
    /// Tick count when play time was last counted; Update and SavePlayTime measure elapsed minutes
    /// from it.
    /// </summary>
    private long timeStart = 0;
    private bool initialized = false;
    private bool isFirstOpen = false;
    /// <summary>
    /// Init sets this to the current short date string. It stays fixed for the life of the instance
    /// and is appended to the keys of counters that start over each day.
    /// </summary>
    private string dateString = "20011-07-7";
    
    private bool _moreGameClicked = false;

    /// <summary>
    /// Static, so it survives Destroy, and nothing here loads it from or saves it to PlayerPrefs.
    /// </summary>
    public static int TutorialStep = 0;
    private bool _tutorialMenu = false;
    private bool _tutorialGame0 = false;
    private bool _tutorialGame1 = false;
    private bool _tutorialGame2 = false;

    /// <summary>
    /// Highest level key passed to SetLevelFinished during this run; it is held only in memory and
    /// starts at 0 for each instance.
    /// </summary>
    public int MaxLevelFinished = 0;

    private bool _tutorialReward = false;
    private bool _tutorialSetting = false;
    
    private int _onlineTimeOld = 0;
    private bool _isSoundOn = true;
    private bool _isRated = true;
    private bool _isMusicOn = true;
    private bool _isDirectionArrowShow = true;
    private int _maxDriftAngle = 30;
    private int _maxSteerAngle = 30;
    private int _topSpeed = 120;
    private int _controlType = 0;
    private int _userCarIndex = 0;
    private int _seasonIndex = 0;
    private int _missionIndex = 0;
    private List<UserCarData> userCarDataList = new List<UserCarData>();
    public int[] carCount = new int[4];
    public int carOwnedCount = 0;

    /// <summary>
    /// Cached end time in ticks for each offer slot; 0 means the slot has not yet been read from
    /// PlayerPrefs.
    /// </summary>
    long[] timeSpecialOffer = new long[3];
    /// <summary>
    /// Returns the first offer slot whose car is not owned and whose timer still has time left, or
    /// -1. Checking a slot starts its 20-day timer if none was stored. Slots beyond the three
    /// cached ones report 0 time, so they are skipped.
    /// </summary>
    public int GetSpecialOfferIndex()
    {
        for (int i = 0; i < Var.SpecialOfferCarName.Length; i++)
        {
            if (!IsCarOwned(Var.SpecialOfferCarIndex[i]))
            {
                long time = GetSpecialOfferTime(i);
                if (time > 0)
                {
                    return i;
                }
            }
        }
        return -1;
    }
    /// <summary>
    /// On the first call for a slot, reads the stored end tick, or writes now plus 20 days when the
    /// key is missing or cannot be parsed. It then returns the seconds left, clamped at 0. For
    /// example, an end tick one day ahead gives 864,000,000,000 / 10,000,000 = 86,400 seconds.
    /// </summary>
    public long GetSpecialOfferTime(int index)
    {
        if (index < 0 || index >= timeSpecialOffer.Length)
        {
            return 0;
        }
        long now = DateTime.Now.Ticks;
        if (timeSpecialOffer[index] == 0)
        {
            string key = "timeSpecialOffer" + index;
            long timeEnd = 0;
            if (PlayerPrefs.HasKey(key))
            {
                try
                {
                    timeEnd = long.Parse(PlayerPrefs.GetString(key));
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message);
                    timeEnd = now + DAY * 20;
                    PlayerPrefs.SetString(key, timeEnd.ToString());
                }
            }
            else
            {
                timeEnd = now + DAY * 20;
                PlayerPrefs.SetString(key, timeEnd.ToString());
            }
            timeSpecialOffer[index] = timeEnd;
        }

        //convery to seconds
        now = (timeSpecialOffer[index] - now) / 10000000;
        return now < 0 ? 0 : now;
    }

    /// <summary>
    /// The key carries dateString, so the count reads 0 again once a later Init picks up a new
    /// date.
    /// </summary>
    public int GetFreeVideoTimesToday(int keySuffix)
    {
        return PlayerPrefs.GetInt("freeVideo" + keySuffix + dateString, 0);
    }
    /// <summary>
    /// Increments and stores today's count for this suffix and returns the new value, for example 2
    /// after two calls on the same day.
    /// </summary>
    public int SetFreeVideoTimesToday(int keySuffix)
    {
        int count = GetFreeVideoTimesToday(keySuffix) + 1;
        PlayerPrefs.SetInt("freeVideo" + keySuffix + dateString, count);
        return count;
    }

    public bool IsAchievementCollected(int id)
    {
        return PlayerPrefs.GetInt("achievement" + id, 0) == 1;
    }
    public void CollectAchievement(int id)
    {
        PlayerPrefs.SetInt("achievement" + id, 1);
    }

    /// <summary>
    /// The daily key puts the date before the id, so it never matches the all-time key
    /// "achievement" + id.
    /// </summary>
    public bool IsAchievementCollectedToday(int id)
    {
        return PlayerPrefs.GetInt("achievement" + dateString + id, 0) == 1;
    }
    public void CollectAchievementToday(int id)
    {
        PlayerPrefs.SetInt("achievement" + dateString + id, 1);
    }
    /// <summary>
    /// dailyRefresh appends the date so the count starts over each day; otherwise one running total
    /// is kept. defaultValue is returned only when the key has never been set.
    /// </summary>
    public int GetAchievementCount(int bigId, bool dailyRefresh, int defaultValue)
    {
        string key = "AchievementCount" + bigId + (dailyRefresh ? dateString : string.Empty);
        return PlayerPrefs.GetInt(key, defaultValue);
    }
    public void SetAchievementCount(int bigId, bool dailyRefresh, int newCount)
    {
        string key = "AchievementCount" + bigId + (dailyRefresh ? dateString : string.Empty);
        PlayerPrefs.SetInt(key, newCount);
    }

    public int AddAchievementCount(int bigId, bool dailyRefresh)
    {
        string key = "AchievementCount" + bigId + (dailyRefresh ? dateString : string.Empty);
        int count = PlayerPrefs.GetInt(key, 0) + 1;
        PlayerPrefs.SetInt (key, count);
        return count;
    }

    /// <summary>
    /// Increments both the daily counter and the running total for one id, the same as calling
    /// AddAchievementCount once with each dailyRefresh value.
    /// </summary>
    public void AddAchievementCountBoth (int bigId){
        string key = "AchievementCount" + bigId + dateString;
        int count = PlayerPrefs.GetInt(key, 0) + 1;
        PlayerPrefs.SetInt (key, count);
        
        key = "AchievementCount" + bigId;
        count = PlayerPrefs.GetInt(key, 0) + 1;
        PlayerPrefs.SetInt (key, count);
    }

    /// <summary>
    /// Bumps both the all-time and today's finish count for the scene; in the daily key the date
    /// comes before the scene index.
    /// </summary>
    public void SetSceneFinished(int sceneIndex)
    {
        int count = GetSceneFinished(sceneIndex, false);
        PlayerPrefs.SetInt("SceneFinished" + sceneIndex, count + 1);
        count = GetSceneFinished(sceneIndex, true);
        PlayerPrefs.SetInt("SceneFinished" + dateString + sceneIndex, count + 1);
    }
    public int GetSceneFinished(int sceneIndex, bool dailyRefresh)
    {
        string key = "SceneFinished" + (dailyRefresh ? dateString : string.Empty) + sceneIndex;
        return PlayerPrefs.GetInt(key, 0);
    }
		
	public void SetSeasonUnlocked(int seasonIndex)
	{
		PlayerPrefs.SetInt("SeasonUnlock" + seasonIndex, 1);
	}
	public bool GetSeasonUnlocked(int seasonIndex)
	{
		return PlayerPrefs.GetInt("SeasonUnlock" + seasonIndex, 0) == 1;
	}
    /// <summary>
    /// Getters call Init only as a guard, since the Instance accessor has already run it. Setters
    /// store the value at once.
    /// </summary>
    public int MaxDriftAngle
    {
        get
        {
            Init();
            return _maxDriftAngle;
        }
        set
        {
            _maxDriftAngle = value;
            PlayerPrefs.SetInt("maxDriftAngle", value);
        }

    }
    public int MaxSteerAngle
    {
        get
        {
            Init();
            return _maxSteerAngle;
        }
        set
        {
            _maxSteerAngle = value;
            PlayerPrefs.SetInt("maxSteerAngle", value);
        }

    }
    public int TopSpeed
    {
        get { Init(); return _topSpeed; }
        set
        {
            this._topSpeed = value;
            PlayerPrefs.SetInt("topSpeed", value);
        }
    }
    public int ControlType
    {
        get
        {
            Init();
            return _controlType;
        }
        set
        {
            this._controlType = value;
            PlayerPrefs.SetInt("ControlType", value);
        }
    }
    /// <summary>
    /// Runs once per instance: the initialized flag is set first, so later property reads skip
    /// reloading. Besides loading values, it resets SceneMainMenu.isFeatureViewShowed and
    /// GameHelper.STATE_MENU, fixes dateString and starts the play-time clock.
    /// </summary>
    private void Init()
    {
        if (initialized)
        {
            return;
        }

        SceneMainMenu.isFeatureViewShowed = false;
        initialized = true;
        GameHelper.STATE_MENU = 0;
        dateString = System.DateTime.Now.ToShortDateString();
        timeStart = DateTime.Now.Ticks;
        // firstOpen defaults to 1, so only the very first run reads true, and the stored flag is
        // cleared straight away.
        isFirstOpen = PlayerPrefs.GetInt("firstOpen", 1) == 1;
        if (isFirstOpen)
        {
            PlayerPrefs.SetInt("firstOpen", 0);
        }
        // A new player starts with 100 coins and 2 gold.
        userCoin = PlayerPrefs.GetInt("UserCoin", 100);
        userGold = PlayerPrefs.GetInt("UserGold", 2);
        _isSoundOn = PlayerPrefs.GetInt("IsSoundOn", 1) == 1;
        _isMusicOn = PlayerPrefs.GetInt("IsMusicOn", 1) == 1;
        _isRated = PlayerPrefs.GetInt("IsRated", 0) == 1;
        _maxSteerAngle = PlayerPrefs.GetInt("maxSteerAngle", 30);
        _maxDriftAngle = PlayerPrefs.GetInt("maxDriftAngle", 30);
        _topSpeed = PlayerPrefs.GetInt("topSpeed", 120);
        _controlType = PlayerPrefs.GetInt("ControlType", 0);
        _userCarIndex = PlayerPrefs.GetInt("UserCarIndex", 0);

        _seasonIndex = PlayerPrefs.GetInt("LevelSeasonIndex", 0);
        _missionIndex = PlayerPrefs.GetInt("LevelMissionIndex", 0);

        // Minutes already played today, keyed by date, so play time on a new day starts from 0.
        _onlineTimeOld = PlayerPrefs.GetInt("OnlineTime" + dateString, 0);

        _moreGameClicked = PlayerPrefs.GetInt("MoreGameClicked", 0) == 1;
        // The stored default of 0 means the arrow starts hidden, whatever the field's initial
        // value was.
        _isDirectionArrowShow = PlayerPrefs.GetInt("IsDirectionArrowShow", 0) == 1;

        _tutorialReward = PlayerPrefs.GetInt("TutorialReward", 0) == 1;
        // These tutorial flags are stored inverted: a missing key or 0 reads as true, and their
        // setters write 0 for true and 1 for false.
        _tutorialGame0 = PlayerPrefs.GetInt("TutorialGame0", 0) == 0;
        _tutorialGame1 = PlayerPrefs.GetInt("TutorialGame1", 0) == 0;
        _tutorialGame2 = PlayerPrefs.GetInt("TutorialGame2", 0) == 0;
        _tutorialMenu = PlayerPrefs.GetInt("TutorialMenu", 0) == 0;

        // TutorialReward and TutorialSetting use the direct mapping, with 1 meaning true and false
        // as the default.
        _tutorialSetting = PlayerPrefs.GetInt("TutorialSetting", 0) == 1;

		
        // Cars load last, after every scalar value has been read.
        LoadUserCarDataList();
    }

    /// <summary>
    /// Refreshes progress on online-time achievements that are neither claimed nor completed.
    /// Minutes online are today's stored minutes plus whole minutes since timeStart: 12 stored and
    /// 150 seconds elapsed give 12 + 2 = 14, which completes any goal with a count of 14 or less.
    /// Does nothing until the achievement list exists.
    /// </summary>
    public void Update()
    {
        ItemAchievement[] list = DataLoader.achievementList;
        if (list == null)
        {
            return;
        }
        int timeOnline = _onlineTimeOld + (int)((DateTime.Now.Ticks - timeStart) / 10000000 / 60);
        for (int i = 0; i < list.Length; i++)
        {

            if (list[i].isClaimed)
            {
                continue;
            }
            if (list[i].id_big != Var.ACHIEVEMENT_OnlineTime)
            {
                continue;
            }
            if (list[i].isCompleted)
            {
                continue;
            }

            list[i].count_completed = timeOnline;
            if (timeOnline >= list[i].count)
            {
                list[i].isCompleted = true;
            }
        }
    }

    /// <summary>
    /// Adds whole elapsed minutes to today's total, stores it, and restarts the clock from now.
    /// Seconds past the last full minute are not carried over, so 150 seconds adds 2 and drops 30.
    /// </summary>
    public void SavePlayTime()
    {
        Init();
        _onlineTimeOld += (int)((DateTime.Now.Ticks - timeStart) / 10000000 / 60);
        Debug.Log("_onlineTimeOld: " + _onlineTimeOld);
        PlayerPrefs.SetInt("OnlineTime" + dateString, _onlineTimeOld);
        timeStart = DateTime.Now.Ticks;
    }

    public bool IsMoreGameClicked
    {
        get
        {
            Init();
            return _moreGameClicked;
        }
        set
        {
            _moreGameClicked = value;
            PlayerPrefs.SetInt("MoreGameClicked", value ? 1 : 0);
        }
    }

    public bool TutorialMenu
    {
        get
        {
            Init();
            return _tutorialMenu;
        }
        set
        {
            _tutorialMenu = value;
            PlayerPrefs.SetInt("TutorialMenu", value ? 0 : 1);
        }
    }
    public bool TutorialGame0
    {
        get
        {
            Init();
            return _tutorialGame0;
        }
        set
        {
            _tutorialGame0 = value;
            PlayerPrefs.SetInt("TutorialGame0", value ? 0 : 1);
        }
    }
    public bool TutorialGame1
    {
        get
        {
            Init();
            return _tutorialGame1;
        }
        set
        {
            _tutorialGame1 = value;
            PlayerPrefs.SetInt("TutorialGame1", value ? 0 : 1);
        }
    }
    public bool TutorialGame2
    {
        get
        {
            Init();
            return _tutorialGame2;
        }
        set
        {
            _tutorialGame2 = value;
            PlayerPrefs.SetInt("TutorialGame2", value ? 0 : 1);
        }
    }
    
    /// <summary>
    /// A missing key reads as the current Var.VERSION_DOWNLOAD, so the result differs only when a
    /// stamp with another value was stored. SetDownloadVersion writes the current value.
    /// </summary>
    public int GetDownloadVersion(string keyPre)
    {
        return PlayerPrefs.GetInt("download" + keyPre, Var.VERSION_DOWNLOAD);
    }
    public void SetDownloadVersion(string keyPre)
    {
        PlayerPrefs.SetInt("download" + keyPre, Var.VERSION_DOWNLOAD);
    }
    
    /// <summary>
    /// Shares its key space with the two-index overloads, which store seasonIndex * 1000 +
    /// levelIndex; season 2 level 15 maps to key index 2015.
    /// </summary>
    public bool GetLevelFinished (int keyIndex)
    {
        return PlayerPrefs.GetInt("levelFinished" + keyIndex, 0) == 1;
    }
	
	public bool GetLevelRewardedGold (int keyIndex)
	{
		return PlayerPrefs.GetInt("levelRewarded" + keyIndex, 0) == 1;
	}
	
	public void SetLevelRewardedGold (int keyIndex)
	{
		PlayerPrefs.SetInt("levelRewarded" + keyIndex, 1);
	}
    public bool GetLevelFinished(int seasonIndex, int levelIndex)
    {
        int index = seasonIndex * 1000 + levelIndex;
        return PlayerPrefs.GetInt("levelFinished" + index, 0) == 1;
    }
    /// <summary>
    /// Also raises MaxLevelFinished when the combined index, for example 2015, is higher than any
    /// seen this run.
    /// </summary>
    public void SetLevelFinished(int seasonIndex, int levelIndex)
    {
        int index = seasonIndex * 1000 + levelIndex;
        if (index > MaxLevelFinished)
        {
            MaxLevelFinished = index;
        }
        PlayerPrefs.SetInt("levelFinished" + index, 1);
    }

    public void SetLevelFinished(int keyIndex)
    {
        if (keyIndex > MaxLevelFinished)
        {
            MaxLevelFinished = keyIndex;
        }
        PlayerPrefs.SetInt("levelFinished" + keyIndex, 1);
    }

    /// <summary>
    /// The rank defaults to 1000 when none is stored; lower values count as better.
    /// </summary>
    public int GetLevelRank(int seasonIndex, int levelIndex)
    {
        int index = seasonIndex * 1000 + levelIndex;
        return PlayerPrefs.GetInt("levelRank" + index, 1000);
    }

    public int GetLevelRank(int keyIndex)
    {
        return PlayerPrefs.GetInt("levelRank" + keyIndex, 1000);
    }
    /// <summary>
    /// Keeps only an improvement: with 3 stored, a rank of 2 is saved and a rank of 5 is ignored.
    /// </summary>
    public void SetLevelRank(int seasonIndex, int levelIndex, int rank)
    {
        int index = seasonIndex * 1000 + levelIndex;
        string key = "levelRank" + index;

        int rankOld = PlayerPrefs.GetInt(key, 1000);
        if (rankOld > rank)
        {

            PlayerPrefs.SetInt(key, rank);
        }
    }
    public void SetLevelRank(int keyIndex, int rank)
    {

        string key = "levelRank" + keyIndex;

        int rankOld = PlayerPrefs.GetInt(key, 1000);
        if (rankOld > rank)
        {

            PlayerPrefs.SetInt(key, rank);
        }
    }

    public int GetLevelStar(int seasonIndex, int levelIndex)
    {
        int index = seasonIndex * 1000 + levelIndex;
        return PlayerPrefs.GetInt("levelStar" + index, 0);
    }
    public int GetLevelStar(int keyIndex)
    {
        return PlayerPrefs.GetInt("levelStar" + keyIndex, 0);
    }
    /// <summary>
    /// Keeps the highest star count: a stored 2 stays when 1 is passed and becomes 3 when 3 is
    /// passed.
    /// </summary>
    public void SetLevelStar(int seasonIndex, int levelIndex, int starCount)
    {
        int index = seasonIndex * 1000 + levelIndex;
        string key = "levelStar" + index;
        int value = PlayerPrefs.GetInt(key, 0);
        if (value < starCount)
        {
            PlayerPrefs.SetInt(key, starCount);
        }
    }
    public void SetLevelStar(int keyIndex, int starCount)
    {

        string key = "levelStar" + keyIndex;
        int value = PlayerPrefs.GetInt(key, 0);
        if (value < starCount)
        {
            PlayerPrefs.SetInt(key, starCount);
        }
    }


    /// <summary>
    /// The task index leads the key, so task 2 of level 7 uses "2levelTask7".
    /// </summary>
    public bool GetLevelTaskCompleted(int keyIndex, int taskIndex)
    {
        string key = taskIndex + "levelTask" + keyIndex;
        return PlayerPrefs.GetInt(key, 0) == 1;
    }
    public void SetLevelTaskCompleted(int keyIndex, int taskIndex)
    {
        string key = taskIndex + "levelTask" + keyIndex;
        PlayerPrefs.SetInt(key, 1);
    }


    /// <summary>
    /// The default of 1 reads as true until SetLevelFirstWin writes 0; first play and race type
    /// warnings follow the same pattern.
    /// </summary>
    public bool GetLevelFirstWin (int levelId)
    {
        return PlayerPrefs.GetInt("levelfirstwin" + levelId, 1) == 1;
    }
    public void SetLevelFirstWin(int levelId)
    {
        PlayerPrefs.SetInt("levelfirstwin" + levelId, 0);
    }
    public bool GetLevelFirstPlay(int levelId)
    {
        return PlayerPrefs.GetInt("levelfirstplay" + levelId, 1) == 1;
    }
    public void SetLevelFirstPlay(int levelId)
    {
        PlayerPrefs.SetInt("levelfirstplay" + levelId, 0);
    }

    public bool GetRaceTypeWarning(int raceType)
    {
        return PlayerPrefs.GetInt("RaceTypeWarn" + raceType, 1) == 1;
    }
    
    public void SetRaceTypeWarning(int raceType)
    {
        PlayerPrefs.SetInt("RaceTypeWarn" + raceType, 0);
    }

    /// <summary>
    /// Type 1 adjusts coins and any other value adjusts gold. count is added as given, so a
    /// negative count lowers the balance. Listeners get the new total before it is written to
    /// PlayerPrefs.
    /// </summary>
    public void SaveMoney(int type, int count)
    {
        if (!initialized)
        {
            Init();
        }
        if (type == 1) //player coin
        {
            Debug.Log("====saveCoins: " + userCoin + "  " + count);
            userCoin += count;
            if (coinAddListener != null)
            {

                coinAddListener(userCoin, true);
            }
            PlayerPrefs.SetInt("UserCoin", userCoin);
        }
        else
        {
			Debug.Log("====saveGolds: " + userGold + "  " + count);
            userGold += count;
            if (goldAddListener != null)
            {

                goldAddListener(userGold, true);
            }
            PlayerPrefs.SetInt("UserGold", userGold);
        }
    }
    /// <summary>
    /// Type 1 returns coins and any other value returns gold.
    /// </summary>
    public int GetMoney(int type)
    {
        if (!initialized)
        {
            Init();
        }
        return type == 1 ? userCoin : userGold;
    }
    
    public bool TutorialReward
    {
        get
        {
            Init();
            return _tutorialReward;
        }
        set
        {
            _tutorialReward = value;
            PlayerPrefs.SetInt("TutorialReward", value ? 1 : 0);
        }
    }
    public bool TutorialSetting
    {
        get
        {
            Init();
            return _tutorialSetting;
        }
        set
        {
            _tutorialSetting = value;
            PlayerPrefs.SetInt("TutorialSetting", value ? 1 : 0);
        }
    }
    public int OnlineTimeOld
    {
        get
        {
            Init();
            return this._onlineTimeOld;
        }
    }
    /// <summary>
    /// The setter changes only the in-memory flag; Init has already stored 0 for firstOpen.
    /// </summary>
    public bool IsFirstOpen
    {
        get
        {
            Init();
            return isFirstOpen;
        }
        set
        {
            isFirstOpen = value;
        }
    }
    public bool IsSoundOn
    {
        get { Init(); return _isSoundOn; }
        set { this._isSoundOn = value; PlayerPrefs.SetInt("IsSoundOn", value ? 1 : 0); }
    }
    public bool IsRated
    {
        get
        {
            Init();
            return _isRated;
        }
        set
        {
            this._isRated = value;
            PlayerPrefs.SetInt("IsRated", value ? 1 : 0);
        }
    }
    public bool IsMusicOn
    {
        get
        {
            Init();
            return _isMusicOn;
        }

        set
        {
            this._isMusicOn = value;
            PlayerPrefs.SetInt("IsMusicOn", value ? 1 : 0);
        }
    }
    public bool IsDirectionArrowShow
    {
        get
        {
            Init();
            return _isDirectionArrowShow;
        }

        set
        {
            this._isDirectionArrowShow = value;
            PlayerPrefs.SetInt("IsDirectionArrowShow", value ? 1 : 0);
        }
    }
    public int UserCarIndex
    {
        get
        {
            Init();
            return this._userCarIndex;
        }
        set
        {
            this._userCarIndex = value;
            PlayerPrefs.SetInt("UserCarIndex", value);
        }
    }
    public int GetCarIndex()
    {
        return UserCarIndex;
    }

    public int SeasonIndex
    {
        get
        {
            Init();
            return this._seasonIndex;
        }
        set
        {
            this._seasonIndex = value;
            PlayerPrefs.SetInt("LevelSeasonIndex", value);
        }
    }

    public int MissionIndex
    {
        get
        {
            Init();
            return _missionIndex;
        }
        set
        {
            _missionIndex = value;
            PlayerPrefs.SetInt("LevelMissionIndex", value);
        }
    }

    /// <summary>
    /// Reads the "userCarCount" entries that SaveUserDataList wrote, in list order. An entry whose
    /// colorStatus length differs from Var.MAX_COLOR_INDEX_COUNT gets a new array, resetting every
    /// slot; then slot 0 is unlocked and car index 0 is marked owned. With nothing saved, car 0 is
    /// created as owned and the list is written back.
    /// </summary>
    void LoadUserCarDataList()
    {
        Debug.Log("gamepreferences loaduser car data list!");

        int count = PlayerPrefs.GetInt("userCarCount", 0);
        for (int i = 0; i < count; i++)
        {
            string key = "userCarItem" + i;
            UserCarData data = PlayerPrefsExtend.GetValue<UserCarData>(key);
            if (data.colorStatus == null || data.colorStatus.Length != Var.MAX_COLOR_INDEX_COUNT)
            {
                data.colorStatus = new int[Var.MAX_COLOR_INDEX_COUNT];
            }
            data.colorStatus[0] = Var.STATUS_COLOR_UNLOCKED;

            if(data.index == 0)
            {
                data.owned = true;
            }

            userCarDataList.Add(data);
        }

        if (count == 0)
        {
            UserCarData data0 = new UserCarData(0);
            data0.owned = true;

            userCarDataList.Add(data0);
            SaveUserDataList();
        }
    }
    /// <summary>
    /// Appends an entry for each catalogue car missing from the saved list, so existing positions
    /// and their keys stay unchanged. Only the first catalogue entry starts owned, judged by array
    /// position rather than car index. The whole list is saved only when something was added.
    /// </summary>
    public void InitUserCarData()
    {
        Init();

        DataCar[] dataCarList = DataLoader.GetCarDataArray();
        if (dataCarList == null)
        {
            return;
        }
        bool bSave = false;
        for (int i = 0; i < dataCarList.Length; ++i)
        {
            if (dataCarList[i] == null)
            {
                continue;
            }
            bool carExist = false;
            int carIndex = dataCarList[i].index;
            for (int j = 0; j < userCarDataList.Count; j++)
            {
                if (userCarDataList[j] == null)
                {
                    continue;
                }
                if (userCarDataList[j].index == carIndex)
                {
                    carExist = true;
                    break;
                }
            }

            if (!carExist)
            {
                UserCarData data = new UserCarData(dataCarList[i].index);
                data.owned = (i == 0);
                userCarDataList.Add(data);

                bSave = true;
            }

        }

        if (bSave)
        {

            SaveUserDataList();
        }
    }

    /// <summary>
    /// Counts owned cars whose IsReachMaxLevel returns true.
    /// </summary>
    public int GetAllUpgradeCarCount()
    {
        int count = 0;
        for (int i = 0; i < userCarDataList.Count; i++)
        {
            if (userCarDataList[i] == null)
            {
                continue;
            }
            UserCarData data = userCarDataList[i];
            if (!data.owned)
            {
                continue;
            }
            count += (data.IsReachMaxLevel() ? 1 : 0);
        }
        return count;
    }

    /// <summary>
    /// Recounts owned cars into carCount by the carLevelInt of their catalogue data, using four
    /// slots, and totals them in carOwnedCount.
    /// </summary>
    public void UpdateKindCarCount()
    {
        for (int i = 0; i < carCount.Length; i++)
        {
            carCount[i] = 0;
        }

        carOwnedCount = 0;
        for (int i = 0; i < userCarDataList.Count; i++)
        {
            if (userCarDataList[i] == null)
            {
                continue;
            }
            UserCarData data = userCarDataList[i];
            if (!data.owned)
            {
                continue;
            }
            ++carOwnedCount;
            carCount[data.GetCarData().carLevelInt]++;
        }
    }
    /// <summary>
    /// Returns the live list, so changes made through it reach PlayerPrefs only when the affected
    /// entries are next saved.
    /// </summary>
    public List<UserCarData> GetUserCarList()
    {
        Init();
        return this.userCarDataList;
    }
    /// <summary>
    /// Linear search that returns the first entry with this car index, or null when the car has no
    /// entry yet.
    /// </summary>
    public UserCarData GetUserCarData(int carIndex)
    {
        Init();
        for (int i = userCarDataList.Count, j = 0; j < i; j++)
        {
            if (userCarDataList[j] != null && userCarDataList[j].index == carIndex)
            {
                return userCarDataList[j];
            }
        }
        return null;
    }

    public bool IsCarOwned(int carIndex)
    {
        UserCarData data = GetUserCarData(carIndex);
        return data != null && data.owned;
    }
    /// <summary>
    /// Saves under "userCarItem" + list position, the key LoadUserCarDataList reads.
    /// </summary>
    public void UpdateCarColorStatus(int index, int colorIndex, int Color, int status)
    {
        Init();
        for (int i = 0; i < this.userCarDataList.Count; ++i)
        {
            if (userCarDataList[i] == null || userCarDataList[i].index != index)
            {
                continue;
            }
            // colorIndex must fall inside colorStatus, whose length LoadUserCarDataList sets to
            // Var.MAX_COLOR_INDEX_COUNT for loaded entries.
            userCarDataList[i].colorStatus[colorIndex] = status;

            userCarDataList[i].ColorIndex = Color;
            string key = "userCarItem" + i;
            PlayerPrefsExtend.Save(key, userCarDataList[i]);

            Debug.Log("update user colorIndex: " + index + "  " + colorIndex);
            break;
        }
    }
    /// <summary>
    /// Sets every colour slot, slot 0 included, to status, then saves that one entry.
    /// </summary>
    public void UnlockCarColors(int index, int status)
    {
        Init();
        for (int i = 0; i < this.userCarDataList.Count; ++i)
        {
            if (userCarDataList[i] == null || userCarDataList[i].index != index)
            {
                continue;
            }

            for (int j = 0; j < userCarDataList[i].colorStatus.Length; j++)
            {
                userCarDataList[i].colorStatus[j] = status;
            }

            string key = "userCarItem" + i;
            PlayerPrefsExtend.Save(key, userCarDataList[i]);

            break;
        }
    }
    public void UpdateCarColorData(int index, int colorIndex)
    {
        Init();
        for (int i = 0; i < this.userCarDataList.Count; ++i)
        {
            if (userCarDataList[i] == null || userCarDataList[i].index != index)
            {
                continue;
            }

            userCarDataList[i].ColorIndex = colorIndex;
            string key = "userCarItem" + i;
            PlayerPrefsExtend.Save(key, userCarDataList[i]);

            Debug.Log("update user colorIndex: " + index + "  " + colorIndex);
            break;
        }
    }
    /// <summary>
    /// Overwrites all four part levels with the given values rather than adding to them.
    /// </summary>
    public void UpgradeCarParts(int index, int engineLevel, int suspensionLevel, int transmissionLevel, int nitroLevel)
    {
        Init();
        for (int i = 0; i < userCarDataList.Count; i++)
        {
            if (userCarDataList[i] == null || userCarDataList[i].index != index)
            {
                continue;
            }
            userCarDataList[i].engineLevel = engineLevel;
            userCarDataList[i].suspensionLevel = suspensionLevel;
            userCarDataList[i].transmissionLevel = transmissionLevel;
            userCarDataList[i].nitroLevel = nitroLevel;
            string key = "userCarItem" + i;
            PlayerPrefsExtend.Save(key, userCarDataList[i]);
            break;
        }
    }

    /// <summary>
    /// PlayerPrefs has no long type, so the time is kept as a decimal string keyed by car, part and
    /// level, for example "CarUpgrade3_1_2". GetUpgradeCarTime reads a missing key as 0.
    /// </summary>
    public void SetUpgradeCar(int carIndex, int partIndex, int currentLevel, long time)
    {
        string key = "CarUpgrade" + carIndex + "_" + partIndex + "_" + currentLevel;
        PlayerPrefs.SetString(key, "" + time);
    }

    public long GetUpgradeCarTime(int carIndex, int partIndex, int currentLevel)
    {
        string key = "CarUpgrade" + carIndex + "_" + partIndex + "_" + currentLevel;
        string ret = PlayerPrefs.GetString(key, "0");
        return long.Parse(ret);
    }

    /// <summary>
    /// Does nothing when the car has no entry, for example before InitUserCarData has added it;
    /// otherwise it rewrites only that entry.
    /// </summary>
    public void BuyCar(int index)
    {
        Init();
        for (int i = 0; i < userCarDataList.Count; i++)
        {
            if (userCarDataList[i] == null || userCarDataList[i].index != index)
            {
                continue;
            }
            userCarDataList[i].owned = true;
            string key = "userCarItem" + i;
            PlayerPrefsExtend.Save(key, userCarDataList[i]);
            break;
        }
    }
    /// <summary>
    /// Writes the count first so LoadUserCarDataList knows how many "userCarItem" keys to read.
    /// Keys left past the count by an older, longer list are never read.
    /// </summary>
    public void SaveUserDataList()
    {
        int count = this.userCarDataList.Count;
        PlayerPrefs.SetInt("userCarCount", count);
        for (int i = 0; i < count; ++i)
        {
            string key = "userCarItem" + i;
            UserCarData data = userCarDataList[i];
            PlayerPrefsExtend.Save(key, data);
        }
    }
}
