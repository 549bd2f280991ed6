/*
 * Runs a swipeable card-detail popup. The constructor stores the cards and the starting slot.
 * preload loads the background and every card texture, builds the card children and selects the
 * card whose Pos matches that slot. After that, drags change the current card, and the tab buttons
 * open a detail group showing one of five sub-panels, tracked in mCurTab. The sound panel first
 * loads the card's voice clips through preloadSound, and OnPlaySound plays them by index. OnExit
 * hands the last viewed slot back through the callbacks given at construction.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardDetailHintPresenter
{
    /// <summary>
    /// The constructor overwrites this unconditionally, so it is null when no name is passed.
    /// </summary>
    public string playerName = string.Empty;
    private ICardDetailHint view;
    private Action mAdditionAct;
    /// <summary>
    /// Receives the slot that was showing when OnExit runs.
    /// </summary>
    private Action<int> mChangeDragResultAct;
    /// <summary>
    /// Cards the popup can swipe through; each entry's Pos is its team slot and is matched against
    /// mPos.
    /// </summary>
    private CardDetailHintData[] info;
    /// <summary>
    /// Card currently on show; every sub-panel setter and preloadSound read it.
    /// </summary>
    private CardInfo mCardInfo;
    /// <summary>
    /// Slot of the card on show; its card child transform is named with this number, which
    /// GetCardDataIdx relies on.
    /// </summary>
    private int mPos;
    /// <summary>
    /// Starts on skill; hiding the detail group sets it to none.
    /// </summary>
    private TabKind mCurTab = TabKind.skill;
    /// <summary>
    /// Whether the detail and right tweens are in the shown state; lets SetDetailTweenTrigger
    /// ignore repeated requests.
    /// </summary>
    private bool isShowDetailGroup;

    /// <summary>
    /// Each value except none maps to one sub-panel; none hides all of them.
    /// </summary>
    private enum TabKind
    {
        none,
        skill,
        friendship,
        story,
        property,
        soundInfo
    }

    public CardDetailHintPresenter(CardDetailHint view, int curPosIdx, Action AdditionAct = null, Action<int> ChangeDragResultAct = null, string playerName = null, params CardDetailHintData[] info)
    {
        this.view = view;
        this.info = info;
        this.mPos = curPosIdx;
        this.mAdditionAct = AdditionAct;
        this.mChangeDragResultAct = ChangeDragResultAct;
        this.playerName = playerName;
    }

    /// <summary>
    /// Queues voice clips only for cards with RankLimit 4 or more: the special-skill clip, the
    /// gacha clip unless the card is the player's lead, and skill-ready clips 1 to 3. For a null or
    /// lower-rank card the group is empty, yet the wait still runs and act is still called. The
    /// clip numbers 1 to 3 match those OnPlaySound asks for as idx + 1.
    /// </summary>
    public IEnumerator preloadSound(CardInfo cardInfo, Action act)
    {
        LoadingTransition.ShowLoadingIcon(true);

        CallbackGroup group = new CallbackGroup();
        if (cardInfo != null && cardInfo.data.RankLimit >= 4)
        {
            group.add<string, AudioClip>(AssetLoader.loadRoleSpecailSkillSound, cardInfo.data.RoleTextureName, (clip) =>
            {
                return clip != null;
            });

            if (!DataStore.player.CheckIsLead(cardInfo.ID))
            {
                group.add<string, AudioClip>(AssetLoader.loadGachaSound, cardInfo.data.RoleInstanceName, (clip) =>
                {
                    return clip != null;
                });
            }

            for (int i = 1; i <= 3; i++)
            {
                group.add<string, int, AudioClip>(AssetLoader.loadRoleSkillRdySound, cardInfo.data.RoleInstanceName, i, (clip) =>
                {
                    return clip != null;
                });
            }
        }

        // Drains the wait enumerator inline so the group completes inside this coroutine, then
        // waits one more frame before act.
        IEnumerator wait = AssetLoader.waitGroupComplete(group);

        while (wait.MoveNext()) yield return wait.Current;

        yield return null;

        if (act != null) act();

        LoadingTransition.ShowLoadingIcon(false);
    }

    /// <summary>
    /// The background and every card texture go into one group, and the view receives the
    /// background and card children only after the whole group completes.
    /// </summary>
    public IEnumerator preload()
    {
        LoadingTransition.ShowLoadingIcon(true);

        Texture2D bgTexture = null;
        CallbackGroup group = new CallbackGroup().add<string, Texture2D>(AssetLoader.loadUiBackground, "UI_bg_player", (texture) =>
        {
            bgTexture = texture;
            return bgTexture != null;
        });

        for (int i = 0; i < info.Length; i++)
        {
            group.add<string, Texture2D>(AssetLoader.loadCardTexture, info[i].info.data.RoleTextureName, (texture) =>
            {
                return texture != null; });
        }

        IEnumerator wait = AssetLoader.waitGroupComplete(group);
        while (wait.MoveNext()) yield return wait.Current;

        yield return null;

        view.ChangeBgTexture(bgTexture);
        view.CreateCardChild(info);

        // Index of the entry whose Pos equals mPos; stays 0 when none matches. Example: Pos values
        // 0, 2, 3 with mPos 2 give index 1.
        int targetIdx = 0;
        for (int i = 0; i < info.Length; i++)
        {
            if (mPos == info[i].Pos)
            {
                targetIdx = i;
                break;
            }
        }

        // Deferred one frame after the children are created; the loading icon shown at the start
        // is hidden only here. SetCardChild(mPos) runs from the reposition callback, after the
        // view has placed its pictures.
        App.runAtNextFrame(() =>
        {
            mCardInfo = info[targetIdx].info;
            SetSoundIntroTabActive(info[targetIdx].info.data.RankLimit);
            view.SetData(info[targetIdx].info);
            view.SetCardPicReposition(() =>
            {
                view.SetCardChild(mPos);
            });

            LoadingTransition.ShowLoadingIcon(false);
        });
    }

    /// <summary>
    /// The sound tab is offered only for RankLimit 4 or above, the same threshold preloadSound
    /// uses.
    /// </summary>
    void SetSoundIntroTabActive(int ranklimit)
    {
        view.SetSoundIntroTabActive(ranklimit >= 4 ? true : false);
    }

    /// <summary>
    /// Turns on the sub-panel for mCurTab and the other four off; none turns all five off.
    /// </summary>
    void SetSwitchCurTab()
    {
        switch (mCurTab)
        {
            case TabKind.none: ShowTabNone(); break;
            case TabKind.skill: ShowTabSkill(); break;
            case TabKind.friendship: ShowTabFriendship(); break;
            case TabKind.story: ShowTabStory(); break;
            case TabKind.property: ShowTabProperty(); break;
            case TabKind.soundInfo: ShowTabSoundInfo(); break;
        }
    }

    void SetSwitchTab(TabKind kind)
    {
        mCurTab = kind;
        SetSwitchCurTab();
    }

    /// <summary>
    /// Fills the sub-panel for mCurTab from mCardInfo, so mCurTab must be set first. Skill also
    /// selects skill 0. The sound panel is filled only after its clips finish loading on a separate
    /// coroutine. Story and none have no data step here.
    /// </summary>
    void SetSubGroupData()
    {
        switch (mCurTab)
        {
            case TabKind.friendship: view.SetDetailDataFriendChild(mCardInfo); break;
            case TabKind.skill:
                view.SetDetailDataSkillChild(mCardInfo);
                view.SetSkillInfo(0);
                break;
            case TabKind.property: view.SetDetailDataPropertyChild(mCardInfo); break;
            case TabKind.soundInfo:
                App.startCoroutine(
                    preloadSound(mCardInfo, () =>
                    {
                        view.SetDetailDataSoundInfoChild(mCardInfo);
                    })
                );
                break;
        }
    }

    /// <summary>
    /// Calls the two construction callbacks in that order, the second with the slot last shown.
    /// </summary>
    public void OnExit()
    {
        if (mAdditionAct != null) mAdditionAct();
        if (mChangeDragResultAct != null) mChangeDragResultAct(mPos);
    }

    /// <summary>
    /// mPos must be set before GetCardDataIdx, which looks for the card child named after it. The
    /// sound tab is disabled below RankLimit 4, so a drag onto such a card while that tab is open
    /// moves to the story tab.
    /// </summary>
    public void OnDragAct(int idx, List<Transform> list)
    {
        mPos = idx;
        mCardInfo = info[GetCardDataIdx(list)].info;

        CardInfo curCard = info[GetCardDataIdx(list)].info;
        SetSoundIntroTabActive(curCard.data.RankLimit);
        view.SetData(curCard);
        SetSubGroupData();
        if(curCard.data.RankLimit < 4 && mCurTab == TabKind.soundInfo)
        {
            SetSwitchTab(TabKind.story);
        }
    }

    /// <summary>
    /// Returns the index of the first transform whose GameObject name is mPos as text, or 0 if none
    /// matches. Example: mPos 3 with children named 1, 3, 5 gives 1. The result indexes info, so
    /// the list order has to follow info's order.
    /// </summary>
    private int GetCardDataIdx(List<Transform> list)
    {
        int cardIdx = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].gameObject.name == mPos.ToString())
            {
                cardIdx = i;
                break;
            }
        }

        return cardIdx;
    }

    /// <summary>
    /// Collapses the detail group and switches to none, which turns every sub-panel off.
    /// </summary>
    public void OnDetailGroupInvisible()
    {
        SetDetailTweenTrigger(false);
        SetSwitchTab(TabKind.none);
    }

    /// <summary>
    /// Does nothing when already in the requested state. When showing, the close button is enabled
    /// before the tweens start; when hiding, it is disabled after they are triggered.
    /// </summary>
    void SetDetailTweenTrigger(bool isShow)
    {
        if (isShowDetailGroup == isShow) return;
        isShowDetailGroup = isShow;

        if (isShow) view.SetDetailGroupInvisibleBtn(isShow);

        view.SetDetailTweenTrigger(isShow);
        view.SetRightTweenTrigger(isShow);

        if (!isShow) view.SetDetailGroupInvisibleBtn(isShow);
    }

    /// <summary>
    /// Each tab handler plays the click, shows the detail group, sets the tab and then fills it.
    /// The fill comes last because SetSubGroupData reads mCurTab.
    /// </summary>
    public void OnSkill()
    {
        App.playSound(AudioBox.instance.Btn02Sound);
        SetDetailTweenTrigger(true);
        SetSwitchTab(TabKind.skill);
        SetSubGroupData();
    }

    public void OnFriend()
    {
        App.playSound(AudioBox.instance.Btn02Sound);
        SetDetailTweenTrigger(true);
        SetSwitchTab(TabKind.friendship);
        SetSubGroupData();
    }

    public void OnIntro()
    {
        App.playSound(AudioBox.instance.Btn02Sound);
        SetDetailTweenTrigger(true);
        SetSwitchTab(TabKind.story);
        SetSubGroupData();
    }

    public void OnProperty()
    {
        App.playSound(AudioBox.instance.Btn02Sound);
        SetDetailTweenTrigger(true);
        SetSwitchTab(TabKind.property);
        SetSubGroupData();
    }

    public void OnSoundInfo()
    {
        App.playSound(AudioBox.instance.Btn02Sound);
        SetDetailTweenTrigger(true);
        SetSwitchTab(TabKind.soundInfo);
        SetSubGroupData();
    }

    /// <summary>
    /// idx 0 to 2 pick skill-ready clips 1 to 3, 3 the special-skill clip and 4 the gacha clip. Any
    /// other idx leaves clip null and only logs. The running sound is stopped first, even when no
    /// clip is found.
    /// </summary>
    public void OnPlaySound(CardInfo info, int idx)
    {
        App.stopSound();
        AudioClip clip = null;

        switch (idx)
        {
            case 0:
            case 1:
            case 2:
                clip = AssetLoader.getCatchedRoleSkillRdySound(info.data.RoleInstanceName, idx+1);
                break;
            case 3:
                clip = AssetLoader.getCatchedRoleSpecialSkillSound(info.data.RoleTextureName);
                break;
            case 4:
                clip = AssetLoader.getGachaCachedSound(info.data.RoleInstanceName);
                break;
        }

        if (clip != null)
        {
            App.playSound(clip);
        }
        else
        {
            Util.Log("CardHint PlayTalkSound Not Found Audio: idx = " + idx);
        }
    }


    /// <summary>
    /// The Show methods below differ only in which group is set active; SetIntoGroupActive is the
    /// story panel's group.
    /// </summary>
    private void ShowTabNone()
    {
        view.SetFriendGroupActive(false);
        view.SetIntoGroupActive(false);
        view.SetSkillGroupActive(false);
        view.SetPropertyGroupActive(false);
        view.SetSoundInfoGroupActive(false);
    }

    private void ShowTabSkill()
    {
        view.SetFriendGroupActive(false);
        view.SetIntoGroupActive(false);
        view.SetSkillGroupActive(true);
        view.SetPropertyGroupActive(false);
        view.SetSoundInfoGroupActive(false);
    }

    private void ShowTabFriendship()
    {
        view.SetFriendGroupActive(true);
        view.SetIntoGroupActive(false);
        view.SetSkillGroupActive(false);
        view.SetPropertyGroupActive(false);
        view.SetSoundInfoGroupActive(false);
    }

    private void ShowTabStory()
    {
        view.SetFriendGroupActive(false);
        view.SetIntoGroupActive(true);
        view.SetSkillGroupActive(false);
        view.SetPropertyGroupActive(false);
        view.SetSoundInfoGroupActive(false);
    }

    private void ShowTabProperty()
    {
        view.SetFriendGroupActive(false);
        view.SetIntoGroupActive(false);
        view.SetSkillGroupActive(false);
        view.SetPropertyGroupActive(true);
        view.SetSoundInfoGroupActive(false);
    }

    private void ShowTabSoundInfo()
    {
        view.SetFriendGroupActive(false);
        view.SetIntoGroupActive(false);
        view.SetSkillGroupActive(false);
        view.SetPropertyGroupActive(false);
        view.SetSoundInfoGroupActive(true);
    }
}
