/*
 * Same reward flow as the first-clear repository, but for perfect clears. Items come from the
 * tag's PerfectRewards, claiming calls the perfect-clear server request, and claimed tags go into
 * GotPerfectQuestClearClearPresents.
 */
using UnityEngine;
using System.Collections.Generic;

public class PerfectClearRewardRepository : IClearRewardRepository
{

    public List<UpdatedItemData> GetRewardItems(int stageTagID)
    {
        QuestStageTag tag = DataStore.GetQuestStageTag(stageTagID);
        if (tag != null)
            return tag.PerfectRewards;
        return null;
    }

    public void GetReward(int stageTagID, System.Action OnGetRewardSuccess)
    {
        ServerProxy.getQuestPerfectClearReward(stageTagID, (result, data) =>
        {
            if (result == Result.SUCCEED)
            {
                Dictionary<string, object> v2 = data as Dictionary<string, object>;
                object rObj;
                // The success callback runs only when the reply has GotPresentsStageTagIdx; that
                // returned index is what gets recorded as claimed.
                if (v2.TryGetValue("GotPresentsStageTagIdx", out rObj))
                {
                    DataStore.player.GotPerfectQuestClearClearPresents.Add(System.Convert.ToInt32(rObj));
                    if (OnGetRewardSuccess != null)
                        OnGetRewardSuccess();
                }
            }
        });
    }

    public bool IsGetReward(int stageTagID)
    {
        return DataStore.player.GotPerfectQuestClearClearPresents.FindIndex((int id) =>
        {
            return id == stageTagID;
        }) > -1;
    }

    /// <summary>
    /// A perfect clear needs every stage with this TagID to be CLEARED with rank exactly 3; a
    /// missing quest info or any other rank gives false. An empty quest history gives false, while
    /// history with no matching stages gives true.
    /// </summary>
    public bool IsClear(int stageTagID)
    {
        Debug.Log(stageTagID);
        if (DataStore.player.questHistory.Count > 0)
        {
            List<QuestStageData> clearData = new List<QuestStageData>();

            foreach (KeyValuePair<int, QuestStageData> keyValuePair in DataStore.questStageData)
            {
                if (keyValuePair.Value.TagID == stageTagID)
                    clearData.Add(keyValuePair.Value);
            }

            foreach (QuestStageData sd in clearData)
            {
                QuestInfo info = DataStore.player.GetQuestInfo(sd.ID);
                if (info == null || info.state != eQUEST_STATE.CLEARED||info.rank!=3)
                    return false;
            }
            return true;
        }
        return false;
    }
}
