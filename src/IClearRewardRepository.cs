/*
 * Reports clear and claimed state by stage tag ID, lists the reward items, and claims them through
 * a callback.
 */
using System;
using System.Collections.Generic;

public interface IClearRewardRepository {

    void GetReward(int stageTagID, Action OnGetReward);
    bool IsGetReward(int stageTagID);
    bool IsClear(int stageTagID);

    List<UpdatedItemData> GetRewardItems(int stageTagID);
}
