/*
 * Declares the illustrations screen: OnTabChange reports an int, and ShowSubChild takes the same
 * BetterList type that GetRankCardData returns.
 */
using System;

public interface IIllustrationsView {

    event Action OnShow;

    event Action<int> OnTabChange;
    event Action OnRewardPointUI;

    #region group option
    void ChangeBackground(string filename);
    void SetTitle(string title);
    void SetUIActive(bool active);
    #endregion

    void SetTabInfo(int rank);
    void ShowSubChild(BetterList<IllustrationData> data);
    void SetCurPointLbl(string str);
    void CheckUpdateRemind();

}
