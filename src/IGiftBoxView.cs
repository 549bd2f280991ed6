/*
 * Declares the gift box screen, which has login and level reward tabs.
 */
using System;
using System.Collections.Generic;

public interface IGiftBoxView {

    event System.Action<GiftBoxTabKind> OnChangeTab;

    void ChangeBackground(string filename);
    void SetTitle(string title);

    /// <summary>
    /// Each create method's callback receives an int, the data entry and a GiftRewardChild.
    /// </summary>
    void CreateLoginRewardPage(List<DailyLoginRewardTabData> list, Action<int, DailyLoginRewardTabData, GiftRewardChild> act);
    void CreateLevelRewardPage(List<LevelRewardTabData> list, Action<int, LevelRewardTabData, GiftRewardChild> act);

    void ShowRemindLogin(bool bShow);
    void ShowRemindLvLp(bool bShow);

}
