/*
 * Shows an item-details dialog as one lazily built view, instantiated from a prefab under "UI
 * Root". It is opened through the static Create methods. Create attaches a new ItemHintPresenter,
 * wires OnChangeTab to the presenter's ChangeTab, and records the exit action and battle flag.
 * Start then runs the presenter's Init coroutine. The presenter drives the view back through the
 * public IItemHintView methods: title, background, icon data, equipment stats, tab labels and the
 * source list. OnDestroy clears the cached view, so the next Create instantiates a fresh one.
 */
using System;
using UnityEngine;

/// IItemHintView 的實作類別. 道具說明對話框的所有操作都透過這個類別

public class ItemHintView : MonoBehaviour, IItemHintView
{
    public UILabel TitleLbl;
    public UILabel TitleLbl2;
    public GameObject CloseBtnObj;
    public UITexture BgTexture;
    public UILabel NameLbl;
    public StarGroup IconRankGroup;
    public UITexture IconSp;
    public UISprite IconBgSp;
    public UISprite FrameSp;
    public UILabel IconLvLbl;
    public UIGrid TabGridComp;
    public GameObject IntroTabObj, FriendshipTabObj, CollectTabObj;
    public UILabel IntroTabLbl, FriendshipTabLbl, CollectTabLbl;
    public UISprite[] RankValueSp;
    public UILabel EffectLbl;
    public UILabel LimitLvLbl;
    public UIScrollView ScrollView;
    public UILabel TextGroupLbl;
    public UISprite EffectSprite;
    public GameObject EquipGroup;
    public UIScrollView SourceScrollViewComp;
    public UIGrid SourceGridComp;
    public GameObject TextGroup, SourceGroup, SourceChildObj;
    public int EquipmentFrameWidth= 202, EquipmentPicWidth= 192, ItemFrameWidth= 106, ItemPicWidth = 96;

    /// <summary>
    /// Invoked by DestroyUI just before the object is destroyed. Create adds to it with +=, so a
    /// reused view keeps earlier actions too.
    /// </summary>
    System.Action OnExit;
    /// <summary>
    /// While set, CreateSourceChild disables every source button whatever its own enable flag says.
    /// </summary>
    bool IsInBattle;

    #region **Create UI
    static ItemHintView mInstance;
    /// <summary>
    /// This returns null when the prefab cannot be loaded or instantiated, after logging the error.
    /// </summary>
    private static ItemHintView Instance { get {
        if (mInstance == null){
            var root = GameObject.Find("UI Root");
            var prefab = Resources.Load("UI/Common/ItemHintView") as GameObject;
            if (prefab == null) {
                Util.LogError("could not load ItemHintView prefab");
                return null;
            }
            var go = NGUITools.AddChild(root, prefab);
            if (go == null) {
                Util.LogError("could not instantiate ItemHintView view");
                return null;
            }
            mInstance = go.GetComponent<ItemHintView>();
        }
        return mInstance;
    } }

    private ItemHintPresenter presenter;

    /// <summary>
    /// Start runs after Create has assigned the presenter, because Unity calls Start only after
    /// instantiation, ahead of the first Update.
    /// </summary>
    void Start()
    {
        IntroTabLbl.text = GlobalString.Text_Explain;
            FriendshipTabLbl.text = GlobalString.Friendship;
            CollectTabLbl.text = GlobalString.FragmentSource;
        UIEventListener.Get(CloseBtnObj).onClick = DoCloseUI;
        App.startCoroutine(presenter.Init());
    }

    void DoCloseUI(GameObject obj)
    {
        DestroyUI();
    }

    // 為了對外的介面 (IItemHintView), 這是非標準 NGui 的命名慣例
    public void DestroyUI()
    {
        if (OnExit != null)
        {
            OnExit();
        }
        // OnExit runs before Destroy, so the exit action still sees the view alive. OnDestroy then
        // drops the cached view.
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    public event System.Action<ItemHintTabKind> OnChangeTab;

    public void ChangeBackground(string filename)
    {
        BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
    }

    public void SetTitle(string title)
    {
        TitleLbl.text = title;
        TitleLbl2.text = title;
    }

    public void SetUIActive(bool isActive)
    {
        this.gameObject.SetActive(isActive);
    }

    #endregion

    #region 對外的開啟介面

    /// <summary>
    /// Looks up the player's own item by its serial, so the dialog shows the owned level and rank.
    /// </summary>
    public static void CreateShowData(int serial)
    {
        ItemInfo info = DataStore.player.GetItemInfo(serial);
        Create(info);
    }

    // 由道具資料直接開啟
    public static void CreateShowDataByID(int id, ushort lv = 1, byte rankvalue = 0, System.Action ExitAct = null, bool isInBattle = false)
    {
        // Builds a stand-alone ItemInfo not taken from the player's inventory. The level defaults
        // to 1 and the rank value to 0.
        ItemInfo info = new ItemInfo();
        info.ID = id;
        SubItemData savedata = new SubItemData();
        savedata.Level = lv;
        savedata.RankValue = rankvalue;
        info.SubData = savedata;
        Create(info, ExitAct, isInBattle);
    }

    // 道具的靜態方法
    static void Create(ItemInfo info, System.Action ExitAct = null, bool isInBattle = false)
    {
        var view = ItemHintView.Instance;
        view.presenter = new ItemHintPresenter(view, info);
        // Uses +=, so calling Create again on a live view adds another handler rather than
        // replacing the earlier one.
        view.OnChangeTab += view.presenter.ChangeTab;
        view.OnExit += ExitAct;
        view.IsInBattle = isInBattle;
    }
    #endregion

    /// <summary>
    /// The source list and the text group share one area, and exactly one of them is visible.
    /// </summary>
    public void SetSourceGroupActive(bool isActive) {
        SourceGroup.SetActive(isActive);
        TextGroup.SetActive(!isActive);
	}

    /// <summary>
    /// Children are named by index ("0", "1", …). Enabling a button and showing it are separate
    /// flags, so a button can be visible but disabled.
    /// </summary>
    public void CreateSourceChild(BetterList<sItemHintData> list) {
        SourceScrollViewComp.ResetPosition();
        for (int i = 0; i < list.size; i++) {
            GameObject go = NGUITools.AddChild(SourceGridComp.gameObject, SourceChildObj);
            go.name = i.ToString();
            var obj = go.GetComponent<ItemHintSourceObj>();
            obj.NameLbl.text = list[i].NameStr;
            obj.BtnAct = list[i].Act;
            if (this.IsInBattle) {
                Util.enableButton(obj.BtnComp.gameObject, false);
            }
            else {
                Util.enableButton(obj.BtnComp.gameObject, list[i].BtnEnable);
            }
            obj.BtnComp.gameObject.SetActive(list[i].BtnActive);
        }
        // The grid is repositioned after every child exists, then the scroll view is reset again
        // so it measures the filled grid.
        SourceGridComp.Reposition();
        SourceScrollViewComp.ResetPosition();
    }

    /// <summary>
    /// The item's texture, frame and name are all set through one call to SetItemTextureWithFrame.
    /// </summary>
    public void SetBaseData(ItemInfo info) {
        if (info == null) return;
        CardDataController.SetItemTextureWithFrame(info.itemData, IconSp, FrameSp, NameLbl);
	}

    public void SetEquipmentData(ItemInfo info) {
        // Returns early for non-equipment items, leaving the base data as SetBaseData set it.
        if (info == null || info.equipmentData == null) return;
        CardDataController.SetEquipLimitLvInfo(info, LimitLvLbl);
        // A RankValue of 3 shows "+3".
        IconLvLbl.text = string.Format("+{0}", info.SubData.RankValue);
        CardDataController.SetFrame(eFrameSpKind.item, info.equipmentData.BaseRank, FrameSp);
        IconRankGroup.SetEquipRankSp(info.equipmentData);
        EffectLbl.text = CardDataController.GetEffectValueStr(info.equipmentData, info.SubData.Level, info.SubData.RankValue);
        if (EffectSprite) ResourceMgr.SetSkillAgainstSp(info.equipmentData.EffectKind, EffectSprite);
        CardDataController.SetRankValueSp(CardDataController.RankValueLimit(info.equipmentData), info.SubData.RankValue, RankValueSp);
    }

    public void DoTabIntro() {
        App.playSound(AudioBox.instance.Btn02Sound);
        if (OnChangeTab != null) OnChangeTab(ItemHintTabKind.Intro);
    }
    public void DoTabFriendship() {
        App.playSound(AudioBox.instance.Btn02Sound);
        if (OnChangeTab != null) OnChangeTab(ItemHintTabKind.Friendship);
    }
    public void DoTabFragmentStage() {
        App.playSound(AudioBox.instance.Btn02Sound);
        if (OnChangeTab != null) OnChangeTab(ItemHintTabKind.FragmentStage);
    }

    public void ResetTextGroupScrollView() {
        ScrollView.ResetPosition();
    }
    public void ResetResourceGroupScrollView() {
        SourceScrollViewComp.ResetPosition();
    }

    public void SetTextGroupLbl(string str) {
        TextGroupLbl.text = str;
	}



    /// <summary>
    /// Each flag picks the focused or unfocused style for its tab label. The three flags are
    /// applied independently.
    /// </summary>
    public void SetTabLbl(bool IntroTabFocus, bool FriendshipTabFocus, bool CollectTabFocus) {
        CardDataController.SetTabLbl(IntroTabLbl, IntroTabFocus);
        CardDataController.SetTabLbl(FriendshipTabLbl, FriendshipTabFocus);
        CardDataController.SetTabLbl(CollectTabLbl, CollectTabFocus);
    }

    /// <summary>
    /// Hiding the friendship tab changes how many tabs the grid holds, so repositionNow re-lays it
    /// out.
    /// </summary>
    public void SetEquipmentGroupActive(bool isActive) {
        EquipGroup.SetActive(isActive);
        FriendshipTabObj.SetActive(isActive);
        TabGridComp.repositionNow = true;
        // 裝備道具會有裝備框
        if (!isActive) {
            // Non-equipment items shrink to a 96-pixel icon and background inside a 106-pixel
            // frame. When the group is active, the sizes are left as they are.
            IconSp.SetDimensions(ItemPicWidth, ItemPicWidth);
            IconBgSp.SetDimensions(ItemPicWidth, ItemPicWidth);
            FrameSp.SetDimensions(ItemFrameWidth, ItemFrameWidth);
        }
    }
}
