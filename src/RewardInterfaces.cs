/*
 * Pairs a reward repository with a tab view: both pass reward data as plain object and identify
 * rewards by int ID.
 */
using System;

public interface IRewardRepository {
    event Action<int> OnUpdateReward;

    object GetRewardDatas();
    void GetRewardItem(int rewardID);
}

public interface IRewardTabView {

    event Action<int> OnGetReward;

    void AddRewardData(object data);
    void UpdateReward(int rewardID);
}
