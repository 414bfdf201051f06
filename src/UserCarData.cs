/*
 * Serializable record of one player car: table index, ownership, chosen colour, four part levels
 * and colour unlock flags. The table row carData is not serialized, so every getter loads it
 * lazily through DataLoader.GetCarData(index) and returns a fallback, 1 in most getters and 0 for
 * OffsetY, if the row cannot be found. Stat getters mix table data with the part levels in three
 * forms: current, Next (levels plus one) and Max (Var.MAX_UPGRADE_LEVEL). Upgrades are stored in
 * GamePreferences: Upgrade records a start time, and UpgradeFinished clears it and raises the
 * level.
 */
using UnityEngine;
/// <summary>
/// 用户车辆数据，对车辆表数据的一层包装，对ui提供的接口很简单
/// 集合玩家的升级数据，所以这里的数据都是一个动态关系，需要看情况设置这里的数据，而不是直接拿数据表的数据
/// </summary>
[System.Serializable]
public class UserCarData
{
	/// <summary>
	/// The table index is the key for every DataLoader.GetCarData lookup in this class.
	/// </summary>
	public int index;
	public bool owned;

	//用户的颜色选项
	public int colorIndex=-1;

	//升级数据
	public int engineLevel;//动力
	public int suspensionLevel;//操控
	public int transmissionLevel;//极速
	public int nitroLevel;//"Nitro"

	//用户的颜色解锁情况，0没解锁，1解锁了
	public int[] colorStatus;

	//车的数据表数据
	[System.NonSerialized]
	private DataCar carData;

	/// <summary>
	/// This constructor leaves colorIndex at -1 and colorStatus null, and carData is loaded on
	/// first use.
	/// </summary>
	public UserCarData()
	{
	}
	
	public UserCarData(int carIndex)
	{
		index = carIndex;
		carData = DataLoader.GetCarData(index);
		// The car starts with the table's first colour, so the colorIndex array of the row must
		// not be empty.
		colorIndex=carData.colorIndex[0];
		// There is one flag per colour slot, and all of them start at 0 (locked).
		colorStatus=new int[Var.MAX_COLOR_INDEX_COUNT];
	}
	
	public UserCarData(DataCar carDataCar)
	{
		index = carDataCar.index;
		carData = carDataCar;
		colorIndex=carData.colorIndex[0];
		colorStatus=new int[Var.MAX_COLOR_INDEX_COUNT];
	}

	public UserCarData(DataRacer racer)
	{
		index = racer.carIndex;
		// Only the engine level is copied from the racer; the other part levels stay at 0.
		engineLevel = racer.engineLevel;
		colorIndex = racer.colorIndex;
		carData= DataLoader.GetCarData(index);
		colorStatus=new int[Var.MAX_COLOR_INDEX_COUNT];
	}
	
	//--------------------------------------------车的默认属性，由数据表定义
	
	//如果购买的方式是0，就是金币购买，如果是1就是钻石购买
	public int BuyType
	{
		get
		{
			// Every getter repeats the same two steps: load the row once and cache it, then return
			// the fallback if it is still null.
			if (carData == null)
			{
				carData = DataLoader.GetCarData(index);
			}
			if (carData == null)
			{
				return 1;
			}
			return carData.buyType;
		}
	}


	//返回当前引擎和变速器等级下的速度
	public int TopSpeed
	{
		get
		{
			if (carData == null)
			{
				carData = DataLoader.GetCarData(index);
			}
			if (carData == null)
			{
				return 1;
			}
			return carData.GetTopSpeed(engineLevel, transmissionLevel);
		}
	}

	//返回升级引擎和变速器一级以后获得的速度
	public int TopSpeedNext
	{
		get
		{
			if (carData == null)
			{
				carData = DataLoader.GetCarData(index);
			}
			if (carData == null)
			{
				return 1;
			}
			// Engine and transmission are both raised by one, with no clamp here; for example,
			// levels 2 and 3 query GetTopSpeed(3, 4).
			return carData.GetTopSpeed(engineLevel + 1, transmissionLevel + 1);
		}
	}


	//返回两个零件满级状态下的速度
	public int TopSpeedMax
	{
		get
		{
			if (carData == null)
			{
				carData = DataLoader.GetCarData(index);
			}
			if (carData == null)
			{
				return 1;
			}
			return carData.GetTopSpeed(Var.MAX_UPGRADE_LEVEL, Var.MAX_UPGRADE_LEVEL);
		}
	}


	//颜色索引
	public int ColorIndex
	{
		set
		{
			colorIndex = value;
		}
		get
		{
			// A value of -1 means unset. The getter resolves the colour and stores it, so later
			// reads skip the lookup, and without a table row it stores 1.
			if (colorIndex != -1)
			{
				return colorIndex;
			}
			if (carData == null)
			{
				carData = DataLoader.GetCarData(index);
			}
			if (carData == null)
			{
				return colorIndex = 1;
			}
			return colorIndex = carData.colorIndex[0];
		}
	}


	public float MaxAcceleration
	{
		get
		{
			if (carData == null)
			{
				carData = DataLoader.GetCarData(index);
			}
			if (carData == null)
			{
				return 1;
			}
            return carData.GetMaxAcceleration(engineLevel, transmissionLevel);
		}
	}

	public float MaxAccelerationNext
	{
		get
		{
			if (carData == null)
			{
				carData = DataLoader.GetCarData(index);
			}
			if (carData == null)
			{
				return 1;
			}
			return carData.GetMaxAcceleration(engineLevel+1, transmissionLevel+1);
		}
	}

	public float MaxAccelerationMax
	{
		get
		{
			if (carData == null)
			{
				carData = DataLoader.GetCarData(index);
			}
			if (carData == null)
			{
				return 1;
			}
            return carData.GetMaxAcceleration(Var.MAX_UPGRADE_LEVEL, Var.MAX_UPGRADE_LEVEL);
		}
	}

	public float MaxAccelTime
	{
		get
		{
			if (carData == null)
			{
				carData = DataLoader.GetCarData(index);
			}
			if (carData == null)
			{
				return 1;
			}
			return carData.GetMaxAccelTime(engineLevel, transmissionLevel);
		}
	}

	public float MaxAccelTimeNext
	{
		get
		{
			if (carData == null)
			{
				carData = DataLoader.GetCarData(index);
			}
			if (carData == null)
			{
				return 1;
			}
			return carData.GetMaxAccelTime(engineLevel + 1, transmissionLevel + 1);
		}
	}

	public float MaxAccelTimeMax
	{
		get
		{
			if (carData == null)
			{
				carData = DataLoader.GetCarData(index);
			}
			if (carData == null)
			{
				return 1;
			}
			return carData.GetMaxAccelTime(Var.MAX_UPGRADE_LEVEL, Var.MAX_UPGRADE_LEVEL);
		}
	}

	public float NitroAcceleration
	{
		get
		{
			if (carData == null)
			{
				carData = DataLoader.GetCarData(index);
			}
			if (carData == null)
			{
				return 1;
			}
			// Nitro stats depend only on nitroLevel.
			return carData.GetNitroAcceleration(nitroLevel);
		}
	}

	public float NitroAccelerationNext
	{
		get
		{
			if (carData == null)
			{
				carData = DataLoader.GetCarData(index);
			}
			if (carData == null)
			{
				return 1;
			}
			return carData.GetNitroAcceleration(nitroLevel + 1);
		}
	}

	public float NitroAccelerationMax
	{
		get
		{
			if (carData == null)
			{
				carData = DataLoader.GetCarData(index);
			}
			if (carData == null)
			{
				return 1;
			}
			return carData.GetNitroAcceleration(Var.MAX_UPGRADE_LEVEL);
		}
	}
	//----------------------------------------------控制
	
	public float ControlScore
	{
		get
		{
			if (carData == null)
			{
				carData = DataLoader.GetCarData(index);
			}
			if (carData == null)
			{
				return 1;
			}
            // Control, brake, drift and steer stats all depend only on suspensionLevel.
            return carData.GetControlScore(suspensionLevel);
		}
	}
	
	public float ControlScoreNext
	{
		get
		{
			if (carData == null)
			{
				carData = DataLoader.GetCarData(index);
			}
			if (carData == null)
			{
				return 1;
			}
            return carData.GetControlScore(suspensionLevel + 1);
		}
	}
	
	public float ControlScoreMax
	{
		get
		{
			if (carData == null)
			{
				carData = DataLoader.GetCarData(index);
			}
			if (carData == null)
			{
				return 1;
			}
            return carData.GetControlScore(Var.MAX_UPGRADE_LEVEL);
		}
	}

	public float BrakeAcceleration
	{
		get
		{
			
			if (carData == null)
			{
				carData = DataLoader.GetCarData(index);
			}
			if (carData == null)
			{
				return 1;
			}
			return carData.GetBrakeAcceleration(suspensionLevel);
		}
	}
	
	//漂移的加速度
	public float DriftAcceleration
	{
		get
		{
			
			if (carData == null)
			{
				carData = DataLoader.GetCarData(index);
			}
			if (carData == null)
			{
				return 1;
			}
			return carData.GetDriftAcceleration(suspensionLevel);
		}
	}
	
	public float DriftNitroRatio{
		get
		{
			if (carData == null)
			{
				carData = DataLoader.GetCarData(index);
			}
			if (carData == null)
			{
				return 1;
			}
			// The drift nitro ratio comes straight from the table and does not change with any
			// level.
			return carData.driftNitroRatio;
		}
	}

	public float MaxSteerAngle
	{
		get
		{
			if (carData == null)
			{
				carData = DataLoader.GetCarData(index);
			}
			if (carData == null)
			{
				return 1;
			}
			return carData.GetMaxSteerAngle(suspensionLevel);
		}
	}
	
	public float OffsetY
	{
		get
		{
			// Unlike the other getters, this one falls back to 0 when the row is missing.
			if (carData != null)
			{
				return carData.offsetY;
			}
			carData = DataLoader.GetCarData(index);
			if (carData == null)
			{
				return 0;
			}
			return carData.offsetY;
		}
	}
	
	//----------------------------------------每辆车的升级和购买数据
	public void Upgrade(int partIndex,long time)
	{
		// This only records when the upgrade of the current level started; the level itself is not
		// raised until UpgradeFinished.
		GamePreferences.Instance.SetUpgradeCar(index, partIndex, GetCurrentLevel(partIndex), time);
	}
	
	public void UpgradeFull()
	{
		engineLevel = Var.MAX_UPGRADE_LEVEL;
		transmissionLevel = Var.MAX_UPGRADE_LEVEL;
		suspensionLevel = Var.MAX_UPGRADE_LEVEL;
		nitroLevel = Var.MAX_UPGRADE_LEVEL;
		// The stored time of each of the four parts is cleared (0) at the max level before the
		// levels are saved.
		GamePreferences.Instance.SetUpgradeCar(index, 0, Var.MAX_UPGRADE_LEVEL, 0);
		GamePreferences.Instance.SetUpgradeCar(index, 1, Var.MAX_UPGRADE_LEVEL, 0);
		GamePreferences.Instance.SetUpgradeCar(index, 2, Var.MAX_UPGRADE_LEVEL, 0);
		GamePreferences.Instance.SetUpgradeCar(index, 3, Var.MAX_UPGRADE_LEVEL, 0);
		GamePreferences.Instance.UpgradeCarParts(index, engineLevel, suspensionLevel, transmissionLevel, nitroLevel);
	}
	
	//finish后升一级
	public void UpgradeFinished(int partIndex)
	{
		// The stored time for the level being finished is cleared before the increment. Any
		// partIndex other than 0 to 2 raises nitro.
		GamePreferences.Instance.SetUpgradeCar(index, partIndex, GetCurrentLevel(partIndex), 0);
		if (partIndex == 0)
		{
			engineLevel++;
		}
		else if (partIndex == 1)
		{
			suspensionLevel++;
		}
		else if (partIndex == 2)
		{
			transmissionLevel++;
		}
		else
		{
			nitroLevel++;
		}
		GamePreferences.Instance.UpgradeCarParts(index, engineLevel, suspensionLevel, transmissionLevel, nitroLevel);
	}
	
	//获取剩余升级时间
	public long GetUpgradeTime(int partIndex)
	{
		int level = GetCurrentLevel(partIndex);
		if (level >= Var.MAX_UPGRADE_LEVEL)
		{
			return 0;
		}
		long saveTime = GamePreferences.Instance.GetUpgradeCarTime(index, partIndex, level);
		// A stored time of 0 or less means no upgrade is running for this level.
		if (saveTime <= 0)
		{
			return 0;
		}
		// Remaining time is total minus elapsed; for example, a total of 600 started at 1000 and
		// read at 1250 gives 600 - 250 = 350. The result is not clamped, so it goes negative once
		// the elapsed time is longer than the total.
		return GetCarData().GetUpgradeTime(partIndex, level) - (Utils.GetTimeNow() - saveTime);
	}
	
	public long GetUpgradeTimeTotal(int partIndex)
	{
		int level = GetCurrentLevel(partIndex);
		if (level >= Var.MAX_UPGRADE_LEVEL)
		{
			return 0;
		}
		return GetCarData().GetUpgradeTime(partIndex, level);
	}

	public bool IsReachMaxLevel()
	{
		// This returns true only when all four parts are at the max level.
		if (engineLevel < Var.MAX_UPGRADE_LEVEL || suspensionLevel < Var.MAX_UPGRADE_LEVEL || transmissionLevel < Var.MAX_UPGRADE_LEVEL || nitroLevel < Var.MAX_UPGRADE_LEVEL)
		{
			return false;
		}
		return true;
	}

	public int GetUpgradePrice(int partIndex)
	{
		if (carData == null)
		{
			carData = DataLoader.GetCarData(index);
		}
		if (carData == null)
		{
			// Price and price type fall back to 1 when the table row is missing.
			return 1;
		}
		return carData.GetUpgradePrice(partIndex, GetCurrentLevel(partIndex));
	}

	public int GetUpgradePriceType(int partIndex)
	{
		if (carData == null)
		{
			carData = DataLoader.GetCarData(index);
		}
		if (carData == null)
		{
			return 1;
		}
		return carData.GetUpgradePriceType(partIndex, GetCurrentLevel(partIndex));
	}
	
	/// <summary>
	/// This can return null if the row is missing, and callers such as GetUpgradeTime use the
	/// result directly.
	/// </summary>
	public DataCar GetCarData()
	{
		if (carData == null)
		{
			carData = DataLoader.GetCarData(index);
		}
		return carData;
	}

	/// <summary>
	/// Part indices: 0 is engine, 1 is suspension, 2 is transmission, and any other value is nitro.
	/// </summary>
	public int GetCurrentLevel(int partIndex)
	{
		if (partIndex == 0)
		{
			return engineLevel;
		}
		if (partIndex == 1)
		{
			return suspensionLevel;
		}
		if (partIndex == 2)
		{
			return transmissionLevel;
		}
		return nitroLevel;
	}

	public int GetEngineLevel()
	{
		return  engineLevel;
	}

	public int GetSuspensionLevel()
	{
		return suspensionLevel;
	}

	public int GetTransmissionLevel()
	{
		return transmissionLevel;
	}

	public int GetNitroLevel()
	{
		return nitroLevel;
	}
}
