/*
 * Drives the store screen with its gacha, shop and charge tabs, with StorePresenter holding the
 * logic. Awake creates the presenter and binds each of the view's events except OnClose to one of
 * its handlers. Start then either registers with a View wrapper or, in battle, runs the
 * presenter's init routine directly. Button handlers raise those events, and the public ShowPage
 * and Set methods are how the screen gets filled in. Each shop or charge row keeps its own data
 * and a callback that raises the purchase or charge event, so rows can be refreshed in place.
 * VIPSubChild builds one VIP level row from table data and the player's state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Single instance component: Create instantiates the prefab under the UI root and caches it, and
/// OnDestroy clears that cache.
/// </summary>
public class StoreView : MonoBehaviour, IStoreView
{
    /// <summary>
    /// Raised from the View's OnShow after the object is activated; Awake binds it to
    /// presenter.SetData.
    /// </summary>
    public event System.Action OnShow;                              // SetData
    /// <summary>
    /// Raised only when the egg sub page is shown, never when it is hidden.
    /// </summary>
    public event System.Action OnEggSubUIActiveAct;                 // 請求扭蛋次數
    public event System.Action<StoreTabKind> OnChangeTab;           // ChangeTab
    public event System.Action<ShopInfoData> OnPurchase;            // DoPurchase
    public event System.Action<ShopInfoData> OnPurchaseHint;        // DoPurchaseHint
    public event System.Action<PurchaseProductInfo> OnCharge;       // DoCharge
    /// <summary>
    /// Carries the draw count, which is 1 from DoGacha1 and 10 from DoGacha10.
    /// </summary>
    public event System.Action<int> OnEggGacha;                     // DoEggGacha / Do10EggGacha
    /// <summary>
    /// Nothing in this class subscribes to it; DoCloseTab raises it just before destroying the
    /// object.
    /// </summary>
    public event System.Action OnClose;

    /// <summary>
    /// Null until Create has instantiated the prefab, and null again once the instance is
    /// destroyed.
    /// </summary>
    public static StoreView Instance
    {
        get
        {
            return mInstance;
        }
    }

    // ------------------------------------------------------------

    public GachaBanner GachaBannerComp;                                 // GachaBanner Component
    
    public UITexture BgTexture;                                         // 背景

    public GameObject EggObj;                                           // 扭蛋Page
    public GameObject EggSubObj;                                        // 扭蛋子頁
    public GameObject StoreObj;                                         // 商店Page
    public GameObject SavePointObj;                                     // 儲值Page
    public GameObject btnBG1;                                           // BG1隹(Tab收合時需隱藏)
    public GameObject btnBG2;                                           // BG2隹(Tab收合時需隱藏)
    public GameObject TabEggObj;                                        // Tab>扭蛋
    public GameObject TabStoreObj;                                      // Tab>商店
    public GameObject TabSavePointObj;                                  // Tab>儲值
    public GameObject TabCloseObj;                                      // Tab>關閉商店單頁
    public UILabel TabEggLbl;                                           // Tab:Egg> Lbl
    public UILabel TabStoreLbl;                                         // Tab:Store>Lbl
    public UILabel TabSavePointLbl;                                     // Tab:SavePoint>Lbl
    public GameObject TabGachaNumObj;                                   // Tab:Egg> 抽獎券提示
    public GameObject TabFirstSaveObj;                                  // Tab:Chargle>首儲金標籤

    public UILabel EggTitleLbl;                                         // 扭蛋Title Lbl
    public GameObject EggBtnObj;                                        // 扭蛋概率Btn
    public UILabel EggInfo;                                             // 扭蛋機說明
    public UILabel OwnTitleLbl;                                         // 擁有扭蛋券
    public UILabel OwnNumLbl;                                           // 擁有扭蛋券Lbl
    public GameObject FirstGachaLblObj1;                                // 首次扭蛋Lbl(特別陳列Round隹)
    public GameObject FirstGachaLblObj2;                                // 首次扭蛋Lbl(底部陳く轭售{)
    public UIButton EggSelectBtn1Comp;                                  // 扭蛋機隹
    public UIButton EggSelectBtn2Comp;                                  // 扭蛋機隹
    public GameObject ExitEggSelectBtnObj;                              // 離開扭蛋子頁Btn
    public UILabel EggSelectTitle1;                                     // 扭蛋機標籤(Box1鸬犟)
    public UILabel EggSelectCost1;                                      // 扭蛋機花m(Box1鸬犟)
    public UILabel EggSelectTitle2;                                     // 扭蛋機標籤(Box2鸬犟)
    public UILabel EggSelectCost2;                                      // 扭蛋機花m(Box2鸬犟)
    public UILabel EggInfo1;                                            // 扭蛋機t酚(Box1鸬犟)
    public UILabel EggInfo2;                                            // 扭蛋機t酚(Box2鸬犟)

    
    public GameObject VIPGroupObj;                                      // Tab首儲/VIPr子頁Group
    public UILabel VIPInfoLbl;                                          // VIP>下一等A隽斡靡Lbl
    public GameObject TabGroupObj;                                      // 首儲/VIPTab列
    public GameObject FirstSaveGiftObj;                                 // 首次儲值(FirstCharge)禮N
    public GameObject[] FirstSaveItemObj;                               // 首次儲值禮N物品Obj
    public UITexture[] FirstSaveItemIcon;                               // 首次儲值禮N物品Icon
    public UISprite[] FirstSaveItemFrame;                               // 首次儲值禮N物品Frame
    public UILabel[] FirstSaveItemName;                                 // 首次儲值禮N物品Name

    // --------------

    public UILabel SavePointInfo;                                       // 儲值提示說明
    public UIScrollView SavePointScrollView;                            // 儲值點ScrollView
    public UIPanel SavePointPanel;                                      // 儲值點Panel
    public UIGrid SavePointGrid;                                        // 儲值點Grid

    public UIScrollView StoreScrollView;                                // 商品ScrollView
    public UIGrid StoreGrid;                                            // 商品Grid

    public GameObject VIPSubUIObj;                                      // VIP子查看iObj
    public UIScrollView VipScrollView;                                  // VIP列表ScrollView
    public UIGrid VipGrid;                                              // VIP列表Grid

    public GameObject StoreSubChild;                                    // 商品Child
    public GameObject SavePointChild;                                   // 儲值點Child
    public GameObject VipChild;                                         // VIPChild

    /// <summary>
    /// Read and written only through SetGoToCharge and IsGoToCharge.
    /// </summary>
    public bool GoToCharge;

    /// <summary>
    /// Stays null in battle, so CloseUI does nothing there.
    /// </summary>
    private IView view;
    /// <summary>
    /// Create sets this right after instantiation, before Start runs, so Start and
    /// SetSavePointPageInfo both see the battle value.
    /// </summary>
    private bool m_inBattle = false;
    private StorePresenter presenter;
    /// <summary>
    /// Clip regions for the charge list: one for each combination of the first charge gift and the
    /// VIP group being visible, plus one for battle. SetSavePointPanel applies them as the panel's
    /// base clip region.
    /// </summary>
    private Vector4 RectOnlyFirstSave = new Vector4(0f, 37.9f, 620f, 544.2f);   // 僅FirstSave的儲值rect
    private Vector4 RectOnlyVIP = new Vector4(0f, 75.1f, 620f, 618.98f);        // 僅VIP的儲值rect
    private Vector4 RectBoth = new Vector4(0f, 0f, 620f, 461.6f);               // 兩者i存在的儲值rect
    private Vector4 RectNone = new Vector4(0f, 121.2f, 620f, 710.6f);           // 兩者都不存在的儲值rect
    private Vector4 RectBattle = new Vector4(0f, 214f, 620f, 786f);             // 戰鎮獽
    /// <summary>
    /// The gift sits at TopSavePointPos when it is shown alone and at SecondSavePointPos when the
    /// VIP group is shown above it.
    /// </summary>
    private Vector3 TopSavePointPos = new Vector3(0f, 191f, 0f);                // 首A脂攼隽υO置
    private Vector3 SecondSavePointPos = new Vector3(0f, 100f, 0f);             // 二A脂攼隽υO置
    /// <summary>
    /// Charge rows built by CreateSavePointChild, kept so that RenewSavePointChild can redo their
    /// labels.
    /// </summary>
    private BetterList<SavePointChild> mSavePointList = new BetterList<SavePointChild>();
    /// <summary>
    /// Shop rows appended by each CreateStoreChild call; RenewStoreChild and ResetStoreSubChildSub
    /// walk this list.
    /// </summary>
    private BetterList<StoreSubChild> mShopChildList = new BetterList<StoreSubChild>();
    private NewbieObject _newbieObject = null;

    // -------------------- 单粒子 --------------------
    static StoreView mInstance = null;
    // -------------------------------------------------

    void Start()
    {
        // May be null if the prefab has no NewbieObject; it is only passed on to the guide check.
        this._newbieObject = gameObject.GetComponent<NewbieObject>();
      
        // Gacha UI
        TabEggLbl.text = GlobalString.Button_GachaTag;
        TabStoreLbl.text = GlobalString.Button_ShopTag;
        TabSavePointLbl.text = GlobalString.Button_ChargeTag;

        // 不是戰鎮隹床栌View
        if (!m_inBattle)
        {
            // Start runs after Awake, so the presenter already exists here. Its Init routine is
            // handed to the View together with SetNewbie as a callback.
            view = new View(gameObject, GlobalString.Button_ShopTag, SetNewbie, presenter.Init());
            //向View註cJいp
            view.OnShow += () =>
            {
                gameObject.SetActive(true);
                if (OnShow != null) OnShow();
            };
        }
        else
        {
            // In battle there is no View wrapper, so the init coroutine runs directly and OnShow
            // is never raised from here.
            App.startCoroutine(presenter.Init());
        }
    }

    void Awake()
    {
        // Must come before the subscriptions below, which bind the presenter's methods.
        presenter = new StorePresenter(this);

        // S定delegate
        this.OnShow += this.presenter.SetData;
        this.OnChangeTab += this.presenter.ChangeTab;
        this.OnEggSubUIActiveAct += this.presenter.DoEggSubUIActiveAct;
        this.OnPurchase += this.presenter.DoPurchase;
        this.OnPurchaseHint += this.presenter.DoPurchaseHint;
        this.OnCharge += presenter.DoCharge;
        this.OnEggGacha += this.presenter.DoEggGacha;
        // Alphabetic sorting orders charge rows by object name, which CreateSavePointChildCharge
        // pads to two digits.
        SavePointGrid.sorting = UIGrid.Sorting.Alphabetic;
    }

    void OnDestroy()
    {
        // Unity已V>
        Iap.release();
        // Clearing the cache lets the next Create build a fresh screen.
        mInstance = null;
    }

    public void SetGachaBanner()
    {
        App.startCoroutine(GachaBannerComp.InitTexture());
    }

    public static void Create(bool inBattle = false)
    {
        // Reuses the cached instance if one exists, so a second call only updates the battle flag
        // and hides the close tab.
        if (mInstance == null)
        {
            var uiRoot = GameObject.Find("UI Root");
            var prefab = Resources.Load("UI/Store/StoreView") as GameObject;
            if (prefab == null)
            {
                Util.LogError("could not load StoreView prefab");
                return;
            }

            var viewObj = NGUITools.AddChild(uiRoot, prefab);
            if (viewObj == null)
            {
                Util.LogError("could not instantiate StoreView view");
                return;
            }

            mInstance = viewObj.GetComponent<StoreView>();
        }

        // Also runs on a reused instance. Start has already run in that case, so the new value
        // only affects later calls such as SetSavePointPageInfo.
        mInstance.m_inBattle = inBattle;
        // Tab列會e藏，不需要工具l放u]n
        mInstance.TabCloseObj.SetActive(false);
    }

    /// <summary>
    /// Opens the store straight on the charge tab. With hideOtherFunc, the other tabs and their
    /// backgrounds are hidden and the close tab is shown again after Create hid it.
    /// </summary>
    public static void CreateChargePage(bool inBattle = false, bool hideOtherFunc = false)
    {
        Create(inBattle);
        // Awake has already bound OnChangeTab to the presenter, so the tab change reaches it at
        // once.
        Instance.DoChargeTab();

        if (hideOtherFunc)
        {
            Instance.btnBG1.SetActive(false);
            Instance.btnBG2.SetActive(false);
            Instance.TabEggObj.SetActive(false);
            Instance.TabStoreObj.SetActive(false);
            Instance.TabCloseObj.SetActive(true);
        }
    }

    public void SetUIActive(bool isActive)
    {
        this.gameObject.SetActive(isActive);
    }

    public void CloseUI()
    {
        // Closing goes through the View wrapper; in battle view is null and nothing is closed.
        if (view != null)
        {
            view.Close();
        }
    }

    #region >程

    /// <summary>
    /// _定楫前P引到哪一u
    /// </summary>
    private void SetNewbie()
    {
        // Passed to the View in Start as a callback; runs the newbie guide check for the store
        // screen.
        NewbieView.RunAndCheckNewbie(NewbieUIKind.StoreView, this._newbieObject, false, false);
    }

    #endregion

    public void ChangeBackground(string filename)
    {
        BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
    }

    /// <summary>
    /// O抽獎券提示⒉_示
    /// </summary>
    /// <param name="num">持有抽獎券</param>
    public void SetGachaNumIcon(int num)
    {
        // Any positive ticket count shows the hint; zero or a negative count hides it.
        if (num > 0)
        {
            TabGachaNumObj.SetActive(true);
        }
        else
        {
            TabGachaNumObj.SetActive(false);
        }
    }

    public void SetEggSelectCost1Lbl(string str)
    {
        EggSelectCost1.text = str;
    }
    public void SetEggSelectCost2Lbl(string str)
    {
        EggSelectCost2.text = str;
    }
    public void SetEggInfo1Lbl(string str)
    {
        EggInfo1.text = str;
    }
    public void SetEggInfo2Lbl(string str)
    {
        EggInfo2.text = str;
    }
    public void SetOwnNumLbl(string str)
    {
        OwnNumLbl.text = str;
    }
    public void SetFirstGachaLbl(bool isActive)
    {
        FirstGachaLblObj1.SetActive(isActive);
        FirstGachaLblObj2.SetActive(isActive);
    }

    private void SetEggSubUIActive(bool isShow)
    {
        EggSubObj.SetActive(isShow);
        // 展示扭蛋子介面,Q需更新B次
        if (!isShow)
        {
            return;
        }
        if (OnEggSubUIActiveAct != null)
        {
            OnEggSubUIActiveAct();
        }
    }

    private void SetVIPSubUIActive(bool isShow)
    {
        VIPSubUIObj.SetActive(isShow);
    }

    public void DoEggTab()
    {
        // Tab buttons only play a sound and report the tab kind; the page switch itself happens in
        // the public ShowPage methods.
        App.playSound(AudioBox.instance.Btn03Sound);
        if (OnChangeTab != null)
        {
            OnChangeTab(StoreTabKind.Gacha);
        }
    }

    public void DoStoreTab()
    {
        App.playSound(AudioBox.instance.Btn03Sound);
        if (OnChangeTab != null)
        {
            OnChangeTab(StoreTabKind.Store);
        }
    }

    public void DoChargeTab()
    {
        App.playSound(AudioBox.instance.Btn03Sound);
        if (OnChangeTab != null)
        {
            OnChangeTab(StoreTabKind.Charge);
        }
    }

    public void DoCloseTab()
    {
        // OnClose is raised first so listeners run while the object still exists; destroying the
        // object then triggers OnDestroy, which clears the instance.
        if (OnClose != null)
        {
            OnClose();
        }
        Destroy(this.gameObject);
    }

    public void ShowPageEgg()
    {
        // Each ShowPage activates one of the three pages, deactivates the other two and highlights
        // only its own tab label. This one also closes the egg sub page, so the gacha tab opens on
        // its main view.
        EggObj.SetActive(true);
        StoreObj.SetActive(false);
        SavePointObj.SetActive(false);
        SetEggSubUIActive(false);
        // 更新Tabc色
        CardDataController.SetTabLbl(TabEggLbl, true);
        CardDataController.SetTabLbl(TabStoreLbl, false);
        CardDataController.SetTabLbl(TabSavePointLbl, false);
    }

    public void ShowPageShop()
    {
        EggObj.SetActive(false);
        StoreObj.SetActive(true);
        SavePointObj.SetActive(false);
        // 更新Tabc色
        CardDataController.SetTabLbl(TabEggLbl, false);
        CardDataController.SetTabLbl(TabStoreLbl, true);
        CardDataController.SetTabLbl(TabSavePointLbl, false);
    }

    public void ShowPageSavePoint()
    {
        EggObj.SetActive(false);
        StoreObj.SetActive(false);
        SavePointObj.SetActive(true);
        // Also closes the VIP sub page, so the charge tab opens on its list.
        SetVIPSubUIActive(false);
        // 更新Tabc色
        CardDataController.SetTabLbl(TabEggLbl, false);
        CardDataController.SetTabLbl(TabStoreLbl, false);
        CardDataController.SetTabLbl(TabSavePointLbl, true);
    }

    // Button

    public void DoShowEggSubPage()
    {
        App.playSound(AudioBox.instance.Btn03Sound);
        SetEggSubUIActive(true);
    }

    public void DoCloseEggSubPage()
    {
        App.playSound(AudioBox.instance.Close01Sound);
        SetEggSubUIActive(false);
    }

    // 扭蛋
    public void DoGacha1()
    {
        if (OnEggGacha != null)
        {
            OnEggGacha(1);
        }
    }

    public void DoGacha10()
    {
        if (OnEggGacha != null)
        {
            OnEggGacha(10);
        }
    }

    public void DoShowVIPSubPage()
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        SetVIPSubUIActive(true);
    }

    public void DoCloseVIPSubPage()
    {
        App.playSound(AudioBox.instance.Close01Sound);
        SetVIPSubUIActive(false);
    }


    // --------------------- SetData

    /// <summary>
    /// O置Store子的i明
    /// </summary>
    public void SetStorePageInfo(List<ShopInfoData> shopDataList)
    {
        // Resetting before and after adding rows keeps the view at the top and fitted to the new
        // content bounds.
        StoreScrollView.ResetPosition();

        CreateStoreChild(shopDataList);

        StoreScrollView.ResetPosition();
    }

    private void CreateStoreChild(List<ShopInfoData> shopDataList)
    {
        // Rows are named by index and appended to mShopChildList; the grid is laid out once, after
        // all rows are added.
        for (int i = 0; i < shopDataList.Count; i++)
        {
            GameObject go = NGUITools.AddChild(StoreGrid.gameObject, this.StoreSubChild);
            go.name = i.ToString();
            StoreSubChild child = go.GetComponent<StoreSubChild>();
            SetData(child, shopDataList[i]);

            this.mShopChildList.Add(child);
        }
        StoreGrid.Reposition();
    }

    public void SetData(StoreSubChild child, ShopInfoData shopdata)
    {
        // Binds one shop row. It stores the data, hooks the row's buy and hint callbacks to
        // OnPurchase and OnPurchaseHint, fills in the text and price, then applies the VIP and
        // purchase limit state.
        child.mShopInfoData = shopdata;
        child.mBtnAct = (ShopInfoData t) =>
        {
            // The event is checked at click time, so handlers added after binding still receive
            // the call.
            if (OnPurchase != null)
            {
                OnPurchase(t);
            }
        };
        child.mHintAct = (ShopInfoData t) =>
        {
            if (OnPurchaseHint != null)
            {
                OnPurchaseHint(t);
            }
        };
        // 商品l
        child.NameLbl.text = shopdata.Name;
        child.IntroLbl.text = shopdata.Text;

        // Money kinds other than these three leave the sprite unchanged, and the discount sprite
        // copies whatever sprite is there.
        switch (shopdata.MoneyKind)
        {
            case (int)TotalMoneyKind.MK_COIN:
                child.PriceSp.spriteName = "T_COIN";
                break;

            case (int)TotalMoneyKind.MK_MULTIJEWEL:
                child.PriceSp.spriteName = "market_coin";
                break;

            case (int)TotalMoneyKind.MK_PIRATE:
                child.PriceSp.spriteName = "PIRATE_COIN";
                break;
        }
        child.CountSp.spriteName = child.PriceSp.spriteName;

        // A DiscountPrice of 0 means no discount. Otherwise the original price is struck through
        // with NGUI's [s] markup and the discount price is shown beside it; for example, Price 100
        // with DiscountPrice 80 shows a struck 100 and 80.
        if (shopdata.DiscountPrice == 0)
        {
            child.PriceLbl.text = shopdata.Price.ToString();
            // 酒不折扣，折扣顺I]⒄ //1208 明確double件增加I的折扣顺I
            child.CountObj.SetActive(false);
        }
        else
        {
            child.PriceLbl.text = string.Format("[s]{0}[/s]", shopdata.Price);
            child.CountObj.SetActive(true);
            child.CountLbl.text = shopdata.DiscountPrice.ToString();
        }

        // Uses Unity object truthiness, so the step is skipped when the row has no icon sprite
        // assigned.
        if (child.IconSp)
        {
            ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, shopdata.Icon, child.IconSp);
        }

        // ⒞o物
        ResetStoreChildData(child, shopdata);
    }

    /// <summary>
    /// 重置首Page的
    /// </summary>
    public void RenewStoreChild()
    {
        if (mShopChildList.size <= 0)
        {
            return;
        }
        // Re-applies the limit state to every row, so rows pick up changes in VIP level or
        // purchase counts without being rebuilt.
        for (int i = 0; i < mShopChildList.size; i++)
        {
            // Refreshes every row from its own shop data.
            ResetStoreChildData(mShopChildList[i], mShopChildList[i].mShopInfoData);
        }
    }

    public void ResetStoreSubChildSub(int idx)
    {
        for (int i = 0; i < mShopChildList.size; i++)
        {
            // Refreshes only the first row whose data has the given Idx; with no match, all rows
            // stay as they were.
            if (mShopChildList[i].mShopInfoData.Idx == idx)
            {
                ResetStoreChildData(mShopChildList[i], mShopChildList[i].mShopInfoData);
                return;
            }
        }
    }

    /// <summary>
    /// 重置商品Child的
    /// </summary>
    /// <param name="data"></param>
    /// <param name="child"></param>
    private void ResetStoreChildData(StoreSubChild child, ShopInfoData shopdata)
    {
        // 超^目前VIP可以@ZM。c沼A陨入硪粽f：物品不足，Lv度不足等等
        if (shopdata.VIPLevel > 0 && shopdata.VIPLevel > DataStore.player.VIPLv)
        {
            // Items above the player's VIP level show no count and return early, leaving the buy
            // button in whatever state it had.
            child.CanBuyNumLbl.text = string.Empty;
            return;
        }

        // 涸O置商品，⒐B也Z口O置榱印
        // 可以g受【oIM 1208
        if (shopdata.PurchaseAmount == 0)//同一帐戏郑原密目前的商品可以o用o限此
        {
            // A PurchaseAmount of 0 means no limit, so no count is shown and the button is not
            // touched.
            child.CanBuyNumLbl.text = string.Empty; // 世Y
        }
        else
        {
            // 可以g受
            int BuyNum = shopdata.PurchaseAmount - DataStore.player.GetPuchaseProductNum(shopdata.Idx);
            // The remaining count is the limit minus past purchases of this Idx. For example, a
            // limit of 5 with 3 bought shows 2 and keeps the button enabled, while 5 bought shows
            // 0 and disables it.
            child.CanBuyNumLbl.text = string.Format(GlobalString.Text_Store_CanBuyNum, BuyNum);
            Util.enableButton(child.BtnComp.gameObject, (BuyNum > 0));
        }
    }

    /// <summary>
    /// O置Charge子的i明
    /// </summary>
    /// <param name="chargeTabData"></param>
    public void SetSavePointPageInfo(bool firstChargeActive, bool vipActive)
    {
        // In battle, the gift, VIP group and tab row are hidden whatever the flags say, and the
        // battle clip region is used.
        if (m_inBattle)
        {
            FirstSaveGiftObj.SetActive(false);
            VIPGroupObj.SetActive(false);
            TabGroupObj.SetActive(false);
            SetSavePointPanel(RectBattle);
            return;
        }

        FirstSaveGiftObj.SetActive(firstChargeActive);
        if (vipActive)
        {
            // Looks up the next level's data; no entry means the player is at the top level, which
            // is shown with the limit text.
            int vipNextLv = DataStore.player.VIPLv + 1;
            VIPTabData vipData = DataStore.GetVIPTabData(vipNextLv);

            if (vipData == null)
            {
                VIPInfoLbl.text = GlobalString.Text_VIPLimit;
            }
            else
            {
                // Shows the amount still to charge, padded to five characters, followed by the
                // next level. For example, Cost 1000 and TotalCharge 250 give "  750".
                VIPInfoLbl.text = string.Format(GlobalString.Text_VIPcost, 
                    ((vipData.Cost - DataStore.player.TotalCharge).ToString()).PadLeft(5, ' '), vipNextLv);
            }
            VIPGroupObj.SetActive(true);

            // With both shown, the gift moves down to SecondSavePointPos and the list gets the
            // smallest region; with VIP alone it uses RectOnlyVIP.
            if (firstChargeActive)
            {
                FirstSaveGiftObj.transform.localPosition = SecondSavePointPos;
                SetSavePointPanel(RectBoth);
            }
            else
            {
                SetSavePointPanel(RectOnlyVIP);
            }
        }
        else
        {
            VIPGroupObj.SetActive(false);
            // Without VIP the gift sits at TopSavePointPos; with neither shown, RectNone gives the
            // list the tallest region used outside battle.
            if (firstChargeActive)
            {
                FirstSaveGiftObj.transform.localPosition = TopSavePointPos;
                SetSavePointPanel(RectOnlyFirstSave);
            }
            else
            {
                SetSavePointPanel(RectNone);
            }
        }
    }

    /// <summary>
    /// O置首A金ObjY
    /// </summary>
    /// <param name="isActive"></param>
    public void SetFirstSaveTabObj(bool isActive)
    {
        TabFirstSaveObj.SetActive(isActive);
    }

    private void SetSavePointPanel(Vector4 rect)
    {
        SavePointPanel.baseClipRegion = rect;
        // The scroll view is reset after the clip region changes so its content realigns to the
        // new bounds.
        SavePointScrollView.ResetPosition();
    }

    /// <summary>
    /// 建LChargechild
    /// </summary>
    /// <param name="chargeData"></param>
    public void CreateSavePointChild(List<PurchaseProductInfo> chargeTabData)
    {
        // Old rows and the list are cleared first so a rebuild does not leave duplicates.
        Util.destroyAllChildrenImmediate(SavePointGrid.gameObject);

        mSavePointList.Clear();

        for (int i = 0; i < chargeTabData.Count; i++)
        {
            CreateSavePointChildCharge(i, chargeTabData[i]);
        }

        // With repositionNow set, NGUI's grid lays out the new rows on its next update.
        SavePointGrid.repositionNow = true;
    }

    private void CreateSavePointChildCharge(int i, PurchaseProductInfo chargeTabData)
    {
        // If either reference is unassigned, no row is made.
        if (SavePointGrid == null || SavePointChild == null)
        {
            return;
        }
        GameObject go = NGUITools.AddChild(SavePointGrid.gameObject, this.SavePointChild);
        Vector3 pos = go.transform.localPosition;
        // Two-digit names keep the grid's alphabetic order numeric. For example, "03" sorts before
        // "10", whereas "3" would sort after "10".
        go.name = i.ToString("d2");
        SavePointChild child = go.GetComponent<SavePointChild>();
        child.mChargeTabData = chargeTabData;
        // PriceLbl gets the store product's title, and CostLbl below gets its price string.
        child.PriceLbl.text = chargeTabData.iapProduct.title;
        SetSavePointChildInfo(child, chargeTabData);
        mSavePointList.Add(child);

        child.CostLbl.text = chargeTabData.iapProduct.price;

        // 增加事件代理
        child.mBtnAct += (PurchaseProductInfo data) =>
        {
            if (OnCharge != null)
            {
                OnCharge(data);
            }
        };
    }

    /// <summary>
    /// 重置Chargle
    /// </summary>
    public void RenewSavePointChild()
    {
        for (int i = 0; i < mSavePointList.size; i++)
        {
            SetSavePointChildInfo(mSavePointList[i], mSavePointList[i].mChargeTabData);
        }
        SavePointGrid.repositionNow = true;
    }

    private void SetSavePointChildInfo(SavePointChild child, PurchaseProductInfo chargeTabData)
    {
        // The id is lowercased so the month card checks match whatever case the product id uses.
        string idCheck = chargeTabData.productId.ToLower();
        
        bool IsSmallMonthCard = idCheck.Contains("month_small");
        bool IsBigMonthCard = idCheck.Contains("month_large");

        // Month card rows show their daily bonus. Other rows show either the handsel bonus, once a
        // first charge has been made, or the first charge bonus before that.
        if (IsSmallMonthCard || IsBigMonthCard)
        {
            // 大月投注i明
            child.InfoLbl.cachedGameObject.SetActive(true);
            child.InfoLbl.text = GlobalString.Text_MonthCardDailyGet;
            child.BonusLbl.cachedGameObject.SetActive(true);

            int dailyBouns = 0;
            int remindDays = 0;

            if(IsSmallMonthCard)
            {
                dailyBouns = DataStore.GetConstantTabData((int)Constant.SMALL_MONTH_CARD_DAY_BONUS);
                
                // 大月投用中需要⑺鑫凑斩了多少日
                if(DataStore.player.hasSmallMonthCard)
                {
                    remindDays = RemindManager.instance.GetMonthCardReminderDays(DataStore.player.SmallMonthCardInfo);
                    child.BonusLbl.text = string.Format(GlobalString.Text_MonthCardCanGetBouns, dailyBouns, remindDays);
                    // While a small card is active, the row shows the bonus and days left, and the
                    // button is enabled only when days left are at most MONTH_CARD_DISABLE_DAYS.
                    Util.enableButton(child.BtnObj, remindDays <= (int)MonthCardConstant.MONTH_CARD_DISABLE_DAYS);
				}
				else//大月投未@得碛0
				{
					// Without an active card the button is enabled and the text shows the daily
					// bonus and the full card duration.
					Util.enableButton(child.BtnObj, true);
					child.BonusLbl.text = string.Format(GlobalString.Text_MonthCardBouns, dailyBouns, (int)MonthCardConstant.MONTH_CARD_DURATION);
				}
			}

			// This is a separate if, not an else, so an id containing both substrings ends with
			// the large card values, which are set last.
			if(IsBigMonthCard)
			{
				dailyBouns = DataStore.GetConstantTabData((int)Constant.LARGE_MONTH_CARD_DAY_BONUS);
				
				if(DataStore.player.hasHugeMonthCard)
				{
					remindDays = RemindManager.instance.GetMonthCardReminderDays(DataStore.player.HugeMonthCardInfo);
					child.BonusLbl.text = string.Format(GlobalString.Text_MonthCardCanGetBouns, dailyBouns, remindDays);
					Util.enableButton(child.BtnObj, remindDays <= (int)MonthCardConstant.MONTH_CARD_DISABLE_DAYS);
				}
				else
				{
					Util.enableButton(child.BtnObj, true);
					child.BonusLbl.text = string.Format(GlobalString.Text_MonthCardBouns, dailyBouns, (int)MonthCardConstant.MONTH_CARD_DURATION);
				}
			}
        }
        else if (DataStore.player.HadFirstCharge)
        {
            child.InfoLbl.cachedGameObject.SetActive(true);
            child.InfoLbl.text = GlobalString.Text_Handsel;
            // A FreeNTCoin of 0 or less hides the bonus label.
            if (chargeTabData.FreeNTCoin > 0)
            {
                child.BonusLbl.cachedGameObject.SetActive(true);
                child.BonusLbl.text = chargeTabData.FreeNTCoin.ToString();
            }
            else {
                child.BonusLbl.cachedGameObject.SetActive(false);
            }
        }
        else
        {
            child.InfoLbl.cachedGameObject.SetActive(true);
            child.InfoLbl.text = GlobalString.Text_FirstSaveInfo;
            child.BonusLbl.cachedGameObject.SetActive(true);
            // Before any first charge, the row shows the product's NTCoin as its bonus.
            child.BonusLbl.text = chargeTabData.NTCoin.ToString();
        }
    }

    /// <summary>
    /// O置首次儲值禮N
    /// </summary>
    public void SetFirstChargeGift()
    {
        for (int i = 0; i < FirstSaveItemIcon.Length; i++)
        {
            // Slot i reads constant table entry i + 4, so slot 0 reads entry 4, and the result is
            // used as an item id. Missing items get an empty name and no click handler.
            int id = DataStore.GetConstantTabData((byte)(i + 4));
            ItemData itemdata = DataStore.GetItemData(id);
            if (itemdata == null)
            {
                FirstSaveItemName[i].text = string.Empty;
            }
            else
            {
                // Assigning onClick replaces any earlier handler, so repeated calls do not stack.
                // The id is a per-iteration local, so each slot's lambda keeps its own id.
                UIEventListener.Get(FirstSaveItemObj[i]).onClick = (GameObject obj) =>
                {
                    ItemHintView.CreateShowDataByID(id);
                };

                CardDataController.SetItemTextureWithFrame(itemdata, FirstSaveItemIcon[i], FirstSaveItemFrame[i], null);
                FirstSaveItemName[i].text = itemdata.Name;
            }
        }
    }

    /// <summary>
    /// 建LVIP子
    /// </summary>
    /// <param name="vipTabData"></param>
    public void CreateVIPChild(List<VIPTabData> vipTabData)
    {
        // Adds one row per VIP level without clearing the grid first, names each by index, then
        // lays out the grid once.
        for (int i = 0; i < vipTabData.Count; i++)
        {
            GameObject go = NGUITools.AddChild(VipGrid.gameObject, VipChild);
            go.name = i.ToString();
            VIPSubChild child = go.GetComponent<VIPSubChild>();
            child.SetData(vipTabData[i]);
        }
        VipGrid.Reposition();
    }

    public void SetGoToCharge(bool goToCharge) {
        // Sets the flag on the static instance, which is this object while it is alive.
        Instance.GoToCharge = goToCharge;
    }
    public bool IsGoToCharge ()
    {
        return GoToCharge;
    }
}

/// <summary>
/// One row of the VIP list: a level title, the required charge, and up to ContentLbl.Length perk
/// lines.
/// </summary>
public class VIPSubChild : MonoBehaviour
{
    public UILabel VipLvLbl;
    public UILabel ChargeNumLbl;
    public UILabel[] ContentLbl;
    public UIGrid GridComp;

    /// <summary>
    /// O置聦
    /// </summary>
    /// <param name="data"></param>
    public void SetData(VIPTabData data)
    {
        VipLvLbl.text = string.Format("VIP{0}", data.Level);
        ChargeNumLbl.text = string.Format(GlobalString.Text_ChargePrice, data.Cost);

        // Without SubData, only the title and cost are filled in; the perk labels keep their
        // prefab state.
        if (data.SubData == null)
        {
            return;
        }
        BetterList<string> result = GetContentStr(data.Level);
        // Labels past the number of perks are hidden. For example, 4 perks with 6 labels hides
        // labels 4 and 5.
        for (int i = 0; i < ContentLbl.Length; i++)
        {
            if (i < result.size)
            {
                ContentLbl[i].text = result[i];
            }
            else
            {
                ContentLbl[i].gameObject.SetActive(false);
            }
        }
        GridComp.Reposition();
    }

    private BetterList<string> GetContentStr(int vipLv)
    {
        // Tries perk kinds 1 to 10 in order and keeps only non-empty texts, so the shown perks
        // pack together with no gaps.
        BetterList<string> result = new BetterList<string>();
        string str = string.Empty;
        for (int i = 1; i <= 10; i++)
        {
            str = GetFuncStr(i, vipLv);
            if (!string.IsNullOrEmpty(str))
            {
                result.Add(str);
            }
        }
        return result;
    }

    private string GetFuncStr(int funcKind, int vipLv)
    {
        // Returning empty drops a perk. Most kinds are dropped when this level's VIP bonus is 0 or
        // less.
        var addNum = 0;
        switch (funcKind)
        {
            case 1:     // APBox
                // Recovery perks need the player's matching recovery entry. The shown count is the
                // base constant plus the VIP bonus; for example, base 5 with bonus 3 shows 8.
                if (DataStore.player.RecoverTimes != null && DataStore.player.RecoverTimes.AP != null)
                {
                    addNum = DataStore.GetVIPFuncNum(0, (int)FuncVIPKind.APBUY, vipLv);
                    if (addNum > 0)
                    {
                        return string.Format(GlobalString.Text_VIPFunction1, DataStore.GetConstantTabData((int)Constant.BUY_RECOVER_AP_BASE) + addNum);
                    }
                }
                break;
            case 2:     // PVP
                if (DataStore.player.RecoverTimes != null && DataStore.player.RecoverTimes.PVP != null)
                {
                    addNum = DataStore.GetVIPFuncNum(0, (int)FuncVIPKind.PVPBUY, vipLv);
                    if (addNum > 0)
                    {
                        return string.Format(GlobalString.Text_VIPFunction2, DataStore.GetConstantTabData((int)Constant.BUY_RECOVER_PVP_BASE) + addNum);
                    }
                }
                break;
            case 3:     // EP
                if (DataStore.player.RecoverTimes != null && DataStore.player.RecoverTimes.EP != null)
                {
                    addNum = DataStore.GetVIPFuncNum(0, (int)FuncVIPKind.EPBUY, vipLv);
                    if (addNum > 0)
                    {
                        return string.Format(GlobalString.Text_VIPFunction3, DataStore.GetConstantTabData((int)Constant.BUY_RECOVER_EP_BASE) + addNum);
                    }
                }
                break;
            case 4:     // 扫荡券
                // This kind is always formatted, even when the bonus is 0.
                return string.Format(GlobalString.Text_VIPFunction4, DataStore.GetVIPFuncNum(0, (int)FuncVIPKind.GREEN_CARD, vipLv));
            case 5:     // 扫荡券列表
                addNum = DataStore.GetVIPFuncNum(0, (int)FuncVIPKind.GREEN_CARD_LIST, vipLv);
                if (addNum > 0)
                {
                    // The shown count is 20 plus the VIP bonus.
                    return string.Format(GlobalString.Text_VIPFunction5, 20 + addNum);
                }
                break;
            case 6:     // 推M
                addNum = DataStore.GetVIPFuncNum(0, (int)FuncVIPKind.CHECK_POWER, vipLv);
                if (addNum > 0)
                {
                    // Kinds 6, 8 and 10 show fixed text once the bonus is positive; the amount
                    // itself is not shown.
                    return GlobalString.Text_VIPFunction6;
                }
                break;
            case 7:     // 1N三次捡遭
                // Kind 7 is always empty, so it never appears in the list.
                return string.Empty;
            case 8:     // 捡遭c瓶
                addNum = DataStore.GetVIPFuncNum(0, (int)FuncVIPKind.SAODANG_AGAIN, vipLv);
                if (addNum > 0)
                {
                    return GlobalString.Text_VIPFunction8;
                }
                break;
            case 9:     // 日U翡z洞挑戰次
                addNum = DataStore.GetVIPFuncNum(0, (int)FuncVIPKind.WORLD_HOLE, vipLv);
                if (addNum > 0)
                {
                    return string.Format(GlobalString.Text_VIPFunction9, DataStore.GetConstantTabData((int)Constant.BUY_CHALLENGE_WORLDHOLE_DEFAULT) + addNum);
                }
                break;
            case 10:    // @世H交e恢陀t置
                addNum = DataStore.GetVIPFuncNum(0, (int)FuncVIPKind.WORLD_BOSS_SLOT, vipLv);
                if (addNum > 0)
                {
                    return GlobalString.Text_VIPFunction10;
                }
                break;
        }
        return string.Empty;
    }
}
