/*
 * Declares the bag screen for cards, props and equipment: events carry user actions out of the
 * view, and setter methods push lists and labels in. Cards and props each have a list, material
 * and sell page setter. Two members are Func events, OnSetSellSelectNum and CheckCanUse, so a
 * handler's return value flows back into the view; when such an event has several handlers,
 * invoking it yields only the last handler's result.
 */
using System;
using System.Collections.Generic;

 public interface IBagCommonView {

    event System.Action OnShow;

    // tab
    event System.Action<int> OnChangeTab;

    // sell group
    event System.Action OnSell;
    /// <summary>
    /// OnSellSelect carries an index and a bool, the same shape as SetSellChildSelection(childIdx,
    /// selection).
    /// </summary>
    event System.Action<int, bool> OnSellSelect;

    // Combine group
    event System.Action<int, FragmentData> OnCombineAct;

    // characterDevelop group
    event System.Action<int> OnLvUpAct;
    event System.Action<int> OnRefineAct;
    event System.Action<int> OnGiftAct;
    event System.Action<int> OnHintAct;
    event System.Action<FragmentData> OnFragmentHintAct;

    // prop
    event System.Action<int> OnUsePropsAct;

    // for remind number info
    event System.Action OnNumInfoChange;

    event System.Action<ItemInfo, PropDisassembleObj> OnSellAmountSelect;
    event Func<int,int> OnSetSellSelectNum;
    event Func<ItemInfo, bool> CheckCanUse;

    void ChangeBackground(string filename);
    void SetTitle(string title);
    void SetTabLbl(string listStr, string materialStr, string sellStr);
    void HideBackTitle();
    void ShowUIRoot(Action onHotweenComplete = null);
    void HideUIRoot(Action onHotweenComplete = null);
    void PopView();

    // tab
    void SetListTabData(List<ItemInfo> list);
    void SetCombineData(List<ItemInfo> list);
    void SetDisassembleData(List<ItemInfo> list);

    // card
    void SetCardListPage(List<CardInfo> list);
    void SetMaterialPage(List<ItemInfo> list);
    void SetCardSellPage(List<CardInfo> list);

    // props
    void SetPropsListPage(List<ItemInfo> list);
    void SetPropsMaterialPage(List<ItemInfo> list);
    void SetPropsSellPage(List<ItemInfo> list);

    // pages
    void SetUIActive(bool isActive);
    void SetSellChildSelection(int childIdx, bool selection);
    void SetSelectNumInfo(string amount, string price = "");
    void SetPageNumInfo(string str);

    // amount ui selector
    void CreateAmountUI();
    /// <summary>
    /// The OK callback takes an int and the cancel callback takes nothing, so only the OK path
    /// returns a value.
    /// </summary>
    void SetAmountInfo(string title, int maxNum, int curNum, Action<int> amountOkAct, Action cancelAct);
    void SetSelectNumSubUIActive(bool isActive);

    // equipment
    void SetSellSelectRankBtn(bool isActive);

    /// <summary>
    /// Takes one flag for each of the two reminder tabs.
    /// </summary>
    void SetTabRemind(bool RemindTab1Show, bool RemindTab2Show);
}
