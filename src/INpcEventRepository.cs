/*
 * Supplies map event data by ID and by grid row and column, and changes it by removing events and
 * treasures, setting exits and adding items.
 */
using System.Collections.Generic;
using UnityEngine;

public interface INpcEventRepository
{
    NpcEventData GetNpcEventData(int id);
    void RemoveEvent(int id);
    string GetTalkData(int talkID);

    /// <summary>
    /// Has the same row, column and exit parameters as INpcEventView.SetExit.
    /// </summary>
    void SetExit(int row, int col, int exit);

    void AddItem(int itemID, int quantity);

    ItemGroup GetTreasure(int row, int col);
    bool RemoveTreasure(int row, int col);

    // 如果沒有劇情則傳回 0。
    int     GetStoryID(int row, int col);
    int     GetTriggerEvent(int row, int col);

	NpcEventData	GetTriggerEventData(int id);

    IList<TreasureSpawn> GetTreasures();
    IDictionary<int, NpcEventData> GetNpcEventDatas();

    bool HaveEnemy(int row, int col);
    MapPlayCommonDefine.MapBlockData GetMapBlockData(int row, int col);
    IList<Vector2> GetMarshs();
    string GetGuideDescription(int id);
}
