using UnityEngine;
using System;

/// <summary>
/// Achievement record whose sort order puts completed-but-unclaimed entries first, then incomplete
/// ones, then claimed ones, with ascending id inside each group.
/// </summary>
public class ItemAchievement : IComparable{
	public int id;
	
	public int id_big;
	public int id_small;
	
	public string icon_name;
	public string name;
	public string desp;
	public int count;
	
	public int rewardType;
	public int rewardCount;
	
	public bool dailyRefresh;
	
	public int count_completed;
	public bool isClaimed;
	public bool isCompleted;
	
	public int CompareTo(object other)
	{
		ItemAchievement o = other as ItemAchievement;
		// For example, claimed id 3 against unclaimed id 9 returns 1, so the claimed entry sorts
		// after. Two completed entries compare by id.
		if(isClaimed && o.isClaimed)
		{
			return (id - o.id);
		}
		
		if(isClaimed)
			return 1;
			
		if(o.isClaimed)
			return -1;
		
		if(isCompleted && o.isCompleted)
			return (id - o.id);
		
		if(isCompleted)
			return -1;
			
		if(o.isCompleted)
			return 1;
		
		return id - o.id;
	}
}
