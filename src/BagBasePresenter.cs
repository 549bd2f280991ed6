/*
 * Two presenters feed one shared bag view: one for equipment items and one for partner cards, each
 * with a list tab, a material tab and a sell tab. Init is a coroutine that waits for the
 * background texture, sets labels and the background, then schedules OnShow for the next frame.
 * OnShow refreshes the counters and draws the current tab. ChangeTab stores the tab kind and
 * redraws through ShowCurTabPage, which pulls fresh lists from the repository. Each presenter
 * keeps its own set of selected sell serials; row toggles, rank auto-select and sell confirmation
 * read it, and redrawing the sell tab clears it; PropDisassembleObj is a row widget that forwards
 * its clicks to callbacks.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Until ChangeTab runs, mCurTabKind keeps the enum's zero value, so that tab is the one OnShow
/// draws first.
/// </summary>
public class BagEquipmentPresenter
{
    private IBagCommonView view;

    private IPropsRepository repository;

    /// <summary>
    /// Chains to the two-argument constructor with a new PropsRepository; the other overload lets a
    /// caller pass any IPropsRepository.
    /// </summary>
    public BagEquipmentPresenter(IBagCommonView view)
        : this(view, new PropsRepository())
    { 
    }

    public BagEquipmentPresenter(IBagCommonView view, IPropsRepository repository)
    {
        this.view = view;
        this.repository = repository;
    }

    /// <summary>
    /// The while loop yields one frame at a time until the load callback sets the flag, so labels
    /// and background are applied only after the texture has arrived; if the callback never fires,
    /// the coroutine waits forever.
    /// </summary>
    public IEnumerator Init()
    {
        //Texture Load
        bool backgrooundLoaded = false;
        // The loaded texture argument is ignored; only completion matters here.
        AssetLoader.loadUiBackground("UI_bg_items", (t) => {
            backgrooundLoaded = true;
        });
        while (!backgrooundLoaded) yield return null;

        //等圖檔載入完再加入

        yield return null;

        //設定文字
        view.SetTitle(GlobalString.EquipmentBag);
        view.SetTabLbl(GlobalString.Equipment, GlobalString.Material, GlobalString.Sell);

        //更換背景圖片
        view.ChangeBackground("UI_bg_items");
        view.SetSellSelectRankBtn(true);
        yield return null;

        App.runAtNextFrame(OnShow);
    }

    public void OnShow()
    {
        view.SetPageNumInfo(string.Format(GlobalString.TotalSelect, 0));
        // OnNumInfoChange calls SetPageNumInfo again, so the page info ends up as item count over
        // capacity rather than the TotalSelect text set just above.
        OnNumInfoChange();
        ShowCurTabPage();
        // The first flag marks the list tab (refine remind) and the second marks the material tab.
        view.SetTabRemind(RemindManager.instance.CheckAllEquipmentRefineRemind(), RemindManager.instance.CheckAllEquipmentMaterialRemind());
    }

    BagEquipmentTabKind mCurTabKind;
    public void ChangeTab(int tabkind)
    {
        // Enum.Parse accepts a numeric string even when no member has that value, so an unknown
        // index gives an undefined kind that matches no case below and leaves the page undrawn.
        mCurTabKind = (BagEquipmentTabKind)System.Enum.Parse(typeof(BagEquipmentTabKind), tabkind.ToString());
        ShowCurTabPage();
    }


    public void ShowCurTabPage()
    {
        // Each case gives the view a fresh list from the repository; the sell case also empties
        // the selection and resets its counter, so the redrawn sell list starts with nothing
        // checked.
        switch (mCurTabKind)
        { 
            case BagEquipmentTabKind.List:
                view.SetListTabData(repository.GetEquipList());
                break;
            case BagEquipmentTabKind.Material:
                view.SetCombineData(repository.GetEquipMaterialList());
                break;
            case BagEquipmentTabKind.Sell:
                mSellGroup.Clear();
                view.SetSelectNumInfo(string.Format(GlobalString.TotalSelect, 0), string.Empty);
                view.SetDisassembleData(repository.GetEquipSellList());
                break;
        }
        
    }


    #region Tab0

    #region 功能鈕點擊

    /// <summary>
    /// Two guards run in order. For example, equipment level 10 with LimitLv 10 shows the
    /// item-limit message, and equipment level 8 with player level 8 shows the player-limit
    /// message. Only an item passing both hides the bag UI and opens the level-up screen.
    /// </summary>
    public void DoLvUpAct(int serial)
    {
        //判斷裝備等級是否已滿
        ItemInfo equip = DataStore.player.GetItemInfo(serial);
        if (equip.SubData.Level >= equip.equipmentData.LimitLv)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            CentralMsg.ShowMsg(GlobalString.EquipmentLvLimitMsg);
            return;
        }
        
        //判斷角色等級是否小於裝備等級
        if (equip.SubData.Level >= DataStore.player.Level)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            CentralMsg.ShowMsg(GlobalString.EquipmentPlayerLimitMsg);
            return;
        }

        App.playSound(AudioBox.instance.Btn03Sound);
        view.SetUIActive(false);
        EquipLvUp.CreateShowData(serial);
    }

    public void DoRefineAct(int serial)
    {
        App.playSound(AudioBox.instance.Btn03Sound);
        view.SetUIActive(false);
        // RefineAct is the confirm callback and view.PopView is handed as the second callback.
        EquipRefine.CreateShowData(serial, RefineAct, view.PopView);
    }


    private void RefineAct(int serial,int materialserial)
    {

        // This local variable shadows the field, so refining always goes through a new
        // PropsRepository whatever the constructor received. On completion the consumed material
        // is removed from EquipList and MaterialList is cleared.
        IPropsRepository repository = new PropsRepository();
        repository.SetEquipmentRefine(serial, materialserial, () =>
        {
            EquipList.DelChildObj(materialserial);
            MaterialList.ClearData();
        });
    }
    #endregion

    #region Tab1
    /// <summary>
    /// Nothing happens on a failed result. On success, a one-entry reward list (the combined item,
    /// count 1) is built, and the item and equipment data give the animation its icon and rank. The
    /// reward hint opens only from the animation's callback, while the tab redraws at once so spent
    /// fragments disappear.
    /// </summary>
    public void CombineBtnAct(int id, FragmentData fragmentdata)
    {
        App.playSound(AudioBox.instance.Btn03Sound);
        ServerProxy.itemCombine(id, (result) =>
        {
            if (result == Result.Success)
            {
                List<ItemGroup> data = new List<ItemGroup>();
                ItemGroup group = new ItemGroup();
                group.ID = fragmentdata.CombinationID;
                group.Num = 1;
                data.Add(group);
                ItemData itemdata = DataStore.GetItemData(fragmentdata.CombinationID);
                EquipmentData equipmentdata = DataStore.GetEquipmentData(fragmentdata.CombinationID);

                EquipmentCommonAni.CreateShowData(equipmentdata.BaseRank, ResourceMgr.IconKind.IK_PROP,
                    itemdata.Icon, GlobalString.Text_SuccessCombine, () => { RewardHintUI.CreateShowData(data); }, EquipmentCommonAni.EffectKind.Combine);
                ShowCurTabPage();
            }
        });
    }

    #endregion

    public void OnNumInfoChange()
    {
        // For example, 45 owned items with a cap of 100 shows "45/100".
        view.SetPageNumInfo(string.Format("{0}/{1}", DataStore.player.Items.Count, DataStore.GetItemMaxNum()));
    }

    public void DoHintAct(int serial)
    {
        ItemHintView.CreateShowData(serial);
    }

    public void DoFragmentHintAct(FragmentData data)
    {
        ItemHintView.CreateShowDataByID(data.CombinationID);
    }


    #endregion

    #region Tab2

    /// <summary>
    /// The Contains checks in SelectAct and DoSelectSellRank keep each serial in this set at most
    /// once.
    /// </summary>
    BetterList<int> mSellGroup = new BetterList<int>();

    public int OnSetSellSelectNum(int serial)
    {
        // Returns 1 when the serial is selected and 0 otherwise; PropDisassembleObj.SetState shows
        // the check mark for any value above 0.
        return (mSellGroup.Contains(serial)) ? 1 : 0;
    }


    /// <summary>
    /// Adding an already selected serial or removing an unselected one is a no-op; the counter is
    /// refreshed on every call.
    /// </summary>
    public void SelectAct(int serial, bool isSelect)
    {
        if (isSelect)
        {
            if (!mSellGroup.Contains(serial))
                mSellGroup.Add(serial);
        }
        else
        {
            if (mSellGroup.Contains(serial))
                mSellGroup.Remove(serial);
        }

        view.SetSelectNumInfo(string.Format(GlobalString.TotalSelect, mSellGroup.size), string.Empty);
    }

    /// <summary>
    /// Every sell-list entry with BaseRank 2 or lower gets selected and every higher one
    /// deselected; ranks 1, 2, 3 leave the first two checked. Rows are told to change only when
    /// their membership actually changes. Selected serials missing from this list stay selected.
    /// </summary>
    public void DoSelectSellRank()
    {
        List<ItemInfo> buflist = repository.GetEquipSellList();
        for (int i = 0; i < buflist.Count; i++)
        {
            if (buflist[i].equipmentData.BaseRank > 2)
            {
                if (mSellGroup.Contains(buflist[i].Serial))
                {
                    mSellGroup.Remove(buflist[i].Serial);
                    view.SetSellChildSelection(buflist[i].Serial, false);
                }
            }
            else
            { 
                if (!mSellGroup.Contains(buflist[i].Serial))
                {
                    mSellGroup.Add(buflist[i].Serial);
                    view.SetSellChildSelection(buflist[i].Serial, true);
                }
            }
        }

        // The error sound signals that the rank pass left nothing to sell.
        if (mSellGroup.size == 0)
            App.playSound(AudioBox.instance.Error01Sound);
        else
            App.playSound(AudioBox.instance.Btn04Sound);

        view.SetSelectNumInfo(string.Format(GlobalString.TotalSelect, mSellGroup.size), string.Empty); 
    }

    List<ItemGroup> rewardlist = new List<ItemGroup>();

    /// <summary>
    /// Merges by ID. An existing {ID 5, Num 2} plus {ID 5, Num 3} becomes {ID 5, Num 5}; new IDs
    /// are appended. ItemGroup is a class (its Num is assigned through the list indexer), so the
    /// first group stored for an ID is the object later merges change.
    /// </summary>
    private void AddRewardList(params ItemGroup[] group)
    {
        for (int i = 0; i < group.Length; i++)
        {
            int index = rewardlist.FindIndex(t => t.ID == group[i].ID);
            if (index == -1)
                rewardlist.Add(group[i]);
            else
                rewardlist[index].Num += group[i].Num;
        }
    }

    /// <summary>
    /// An unknown item ID is logged and skipped. A box-category item expands into its chest's
    /// reward groups, silently skipped when no chest data exists. Any other item counts as one of
    /// itself.
    /// </summary>
    private void GetRewardItem(int rewardid)
    {
        ItemData data = DataStore.GetItemData(rewardid); 
        if (data == null)
        {
            Util.Log("Item ID: {0} is null", rewardid);
            return;
        }

        if (data.Category == ItemData.CATEGORY_BOX)
        {
            ChestData chestdata = DataStore.GetChestData(rewardid);
            if (chestdata == null)
                return;
            ItemGroup[] reward = chestdata.GetReward();
            AddRewardList(reward);
        }
        else
        {
            ItemGroup group = new ItemGroup();
            group.ID = rewardid;
            group.Num = 1;

            AddRewardList(group);
        }
    }

    public void DoSellOk()
    {
        if (mSellGroup.size == 0)
            return;

        List<int> bufList = new List<int>();
        // The selection is copied into a plain array for the server call.
        for (int i = 0; i < mSellGroup.size; ++i)
        {
            bufList.Add(mSellGroup[i]);
        }

        // On success the "newItems" entry, if present, becomes the reward hint list. The player
        // data is then notified and the tab redrawn, which clears the selection. A failed result
        // changes nothing, so the selection stays.
        ServerProxy.itemDecompose(bufList.ToArray(), (result, data) =>
        {
            if (result == Result.Success)
            {
                Dictionary<string, object> reward = data as Dictionary<string, object>;

                object bufobj;
                if (reward.TryGetValue("newItems", out bufobj))
                {
                    List<ItemGroup> rewardgroup = (bufobj as List<object>).toList<ItemGroup>();
                        RewardHintUI.CreateShowData(rewardgroup);
                }
                DataStore.player.notifyChanged(); 
                ShowCurTabPage();
            }

            
        });
    }


    #endregion

}

#region 道具內容
/// <summary>
/// The row shows one sellable item. Whoever fills the row sets Info and the callbacks, and both
/// callbacks receive Info.
/// </summary>
public class PropDisassembleObj : MonoBehaviour
{
    public ItemInfo Info;
    public UILabel Name;
    public UILabel Intro;
    public UILabel Category;
    public UITexture Icon;
    public UISprite FrameSp;
    public UILabel StackNum;
    public GameObject CheckObj;
    public GameObject IconObj;
    public UISprite CheckSp;
    public UISprite BgSp;

    public System.Action<ItemInfo, PropDisassembleObj> SelectAct;
    public System.Action<ItemInfo> HintAct;

    /// <summary>
    /// Start wires the check area to selection and the icon to the hint, and begins with the check
    /// mark hidden.
    /// </summary>
    void Start()
    {
        UIEventListener.Get(CheckObj).onClick = ChangeSelectNum;
        UIEventListener.Get(IconObj).onClick = DoHint;

        CheckSp.gameObject.SetActive(false);
    }

    /// <summary>
    /// Any count above zero shows the check mark, matching the 1 or 0 that OnSetSellSelectNum
    /// returns.
    /// </summary>
    public void SetState(int num)
    {
        if (num > 0)
        {
            CheckSp.gameObject.SetActive(true);
        }
        else
        {
            CheckSp.gameObject.SetActive(false);
        }
    }

    private void ChangeSelectNum(GameObject obj)
    {
        // A null callback makes the click do nothing.
        if (SelectAct != null)
            SelectAct(Info, this);
    }

    void DoHint(GameObject obj)
    {
        if (HintAct != null)
            HintAct(Info);
    }
}
#endregion

/// <summary>
/// This mirrors the equipment presenter for partner cards. Card rank comes from data.Rank, selling
/// goes through the repository instead of ServerProxy directly, and the extra actions open the card
/// screens.
/// </summary>
public class CardBagPresenter
{
    private IBagCommonView view;

    private IPropsRepository repository;

    public CardBagPresenter(IBagCommonView view)
        : this(view, new PropsRepository())
    {
    }

    public CardBagPresenter(IBagCommonView view, IPropsRepository repository)
    {
        this.view = view;
        this.repository = repository;
    }

    /// <summary>
    /// This is the same load-then-label sequence as the equipment Init, with the partner title and
    /// tab labels.
    /// </summary>
    public IEnumerator Init()
    {
        //Texture Load
        bool backgrooundLoaded = false;
        AssetLoader.loadUiBackground("UI_bg_items", (t) =>
        {
            backgrooundLoaded = true;
        });
        while (!backgrooundLoaded) yield return null;

        //等圖檔載入完再加入
        yield return null;

        //設定文字
        view.SetTitle(GlobalString.Button_CharacterView);

        view.SetTabLbl(GlobalString.Text_Partner, GlobalString.Material, GlobalString.Sell);

        //更換背景圖片
        view.ChangeBackground("UI_bg_items");
        view.SetSellSelectRankBtn(true);
        yield return null;

        App.runAtNextFrame(OnShow);

    }

    public void OnShow()
    {
        // This resets the selection counter text, then OnNumInfoChange writes card count over card
        // capacity.
        view.SetSelectNumInfo(string.Format(GlobalString.TotalSelect, 0), string.Empty);
        OnNumInfoChange();
        ShowCurTabPage();
        view.SetTabRemind(RemindManager.instance.CheckAllPartnerRefineRemind(true), RemindManager.instance.CheckAllPartnerMaterialRemind());
    }

    public void OnNumInfoChange()
    {
        view.SetPageNumInfo(string.Format("{0}/{1}", DataStore.player.Cards.Count, DataStore.GetCardMaxNum()));

    }
    CardBagTabKind mCurTabKind;
    public void ChangeTab(int tabkind)
    {
        // An integer with no matching member parses to an undefined kind that ShowCurTabPage
        // ignores.
        mCurTabKind = (CardBagTabKind)System.Enum.Parse(typeof(CardBagTabKind), tabkind.ToString());

        ShowCurTabPage();
    }


    public void ShowCurTabPage()
    {
        switch (mCurTabKind)
        {       
            case CardBagTabKind.List:
                view.SetCardListPage(repository.GetCardList());
                break;
            case CardBagTabKind.Material:
                view.SetMaterialPage(repository.GetCardMaterialList());
                break;
            case CardBagTabKind.Sell:
                mSellGroup.Clear();
                view.SetSelectNumInfo(string.Format(GlobalString.TotalSelect,0),string.Empty);
                view.SetCardSellPage(repository.GetCardSellList());
                break;
        }      
    }

    #region 販賣系統
    BetterList<int> mSellGroup = new BetterList<int>();

    public int OnSetSellSelectNum(int serial)
    {
        return (mSellGroup.Contains(serial)) ? 1 : 0;
    }

    /// <summary>
    /// This uses the same rank-2 threshold as the equipment version on data.Rank. An empty result
    /// also shows a message besides the error sound.
    /// </summary>
    public void DoSelectRank()
    {
        List<CardInfo> buflist = repository.GetCardSellList();
        for (int i = 0; i < buflist.Count; i++)
        {
            if (buflist[i].data.Rank > 2)
            {
                if (mSellGroup.Contains(buflist[i].Serial))
                {
                    mSellGroup.Remove(buflist[i].Serial);
                    view.SetSellChildSelection(buflist[i].Serial, false);
                }
            }
            else
            {
                if (!mSellGroup.Contains(buflist[i].Serial))
                {
                    mSellGroup.Add(buflist[i].Serial);
                    view.SetSellChildSelection(buflist[i].Serial, true);
                }
            }
        }


        if (mSellGroup.size == 0)
        {
            CentralMsg.ShowMsg(GlobalString.Text_NoMaterialCanBeAdd);
            App.playSound(AudioBox.instance.Error01Sound);
        }
        else
            App.playSound(AudioBox.instance.Btn04Sound);

        view.SetSelectNumInfo(string.Format(GlobalString.TotalSelect, mSellGroup.size), string.Empty);
    }

    public void DoSellOk()
    {
        if (mSellGroup.size == 0)
            return;
        // rewardlist is emptied first, so the hint shows only this sale's rewards.
        rewardlist.Clear();
        repository.SetCardSellServerProxy(mSellGroup.ToArray(), rewarddata =>
        {
            // A null reward array is only logged; with no redraw, the selection stays as it was.
            if (rewarddata == null)
            {
                Debug.Log("rewarddata == null");
                return;
            }
                
            // This is the same merge-by-ID as AddRewardList, done inline on the returned array.
            for (int i = 0; i < rewarddata.Length; i++)
            {
                int index = rewardlist.FindIndex(t => t.ID == rewarddata[i].ID);
                if (index == -1)
                    rewardlist.Add(rewarddata[i]);
                else
                    rewardlist[index].Num += rewarddata[i].Num;
            }
            RewardHintUI.CreateShowData(rewardlist);
            // The redraw lands on the sell tab when it is current and so clears the sold serials
            // from the selection.
            ShowCurTabPage();
        });
    }

    List<ItemGroup> rewardlist = new List<ItemGroup>();
    private void AddRewardList(params ItemGroup[] group)
    {
        for (int i = 0; i < group.Length; i++)
        {
            int index = rewardlist.FindIndex(t => t.ID == group[i].ID);
            if (index == -1)
                rewardlist.Add(group[i]);
            else
                rewardlist[index].Num += group[i].Num;
        }
    }


    public void SelectAct(int serial, bool isSelect)
    {
        if (isSelect)
        {
            if (!mSellGroup.Contains(serial))
                mSellGroup.Add(serial);
        }
        else
        {
            if (mSellGroup.Contains(serial))
                mSellGroup.Remove(serial);
        }

        view.SetSelectNumInfo(string.Format(GlobalString.TotalSelect, mSellGroup.size), string.Empty);
    }
    #endregion

    #region 系統按鈕功能
    public void DoLvUpAct(int serial)
    {
        // A serial with no card plays the error sound and stops.
        CardInfo info = DataStore.player.GetCardInfo(serial);
        if (info == null)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            return;
        }

        // CheckCardLvUp decides whether level-up is allowed; only a passing card hides the bag UI
        // and opens the level-up screen.
        if (!CardDataController.CheckCardLvUp(info, true))
        {
            App.playSound(AudioBox.instance.Error01Sound);
            return;
        }

        App.playSound(AudioBox.instance.Btn03Sound);
        view.SetUIActive(false);
        CardLvUp.CreateShowData(serial);
    }

    /// <summary>
    /// No sound or check here; the bag UI is hidden and the refine screen opens.
    /// </summary>
    public void DoBreak(int serial)
    {
        view.SetUIActive(false);
        CardRefineView.CreateShowData(serial);
    }

    public void DoGiftAct(int serial)
    {
        view.SetUIActive(false);
        GiftList.CreateShowData(serial);
    }

    /// <summary>
    /// The hint's close callback re-enables the bag UI that was hidden just before.
    /// </summary>
    public void DoHintAct(int serial)
    {
        CardInfo info = DataStore.player.GetCardInfo(serial);
        view.SetUIActive(false);
        CardDataController.ShowCardHint(info.ID, info.RankValue, info.Lv, () =>view.SetUIActive(true));
    }

    #endregion

    #region 分頁內容
    /// <summary>
    /// This follows the same flow as the equipment CombineBtnAct, but the animation uses the card's
    /// Rank and RoleTextureName and the character icon kind.
    /// </summary>
    public void DoCombineAct(int id, FragmentData data)
    {
        App.playSound(AudioBox.instance.Btn03Sound);
        ServerProxy.cardCombine(id, (result) =>
        {
            if (result == Result.Success)
            {
                List<ItemGroup> rewardgroup = new List<ItemGroup>();
                ItemGroup group = new ItemGroup();
                group.ID = data.CombinationID;
                group.Num = 1;
                rewardgroup.Add(group);
                ItemData itemdata = DataStore.GetItemData(data.CombinationID);
                CardData cardata = DataStore.GetCardData(data.CombinationID);

                EquipmentCommonAni.CreateShowData(cardata.Rank, ResourceMgr.IconKind.IK_CHARACTER,
                    cardata.RoleTextureName, GlobalString.Text_SuccessCombine, () => { RewardHintUI.CreateShowData(rewardgroup); }, EquipmentCommonAni.EffectKind.Combine);
                ShowCurTabPage();
            }
        });
    }

    public void DoFragmentHintAct(FragmentData data)
    {
        // Only the fragment's CombinationID varies; the other arguments are fixed.
        CardDetailHint.CreateShowDataByID(data.CombinationID, 0, 1, null, null);
    }
    #endregion
}
