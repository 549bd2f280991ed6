/*
 * Declares the month card buy reminder: a detail group toggled by events, message labels, and a
 * buy event.
 */
using System;
using UnityEngine;

public interface IMonthCardRemindBuyUI {

    event Action OnShowDetailInfo;
    event Action OnCloseDetailInfo;
    event Action OnBuyMonthCard;


    void SetDetailGroupActive(bool isActive);
    void SetDetailInfoLabel(string str);
    void SetSimpleMsgLabel(string str);
    void SetSimpleRBtnLable(string str);

    void DestroyUI();
}
