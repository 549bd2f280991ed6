/*
 * Drives the announcement screen through IAnnouncementView: Init loads two backgrounds, then shows
 * the current tab's list, with SetChildData filling each row from the repository data. OnBtn moves
 * between Normal and Old, and a row click switches to Detail while mLastTabKind remembers the tab
 * it came from. OnBack returns from Detail to that tab, and from a list tab closes the view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnnouncementPresenter
{
    private const string BG_BACK = "UI_BG_SINING";
    private const string BG_FRONT = "UI_BG_story";
    
    /// <summary>
    /// Tab to restore when leaving Detail; written only when a row is clicked.
    /// </summary>
    private AnnouncementTabKind mLastTabKind = AnnouncementTabKind.Normal;
    private AnnouncementTabKind mCurTabKind = AnnouncementTabKind.Normal;

    private IAnnouncementView view;
    private IAnnouncementRepository repository;

    public AnnouncementPresenter(IAnnouncementView view) : this(view, new AnnouncementRepository()) { }
    public AnnouncementPresenter(IAnnouncementView view, IAnnouncementRepository repository)
    {
        this.view = view;
        this.repository = repository;
    }

    public IEnumerator Init()
    {
        // Both loads join one group, and a result counts as loaded when it converts to true.
        var group = new CallbackGroup()
            .add(AssetLoader.loadUiBackground, BG_BACK, t => (bool)t)
            .add(AssetLoader.loadStageBackground, BG_FRONT, t => (bool)t);

        var wait = AssetLoader.waitGroupComplete(group);
        // Stepping the wait enumerator by hand and yielding its values makes the caller's
        // coroutine wait until the whole group is done.
        while (wait.MoveNext())
            yield return wait.Current;

        // The cached backgrounds are read only after the group wait has ended.
        App.runAtNextFrame(() => {
            view.ChangeBackground(BG_BACK);
            view.ChangeBackgroudForward(BG_FRONT);
            ShowCurTabPage();
        });
    }

    public void ChangeTabKind(AnnouncementTabKind kind)
    {
        this.mCurTabKind = kind;
        this.ShowCurTabPage();
    }

    private void ShowCurTabPage()
    {
        // Detail has no case, so calling this in Detail leaves the list untouched. The button
        // label names the other tab, the one OnBtn switches to.
        switch (this.mCurTabKind)
        {
            case AnnouncementTabKind.Normal:
                this.view.CreateChildList(this.repository.GetAnnouncementList(), this.SetChildData);
                this.view.SetBtnLbl(GlobalString.Text_OldAnnouncement);
                break;
            case AnnouncementTabKind.Old:
                this.view.CreateChildList(this.repository.GetOldAnnouncementList(), this.SetChildData);
                this.view.SetBtnLbl(GlobalString.Text_NewAnnouncement);
                break;
        }
    }

    private void SetChildData(AnnouncementInfo info, AnnouncementChild child)
    {
        child.info = info;
        child.InfoLbl.text = info.title;
        this.SetAnnouncementKindInfo(info.kind, child.KindSp, child.KindLbl);
        // CreateChildList builds new row objects on every call, so each row gets one handler. A
        // click hides the list, fills the detail page and records the tab to return to.
        child.ClickAct += (data) => {
            this.view.SetListGroupActive(false);
            this.view.SetDetailGroupActive(true);
            this.view.SetDetailData(data, child);
            this.mLastTabKind = this.mCurTabKind;
            this.mCurTabKind = AnnouncementTabKind.Detail;
        };
    }

    private void SetAnnouncementKindInfo(AnnouncementKind kind, UISprite kindSp, UILabel kindLbl)
    {
        // Maintainance and Update give the label its own color instead of the sprite's, and
        // unknown kinds leave sprite and label unchanged.
        switch (kind)
        {
            case AnnouncementKind.Activity:
                kindSp.color = new Color32(255, 130, 0, 255);
                kindLbl.text = GlobalString.Text_AnnounceActivity;
                kindLbl.color = kindSp.color;
                break;
            case AnnouncementKind.Importance:
                kindSp.color = new Color32(255, 0, 0, 255);
                kindLbl.text = GlobalString.Text_AnnounceImportance;
                kindLbl.color = kindSp.color;
                break;
            case AnnouncementKind.Maintainance:
                kindSp.color = new Color32(0, 255, 0, 255);
                kindLbl.text = GlobalString.Text_AnnounceMaintainance;
                kindLbl.color = new Color32(100, 255, 70, 255);
                break;
            case AnnouncementKind.Notification:
                kindSp.color = new Color32(255, 255, 0, 255);
                kindLbl.text = GlobalString.Text_AnnounceNotification;
                kindLbl.color = kindSp.color;
                break;
            case AnnouncementKind.Update:
                kindSp.color = new Color32(255, 0, 248, 255);
                kindLbl.text = GlobalString.Text_AnnounceUpdate;
                kindLbl.color = new Color32(255, 0, 130, 255);
                break;
            default:
                break;
        }
    }

    public void OnBack()
    {
        if (this.mCurTabKind == AnnouncementTabKind.Detail)
        {
            // ChangeTabKind restores the tab and rebuilds its list before the list group is shown
            // again.
            this.ChangeTabKind(this.mLastTabKind);
            this.view.SetListGroupActive(true);
            this.view.SetDetailGroupActive(false);
        }
        else
            this.view.Close();
    }

    public void OnBtn()
    {
        // In Detail the button does nothing.
        switch (this.mCurTabKind)
        {
            case AnnouncementTabKind.Normal:
                this.ChangeTabKind(AnnouncementTabKind.Old);
                break;
            case AnnouncementTabKind.Old:
                this.ChangeTabKind(AnnouncementTabKind.Normal);
                break;
            default:
                break;
        }
    }
}
