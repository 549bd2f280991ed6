/*
 * Supplies daily login and level reward lists, checks whether each reward has been taken, and
 * sends claim requests that each take an Action callback.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public interface IGiftBoxRepository {

    List<DailyLoginRewardTabData> GetLoginRewardList();
    List<LevelRewardTabData> GetLevelRewardList();

    bool CheckHadGotLvReward(int lv);
    bool CheckHadGotLoginReward();

    void SendServerGetLoginReward(DailyLoginRewardTabData data, Action act);
    void SendServerGetLevelReward(LevelRewardTabData data, Action act);
}
