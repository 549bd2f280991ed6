/*
 * Declares a recovery dialog. OnOKAct returns its handler's bool, and the view shows cost, counts
 * and messages.
 */
using System;
using UnityEngine;

public interface IRecoerDialogView {

    event Func<bool> OnOKAct;
    event Action OnShowAct;

    void SetCost(int num);
    void SetChargeCount(string str);
    void SetRecoverValue(string str);
    void ShowMsg_GoToStore(string str);
    void CloseView();
    void SetOKBtnEnable(bool isEnable);
}
