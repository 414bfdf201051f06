/*
 * Serializable records for a season of race levels, each level's tasks and AI racers, and per-NPC
 * offsets, with progress fields such as stars earned and ranks kept next to the static setup.
 * Field initializers supply defaults, such as star_need 20 and total_round 2, for instances made
 * by their constructors.
 */
using UnityEngine;

[System.Serializable]
public class DataSeason
{
    public int count;

	public int star_need = 20;

    public int star_got;

	public int star_got_all;

    public int rank1_got;

    public int rank2_got;

    public int rank3_got;

    public DataLevel[] levels;
}

[System.Serializable]
public class DataLevel
{
    public int keyIndex;

    public int id;

    public string name;

    public int map_scene_id;

    public int map_scene_section;

    public int race_type;

	public string sceneName;
	
	public string sceneSectionName;

    public int ai_count;

    public bool is_reverse;

    public int reward_coin;

    public int reward_expr;

    public bool finished;

    public int star_get;

    public int rank;

    public int star_count = 3;
    public int total_round = 2;
    public int limit_time = 10000;
    public int limit_rank = 3;
    public int taskCount = 3;

    public DataTask[] taskList;
    public DataRacer[] racerList;

    public float topSpeedRatio =1f;

	public override string ToString ()
	{
		// Lists only the scene and map fields, for log output; tasks, racers and rewards are left
		// out.
		return "datalevel: " + sceneName + " totalRound:" + total_round + " mapSection:"+ map_scene_section +" mapSceneID:"+ map_scene_id+"  isReverse: "+ is_reverse;
	}
}

[System.Serializable]
public class DataTask
{
    public int type;

    public int count;

    public int reward;

    public int countx;

    public bool isCompleted;

    public DataTask()
    {

    }
}

[System.Serializable]
public class DataRacer
{
    public string name;

    public string carCode;

    public int carIndex;

    public int engineLevel;

    public int suspensionLevel;

    public int transmissionLevel;

    public int nosLevel;

    public int nosProbability;

    public int colorIndex;
}

[System.Serializable]
public class DataNPC 
{
    public int id;

    public float offsetY;
}
