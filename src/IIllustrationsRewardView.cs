/*
 * Declares the illustration reward screen, which sets a point label and builds children from
 * reward data.
 */
using System;

public interface IIllustrationsRewardView
{
    event Action OnShow;

    /// <summary>
    /// OnGetReward passes a uint and an Action that the handler can invoke later.
    /// </summary>
    event Action<uint, Action> OnGetReward;

    #region on page option
    void ChangeBackground(string filename);
    void SetTitle(string title);
    void HideBackTitle();
    void ShowUIRoot(Action onHotweenComplete = null);
    void HideUIRoot(Action onHotweenComplete = null);
    #endregion

    void CreateChild(BetterList<IllustrationRewardData> list);
    void SetCurPointLbl(string str);
}
