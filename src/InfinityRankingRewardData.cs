
/// <summary>
/// 無限航路、順位報酬を計算したデータクラス
/// </summary>
public class InfinityRankingRewardData
{
    /// <summary>
    /// 報酬、その情報を保持する
    /// </summary>
    public InfinityRankingRewardDataInfo[] Rewards = null;
}

/// <summary>
/// 無限航路、順位報酬情報
/// </summary>
public class InfinityRankingRewardDataInfo
{
    /// <summary>報酬ID</summary>
    public int reward = 0;

    /// <summary>報酬数</summary>
    public int amount = 0;
}
