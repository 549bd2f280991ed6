using System;

/// <summary>
/// Card detail screen with an upper list for picking a card and a lower group showing that card's
/// details.
/// </summary>
public interface ICardDetail
{

    // detail group on memu tab
    event System.Action OnShow;

    // group choose character list
    event Action<int> OnDragAct;
    event Action<int> OnUpperSetPosIdx;

    // detail group
    event Action<CardInfo> OnCardHint;
    event Action OnFinishSelect;

    // left btn
    event Action OnLevelUp;
    event Action OnBreak;
    event Action OnSource;
    event Action OnFriendshipPoint;

    // equipment
    event Action<int> OnEquipmentHint;
    event Action<int> OnSelectEquip;

    // gift
    event Action OnGift;

    // change card
    event Action OnChangeCard;

    void ChangeBackground(string filename);
    void SetUIActive(bool isShow);
    void Close();
    void SetNewbie();

    # region createChild
    /// <summary>
    /// 建立所有显示，只需执行一次即可
    /// </summary>
    /// <param name="cards">cards to display.</param>
    /// <param name="showDetailHint">If set to <c>true</c> show detail hint.</param>
    /// <param name="act">Act.</param>
    /// <param name="isPvpCardInfo">whether card info come from PVP</param>
    void CreateChildObj(System.Collections.Generic.List<CardInfo> cards, bool showDetailHint = true, System.Action act = null, bool isPvpCardInfo = false);
    #endregion

    # region upper option
    /// <summary>
    /// isCenter chooses whether the list also scrolls the picked child to the centre.
    /// </summary>
    void SelectUpperChild(int idx, bool isCenter = true);
    void BelowCenterOnChild(int pos);
    #endregion

    # region below option
    void SetBelowTexturePic(int pos, CardInfo curCardInfo);
    void SetBelowDetailInfo(int pos, CardInfo curCardInfo, string playerName = null);
    /// <summary>
    /// The PVP flag is passed so the same display can be used for an opponent's cards as well as
    /// the player's own.
    /// </summary>
    void ResetUpperChildData(int pos, CardInfo info, bool isPvpCardInfo);
    void SetUpperChildData(int pos, TweenScaleIconChild listchild, CardInfo info, bool isPvpCardInfo);

    # region below group setting
    void SetLeadPageActive(CardInfo info);
    void SetFriendshipData(CardInfo info);
    void SetEquipmentIconData(CardInfo info, ItemInfo[] equips);
    void SetBreakRemind(CardInfo info, bool isPvpCardInfo);
    # endregion

    # endregion
}
