using System.Collections.Generic;
using UnityEngine;
using MapPlayCommonDefine;

/// <summary>
/// The map's event state for the NPC events: it lives in MapPlayCommonDefine.StaticDatas, so it is
/// kept while the party goes to a battle and back. Talks come from the NPC talk table.
/// </summary>
public class NpcEventRepository : INpcEventRepository
{
	public NpcEventData GetNpcEventData(int id)
	{
		NpcEventData data;
		return StaticDatas.npcEventDatas.TryGetValue(id, out data) ? data : null;
	}

	/// <summary>
	/// A finished NPC event stays, so that entering the map again replays what it changed; a finished
	/// trigger event is gone from its block.
	/// </summary>
	public void RemoveEvent(int id)
	{
		NpcEventData data;
		if (StaticDatas.triggerEventDatas.TryGetValue(id, out data))
		{
			StaticDatas.triggerEventDatas.Remove(id);
			StaticDatas.oMapData.oMapBlocks[data.X, data.Y].TriggerEventID = 0;
		}
	}

	public string GetTalkData(int talkID)
	{
		NpcTalkData data = DataStore.GetNPCTalkData(talkID);
		return data == null ? string.Empty : data.TalkData;
	}

	public void SetExit(int row, int col, int exit)
	{
		StaticDatas.oMapData.oMapBlocks[row, col].iExits |= exit;
	}

	public void AddItem(int itemID, int quantity)
	{
		PlayDataMgr.Instance.AddNewItem(itemID, quantity);
	}

	public ItemGroup GetTreasure(int row, int col)
	{
		TreasureSpawn treasure = FindTreasure(row, col);
		ItemGroup item = new ItemGroup();
		item.ID = treasure == null ? -1 : treasure.ItemID;
		item.Num = treasure == null ? 0 : treasure.amount;
		return item;
	}

	public bool RemoveTreasure(int row, int col)
	{
		return StaticDatas.treasureSpawns.Remove(FindTreasure(row, col));
	}

	TreasureSpawn FindTreasure(int row, int col)
	{
		foreach (TreasureSpawn treasure in StaticDatas.treasureSpawns)
			if ((int)treasure.position.x == row && (int)treasure.position.y == col && treasure.ItemID > 0)
				return treasure;
		return null;
	}

	public int GetStoryID(int row, int col)
	{
		return StaticDatas.oMapData.oMapBlocks[row, col].StoryIndex;
	}

	public int GetTriggerEvent(int row, int col)
	{
		return StaticDatas.oMapData.oMapBlocks[row, col].TriggerEventID;
	}

	public NpcEventData GetTriggerEventData(int id)
	{
		NpcEventData data;
		return StaticDatas.triggerEventDatas.TryGetValue(id, out data) ? data : null;
	}

	public IList<TreasureSpawn> GetTreasures()
	{
		return StaticDatas.treasureSpawns;
	}

	public IDictionary<int, NpcEventData> GetNpcEventDatas()
	{
		return StaticDatas.npcEventDatas;
	}

	public bool HaveEnemy(int row, int col)
	{
		MapBlockData block = StaticDatas.oMapData.oMapBlocks[row, col];
		return block.enemys.Count + block.boss.Count + block.eliteEnemys.Count > 0;
	}

	public MapBlockData GetMapBlockData(int row, int col)
	{
		return StaticDatas.oMapData.oMapBlocks[row, col];
	}

	public IList<Vector2> GetMarshs()
	{
		return StaticDatas.marshs;
	}

	public string GetGuideDescription(int id)
	{
		return GetTalkData(id);
	}
}
