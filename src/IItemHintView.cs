/*
 * Declares the item hint screen, with base and equipment data, a source list and a text group,
 * each of which can be shown or reset.
 */
using System;

public interface IItemHintView
{
    # region event
    event Action<ItemHintTabKind> OnChangeTab;
    #endregion

    #region group option
    void ChangeBackground(string filename);
    void SetTitle(string title);
    void SetUIActive(bool isActive);
    void DestroyUI();
    #endregion

    void SetBaseData(ItemInfo info);
    void SetEquipmentData(ItemInfo info);

    void CreateSourceChild(BetterList<sItemHintData> list);
    void SetSourceGroupActive(bool isActive);
    void ResetResourceGroupScrollView();
    void ResetTextGroupScrollView();
    void SetTextGroupLbl(string str);
    /// <summary>
    /// Takes one focus flag for each of three tabs: intro, friendship and collect.
    /// </summary>
    void SetTabLbl(bool IntroTabFocus, bool FriendshipTabFocus, bool CollectTabFocus);

    void SetEquipmentGroupActive(bool isActive);


}
