using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of traffic cars. Awake makes countPerPrefab hidden copies of each prefab; XNodeNPC takes
/// one with GetAvailableInstance and hands it back with RecycleNPC. Only one Trunk is out at a
/// time.
/// </summary>
public class NPCManager : Singleton<NPCManager>
{
	public XCarNPC[] npcPrefabs;
	public int countPerPrefab = 2;

	List<XCarNPC> npcCars = new List<XCarNPC>();

	protected override void Awake()
	{
		base.Awake();

		if (npcPrefabs == null)
		{
			return;
		}

		for (int i = 0; i < npcPrefabs.Length; i++)
		{
			for (int j = 0; j < countPerPrefab; j++)
			{
				GameObject go = GameHelper.CreateGameObject(npcPrefabs[i].gameObject, transform, npcPrefabs[i].name + j);
				XCarNPC npc = go.GetComponent<XCarNPC>();
				npc.isAvailable = true;
				GameHelper.SetActive(go, false);
				npcCars.Add(npc);
			}
		}
	}

	bool IsTrunkOut()
	{
		for (int i = 0; i < npcCars.Count; i++)
		{
			if (npcCars[i].npcType == NPCType.Trunk && !npcCars[i].isAvailable)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Picks a free car from a random place in the pool, shows it and marks it taken. Returns null
	/// when none is free.
	/// </summary>
	public XCarNPC GetAvailableInstance()
	{
		int count = npcCars.Count;
		if (count == 0)
		{
			return null;
		}

		bool trunkOut = IsTrunkOut();
		int start = Random.Range(0, count);
		for (int i = 0; i < count; i++)
		{
			XCarNPC npc = npcCars[(start + i) % count];
			if (!npc.isAvailable || (trunkOut && npc.npcType == NPCType.Trunk))
			{
				continue;
			}

			npc.isAvailable = false;
			GameHelper.SetActive(npc, true);
			return npc;
		}
		return null;
	}
}
