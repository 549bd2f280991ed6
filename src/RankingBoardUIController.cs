/*
 * Shows the end-of-battle result board. CreateUI instantiates the prefab under the UI root and
 * preloads the victory music and effects, then hands the controller to a callback. The caller then
 * picks ShowWin or ShowLose. The win path builds one HOTween sequence (cardsSeq) from star pops,
 * counting labels, an optional level-up pause and the partner and item reveals, and plays it only
 * after the board has slid in. The lose path fills the labels at once and offers giving up or a
 * paid revival. After the win OK, control moves through level-up cards, a friend invite and the
 * end story before PlayDataMgr finishes the stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RankingBoardUIController : MonoBehaviour
{
    /// <summary>
    /// Its sprite name is switched between the victory art and the lose art by ShowCurrentBoard.
    /// </summary>
    public UISprite top;

    /// <summary>
    /// ShowBoard tweens this to local position zero to show the board and to y = 1178 to hide it.
    /// The win OK button deactivates it on its own, so panels created under this object stay
    /// visible.
    /// </summary>
    public GameObject boardBase;

    public SimpleCountingNumber getMoneyLabel;

    public SimpleCountingNumber getPlayerExpLabel;

    public SimpleCountingNumber getPartnerExpLabel;

    public GameObject rebornMsgBase;

    /// <summary>
    /// getPartners, getPartnersFrame and getPartnersBases are indexed together by slot up to
    /// getPartners.Length, so the other two arrays must be at least that long.
    /// </summary>
    public UITexture[] getPartners;

    public UISprite[] getPartnersFrame;

    public GameObject[] getPartnersBases;

    /// <summary>
    /// getItems, getItemsFrame and getItemNums are indexed together with getItemBGs up to
    /// getItemBGs.Length, so they must be at least that long.
    /// </summary>
    public UITexture[] getItems;

    public UISprite[] getItemsFrame;

    public GameObject[] getItemBGs;

    public GameObject getItemBase;

    public GameObject winOKBtn;

    public GameObject loseCancelBtn;

    public GameObject loseRebornBtn;

    /// <summary>
    /// CreateUI sets this. The revival path uses it to revive roles and to restart the battle
    /// state.
    /// </summary>
    public BattleController myBattleController = null;

    public UISprite[] starSprites;

    public UILabel[] getItemNums;

    /// <summary>
    /// OnShowMoveCompleted arms this full-screen collider as a one-shot tap that skips the win
    /// animation.
    /// </summary>
    public GameObject allScreenBoxCollider;

    public UILabel rebornMoneyLabel;

    public AudioClip OKSoundClip = null;
    public AudioClip CloseSoundClip = null;
    public AudioClip RebornSoundClip = null;
    public AudioClip ErrorSoundClip = null;

    public AudioClip WinSoundClip = null;
    public AudioClip LoseSoundClip = null;

    public AudioClip StarShowClip = null;
    public AudioClip WordShowClip = null;
    public AudioClip ItemGetClip = null;

    /// <summary>
    /// LoadingData fills this. If it is still null, the win path leaves the current music playing.
    /// </summary>
    private AudioClip VictoryBgMusic;

    /// <summary>
    /// Only the win path creates this. On a loss it stays null, so OnShowMoveCompleted neither
    /// plays it nor arms the skip collider.
    /// </summary>
    private Holoville.HOTween.Sequence cardsSeq = null;
    /// <summary>
    /// ShowWin writes these four values before the board is built. The defaults of 1 give "no
    /// level-up" until then.
    /// </summary>
    private uint m_OldLV = 1;
    private uint m_NewLV = 1;
    private uint m_OldSP = 1;
    private uint m_NewSP = 1;

    // Use this for initialization
    void Start()
    {
        // The handlers are assigned with = rather than +=, so each button has exactly one click
        // handler from here.
        UIEventListener.Get(winOKBtn).onClick = OnWinOKClicked;
        UIEventListener.Get(loseCancelBtn).onClick = OnLoseCancelClicked;
        UIEventListener.Get(loseRebornBtn).onClick = OnLoseRebornClicked;

        // The revival cost is computed once, at Start. If BuyRebornTimes changes later, the label
        // keeps the older price, while OnLoseRebornClicked recomputes the cost.
        int rebornMoney = GetRebornMoney();
        rebornMoneyLabel.text = rebornMoney.ToString();
    }

    /// <summary>
    /// This removes the charge-page subscription made in GoToBuyCoinPage, in case the board is
    /// destroyed while the store is open.
    /// </summary>
    void OnDestroy()
    {
        if (StoreView.Instance != null)
        {
            StoreView.Instance.OnClose -= OnCloseChargePage;
        }
    }

    /// <summary>
    /// On either load failure this only logs and returns, so onLoadCompleted is never called. It
    /// also assumes the prefab root carries this component.
    /// </summary>
    public static void CreateUI(BattleController battleController, System.Action<RankingBoardUIController> onLoadCompleted)
    {
        GameObject uiRoot = GameObject.Find("UI Root");
        GameObject rankingBoardPrefab = Resources.Load("UI/BattlePlay/RankingBoard") as GameObject;
        if (rankingBoardPrefab == null)
        {
            Util.LogError("could not load RankingBoard prefab");
            return;
        }

        GameObject rankingBoardObj = NGUITools.AddChild(uiRoot, rankingBoardPrefab);
        if (rankingBoardObj == null)
        {
            Util.LogError("could not instantiate RankingBoard");
            return;
        }

        RankingBoardUIController rankingBoard = rankingBoardObj.GetComponent<RankingBoardUIController>();
        rankingBoard.myBattleController = battleController;
        rankingBoard.StartCoroutine(rankingBoard.LoadingData(onLoadCompleted));
    }

    /// <summary>
    /// The enumerator from waitGroupComplete is stepped by hand so that its yields pass through
    /// this coroutine. onLoadCompleted runs only after every asset in the group has finished.
    /// </summary>
    IEnumerator LoadingData(System.Action<RankingBoardUIController> onLoadCompleted)
    {
        CallbackGroup group = new CallbackGroup();
        group.add<string, AudioClip>(AssetLoader.loadMusic, "VictoryBG_01", clip => VictoryBgMusic = clip);

        string[] effectNames = new string[] { EffectManager.fxOverStar01EffectName, EffectManager.fxOverStar02EffectName, EffectManager.fxReward01EffectName };
        AssetLoader.loadEffects(effectNames, group);

        IEnumerator wait = AssetLoader.waitGroupComplete(group);
        while (wait.MoveNext())
        {
            yield return wait.Current;
        }

        if (onLoadCompleted != null)
        {
            onLoadCompleted(this);
        }
    }

    /// <summary>
    /// Builds the board content first and calls ShowBoard last. The win sequence therefore already
    /// holds all its steps when the slide-in finishes and OnShowMoveCompleted plays it.
    /// </summary>
    void ShowCurrentBoard(bool showWin, string boardSpriteName)
    {
        top.spriteName = boardSpriteName;

        loseCancelBtn.SetActive(!showWin);
        loseRebornBtn.SetActive(!showWin);
        rebornMsgBase.gameObject.SetActive(!showWin);
        getItemBase.SetActive(showWin);

        if (showWin)
        {
            if (VictoryBgMusic != null)
            {
                App.playMusic(VictoryBgMusic);
            }

            winOKBtn.SetActive(false);

            cardsSeq = new Holoville.HOTween.Sequence();

            Holoville.HOTween.TweenParms tweenParam = null;

            // The stage rank sets how many stars pop in. With a rank of 2 and three star sprites,
            // sprites 0 and 1 grow from zero one after the other at 0.3 s each, and sprite 2 is
            // hidden.
            byte getStarNum = PlayDataMgr.Instance.GetCurrentStageRank();
            for (int i = 0; i < starSprites.Length; ++i)
            {
                if (i < getStarNum)
                {
                    starSprites[i].gameObject.SetActive(true);
                    starSprites[i].transform.localScale = Vector3.zero;
                    // The OnStart arguments are read by position in ShowFxEffect: effect name,
                    // parent object, a float, and a sound clip.
                    tweenParam = new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one).Ease(Holoville.HOTween.EaseType.EaseOutElastic)
                      .OnStart(ShowFxEffect, EffectManager.fxOverStar01EffectName, starSprites[i].gameObject, 3f, StarShowClip);
                    cardsSeq.Append(Holoville.HOTween.HOTween.To(starSprites[i].transform, 0.3f, tweenParam));
                }
                else
                {
                    starSprites[i].gameObject.SetActive(false);
                }
            }

            cardsSeq.AppendCallback(() =>
            {
                App.playSound(WordShowClip);
                getMoneyLabel.SetNumber(PlayDataMgr.Instance.gotMoney);
            });
            // Waiting for the label's stopTime makes the next step start only after the money
            // count has run.
            cardsSeq.AppendInterval(Util.getComponent<SimpleCountingNumber>(getMoneyLabel).stopTime);

            int playerMaxLv = DataStore.GetConstantTabData((int)eConstantEnumKey.PLAYER_MAX_LEVEL);
            // A player already at or above the max level gets a fixed text and no exp-counting
            // step in the sequence.
            if (m_OldLV >= playerMaxLv)
            {
                getPlayerExpLabel.SetText(GlobalString.Text_MaxLevel);
            }
            else
            {
                cardsSeq.AppendCallback(() =>
                {
                    App.playSound(WordShowClip);
                    getPlayerExpLabel.SetNumber(MapPlayCommonDefine.StaticDatas.questStageData.RewardPlrExp);
                });
                cardsSeq.AppendInterval(Util.getComponent<SimpleCountingNumber>(getPlayerExpLabel).stopTime);
            }

            // The level-up step pauses the whole sequence and resumes it from LevelUpUI's OnOk, so
            // the partner exp count waits until that dialog is closed.
            if (m_NewLV > m_OldLV)
            {
                cardsSeq.AppendCallback(() =>
                {
                    this.cardsSeq.Pause();
                    LevelUpUI levelUpUI = LevelUpUI.Create(this.gameObject);
                    levelUpUI.ShowLevelUp(m_OldLV, m_NewLV, m_OldSP, m_NewSP);
                    levelUpUI.OnOk = () => { this.cardsSeq.Play(); };
                });
                cardsSeq.AppendInterval(0.1f);
            }


            cardsSeq.AppendCallback(() =>
            {
                App.playSound(WordShowClip);
                getPartnerExpLabel.SetNumber(PlayDataMgr.Instance.gotExp);
            });
            cardsSeq.AppendInterval(Util.getComponent<SimpleCountingNumber>(getPartnerExpLabel).stopTime);

            // Partner reveals and then item reveals are appended after the partner exp step, so
            // they play last (before the OK step added on slide-in).
            SetGetPartners(true);

            SetGetIteams();
        }
        else
        {
            // On a loss the numbers are set and their counting stopped right away, so the final
            // values appear with no animation.
            for (int i = 0; i < starSprites.Length; ++i)
            {
                starSprites[i].gameObject.SetActive(false);
            }

            getMoneyLabel.SetNumber(PlayDataMgr.Instance.gotMoney);
            getMoneyLabel.StopCounting();

            getPlayerExpLabel.SetNumber(MapPlayCommonDefine.StaticDatas.questStageData.RewardPlrExp);
            getPlayerExpLabel.StopCounting();

            getPartnerExpLabel.SetNumber(PlayDataMgr.Instance.gotExp);
            getPartnerExpLabel.StopCounting();

            SetGetPartners(false);

            winOKBtn.SetActive(false);
        }

        ShowBoard(true, showWin);
    }

    /// <summary>
    /// The parameter order must match the OnStart calls in ShowCurrentBoard, SetGetPartners and
    /// SetGetIteams. A mismatch fails at these casts.
    /// </summary>
    void ShowFxEffect(Holoville.HOTween.TweenEvent tweenEvent)
    {
        string fxEffectName = (string)tweenEvent.parms[0];
        GameObject effectParent = (GameObject)tweenEvent.parms[1];
        float offsetZ = (float)tweenEvent.parms[2];
        AudioClip clip = (AudioClip)tweenEvent.parms[3];
        GameObject effect = EffectManager.CreateEffect(fxEffectName, effectParent);

        App.playSound(clip);
    }

    /// <summary>
    /// Slots below the number of gotten partners are shown, and the rest are hidden. Only slots 0
    /// to 2 get a click handler, added with +=. With win set, each slot starts at zero scale and is
    /// appended to cardsSeq as a 0.5 s elastic pop. Otherwise it is simply shown.
    /// </summary>
    void SetGetPartners(bool win)
    {
        for (int i = 0; i < getPartners.Length; ++i)
        {
            if (i < PlayDataMgr.Instance.gotPartnerIDs.Count)
            {
                if (i == 0) UIEventListener.Get(getPartnersFrame[0].gameObject).onClick += OnGetPartner1Click;
                else if (i == 1) UIEventListener.Get(getPartnersFrame[1].gameObject).onClick += OnGetPartner2Click;
                else if (i == 2) UIEventListener.Get(getPartnersFrame[2].gameObject).onClick += OnGetPartner3Click;
                if (win)
                {
                    getPartnersBases[i].SetActive(true);
                    getPartnersBases[i].transform.localScale = Vector3.zero;

                    CardData card = DataStore.GetCardData(PlayDataMgr.Instance.gotPartnerIDs[i]);
                    // When the card ID has no data, the slot gets an empty icon and a rank-0 frame
                    // instead of failing.
                    if (card == null)
                    {
                        ResourceMgr.SetEmptyIcon(getPartners[i]);
                        CardDataController.SetFrame(eFrameSpKind.card, 0, getPartnersFrame[i]);
                        Debug.Log("Can't find the gotten card data! id=" + PlayDataMgr.Instance.gotPartnerIDs[i]);
                    }
                    else
                    {
                        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, card.RoleTextureName, getPartners[i]);
                        CardDataController.SetFrame(eFrameSpKind.card, card.Rank, getPartnersFrame[i]);
                    }

                    Holoville.HOTween.TweenParms tweenParam = new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one).Ease(Holoville.HOTween.EaseType.EaseOutElastic)
                          .OnStart(ShowFxEffect, EffectManager.fxOverStar02EffectName, getPartnersBases[i], 3f, ItemGetClip);
                    cardsSeq.Append(Holoville.HOTween.HOTween.To(getPartnersBases[i].transform, 0.5f, tweenParam));
                }
                else
                {
                    getPartnersBases[i].SetActive(true);

                    CardData card = DataStore.GetCardData(PlayDataMgr.Instance.gotPartnerIDs[i]);
                    if (card == null)
                    {
                        ResourceMgr.SetEmptyIcon(getPartners[i]);
                        CardDataController.SetFrame(eFrameSpKind.card, 0, getPartnersFrame[i]);
                        Debug.Log("Can't find the gotten card data! id=" + PlayDataMgr.Instance.gotPartnerIDs[i]);
                    }
                    else
                    {
                        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, card.RoleTextureName, getPartners[i]);
                        CardDataController.SetFrame(eFrameSpKind.card, card.Rank, getPartnersFrame[i]);
                    }
                }
            }
            else
            {
                getPartnersBases[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// The rewards come from the entered stage's RewardItems list. Each shown slot is appended to
    /// cardsSeq as a 0.5 s pop. Only the first two slots get click handlers, matching
    /// OnGetItem1Click and OnGetItem2Click.
    /// </summary>
    void SetGetIteams()
    {
        List<ItemGroup> rewardItemList = PlayDataMgr.Instance.getEnterStageData().RewardItems;
        int itemCount = rewardItemList.Count;
        for (int i = 0; i < getItemBGs.Length; ++i)
        {
            if (i < itemCount)
            {
                if (i == 0)
                {
                    UIEventListener.Get(getItemsFrame[0].gameObject).onClick += OnGetItem1Click;
                }
                else if (i == 1)
                {
                    UIEventListener.Get(getItemsFrame[1].gameObject).onClick += OnGetItem2Click;
                }

                getItemBGs[i].SetActive(true);
                getItemBGs[i].transform.localScale = Vector3.zero;

                ItemData itemData = DataStore.GetItemData(rewardItemList[i].ID);
                // A missing item record falls back to an empty icon and a rank-0 item frame, and
                // the count label is left unchanged.
                if (itemData != null)
                {
                    CardDataController.SetItemTextureWithFrame(itemData, getItems[i], getItemsFrame[i]);
                    getItemNums[i].text = rewardItemList[i].Num.ToString();
                }
                else
                {
                    ResourceMgr.SetEmptyIcon(getItems[i]);
                    CardDataController.SetFrame(eFrameSpKind.item, 0, getItemsFrame[i]);
                    Debug.Log("Can't find the gotten item data! id=" + rewardItemList[i].ID);
                }

                Holoville.HOTween.TweenParms tweenParam = new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one).Ease(Holoville.HOTween.EaseType.EaseOutElastic);
                tweenParam.OnStart(ShowFxEffect, EffectManager.fxOverStar02EffectName, getItemBGs[i], 3f, ItemGetClip);
                cardsSeq.Append(Holoville.HOTween.HOTween.To(getItemBGs[i].transform, 0.5f, tweenParam));
            }
            else
            {
                getItemBGs[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// The levels must be stored before ShowCurrentBoard, because that method reads them to decide
    /// the max-level text and the level-up pause.
    /// </summary>
    public void ShowWin(uint oldLV, uint newLV, uint oldSP, uint newSP)
    {
        m_OldLV = oldLV;
        m_NewLV = newLV;
        m_OldSP = oldSP;
        m_NewSP = newSP;

        ShowCurrentBoard(true, "UI_BASE_VICTORY");
    }

    public void ShowLose()
    {
        ShowCurrentBoard(false, "UI_BASE_lose");
    }

    /// <summary>
    /// Showing activates the object, slides boardBase to the origin and plays the win or lose sound
    /// when the slide starts. Hiding slides it up by 1178 and then deactivates the whole object.
    /// </summary>
    void ShowBoard(bool show, bool win = false)
    {
        Holoville.HOTween.TweenParms tweenParm = new Holoville.HOTween.TweenParms();
        if (show)
        {
            this.gameObject.SetActive(true);
            tweenParm.Ease(Holoville.HOTween.EaseType.EaseOutBack).Prop("localPosition", Vector3.zero)
                .OnStart(() =>
                {
                    if (win) { App.playSound(WinSoundClip); }
                    else { App.playSound(LoseSoundClip); }
                })
                .OnComplete(OnShowMoveCompleted, win);
        }
        else
        {
            tweenParm.Ease(Holoville.HOTween.EaseType.EaseOutBack).Prop("localPosition", new Vector3(0f, 1178f, 0f)).OnComplete(OnHideMoveCompleted);
        }

        Holoville.HOTween.HOTween.To(boardBase.transform, 0.5f, tweenParm);
    }

    /// <summary>
    /// The step that enables OK is appended only now, at the very end, so the OK button appears
    /// after every reveal has played.
    /// </summary>
    void OnShowMoveCompleted(Holoville.HOTween.TweenEvent tweenEvent)
    {
        bool win = (bool)tweenEvent.parms[0];
        if (win)
        {
            EffectManager.CreateEffect(EffectManager.fxReward01EffectName, boardBase);
        }

        if (cardsSeq != null)
        {
            cardsSeq.AppendCallback(() => { winOKBtn.SetActive(true); });
            cardsSeq.Play();

            UIEventListener.Get(allScreenBoxCollider).onClick = OnAllScreenBoxColliderClicked;
        }
    }

    /// <summary>
    /// Clearing the handler makes the skip one-shot. The counting labels are stopped separately,
    /// because finishing the sequence does not stop a count that is already running.
    /// </summary>
    void OnAllScreenBoxColliderClicked(GameObject obj)
    {
        UIEventListener.Get(allScreenBoxCollider).onClick = null;
        cardsSeq.Complete();
        getMoneyLabel.StopCounting();
        getPlayerExpLabel.StopCounting();
        getPartnerExpLabel.StopCounting();
    }

    void OnHideMoveCompleted()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only boardBase is hidden, because the follow-up panels are created as children of this
    /// object.
    /// </summary>
    void OnWinOKClicked(GameObject obj)
    {
        App.playSound(OKSoundClip);
        boardBase.SetActive(false);

        // Cards that levelled up are shown first. Their OK event then continues into the
        // friend-invite check.
        if (PlayDataMgr.Instance.levelUpCardList.Count > 0)
        {
            ShowLevelUpCardsUI();
        }
        else
        {
            ShowFriendInviteUIOrFinishStage();
        }
    }

    void ShowLevelUpCardsUI()
    {
        // This panel is parented under this object. Its OK event leads to
        // ShowFriendInviteUIOrFinishStage.
        LevelUpCardUI levelUpCardUI = LevelUpCardUI.CreateUI(this.gameObject);
        levelUpCardUI.LoadAllLevelUpCardInfos();
        levelUpCardUI.OnOKEvent += ShowFriendInviteUIOrFinishStage;
    }

    void ShowFriendInviteUIOrFinishStage()
    {
        // A newbie value below 15 skips the friend invite and finishes the stage directly.
        if (DataStore.player.newbie < 15)
        {
            //has not finish all the newbies's tasks
            FinishStage();
            return;
        }

        MercenaryData mercenaryData = PlayDataMgr.Instance.GetCurrentMercenaryData();
        PlayerInfo player = DataStore.player;

        // The invite is offered only for a hired mercenary who is not a friend yet, and only while the
        // player still has room in the friend list.
        if (mercenaryData != null
            && mercenaryData.kind != MercenaryData.eMercenaryKind.MK_FRIEND
            && player.FriendDatas.Count < player.MaxFriendNum)
        {
            ShowFriendInviteUI();
        }
        else
        {
            FinishStage();
        }
    }

    /// <summary>
    /// Both outcomes of the invite panel lead back to FinishStage: abort calls it directly, and
    /// invite calls it through the message box in OnInviteFriend.
    /// </summary>
    void ShowFriendInviteUI()
    {
        FriendInviteUI friendInviteUI = FriendInviteUI.CreateShowData(this.gameObject);
        friendInviteUI.SetData(PlayDataMgr.Instance.GetCurrentMercenaryData(), PlayDataMgr.Instance.GetMercenaryRoleData());
        friendInviteUI.OnAbort += FinishStage;
        friendInviteUI.OnInvite += OnInviteFriend;
    }

    void OnInviteFriend(MercenaryData data)
    {
        // Each result except ERR_HANDLED shows a message whose OK runs FinishStage. On ERR_HANDLED
        // nothing is shown and FinishStage is not called here.
        ServerProxy.inviteFriend(
            data.accountID,
            (result, resultReason) =>
            {
                if (result == Result.SUCCESS)
                {
                    SimpleMsgBox.ShowMsg(
                        GlobalString.Msg_HadSentInvite,
                        FinishStage,
                        null,
                        SimpleMsgBox.eMsgStyle.MS_OK);
                }
                else if (result != Result.ERR_HANDLED)
                {
                    switch (resultReason)
                    {
                        case eFRIEND.SELF_FRIEND_FULL:
                            SimpleMsgBox.ShowMsg(
                                GlobalString.Msg_PlayerFriendListIsFull,
                                FinishStage,
                                null,
                                SimpleMsgBox.eMsgStyle.MS_OK);
                            break;

                        case eFRIEND.TARGET_FRIEND_FULL:
                            SimpleMsgBox.ShowMsg(
                                GlobalString.Msg_AllyFriendListIsFull,
                                FinishStage,
                                null,
                                SimpleMsgBox.eMsgStyle.MS_OK);
                            break;

                        case eFRIEND.INVITATION_DUPLICATE:
                            SimpleMsgBox.ShowMsg(
                                GlobalString.Msg_Duplivate_Invitation,
                                FinishStage,
                                null,
                                SimpleMsgBox.eMsgStyle.MS_OK);
                            break;

                        default:
                            SimpleMsgBox.ShowMsg(
                                GlobalString.Msg_InviteFailed,
                                FinishStage,
                                null,
                                SimpleMsgBox.eMsgStyle.MS_OK);
                            break;
                    }
                }
            });
    }

    /// <summary>
    /// This is passed to GiveUpStage as its completion callback. Unlike FinishStage, it never plays
    /// the end story.
    /// </summary>
    void AbortStage()
    {
        PlayDataMgr.Instance.FinishStage(null);
    }

    void FinishStage()
    {
        System.Action finishAction = () => { PlayDataMgr.Instance.FinishStage(null); };
        // The end story plays only when story playback is on and the stage has a positive EndStory
        // ID. The stage is finished in the story's completion callback. Otherwise it finishes at
        // once.
        if (MapPlayCommonDefine.StaticDatas.playStory && MapPlayCommonDefine.StaticDatas.questStageData.EndStory > 0)
        {
            StoryView.PlayStory(MapPlayCommonDefine.StaticDatas.questStageData.EndStory, finishAction, true);
        }
        else
        {
            finishAction();
        }
    }

    void OnLoseCancelClicked(GameObject obj)
    {

        App.playSound(CloseSoundClip);
        // Giving up happens only after the user confirms. DoLoseCancel is the OK action of this
        // dialog.
        SimpleMsgBox.ShowMsg(GlobalString.Msg_GiveupWarning, DoLoseCancel, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL);
    }

    /// <summary>
    /// Looks up the recover record for the next purchase. With BuyRebornTimes = 2, record 3 is
    /// read. If no record exists for that count, the max record is used, so the price stops rising
    /// at the last table entry.
    /// </summary>
    int GetRebornMoney()
    {
        int rebornTime = DataStore.player.BuyRebornTimes + 1;
        RecoverData rd = DataStore.GetRecoverData(rebornTime);
        if (rd == null)
        {
            rd = DataStore.GetRecoverDataMax();
        }

        return rd.Reborn;
    }

    void OnLoseRebornClicked(GameObject obj)
    {
        int rebornMoney = GetRebornMoney();

        PlayerInfo player = DataStore.player;

        // The coin check is made on the client against StoreCoin. If it fails, the user is offered
        // the charge page instead.
        if (player.StoreCoin >= rebornMoney)
        {
            App.playSound(RebornSoundClip);
            // After the server confirms the revival, a notice is shown. Its OK re-enables the AI
            // button if the AI was running, restores the play speed and returns the battle to
            // choosing an active role. The board object is destroyed right after the notice opens.
            RebornAll(() =>
                {
                    SimpleMsgBox.ShowMsg(
                        string.Format(GlobalString.Msg_ConsumeCoinToReborn, rebornMoney, GlobalString.StoreCoin),
                        () =>
                        {
                            if (myBattleController.m_IsRunningPlayerAI)
                            {
                                myBattleController.battleUIController.EnableAIBtn(true);
                            }

                            // The time scale is restored from the player's chosen play speed.
                            Time.timeScale = PlayDataMgr.Instance.CurrentPlaySpeed;
                            myBattleController.ChangeState(BattlePlayCommonDefine.eBattleState.BS_CHOOSE_ACTIVE_ROLE);
                        },
                        null,
                        SimpleMsgBox.eMsgStyle.MS_OK);
                    Destroy(this.gameObject);
                });
        }
        else
        {
            App.playSound(ErrorSoundClip);
            SimpleMsgBox.ShowMsg(
                GlobalString.Msg_NotEnoughMoney,
                GoToBuyCoinPage,
                null,
                SimpleMsgBox.eMsgStyle.MS_OK_CANCEL);
        }
    }

    /// <summary>
    /// Asks PlayDataMgr to give up the stage. AbortStage runs when that completes.
    /// </summary>
    void DoLoseCancel()
    {
        PlayDataMgr.Instance.GiveUpStage(AbortStage);
    }

    /// <summary>
    /// Hides the whole board while the charge page is open. OnCloseChargePage undoes this.
    /// </summary>
    void GoToBuyCoinPage()
    {
        this.gameObject.SetActive(false);
        StoreView.CreateChargePage(true, true);
        StoreView.Instance.OnClose += this.OnCloseChargePage;
    }

    /// <summary>
    /// Unsubscribes first, then destroys the store view and shows the board again, so later closes
    /// do not reach this handler.
    /// </summary>
    void OnCloseChargePage()
    {
        StoreView.Instance.OnClose -= this.OnCloseChargePage;
        Destroy(StoreView.Instance.gameObject);
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only a SUCCESS with a battle controller revives the roles, slides the board away and runs
    /// onRebornFinish. On any other result the board stays. A message is shown unless the result is
    /// ERR_HANDLED.
    /// </summary>
    void RebornAll(System.Action onRebornFinish)
    {
        ServerProxy.rebornAll((result) =>
          {
              if (result == Result.SUCCESS && myBattleController != null)
              {
                  myBattleController.RebornAllPlayerRoles();
                  ShowBoard(false);

                  if (onRebornFinish != null)
                  {
                      onRebornFinish();
                  }
              }
              else if (result != Result.ERR_HANDLED)
              {
                  SimpleMsgBox.ShowMsg(GlobalString.MsgRebornFailed);
              }
          });
    }

    /// <summary>
    /// This handler is attached only when at least one reward item exists, so index 0 is in range.
    /// The same holds for index 1 in OnGetItem2Click.
    /// </summary>
    void OnGetItem1Click(GameObject g)
    {
        List<ItemGroup> rewardItemList = PlayDataMgr.Instance.getEnterStageData().RewardItems;
        ItemHintView.CreateShowDataByID(rewardItemList[0].ID, 1, 0, null, true);
    }

    void OnGetItem2Click(GameObject g)
    {
        List<ItemGroup> rewardItemList = PlayDataMgr.Instance.getEnterStageData().RewardItems;
        ItemHintView.CreateShowDataByID(rewardItemList[1].ID, 1, 0, null, true);
    }

    /// <summary>
    /// These handlers are attached only for slots below the gotten-partner count. Unlike
    /// SetGetPartners, they do not check for missing card data before reading card.ID.
    /// </summary>
    void OnGetPartner1Click(GameObject g)
    {
        CardData card = DataStore.GetCardData(PlayDataMgr.Instance.gotPartnerIDs[0]);
        CardDetailHint.CreateShowDataByID(card.ID, 0, 1);
    }

    void OnGetPartner2Click(GameObject g)
    {
        CardData card = DataStore.GetCardData(PlayDataMgr.Instance.gotPartnerIDs[1]);
        CardDetailHint.CreateShowDataByID(card.ID, 0, 1);
    }

    void OnGetPartner3Click(GameObject g)
    {
        CardData card = DataStore.GetCardData(PlayDataMgr.Instance.gotPartnerIDs[2]);
        CardDetailHint.CreateShowDataByID(card.ID, 0, 1);
    }
}
