/*
 * Answers first-clear reward questions for a stage tag. Items come from the tag's FirstRewards,
 * claiming goes through the server, and claimed tags are kept in the player's
 * GotQuestClearClearPresents list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClearRewardRepository : IClearRewardRepository
{
    public List<UpdatedItemData> GetRewardItems(int stageTagID)
    {
        QuestStageTag tag = DataStore.GetQuestStageTag(stageTagID);
        if (tag != null)
            return tag.FirstRewards;
        return null;
    }

    public void GetReward(int stageTagID, System.Action OnGetRewardSuccess)
    {
        ServerProxy.getQuestClearReward(stageTagID, (result, data) => 
        {
            if (result == Result.SUCCEED)
            {
                Dictionary<string, object> v2 = data as Dictionary<string, object>;
                object rObj;
                // The callback fires only when the success reply carries GotPresentsStageTagIdx.
                // The returned index, not stageTagID, is what gets recorded as claimed.
                if (v2.TryGetValue("GotPresentsStageTagIdx", out rObj))
                {
                    DataStore.player.GotQuestClearClearPresents.Add(System.Convert.ToInt32(rObj));

                    if (OnGetRewardSuccess != null)
                        OnGetRewardSuccess();
                }
            }
        });
    }

    public bool IsGetReward(int stageTagID)
    {
        return DataStore.player.GotQuestClearClearPresents.FindIndex((int id) =>
        {
            return id == stageTagID;
        }) > -1;
    }

    /// <summary>
    /// True only when the quest history is non-empty and every stage whose TagID matches has a
    /// CLEARED quest info. If there is history but no stage matches, the loop runs zero times and
    /// the result is true.
    /// </summary>
    public bool IsClear(int stageTagID)
    {
        List<QuestStageData> clearData = new List<QuestStageData>();
        if (DataStore.player.questHistory.Count > 0)
        {

            foreach (KeyValuePair<int, QuestStageData> keyValuePair in DataStore.questStageData)
            {
                if (keyValuePair.Value.TagID == stageTagID)
                    clearData.Add(keyValuePair.Value);
            }

            foreach (QuestStageData sd in clearData)
            {
                QuestInfo info = DataStore.player.GetQuestInfo(sd.ID);
                if (info == null || info.state != eQUEST_STATE.CLEARED)
                    return false;
            }
            return true;
        }
        return false;
    }
}
