/*
 * Holds prestige rank-bracket reward data. The repository hands the daily rank reward table to a
 * view and claims rewards through the server.
 */
using System;
using System.Collections.Generic;

public class PrestigeRewardData
{
    public int ID;

    public string RankName;

    /// <summary>
    /// Zero marks a bracket with no lower bound, so RankHighest is then the only limit.
    /// </summary>
    public int RankLowest;

    public int RankHighest;

    public List<UpdatedItemData> Rewards;
}

public class PrestigeRewardRepository : IRewardRepository
{
    public event Action<int> OnUpdateReward;

    public object GetRewardDatas()
    {
        return DataStore.pvpDailyRankReward;
    }

    /// <summary>
    /// 請求獎勵
    /// </summary>
    public void GetRewardItem(int rewardID)
    {
        // On success it raises OnUpdateReward with the same ID. Handled errors stay silent and all
        // others open a message box.
        ServerProxy.getPVPLastFinalRankPresents(rewardID, result =>
        {
            if (result == Result.SUCCEED)
            {
                if (OnUpdateReward != null)
                    OnUpdateReward(rewardID);
            }
            else if (result != Result.ERR_HANDLED)
            {
                SimpleMsgBox.ShowMsg(result);
            }
        });
    }
}
