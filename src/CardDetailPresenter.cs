/*
 * Runs the team card-detail screen. The constructor subscribes handlers to the view's events, and
 * Init preloads assets, builds the upper row of cards and then selects a slot. mPosIdx is the
 * selected team slot and mCardSerial the serial of the card in it; SetBelowData refreshes the
 * lower panel and mCardSerial whenever the slot changes. Card data comes from the repository,
 * which may hold another player's PVP team; in that case lookups and hints go through the
 * repository instead of the local player's data. Most action handlers hide this view with
 * SetUIActive(false) and then open another screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CardDetailPresenter
{
    private ICardDetail view;
    private ICardDetailRepository repository;
    private IPropsRepository propsRepository;
    private IItemHintRepository itemHintRepository;
    /// <summary>
    /// Team slot shown in the lower panel; 0 unless a pos of 0 or more is passed to the
    /// constructor.
    /// </summary>
    private int mPosIdx;
    int mCardSerial = -1; //mPosIdx所指向的照片的serial
    /// <summary>
    /// When true, Init also preloads textures for every member of the player's team.
    /// </summary>
    bool isTeamPreload;
    private static Action afg;

    private enum EquipRemindKind
    {
        None,
        Refine,
        RefineSp,
        Friendship,
    }

    /// <summary>
    /// Uses a new CardDetailRepository and keeps the default slot.
    /// </summary>
    public CardDetailPresenter(ICardDetail view, bool isTeamPreload = false)
        : this(view, new CardDetailRepository(), isTeamPreload)
    {
    }

    /// <summary>
    /// A pos below 0 leaves mPosIdx at its default of 0.
    /// </summary>
    public CardDetailPresenter(ICardDetail view, ICardDetailRepository repository, bool isTeamPreload = false, int pos = -1)
    {
        itemHintRepository = new ItemHintRepository();
        propsRepository = new PropsRepository();
        this.view = view;
        this.view.OnShow += OnShow;
        this.view.OnDragAct += OnDragAct;
        this.view.OnUpperSetPosIdx += OnUpperSetPosIdx;
        this.view.OnCardHint += OnCardHint;
        this.view.OnFinishSelect += OnFinishSelect;
        this.view.OnLevelUp += OnLevelUp;
        this.view.OnBreak += OnBreak;
        this.view.OnSource += OnSource;
        this.view.OnFriendshipPoint += OnFriendshipPoint;
        this.view.OnEquipmentHint += OnEquipmentHint;
        this.view.OnSelectEquip += OnSelectEquip;
        this.view.OnGift += OnGift;
        this.view.OnChangeCard += OnChangeCard;

        this.repository = repository;
        this.isTeamPreload = isTeamPreload;

        if (pos > -1) mPosIdx = pos;
    }

    

    public IEnumerator Init()
    {
        // The background is always loaded; team assets are added only when isTeamPreload is set.
        CallbackGroup group = new CallbackGroup().add<string, Texture2D>(AssetLoader.loadUiBackground, "BG_for_UI", (t) => t != null);

        if (isTeamPreload)
        {
            // Queues the empty-slot icon at most once, however many team slots are empty (a value
            // of 0 or less).
            bool isPreloadEmpty = false;
            for (int i = 0; i < DataStore.player.Team.Length; i++)
            {
                if (DataStore.player.Team[i] <= 0)
                {
                    if (!isPreloadEmpty)
                    {
                        isPreloadEmpty = true;
                        if (ResourceMgr.NeedPreloadIconTexture(ResourceMgr.IconKind.IK_EMPTY, "empty_item"))
                        {
                            string path = ResourceMgr.GetIconTexturePath(ResourceMgr.IconKind.IK_EMPTY, "empty_item");
                            group.add<string, string, Texture2D>(AssetLoader.loadTexture, path, "empty_item", (texture) =>
                            {
                                return texture != null;
                            });
                        }
                    }

                    continue;
                }

                // A slot whose card or card data cannot be found is skipped without queuing
                // anything.
                CardInfo info = DataStore.player.GetCardInfo(DataStore.player.Team[i]);
                if (info == null || info.data == null)
                {
                    continue;
                }

                group.add<string, Texture2D>(AssetLoader.loadCardTexture, info.data.RoleTextureName, (texture) =>
                {
                    return texture != null;
                });

                if (ResourceMgr.NeedPreloadIconTexture(ResourceMgr.IconKind.IK_CHARACTER, info.data.RoleTextureName))
                {
                    string path = ResourceMgr.GetIconTexturePath(ResourceMgr.IconKind.IK_CHARACTER, info.data.RoleTextureName);
                    group.add<string, string, Texture2D>(AssetLoader.loadTexture, path, info.data.RoleTextureName, (texture) =>
                    {
                        return texture != null;
                    });
                }

                // Queues an icon for each equipped item that resolves to an ItemInfo, when
                // ResourceMgr reports it still needs loading.
                for (int j = 0; j < info.Equipment.Length; j++)
                {
                    ItemInfo itemInfo = DataStore.player.GetItemInfo(info.Equipment[j]);
                    if (itemInfo != null && ResourceMgr.NeedPreloadIconTexture(ResourceMgr.IconKind.IK_PROP, itemInfo.itemData.Icon))
                    {
                        string path = ResourceMgr.GetIconTexturePath(ResourceMgr.IconKind.IK_PROP, itemInfo.itemData.Icon);
                        group.add<string, string, Texture2D>(AssetLoader.loadTexture, path, itemInfo.itemData.Icon, (texture) =>
                        {
                            return texture != null;
                        });
                    }
                }
            }
        }

        IEnumerator wait = AssetLoader.waitGroupComplete(group);
        while (wait.MoveNext()) yield return wait.Current;
        // The view is built only after every queued asset has loaded. Its completion callback
        // moves the selection to the lead's slot at the listed newbie values. It then selects the
        // slot on the next frame and calls SetNewbie one frame later, so the selection is applied
        // before SetNewbie runs.
        view.CreateChildObj(repository.GetCardsInfo(), true, new Action(() =>
        {
            switch (DataStore.player.newbie)
            {
                case 7:
                case 10:
                case 11:
                case 16:
                case 17:
                    mPosIdx = GetMainRolePos(); break;
            }

            App.runAtNextFrame(() =>
            {
                OnUpperSetPosIdx(mPosIdx);

                App.runAtNextFrame(() =>
                {
                    view.SetNewbie();
                });
            });

        }), repository.isPvpCardInfo());
        // Runs right after CreateChildObj returns, without waiting for its callback.
        view.ChangeBackground("BG_for_UI");
    }

    /// <summary>
    /// Returns the first team slot holding the lead card, or 0 when there is no team or no lead in
    /// it. Example: Team [12, 0, 35] with card 35 as lead returns 2.
    /// </summary>
    private int GetMainRolePos()
    {
        if (DataStore.player.Team == null) return 0;
        for (int i = 0; i < DataStore.player.Team.Length; i++)
        {
            CardInfo card = DataStore.player.GetCardInfo(DataStore.player.Team[i]);
            if (card != null && DataStore.player.CheckIsLead(card.ID))
                return i;
        }

        return 0;
    }

    /// <summary>
    /// Refreshes the upper row first, then the lower panel for mPosIdx.
    /// </summary>
    public void OnShow()
    {
        SetUpperData();
        SetBelowData();
    }

    public void SetUpperData()
    {
        List<CardInfo> cardInfos = repository.GetCardsInfo();
        if (cardInfos == null)
            return;

        for (int i = 0; i < cardInfos.Count; i++)
        {
            view.ResetUpperChildData(i, cardInfos[i], repository.isPvpCardInfo());
        }
    }

    /// <summary>
    /// cardInfo may be null for an empty slot and is passed as is to every view setter, which must
    /// accept it. mCardSerial then becomes -1, and that is what serial-based handlers such as
    /// OnSelectEquip and OnGift receive.
    /// </summary>
    public void SetBelowData()
    {
        CardInfo cardInfo = repository.GetCardInfo(mPosIdx);
        if (cardInfo == null)
        {
            mCardSerial = -1;      //若team有變動到將主角移走的情況
        }
        else
        {
            mCardSerial = cardInfo.Serial;
        }

        view.SetBelowTexturePic(mPosIdx, cardInfo);
        view.SetBelowDetailInfo(mPosIdx, cardInfo, repository.GetPlayerName());
        view.SetLeadPageActive(cardInfo);
        view.SetFriendshipData(cardInfo);
        view.SetEquipmentIconData(cardInfo, repository.GetEquipsInfo(cardInfo));
        view.SetBreakRemind(cardInfo, repository.isPvpCardInfo());
    }

    public bool isPvpCardInfo()
    {
        return repository.isPvpCardInfo();
    }
    
    /// <summary>
    /// Picks at most one reminder. For an equipped item, a refine reminder becomes RefineSp when
    /// its RankValue reaches the rank limit for its equipment data. If that item also passes the
    /// friendship check, that result is returned at once. Otherwise any candidate for posIdx that
    /// passes the check overrides it with Friendship. Example: an equipped item due for refine that
    /// fails the check, plus one matching candidate, gives the Friendship string.
    /// </summary>
    public string GetEquipmentRemidStr(CardInfo cardInfo, int posIdx, ItemInfo itemInfo)
    {
        EquipRemindKind mostRemindKind = EquipRemindKind.None;
        if (itemInfo != null)
        {
            if (RemindManager.instance.CheckEquipmentRefineRemind(itemInfo))
            {
                mostRemindKind = itemInfo.SubData.RankValue >= CardDataController.RankValueLimit(itemInfo.equipmentData) ? EquipRemindKind.RefineSp : EquipRemindKind.Refine;
            }

            if (cardInfo.CheckEquipFrendship(itemInfo))
            {
                return GetEquipReindStr(mostRemindKind);
            }
        }

        List<ItemInfo> listData = propsRepository.GetEquipListData(cardInfo, posIdx);
        for (int i = 0; i < listData.Count; i++)
        {
            if (cardInfo.CheckEquipFrendship(listData[i]))
            {
                mostRemindKind = EquipRemindKind.Friendship;
                break;
            }
        }

        return GetEquipReindStr(mostRemindKind);
    }

    /// <summary>
    /// None, and any other value, gives an empty string.
    /// </summary>
    private string GetEquipReindStr(EquipRemindKind kind)
    {
        switch (kind)
        {
            case EquipRemindKind.Friendship: return GlobalString.EquipmentRemind_Friendship;
            case EquipRemindKind.RefineSp: return GlobalString.EquipmentRemind_RefineSp;
            case EquipRemindKind.Refine: return GlobalString.EquipmentRemind_Refine;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Does what OnDragAct does, then also centres the lower panel on the slot.
    /// </summary>
    public void OnUpperSetPosIdx(int idx)
    {
        mPosIdx = idx;
        view.SelectUpperChild(idx);
        SetBelowData();

        view.BelowCenterOnChild(idx);
    }

    public void OnDragAct(int idx)
    {
        mPosIdx = idx;
        view.SelectUpperChild(idx);
        SetBelowData();
    }

    /// <summary>
    /// Passes idx - 1 to the equipment list, so idx 1 opens slot 0.
    /// </summary>
    public void OnSelectEquip(int idx)
    {
        view.SetUIActive(false);
        EquipList.CreateShowData(mCardSerial, idx - 1);
    }

    /// <summary>
    /// Predicate handed to CardList: true only for serials already in the team, false when there is
    /// no team.
    /// </summary>
    bool CheckFormatEnable(int serial)
    {
        if (DataStore.player.Team == null)
            return false;

        return DataStore.player.IsTeamMember(serial); 
    }

    /// <summary>
    /// After a card is picked, the team change is sent, and both rows are refreshed only in its
    /// completion callback. Closing the card list closes this whole view.
    /// </summary>
    public void OnChangeCard()
    {
        CardList.CreateShowData(repository.SetCardListData(mPosIdx),
            (int serial) =>
            {
                App.playSound(AudioBox.instance.Btn04Sound);
                repository.Send_ChangeTeam(mPosIdx, serial, () =>
                {
                    SetUpperData();
                    SetBelowData();
                });
            }, () => 
            {
                view.Close();
            },
            true, mPosIdx, CheckFormatEnable,GlobalString.AlreadyInTeam,GlobalString.SetTeamMember);
    }

    /// <summary>
    /// A null card means an empty slot, so the change-card list opens instead. The hint popup's
    /// exit callbacks show this view again and then select the slot the popup was left on. For PVP
    /// data the popup gets that team and the owner's name; otherwise it gets the repository's full
    /// hint card list.
    /// </summary>
    public void OnCardHint(CardInfo cardinfo)
    {
        if (cardinfo == null)
        {
            OnChangeCard();
            return;
        }
        view.SetUIActive(false);

        if (repository.isPvpCardInfo())
            CardDetailHint.CreateShowData(repository.GetCardsInfo(), mPosIdx, () => view.SetUIActive(true), (pos) => OnUpperSetPosIdx(pos), repository.GetPlayerName());
        else
            CardDetailHint.CreateShowData(repository.GetHintAllCardInfo(), mPosIdx, () => view.SetUIActive(true), (pos) => OnUpperSetPosIdx(pos));
    }

    public void OnFinishSelect()
    {
        view.SetUIActive(false);
        ShipJobUI.CreateShowData();
    }

    /// <summary>
    /// Returns without action on a missing team, an empty slot, a missing card, or when
    /// CheckCardLvUp with true rejects the card; only after these checks is the view hidden.
    /// </summary>
    public void OnLevelUp()
    {
        if (DataStore.player.Team == null ||DataStore.player.Team[mPosIdx] == 0) return;
        CardInfo cardInfo = DataStore.player.GetCardInfo(DataStore.player.Team[mPosIdx]);
        if (cardInfo == null) return;
        if (!CardDataController.CheckCardLvUp(cardInfo, true)) return;

        view.SetUIActive(false);
        CardLvUp.CreateShowData(DataStore.player.Team[mPosIdx]);
    }

    /// <summary>
    /// Opens the refine screen for the serial at the current slot of the local player's team.
    /// </summary>
    public void OnBreak()
    {
        view.SetUIActive(false);
        CardRefineView.CreateShowData(DataStore.player.Team[mPosIdx]);
    }

    void OnSource()
    {
        CardInfo cardInfo = DataStore.player.GetCardInfo(DataStore.player.Team[mPosIdx]);
        if(cardInfo == null) return;

        SourceSubUI.Create(SetSourceData(cardInfo));
    }

    void OnFriendshipPoint()
    {
        CardInfo cardInfo = DataStore.player.GetCardInfo(DataStore.player.Team[mPosIdx]);
        if(cardInfo == null) return;

        FriendshipPointDetailUI.Create(cardInfo.FriendshipPoint);
    }

    /// <summary>
    /// Returns an empty list when the card has no data, is CardData.Null, or has a Resource that
    /// matches none of the cases. Quest stages give one entry per valid listed stage; every other
    /// source gives a single entry.
    /// </summary>
    private BetterList<sItemHintData> SetSourceData(CardInfo info)
    {
        BetterList<sItemHintData> SourceData = new BetterList<sItemHintData>();
        if(info.data == null || info.data == CardData.Null) return SourceData;

        switch (info.data.Resource)
        {
            case (int)CardDataController.FragmentResource.None: 
                SourceData.Add(SetNoFragmentInfo());
                break;

            case (int)CardDataController.FragmentResource.QuestStage: 
                if(info.data.FragmentStageNo == null) SourceData.Add(SetNoFragmentInfo()); else
                    SourceData = SetStageInfo(info.data.FragmentStageNo);
                break;

            case (int)CardDataController.FragmentResource.Activity:
                SourceData.Add(SetActivityInfo());
                break;

            case (int)CardDataController.FragmentResource.Tavern:
                SourceData.Add(SetTavernInfo());
                break;

            case (int)CardDataController.FragmentResource.FreeText:
                SourceData.Add(SetFreeTextInfo(info));
                break;
        }

        return SourceData;
    }
     
    /// <summary>
    /// Text-only entry with the button hidden.
    /// </summary>
    private sItemHintData SetNoFragmentInfo()
    {
        sItemHintData data = new sItemHintData();
        data.BtnActive = false;
        data.NameStr = GlobalString.NoFragmentSource;
        return data;
    }

    /// <summary>
    /// BtnActive is left unset here; the action switches the main page to Activity.
    /// </summary>
    private sItemHintData SetActivityInfo()
    {
        return new sItemHintData()
        {
            NameStr = GlobalString.FragmentSourceActivity,
            Act = () =>
            {
                MainUI.ChangePage(MainFuncKind.Activity);
            }
        };
    }

    /// <summary>
    /// Skips ids of 0 or less and any stage or tag that cannot be found. Every other stage adds one
    /// entry named with the tag and stage names. The entry is enabled only if the player's level
    /// allows the stage and the check for its page kind passes. A kind outside the four cases adds
    /// an entry with default fields.
    /// </summary>
    private BetterList<sItemHintData> SetStageInfo(int[] fragmentStageNo)
    {
        BetterList<sItemHintData> data = new BetterList<sItemHintData>();
        for (int i = 0; i < fragmentStageNo.Length; i++)
        {
            if(fragmentStageNo[i] <= 0) continue;
            QuestStageData stage = DataStore.GetQuestStageData(fragmentStageNo[i]);
            if(stage == null) continue;
            QuestStageTag stageTag = DataStore.GetQuestStageTag(stage.TagID);
            if(stageTag == null) continue;

            sItemHintData child = new sItemHintData();
            string stageName = string.Format("{0} {1}", stageTag.Name, stage.Name);
            switch (stageTag.Kind)
            {
                case QuestPageType.Activity:
                    ActivityStageTagData activity = DataStore.GetActivityStageTagData(stage.TagID);
                    System.DateTime time = Util.longToDateTime(DataStore.serverTime);
                    if(itemHintRepository.CheckPlayerLvCanEnterStage(stageTag.StageLevel) && activity != null && DataStore.IsActivityStageOpen(activity))
                         SetStageEnableChild(child, stageName, () => ShowStageDetailUI(stage.ID, stageTag.Kind)); else
                        SetStageDisableChild(child, stageName);
                    break;

                case QuestPageType.Explore:
                    long time2 = 0;
                    // A stage missing from the explore map leaves time2 at 0 for the open check.
                    DataStore.player.Explore.Stage.TryGetValue(stage.ID, out time2);
                    if (itemHintRepository.CheckPlayerLvCanEnterStage(stageTag.StageLevel) && DataStore.player.CheckExploreStageOpen(time2)) 
                        SetStageEnableChild(child, stageName, () => ShowStageDetailUI(stage.ID, stageTag.Kind)); else
                        SetStageDisableChild(child, stageName);
                    break;

                case QuestPageType.Special:
                    PlayerSpecialStageData special = DataStore.player.SpecialStage.Find((t) => { return t.stage == stage.TagID; });
                    // A special stage is enabled up to one past curr: with curr 3, SortIndex 4 is
                    // enabled and 5 is not.
                    if (itemHintRepository.CheckPlayerLvCanEnterStage(stageTag.StageLevel) && special != null && (stage.SortIndex) <= special.curr + 1) 
                        SetStageEnableChild(child, stageName, () => ShowStageDetailUI(stage.ID, stageTag.Kind)); else
                        SetStageDisableChild(child, stageName);
                    break;

                case QuestPageType.Story:
                    if(itemHintRepository.CheckPlayerLvCanEnterStage(stageTag.StageLevel) && itemHintRepository.CheckCanEnterStage(stage.TagID, stage.SortIndex))
                        SetStageEnableChild(child, stageName, () => ShowStageDetailUI(stage.ID, stageTag.Kind)); else
                        SetStageDisableChild(child, stageName);
                    break;
            }
            data.Add(child);
        }

        return data;
    }

    void ShowStageDetailUI(int stageID, QuestPageType kind)
    {
        view.SetUIActive(false);
        QuestStageDetailView.Create(stageID, kind);
    }

    void SetStageEnableChild(sItemHintData data, string name, Action act)
    {
        data.BtnActive = true;
        data.NameStr = name;
        data.BtnEnable = true;
        data.Act = act;
    }

    /// <summary>
    /// Keeps the button visible but disabled with no action, and wraps the name in NGUI red colour
    /// markup.
    /// </summary>
    void SetStageDisableChild(sItemHintData data, string name)
    {
        data.BtnActive = true;
        data.NameStr = string.Format("[ff0000]{0}[-]", name);
        data.BtnEnable = false;
    }

    /// <summary>
    /// The action hides this view before opening the tavern screen.
    /// </summary>
    private sItemHintData SetTavernInfo()
    {
        return new sItemHintData()
        {
            NameStr = GlobalString.FragmentSourceEquipmentStore,
            Act = () =>
            {
                view.SetUIActive(false);
                TavernView.Create(); 
            }
        };
    }

    private sItemHintData SetFreeTextInfo(CardInfo info)
    {
        sItemHintData data = new sItemHintData();
        data.NameStr = info.data.ResourceText;
        data.BtnActive = false;
        return data;
    }

    /// <summary>
    /// For PVP data the item comes from the repository's equipment array for the slot, with a
    /// bounds check, and the hint is built from its ID, level and rank. Otherwise the player's card
    /// is found by mCardSerial and the hint is opened by item serial.
    /// </summary>
    public void OnEquipmentHint(int index)
    {
        if (repository.isPvpCardInfo())
        {
            CardInfo info = repository.GetCardInfo(mPosIdx);
            if (info == null) return;
            ItemInfo[] equips = repository.GetEquipsInfo(info);
            if (equips == null || index >= equips.Length) return;
            ItemInfo equItem = equips[index];
            if (equItem == null) return;
            ItemHintView.CreateShowDataByID(equItem.ID, equItem.SubData.Level, equItem.SubData.RankValue);
        }
        else
        {
            CardInfo info = DataStore.player.GetCardInfo(mCardSerial);
            if (info == null || info.GetEquipItem(index) == null) return;
            ItemHintView.CreateShowData(info.GetEquipItem(index).Serial);
        }
    }

    /// <summary>
    /// Opens the gift list for mCardSerial, which is -1 for an empty slot.
    /// </summary>
    public void OnGift()
    {
        view.SetUIActive(false);
        GiftList.CreateShowData(mCardSerial);
    }
}
