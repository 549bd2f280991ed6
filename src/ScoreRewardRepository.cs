/*
 * Defines daily score reward data and a repository that gives the view
 * DataStore.pvpDailyScoreReward. The repository claims a reward by ID and raises OnUpdateReward on
 * success.
 */
using System;

public class DailyScoreRewardData
{
    /// <summary>
    /// PvpRewardInfo compares the player's score with the dictionary key, not with this field.
    /// </summary>
    public int Score;

    public string RewardName;

    public UpdatedItemData[] Rewards;
}

public class ScoreRewardRepository : IRewardRepository
{
    public event Action<int> OnUpdateReward;

    public object GetRewardDatas()
    {
        return DataStore.pvpDailyScoreReward;
    }

    /// <summary>
    /// 請求獎勵
    /// </summary>
    public void GetRewardItem(int rewardID)
    {
        ServerProxy.getPVPDailyScorePresents(rewardID, result =>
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
