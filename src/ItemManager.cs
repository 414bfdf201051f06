/// <summary>
/// The race the player has chosen and the progress of its tasks. The level is the one at
/// GamePreferences' SeasonIndex and MissionIndex.
/// </summary>
public class ItemManager
{
	static ItemManager _instance = null;

	public static ItemManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ItemManager();
			}
			return _instance;
		}
	}

	public DataLevel dataLevel
	{
		get
		{
			GamePreferences gamePref = GamePreferences.Instance;
			return DataLoader.GetLevel(true, gamePref.SeasonIndex, gamePref.MissionIndex);
		}
	}

	public GamePreferences GetUser()
	{
		return GamePreferences.Instance;
	}

	/// <summary>
	/// Adds count to the progress (countx) of every task of the level with this type: crashes (3,
	/// 6), cars destroyed (4), drift meters (7).
	/// </summary>
	public void UpdateTask(int taskType, int count)
	{
		DataLevel level = dataLevel;
		if (level == null || level.taskList == null)
		{
			return;
		}

		for (int i = 0; i < level.taskList.Length; i++)
		{
			if (level.taskList[i].type == taskType)
			{
				level.taskList[i].countx += count;
			}
		}
	}
}
