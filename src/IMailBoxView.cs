/*
 * Declares the mail box screen: children are created per mail with a callback, and removed by
 * string ID or all at once.
 */
using System;

public interface IMailBoxView {

    event System.Action OnClaimAllClick;

    void ChangeBackground(string filename);
    void SetTitle(string title);
    void DelTargetChild(string id);
    void DelAllChild();
    void CreateMailChild( int idx, MailInfo info, Action<MailBoxChild, MailInfo> act);
    void SetClaimAllBtnEnable(bool isEnable);
}
