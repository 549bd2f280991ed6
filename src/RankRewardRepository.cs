/*
 * Gives the view DataStore.pvpRankReward and claims rank rewards from the server, raising
 * OnUpdateReward with the same ID on success.
 */
using System;

public class RankRewardRepository : IRewardRepository
{
    public event Action<int> OnUpdateReward;

    public object GetRewardDatas()
    {
        return DataStore.pvpRankReward;
    }
    /// <summary>
    /// 請求獎勵
    /// </summary>
    public void GetRewardItem(int rewardID)
    {
        ServerProxy.getPVPRankPresents(rewardID, result =>
        {
            if (result == Result.SUCCEED)
            {
                if (OnUpdateReward != null)
                    OnUpdateReward(rewardID);
            }
            else if (result != Result.ERR_HANDLED)
            {
                // Handled errors stay silent; all others open a message box.
                SimpleMsgBox.ShowMsg(result);
            }
        });
    }
}
