/*
 * Drives one bag screen shared by the partner card, props and equipment bags. A static Create*View
 * method builds or reuses the single instance, pairs it with a presenter by filling its events,
 * and starts the view with the presenter's preload routine. Presenters then call the public
 * Set*Page or Set*Data methods; each marks the active tab, then a coroutine resizes the list area,
 * clears the grid and fills a recycled pool of row objects. MenuKind and BagFuncKind pick the row
 * setter. Row buttons call private relays that raise events back to the presenter, and
 * ItemIsInvisible, given a pool index, moves rows that left view to the other end of the list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BagCommonView : MonoBehaviour , IBagCommonView
{

    #region inspector field
    public UITexture BgTexture;
    public GameObject MaterialBtnObj;
    public GameObject EquipmentBtnObj;
    public GameObject DisassembleBtnObj;
    public UILabel MaterialBtnLbl;
    public UILabel EquipmentBtnLbl;
    public UILabel DisassembleBtnLbl;
    public UILabel NumInfoLbl;
    public UILabel PriceInfoLbl;
    public UISprite ListBgSp;
    public UIPanel PanelComp;
    public UIScrollView ScrollViewComp;
    public UIGrid GridComp;
    public GameObject SelectRankBtnObj;
    public GameObject DisassemOkBtnObj;
    public UILabel DisassemLbl;
    public GameObject DisassemGroupObj;
    public GameObject EquipmentListChild;
    public GameObject EquipmentCombineChild;
    public GameObject EquipmentSellChild;
    public GameObject CardListChildObj;
    public GameObject CardCombineChildObj;
    public GameObject CardSellChildObj;
    public GameObject PropsListChildObj;
    public GameObject PropsCombineChildObj;
    public GameObject PrposSellChildObj;
    public GameObject SelectNumSubUIObj;
    /// <summary>
    /// Set only by CreateAmountUI, so that method must run before SetSelectNumSubUIActive or
    /// SetAmountInfo use it.
    /// </summary>
    private SelectAmountBox SelectAmountComp;
    public GameObject RemindTag1Obj;
    public GameObject RemindTag2Obj;
    #endregion

    #region newbie
    /// <summary>
    /// Read from this GameObject in Awake; the newbie steps in CreateChild and SetCardListChild
    /// skip their work when it is missing.
    /// </summary>
    NewbieObject _newbieObject;

    #endregion

    #region private field
    IView view;
    /// <summary>
    /// Height of the list background sprite while the sell bar is shown; ListBgHeight_L is used
    /// while it is hidden, so the list grows by 92 units.
    /// </summary>
    readonly int ListBgHeight_S = 608;
    readonly int ListBgHeight_L = 700;
    /// <summary>
    /// NGUI clip regions are (center x, center y, width, height); this small region is 580 tall,
    /// the large one below is 680, and RefreshPool sizes the row pool from that height.
    /// </summary>
    readonly UnityEngine.Vector4 ListPanelRange_S = new UnityEngine.Vector4(0, 45, 620, 580);
    readonly UnityEngine.Vector4 ListPanelRange_L = new UnityEngine.Vector4(0, -1.54f, 620, 680);
    /// <summary>
    /// Cached by the Instance getter and cleared in OnDestroy, so the next Create*View call loads a
    /// fresh copy.
    /// </summary>
    static BagCommonView mInstance;
    #endregion

    #region public field

    /// <summary>
    /// Local x given to the third row button on card list rows, since that layout shows all three
    /// buttons.
    /// </summary>
    public float GiftChildPos = -35.17f;
    /// <summary>
    /// Together with BagFuncKind this picks the row setter in SetScrollViewItemData; each
    /// Create*View method sets it to its own bag kind.
    /// </summary>
    public TeamMenuKind MenuKind = TeamMenuKind.Partner;
    /// <summary>
    /// Set by the tab handlers before they raise OnChangeTab, so recycled rows are filled for the
    /// tab being shown.
    /// </summary>
    public TBagFuncKind BagFuncKind = TBagFuncKind.ShowAll;
    #endregion

    #region event
    public event Action OnShow;
    public event Action<int> OnChangeTab;
    //combine event
    public event Action<int, FragmentData> OnCombineAct;
    //sell event
    public event Action OnSell;
    public event Action<int, bool> OnSellSelect;
    public event Action OnSelectSellRank;
    //partner
    public event Action<int> OnLvUpAct;
    public event Action<int> OnRefineAct;
    public event Action<int> OnGiftAct;
    //staff
    public event Action<int> OnUsePropsAct;
    //hint
    public event Action<int> OnHintAct;
    public event Action<FragmentData> OnFragmentHintAct;
    //num info
    public event Action OnNumInfoChange;
    public event Action<ItemInfo, PropDisassembleObj> OnSellAmountSelect;
    /// <summary>
    /// Returns how many of the item with the given serial are chosen for selling; row setters treat
    /// a result above zero as selected.
    /// </summary>
    public event Func<int, int> OnSetSellSelectNum;
    /// <summary>
    /// Asked by CheckCanUseProp to decide whether a props row shows its use button.
    /// </summary>
    public event Func<ItemInfo, bool> CheckCanUse;

    #endregion

    #region private method
    /// <summary>
    /// Lazily builds the view: loads the prefab from Resources, adds it as a child of the object
    /// named "UI Root" and caches its BagCommonView. It returns null when the prefab cannot be
    /// loaded or instantiated, and callers then fail on first use.
    /// </summary>
    static BagCommonView Instance
    {
        get
        {

            if (null == mInstance)
            {
                UnityEngine.GameObject parentGO = GameObject.Find("UI Root");

                UnityEngine.GameObject prefab = Resources.Load("UI/Bag/BagCommonView") as UnityEngine.GameObject;
                if (null == prefab)
                {
                    Util.LogError("could not load card info prefab");
                    return null;
                }

                UnityEngine.GameObject viewGO = NGUITools.AddChild(parentGO, prefab);
                if (null == viewGO)
                {
                    Util.LogError("could not instantiate card info view");
                    return null;
                }


                mInstance = viewGO.GetComponent<BagCommonView>();
            }

            return mInstance;
        }
    }

    /// <summary>
    /// Wires the three tab buttons and the two sell bar buttons, hides both remind tags, and
    /// subscribes to player data changes so page counts can refresh; OnDestroy removes that
    /// subscription.
    /// </summary>
    void Awake()
    {
        _newbieObject = gameObject.GetComponent<NewbieObject>();

        UIEventListener.Get(MaterialBtnObj).onClick = DoTabMaterial;
        UIEventListener.Get(EquipmentBtnObj).onClick = DoTabEquipment;
        UIEventListener.Get(DisassembleBtnObj).onClick = DoTabSell;
        UIEventListener.Get(SelectRankBtnObj).onClick = DoSelectDisassemRank; 
        UIEventListener.Get(DisassemOkBtnObj).onClick = DoSellOK;
        NGUITools.SetActive(RemindTag1Obj, false);
        NGUITools.SetActive(RemindTag2Obj, false);
        DataStore.player.onChanged += SetNumInfo;
    }

    /// <summary>
    /// Wraps this GameObject in a View that runs the presenter's preload routine. When the view
    /// shows, the object is activated before OnShow is raised, so presenter code can rely on it
    /// being active.
    /// </summary>
    void initView(IEnumerator preload)
    {


        view = new View(gameObject, string.Empty, null, preload);

        view.OnShow += () =>
        {
            gameObject.SetActive(true);

            if (this.OnShow != null)
            {
                this.OnShow();
            }
        };


    }

    /// <summary>
    /// Unsubscribes from player changes and drops the cached instance, so nothing keeps calling
    /// into a destroyed object.
    /// </summary>
    void OnDestroy()
    {
        DataStore.player.onChanged -= SetNumInfo;
        mInstance = null;
    }

    public void PopView()
    {
        this.view.Close();
    }

    /// <summary>
    /// The new title is shown from the hide callback, so it appears only after the old title has
    /// gone.
    /// </summary>
    public void SetTitle(string title)
    {
        this.view.HideBackTitle(() =>
        {
            this.view.ShowBackTitle(title);
        });
    }

    /// <summary>
    /// The first string goes to the equipment button label, which is the tab that raises tab index
    /// 0.
    /// </summary>
    public void SetTabLbl(string listStr, string materialStr, string sellStr)
    {
        EquipmentBtnLbl.text = listStr;
        MaterialBtnLbl.text = materialStr;
        DisassembleBtnLbl.text = sellStr;
    }

    public void HideBackTitle()
    {
        this.view.HideBackTitle(null);
    }

    public void ChangeBackground(string filename)
    {
        BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
    }

    public void ShowUIRoot(Action onHotweenComplete = null)
    {
        return;
    }
    /// <summary>
    /// Deactivates at once and calls the callback right away, with no tween.
    /// </summary>
    public void HideUIRoot(Action onHotweenComplete = null)
    {
        gameObject.SetActive(false);
        if (onHotweenComplete != null)
        {
            onHotweenComplete();
        }
    }

    #endregion

    #region static method
    /// <summary>
    /// Pairs a GameObject with its background sprite.
    /// </summary>
    struct ChildGroupData
    {
        public GameObject Obj;
        public UISprite BgSp;

        public ChildGroupData(GameObject obj, UISprite sp)
        {
            Obj = obj;
            BgSp = sp;
        }
    }

    /// <summary>
    /// Builds or reuses the instance and routes its events to a new equipment presenter. Plain
    /// assignment replaces any earlier handler on an event, while += adds to it. MenuKind is set
    /// after initView, before any row is recycled.
    /// </summary>
    public static void CreateEquipmentBagView()
    {
        var view = Instance;
        var presenter = new BagEquipmentPresenter(view);
        //btn
        view.OnShow = presenter.OnShow;
        view.OnChangeTab = presenter.ChangeTab;
        view.OnSell = presenter.DoSellOk;
        view.OnSellSelect = presenter.SelectAct;
        view.OnSetSellSelectNum = presenter.OnSetSellSelectNum;
        //combine
        view.OnCombineAct += presenter.CombineBtnAct;
        //partner act
        view.OnSelectSellRank += presenter.DoSelectSellRank;
        view.OnLvUpAct += presenter.DoLvUpAct;
        view.OnRefineAct += presenter.DoRefineAct;
        //hint
        view.OnHintAct += presenter.DoHintAct;
        view.OnFragmentHintAct += presenter.DoFragmentHintAct;
        //num info
        view.OnNumInfoChange += presenter.OnNumInfoChange;

        view.initView(presenter.Init());
        view.MenuKind = TeamMenuKind.Equipment;
    }

    /// <summary>
    /// Same wiring for the props bag; here the amount-based sell select event and the use-check
    /// function are filled, and combine goes to the material combine handler.
    /// </summary>
    public static void CreatePropsBagView()
    {
        var view = Instance;
        var presenter = new PropsBagPresenter(view);

        view.OnShow = presenter.OnShow;
        view.OnChangeTab = presenter.ChangeTab;

        view.OnSell = presenter.DoSellAct;
        view.OnSellAmountSelect = presenter.SelectAct;
        view.OnSetSellSelectNum = presenter.OnSetSellSelectNum;

        view.CheckCanUse = presenter.CheckCanUse;
        view.OnUsePropsAct = presenter.DoUsePropsAct;

        view.OnCombineAct = presenter.SetMaterialCombineAct;

        view.OnHintAct += presenter.DoHintAct;

        view.OnFragmentHintAct += presenter.DoFragmentHintAct;

        //num info
        view.OnNumInfoChange += presenter.OnNumInfoChange;

        view.initView(presenter.Init());
        view.MenuKind = TeamMenuKind.Bag;
    }

    /// <summary>
    /// Same wiring for the partner card bag; the refine button event is routed to the presenter's
    /// break handler and the gift button to its gift handler.
    /// </summary>
    public static void CreateCardBagView()
    {
        var view = Instance;
        var presenter = new CardBagPresenter(view);
        //public btn event
        view.OnShow += presenter.OnShow;
        view.OnChangeTab += presenter.ChangeTab;
        //sell page
        view.OnSell = presenter.DoSellOk;
        view.OnSellSelect += presenter.SelectAct;
        view.OnSelectSellRank += presenter.DoSelectRank;
        view.OnSetSellSelectNum = presenter.OnSetSellSelectNum;
        //combine page
        view.OnCombineAct += presenter.DoCombineAct;
        //list page
        view.OnLvUpAct += presenter.DoLvUpAct;
        view.OnRefineAct += presenter.DoBreak;
        view.OnGiftAct += presenter.DoGiftAct;
        //hint
        view.OnHintAct += presenter.DoHintAct;

        view.OnFragmentHintAct += presenter.DoFragmentHintAct;

        view.OnNumInfoChange += presenter.OnNumInfoChange;

        view.initView(presenter.Init());
        view.MenuKind = TeamMenuKind.Partner;
    }

    #endregion

    /// <summary>
    /// Checks that the GameObject still exists before changing its active state, so a call after
    /// destruction does nothing.
    /// </summary>
    public void SetUIActive(bool isShow)
    {
        //子物件沒有之前，整個UI會被關閉
        if (gameObject)
        {
            gameObject.SetActive(isShow);
        }
    }

    #region tab
    /// <summary>
    /// Tab index 0 is the list tab; BagFuncKind is switched before the event so any row built or
    /// recycled afterwards uses the list setter.
    /// </summary>
    void DoTabEquipment(GameObject obj)
    {
        BagFuncKind = TBagFuncKind.ShowAll;
        App.playSound(AudioBox.instance.Btn02Sound);
        if (OnChangeTab != null)
        {
            OnChangeTab(0);
        }
    }

    /// <summary>
    /// Tab index 1 is the material or fragment combine tab.
    /// </summary>
    void DoTabMaterial(GameObject obj)
    {
        BagFuncKind = TBagFuncKind.Fragment;
        App.playSound(AudioBox.instance.Btn02Sound);
        if (OnChangeTab != null)
        {
            OnChangeTab(1);
        }
    }

    /// <summary>
    /// Tab index 2 is the sell or disassemble tab.
    /// </summary>
    void DoTabSell(GameObject obj)
    {
        BagFuncKind = TBagFuncKind.SellCard;
        App.playSound(AudioBox.instance.Btn02Sound);
        if (OnChangeTab != null)
        {
            OnChangeTab(2);
        }
    }

    public void SetTabRemind(bool RemindTab1Show, bool RemindTab2Show)
    {
        NGUITools.SetActive(RemindTag1Obj, RemindTab1Show);
        NGUITools.SetActive(RemindTag2Obj, RemindTab2Show);
    }
    #endregion

    #region show disassemble
    /// <summary>
    /// Showing the sell bar shrinks both the background sprite and the clip region so the bar does
    /// not cover rows. Page builders call this before CreateChild, so the pool is sized from the
    /// clip height in effect.
    /// </summary>
    void SetDisassembleGroupActive(bool isActive)
    {
        DisassemGroupObj.SetActive(isActive);
        if (isActive)
        {
            ListBgSp.height = ListBgHeight_S;
            PanelComp.baseClipRegion = ListPanelRange_S;
        }
        else
        {
            ListBgSp.height = ListBgHeight_L;
            PanelComp.baseClipRegion = ListPanelRange_L;
        }
    }

    public void SetSelectNumSubUIActive(bool isActive)
    {
        SelectAmountComp.gameObject.SetActive(isActive);
    }

    public void SetSellSelectRankBtn(bool isActive)
    {
        SelectRankBtnObj.SetActive(isActive);
    }

    public void SetSelectNumInfo(string amount, string price = "")
    {
        DisassemLbl.text = amount;
        PriceInfoLbl.text = price;
    }

    /// <summary>
    /// Forwards to the amount box made by CreateAmountUI: title, upper limit, starting value, and
    /// the confirm and cancel callbacks.
    /// </summary>
    public void SetAmountInfo(string title, int maxNum, int curNum, Action<int> amountOkAct, Action cancelAct)
    {
        SelectAmountComp.SetData(title, maxNum, curNum, amountOkAct, cancelAct);
    }

    public void SetPageNumInfo(string str)
    {
        NumInfoLbl.text = str;
    }

    /// <summary>
    /// Runs on every player data change and passes it to the presenter, which then sets the page
    /// count text.
    /// </summary>
    void SetNumInfo()
    {
        if (OnNumInfoChange != null)
        {
            OnNumInfoChange();
        }
    }
    void DoSelectDisassemRank(GameObject obj)
    {
        if (this.OnSelectSellRank != null)
        {
            this.OnSelectSellRank();
        }
    }
    void DoSellOK(GameObject obj)
    {
        App.playSound(AudioBox.instance.Sure01Sound);
        if (this.OnSell != null)
        {
            this.OnSell();
        }
    }
  
    void HintAct(int serial)
    {
        if (OnHintAct != null)
        {
            OnHintAct(serial);
        }
    }
    void FragmentHintAct(FragmentData data)
    {
        if (OnFragmentHintAct != null)
        {
            OnFragmentHintAct(data);
        }
    }

    /// <summary>
    /// Runs the layout step, destroys the current grid children, then waits a very short time
    /// before building. Unity destroys objects at the end of the frame, so the wait keeps the grid
    /// from laying out old and new children together.
    /// </summary>
    IEnumerator ResureDataCreate(Action befact, Action afact)
    {
        if (befact != null)
        {
            befact();
        }
        DestroyChild();
        yield return new WaitForSeconds(0.005f);
        if (afact != null)
        {
            afact();
        }
    }
    /// <summary>
    /// Copies the list into dataList for later recycling, refills the pool, and builds rows only
    /// while pool objects remain. With 30 entries and a pool of 11, entries 0 to 10 get objects and
    /// the loop stops. Each built row is then filled a second time by InitListItemWithIndex through
    /// SetScrollViewItemData.
    /// </summary>
    void CreateChild<T>(List<T> list, GameObject childObj, Action<T, GameObject> action)
    {
        dataList = new System.Collections.ArrayList(list);
        ScrollViewComp.ResetPosition();
        if (GridComp != null && childObj != null)
        {
            RefreshPool(childObj);
            // The tracker maps data index to pool index; it is rebuilt from scratch for every new
            // list.
            dataTracker.Clear();
            int poolIndex = 0;
            for (int i = 0; i < dataList.Count ; i++)
            {
                GameObject g = GetObjFromPool(poolIndex);
                if (g != null)
                {
                    if (action != null)
                    {
                        action(list[i], g);
                    }

                    InitListItemWithIndex(g, i, poolIndex);
                    poolIndex++;
                }
                else
                {
                    break;
                }
            }
            // One-shot callback: it unhooks itself, then on the next frame runs the newbie step
            // once the grid has laid out the rows.
            GridComp.onReposition = () =>
            {
                GridComp.onReposition = null;
                App.runAtNextFrame(() =>
                {
                    #region newbie
                    if (CheckIsInNewbie() && _newbieObject)
                    {
                        NewbieView.RunAndCheckNewbie(NewbieUIKind.BagCommonUI, _newbieObject, false, false);
                    }
                    #endregion
                });
            };
            // Asks the grid to lay out its children, which triggers the callback above.
            GridComp.repositionNow = true;

        }
        ScrollViewComp.ResetPosition();
    }
    /// <summary>
    /// Walks backwards over the grid's children and destroys each one; an empty grid returns early
    /// without resetting the scroll view.
    /// </summary>
    void DestroyChild()
    {
        var list = GridComp.GetChildList();
        if (list.Count == 0)
        {
            return;
        }
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (list[i].gameObject != null)
                UnityEngine.Object.Destroy(list[i].gameObject);
        }
        ScrollViewComp.ResetPosition();
    }

    /// <summary>
    /// Creates the amount picker under the sell bar and keeps it hidden until
    /// SetSelectNumSubUIActive shows it.
    /// </summary>
    public void CreateAmountUI()
    {
        GameObject g = NGUITools.AddChild(DisassemGroupObj, SelectNumSubUIObj);
        SelectAmountComp = g.GetComponent<SelectAmountBox>();
        SelectAmountComp.gameObject.SetActive(false);
    }
      
    /// <summary>
    /// Fills one combine row for cards, equipment or props, which share this layout. The object is
    /// named after the serial, and the icon comes from a clone of the item. Without fragment data
    /// the method returns before the counter and handlers are set.
    /// </summary>
    void SetCombineChild(ItemInfo info, String btnStr, GameObject obj)
    {

        obj.name = info.Serial.ToString();
        CombineObj childObj = obj.GetComponent<CombineObj>();
        childObj.mID = info.ID;
        childObj.BtnLb1.text = btnStr;
        childObj.IconLv.text = string.Empty;

        CardDataController.SetItemTextureWithFrame(info.clone().itemData, childObj.Icon, childObj.FrameSp, childObj.Name);
        childObj.mFragmentdata = DataStore.GetFragmentData(info.ID);
        if (childObj.mFragmentdata == null)
        {
            return;
        }

        // The button is enabled once the player owns at least CombinationNum. Owning 3 of 10 gives
        // a disabled button and "3/10" in the short colour; 10 of 10 enables it and uses the other
        // colour.
        if (DataStore.player.GetItemNum(info.ID) >= childObj.mFragmentdata.CombinationNum)
        {
            Util.enableButton(childObj.BtnObj, true);
            childObj.Num.text = String.Format("[00ff00]{0}/{1}[-]", info.Num, childObj.mFragmentdata.CombinationNum);
        }
        else
        {
            Util.enableButton(childObj.BtnObj, false);
            childObj.Num.text = String.Format("[ff0000]{0}/{1}[-]", info.Num, childObj.mFragmentdata.CombinationNum);
        }
        // SetAction removes the handler before adding it, so a pooled row that is filled many
        // times still calls OnCombine only once per click.
        SetAction<int, FragmentData>(ref childObj.mBtnAct, OnCombine);
        SetAction(ref childObj.mHintAct, FragmentHintAct);
    }

    void OnCombine(int serial, FragmentData fragmentData)
    {
        if (OnCombineAct != null)
        {
            OnCombineAct(serial, fragmentData);
        }
    }
    #endregion

    #region equipment
    /// <summary>
    /// Marks the list tab as active, then builds equipment rows with the sell bar hidden.
    /// </summary>
    public void SetListTabData(List<ItemInfo> data)
    {
        CardDataController.SetTabLbl(MaterialBtnLbl, false);
        CardDataController.SetTabLbl(EquipmentBtnLbl, true);
        CardDataController.SetTabLbl(DisassembleBtnLbl, false);
        StartCoroutine(ResureDataCreate(() =>
        {
            SetDisassembleGroupActive(false);
        }, () =>
        {
            CreateChild(data, EquipmentListChild, SetEquipmentChild);
        }));

    }

    /// <summary>
    /// A Holder above zero is a card serial wearing the item. The card's name goes into the
    /// "dressed" text; if the card is not found, that text is built with an empty name.
    /// </summary>
    void SetEquipCardListChildData(EquipCardListChild listchild, ItemInfo data)
    {
        string stateStr = string.Empty;
        int holder = -1;
        if (data.SubData != null)
        {
            holder = data.SubData.Holder;
        }

        if (holder > 0)
        {
            CardInfo card = DataStore.player.GetCardInfo(holder);
            if (card != null)
            {
                stateStr = CardDataController.GetCardNameReplace(card.ID, card.data.Name);
            }
            stateStr = String.Format(GlobalString.EquipmentDressed, stateStr);
        }

        CardDataController.SetItemNameLabel(data, listchild.Name);
        listchild.Level.text = data.SubData != null ? data.SubData.Level.ToString() : string.Empty;
        listchild.State.text = stateStr;
        // Rank bonus is shown as "+n", for example "+3" when RankValue is 3.
        listchild.IconLv.text = data.SubData != null ? String.Format("+{0}", data.SubData.RankValue) : string.Empty;

        CardDataController.SetFrame(eFrameSpKind.item, data.equipmentData.BaseRank, listchild.FrameSp);
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, data.itemData.Icon, listchild.Icon);

        listchild.RankGroup.SetEquipRankSp(data.equipmentData);

        //special effect will not be shown
        if (data.equipmentData.Kind == (int)EquipmentKind.SpItem)
        {
            listchild.EffectSprite.gameObject.SetActive(false);
            listchild.Effect.text = string.Empty;
        }

        else
        {
            listchild.EffectSprite.gameObject.SetActive(true);
            ResourceMgr.SetSkillAgainstSp(data.equipmentData.EffectKind, listchild.EffectSprite);
            listchild.Effect.text = data.SubData != null ? CardDataController.GetEffectValueStr(data.equipmentData, data.SubData.Level, data.SubData.RankValue) : string.Empty;
        }
    }

    /// <summary>
    /// Picks the buttons by equipment kind. Fashion rows get only the second button (refine);
    /// special items get no buttons and return before the remind check; others get level up and
    /// refine. The refine remind badge is turned on when RemindManager reports one.
    /// </summary>
    void SetEquipmentChild(ItemInfo data, GameObject obj)
    {
        obj.name = data.Serial.ToString();
        EquipCardListChild childsObj = obj.GetComponent<EquipCardListChild>();
        childsObj.Serial = data.Serial;
        SetAction<int>(ref childsObj.mHintAct, HintAct);
        SetEquipCardListChildData(childsObj, data);
        if ((EquipmentKind)data.equipmentData.Kind == EquipmentKind.Fashion)
        {
            childsObj.SetBtnActive(false, true, false);
            childsObj.BtnLb2.text = GlobalString.EquipmentRefine;
            SetAction<int>(ref childsObj.mBtn2Act, OnRefine);
        }
        else if ((EquipmentKind)data.equipmentData.Kind == EquipmentKind.SpItem)
        {
            childsObj.SetBtnActive(false, false, false);
            return;
        }
        else
        {
            childsObj.SetBtnActive(true, true, false);

            childsObj.BtnLb1.text = GlobalString.EquipmentLvUp;
            childsObj.BtnLb2.text = GlobalString.EquipmentRefine;
            SetAction<int>(ref childsObj.mBtn1Act, OnLvUp);
            SetAction<int>(ref childsObj.mBtn2Act, OnRefine);

            //remind
            NGUITools.SetActive(childsObj.Remind2Obj, false);
        }
        //remind
        if (RemindManager.instance.CheckEquipmentRefineRemind(data))
        {
            NGUITools.SetActive(childsObj.Remind2Obj, true);
        }
    }

    #endregion

    #region staff card
    /// <summary>
    /// Shows the material tab with equipment combine rows; the scroll view is reset before and
    /// after building.
    /// </summary>
    public void SetCombineData(List<ItemInfo> data)
    {
        CardDataController.SetTabLbl(EquipmentBtnLbl, false);
        CardDataController.SetTabLbl(MaterialBtnLbl, true);
        CardDataController.SetTabLbl(DisassembleBtnLbl, false);

        StartCoroutine(ResureDataCreate(() =>
        {
            SetDisassembleGroupActive(false);
        }, () =>
        {
            ScrollViewComp.ResetPosition();
            CreateChild(data, EquipmentCombineChild, (ItemInfo info, GameObject obj) =>
            {
                SetCombineChild(info, GlobalString.Text_EquipmentConbine, obj);
            });
            ScrollViewComp.ResetPosition();
        }));

    }

    /// <summary>
    /// Shows the sell tab; the sell bar is shown first so the clip region shrinks before the pool
    /// is sized.
    /// </summary>
    public void SetDisassembleData(List<ItemInfo> data)
    {
        CardDataController.SetTabLbl(MaterialBtnLbl, false);
        CardDataController.SetTabLbl(EquipmentBtnLbl, false);
        CardDataController.SetTabLbl(DisassembleBtnLbl, true);

        StartCoroutine(ResureDataCreate(() =>
        {
            SetDisassembleGroupActive(true);
        }, () =>
        {
            CreateChild(data, EquipmentSellChild, SetDisassembleChild);
        }));
    }

    /// <summary>
    /// Fills one equipment sell row. It reads SubData's level, rank and holder without a null
    /// check, so each item on this page is expected to have SubData.
    /// </summary>
    void SetDisassembleChild(ItemInfo data, GameObject obj)
    {
        obj.name = data.Serial.ToString();
        DisassembleChild childObj = obj.GetComponent<DisassembleChild>();
        childObj.Serial = data.Serial;
        SetAction<int>(ref childObj.HintAct, HintAct);
        SetAction<int, bool>(ref childObj.SelectAct, OnSellAct);
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, data.itemData.Icon, childObj.Icon);
        //border
        CardDataController.SetFrame(eFrameSpKind.item, data.equipmentData.BaseRank, childObj.FrameSp);
        //name
        CardDataController.SetItemNameLabel(data, childObj.Name);
        childObj.RankGroup.SetEquipRankSp(data.equipmentData);
        childObj.IconLv.text = String.Format("+{0}", data.SubData.RankValue);
        childObj.Level.text = data.SubData.Level.ToString();
        //select
        if (OnSetSellSelectNum != null)
        {
            // Marks the row as selected when the presenter already has a sell count above zero for
            // this serial, so selection survives recycling.
            childObj.SetSelect(OnSetSellSelectNum(data.Serial) > 0);
        }
        //effect
        if (data.equipmentData != null)
        {
            childObj.Effect.text = CardDataController.GetEffectValueStr(data.equipmentData, data.SubData.Level, data.SubData.RankValue);
        }
        else
        {
            childObj.Effect.text = string.Empty;
        }
        ResourceMgr.SetSkillAgainstSp(data.equipmentData.EffectKind, childObj.EffectSprite);
        // state
        if (data.SubData.Holder <= 0)
        {
            childObj.State.text = string.Empty;
        }
        else
        {
            CardInfo card = DataStore.player.GetCardInfo(data.SubData.Holder);
            if (card != null)
            {
                childObj.State.text = String.Format(GlobalString.EquipmentDressed, CardDataController.GetCardNameReplace(card.ID, card.data.Name));
            }
        }


    }

    void OnSellAct(int serial, bool select)
    {
        if (OnSellSelect != null)
        {
            OnSellSelect(serial, select);
        }
    }

    /// <summary>
    /// Finds the grid child with the given serial and sets its selection. Every grid child must
    /// carry DisassembleChild, so this is only meant for the equipment and card sell pages.
    /// </summary>
    public void SetSellChildSelection(int serial, bool selection)
    {
        List<UnityEngine.Transform> list = GridComp.GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            DisassembleChild childObj = list[i].gameObject.GetComponent<DisassembleChild>();
            if (childObj.Serial == serial)
            {
                childObj.SetSelect(selection);
                break;
            }
        }
    }
    #endregion



    #region card list page

    /// <summary>
    /// True only for two specific newbie stage values of the player; other values skip the newbie
    /// steps.
    /// </summary>
    bool CheckIsInNewbie()
    {
        if (DataStore.player.newbie == 22 || DataStore.player.newbie == 23)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows the list tab with partner card rows and the sell bar hidden.
    /// </summary>
    public void SetCardListPage(List<CardInfo> list)
    {
        CardDataController.SetTabLbl(EquipmentBtnLbl, true);
        CardDataController.SetTabLbl(MaterialBtnLbl, false);
        CardDataController.SetTabLbl(DisassembleBtnLbl, false);
        StartCoroutine(ResureDataCreate(() =>
        {
            SetDisassembleGroupActive(false);
        }, () =>
        {
            CreateChild(list, CardListChildObj, SetCardListChild);
        }));
    }

    /// <summary>
    /// Fills one card list row. Staff cards and common material cards get no buttons and no
    /// friendship counter; other cards get three buttons, with the third moved to GiftChildPos.
    /// </summary>
    void SetCardListChild(CardInfo data, GameObject obj)
    {
        EquipCardListChild childsObj = obj.GetComponent<EquipCardListChild>();
        obj.name = data.Serial.ToString();
        childsObj.Serial = data.Serial;
        CardDataController.SetCardNameLabel(data, childsObj.Name, null);
        childsObj.Level.text = data.Lv.ToString();
        childsObj.Effect.text = string.Empty;
        childsObj.State.text = string.Empty;
        childsObj.IconLv.text = string.Format("+{0}", data.RankValue);

        CardDataController.SetFrame(eFrameSpKind.card, data.data.Rank, childsObj.FrameSp);
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, data.data.RoleTextureName, childsObj.Icon);

        childsObj.RankGroup.SetCardRankSp(data.data);
        childsObj.EffectSprite.gameObject.SetActive(false);


        if (data.data.Job == (int)CardMenuKind.Staff || data.IsCommonMaterial)
        {
            childsObj.SetBtnActive(false, false, false);
            childsObj.FriendshipPointLbl.gameObject.SetActive(false);
        }
        else
        {
            childsObj.SetBtnActive(true, true, true);
            //special position
            childsObj.Btn3.transform.localPosition = new UnityEngine.Vector3(GiftChildPos, childsObj.Btn3.transform.localPosition.y, 0);

            // The gift button stays visible but is enabled only when the card can receive a gift.
            bool canBeginGift = data.CheckCanBeGift();
            Util.enableButton(childsObj.Btn3, canBeginGift);

            // The friendship counter is hidden for the lead card, for cards without data and for
            // cards whose FriendStage is 0.
            if (DataStore.player.CheckIsLead(data.ID) || data.data == null || data.data.FriendStage == 0)
            {
                childsObj.FriendshipPointLbl.gameObject.SetActive(false);
            }
            else
            {
                childsObj.FriendshipPointLbl.gameObject.SetActive(true);
                // Friendship fills its gauge out of 1000: 250 points gives a quarter fill, and the
                // effect object shows from 1000 points on.
                childsObj.FriendshipEffect.SetActive(data.FriendshipPoint >= 1000);
                childsObj.FriendshipPointLbl.text = data.FriendshipPoint.ToString();
                childsObj.FriendshipPointSp.fillAmount = data.FriendshipPoint / 1000.0f;
            }

            SetAction(ref childsObj.mHintAct, HintAct);
        }
        // The button handlers are attached on every path, including rows whose buttons are hidden.
        SetAction<int>(ref childsObj.mBtn1Act, OnLvUp);
        SetAction<int>(ref childsObj.mBtn2Act, OnRefine);
		SetAction<int>(ref childsObj.mBtn3Act, OnGift);
        childsObj.BtnLb1.text = GlobalString.LvUp;
        childsObj.BtnLb2.text = GlobalString.Break;
        childsObj.BtnLb3.text = GlobalString.Gift;

        #region newbie
        // For one specific card during the newbie stages, its gift button is registered as slot 0
        // of the newbie object.
        if (data.ID == 1013001)
        {
            if (_newbieObject && CheckIsInNewbie())
            {
                _newbieObject.SetObj(0, childsObj.Btn3);
            }
        }
        #endregion


        //remind
        NGUITools.SetActive(childsObj.Remind2Obj, false);
        if (RemindManager.instance.CheckPartnerRefineRemind(data, true))
        {
            NGUITools.SetActive(childsObj.Remind2Obj, true);
        }
    }

    /// <summary>
    /// Removes act2 before adding it. Delegates with the same target and method are equal, so
    /// refilling a pooled row keeps a single subscription instead of stacking one per fill.
    /// </summary>
    void SetAction<T>(ref Action<T> act1, Action<T> act2)
    {
        if (act1 != null)
        {
            act1 -= act2;
        }
        act1 += act2;
    }

    void SetAction<T1, T2>(ref Action<T1, T2> act1, Action<T1, T2> act2)
    {
        if (act1 != null)
        {
            act1 -= act2;
        }
        act1 += act2;
    }

    void OnLvUp(int t)
    {

        if (OnLvUpAct != null)
        {
            OnLvUpAct(t);
        }
    }
    /// <summary>
    /// Plays the button sound before raising refine; the card presenter routes this event to its
    /// break handler.
    /// </summary>
    void OnRefine(int t)
    {
        App.playSound(AudioBox.instance.Btn03Sound);
        if (OnRefineAct != null)
        {
            OnRefineAct(t);
        }
    }
    void OnGift(int t)
    {
        App.playSound(AudioBox.instance.Btn03Sound);
        if (OnGiftAct != null)
        {
            OnGiftAct(t);
        }
    }
    #endregion

    #region material page
    /// <summary>
    /// Shows the material tab with card fragment rows whose button reads as recruit.
    /// </summary>
    public void SetMaterialPage(List<ItemInfo> list)
    {
        CardDataController.SetTabLbl(EquipmentBtnLbl, false);
        CardDataController.SetTabLbl(MaterialBtnLbl, true);
        CardDataController.SetTabLbl(DisassembleBtnLbl, false);
        StartCoroutine(ResureDataCreate(() =>
        {
            SetDisassembleGroupActive(false);
        }, () =>
        {
            CreateChild(list, CardCombineChildObj, (ItemInfo info, GameObject obj) =>
            {
                SetCombineChild(info, GlobalString.Text_Recruit, obj);
            });
        }));

    }
    #endregion

    #region Disassembal
    /// <summary>
    /// Shows the sell tab for cards. BagFuncKind is set to SellCard inside the builder so recycled
    /// rows use SetCardSellChild even if the page was opened without the tab button.
    /// </summary>
    public void SetCardSellPage(List<CardInfo> list)
    {
        CardDataController.SetTabLbl(EquipmentBtnLbl, false);
        CardDataController.SetTabLbl(MaterialBtnLbl, false);
        CardDataController.SetTabLbl(DisassembleBtnLbl, true);
        StartCoroutine(ResureDataCreate(() =>
        {
            SetDisassembleGroupActive(true);
        }, () =>
        {
            BagFuncKind = TBagFuncKind.SellCard;
            CreateChild(list, CardSellChildObj, SetCardSellChild);
        }));
    }

    /// <summary>
    /// Fills one card sell row: it clears the effect and state fields, restores the selection from
    /// the presenter's count and wires the select toggle.
    /// </summary>
    void SetCardSellChild(CardInfo data, GameObject obj)
    {
        obj.name = data.Serial.ToString();
        DisassembleChild childsObj = obj.GetComponent<DisassembleChild>();
        childsObj.Serial = data.Serial;
        CardDataController.SetFrame(eFrameSpKind.card, data.data.Rank, childsObj.FrameSp);
        CardDataController.SetCardNameLabel(data, childsObj.Name, null);
        childsObj.RankGroup.SetCardRankSp(data.data);
        childsObj.IconLv.text = String.Format("+{0}", data.RankValue);
        childsObj.Level.text = data.Lv.ToString();

        childsObj.State.text = string.Empty;
        childsObj.EffectSprite.gameObject.SetActive(false);
        childsObj.Effect.text = string.Empty;
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, data.data.RoleTextureName, childsObj.Icon);
        SetAction<int>(ref childsObj.HintAct, HintAct);
        if (OnSetSellSelectNum != null)
        {
            childsObj.SetSelect(OnSetSellSelectNum(data.Serial) > 0);
        }
        SetAction<int, bool>(ref childsObj.SelectAct, SelectAct);
    }

    void SelectAct(int serial, bool isSelect)
    {
        if (OnSellSelect != null)
        {
            OnSellSelect(serial, isSelect);
        }
    }
    #endregion

    #region props
    /// <summary>
    /// Shows the list tab with props rows and the sell bar hidden.
    /// </summary>
    public void SetPropsListPage(List<ItemInfo> list)
    {
        CardDataController.SetTabLbl(EquipmentBtnLbl, true);
        CardDataController.SetTabLbl(MaterialBtnLbl, false);
        CardDataController.SetTabLbl(DisassembleBtnLbl, false);
        StartCoroutine(ResureDataCreate(() =>
            {
                SetDisassembleGroupActive(false);
            }, () =>
            {
                CreateChild(list, PropsListChildObj, SetPropChild);
            }));
    }

    /// <summary>
    /// Fills one props row. Items without item data are logged and left unfilled. The use button
    /// shows only when CheckCanUseProp agrees, and the row's ID holds the serial that OnUseProps
    /// passes on.
    /// </summary>
    void SetPropChild(ItemInfo data, GameObject obj)
    {
        obj.name = data.Serial.ToString();
        PropsChildObj childObj = obj.GetComponent<PropsChildObj>();
        if (data.itemData == null)
        {
            Util.Log("ItemInfo id = {0} is null", data.ID);
            return;
        }
        childObj.BtnLbl.text = GlobalString.Text_PropsUse;
        childObj.ID = data.Serial;
        childObj.NumLbl.text = data.Num.ToString();
        childObj.BtnObj.SetActive(CheckCanUseProp(data));
        childObj.NameLbl.text = data.itemData.Name;
        childObj.CategoryLbl.text = CardDataController.GetPropsCategoryStr(data.itemData.Category);
        childObj.InfoLbl.text = data.itemData.Explain;
        CardDataController.SetItemTextureWithFrame( data.itemData, childObj.IconSp, childObj.FrameSp, childObj.NameLbl);
        SetAction(ref childObj.BtnAct, OnUseProps);
        SetAction(ref childObj.HintAct, HintAct);
    }

    void OnUseProps(int serial)
    {
        if (OnUsePropsAct != null)
        {
            OnUsePropsAct(serial);
        }
    }
    #endregion

    #region props material
    /// <summary>
    /// Returns false when no presenter has filled CheckCanUse, so the use button stays hidden.
    /// </summary>
    public bool CheckCanUseProp(ItemInfo data)
    {
        if (CheckCanUse != null)
        {
            return CheckCanUse(data);
        }
        return false;
    }
    /// <summary>
    /// Shows the material tab with props combine rows.
    /// </summary>
    public void SetPropsMaterialPage(List<ItemInfo> list)
    {
        CardDataController.SetTabLbl(EquipmentBtnLbl, false);
        CardDataController.SetTabLbl(MaterialBtnLbl, true);
        CardDataController.SetTabLbl(DisassembleBtnLbl, false);
        StartCoroutine(ResureDataCreate(() =>
        {
            SetDisassembleGroupActive(false);
        }, () =>
        {
            CreateChild(list, PropsCombineChildObj, (ItemInfo info, GameObject obj) =>
            {
                SetCombineChild(info, GlobalString.Text_Combine, obj);
            });
        }));
    }
    #endregion

    #region props disassemble
    /// <summary>
    /// Shows the sell tab for props, then hides the amount picker after building, so it starts
    /// closed on each visit.
    /// </summary>
    public void SetPropsSellPage(List<ItemInfo> list)
    {
        CardDataController.SetTabLbl(EquipmentBtnLbl, false);
        CardDataController.SetTabLbl(MaterialBtnLbl, false);
        CardDataController.SetTabLbl(DisassembleBtnLbl, true);
        StartCoroutine(ResureDataCreate(() =>
        {
            SetDisassembleGroupActive(true);
        }, () =>
        {
            CreateChild(list, PrposSellChildObj, SetSellChild);
            SetSelectNumSubUIActive(false);
        }));
    }

    /// <summary>
    /// Fills one props sell row. SetState receives the presenter's chosen amount instead of a flag,
    /// and the select event passes the item and the row on, so the presenter can open the amount
    /// picker for it.
    /// </summary>
    void SetSellChild(ItemInfo data, GameObject obj)
    {
        obj.name = data.Serial.ToString();
        PropDisassembleObj childObj = obj.GetComponent<PropDisassembleObj>();
        childObj.Info = data;
        childObj.Intro.text = data.itemData.Explain;
        childObj.Category.text = CardDataController.GetPropsCategoryStr(data.itemData.Category);
        childObj.StackNum.text = data.Num.ToString();
        CardDataController.SetItemTextureWithFrame(data.itemData, childObj.Icon, childObj.FrameSp, childObj.Name);
        if (OnSetSellSelectNum != null)
        {
            childObj.SetState(OnSetSellSelectNum(data.Serial));
        }
        SetAction(ref childObj.SelectAct, OnSellAmount);
        SetAction(ref childObj.HintAct, OnSelectInfo);
    }

    /// <summary>
    /// Turns the row's hint event, which carries an ItemInfo, into the serial-based hint event.
    /// </summary>
    void OnSelectInfo(ItemInfo selectInfo)
    {
        HintAct(selectInfo.Serial);
    }

    void OnSellAmount(ItemInfo selectInfo, PropDisassembleObj childObj)
    {
        if (OnSellAmountSelect != null)
        {
            OnSellAmountSelect(selectInfo, childObj);
        }
    }
    #endregion

    #region new scroll view

    /// <summary>
    /// Number of pooled row objects: rows that fit in the clip height plus extraBuffer spares.
    /// </summary>
    int poolSize;
    /// <summary>
    /// Spare rows beyond the visible ones; half of it (3) is also the gap ItemIsInvisible leaves
    /// before it checks rows for recycling.
    /// </summary>
    int extraBuffer = 6;
    int startIndex;
    List<UnityEngine.GameObject> itemsPool = new List<UnityEngine.GameObject>();

    /// <summary>
    /// Links the pooled object to its data index, panel and this view, fills it through the shared
    /// setter path, and records data index to pool index in dataTracker.
    /// </summary>
    void InitListItemWithIndex(UnityEngine.GameObject g, int dataIndex, int poolIndex)
    {
        ScrollViewItem item = g.GetComponent<ScrollViewItem>();
        item.itemDataIndex = dataIndex;
        item.parentView = this;
        item.panel = PanelComp;
        g.name = "item" + dataIndex;

        SetScrollViewItemData(g, dataIndex);

        #region 增加要監看註冊
        dataTracker.Add(itemsPool[poolIndex].GetComponent<ScrollViewItem>().itemDataIndex, itemsPool[poolIndex].GetComponent<ScrollViewItem>().itemNumber);
        #endregion
    }

    /// <summary>
    /// Chooses the row setter from MenuKind and BagFuncKind, casting dataList entries to CardInfo
    /// or ItemInfo. The two fields must match what dataList holds, or the cast yields null.
    /// </summary>
    void SetScrollViewItemData(UnityEngine.GameObject g, int dataIndex)
    {
        switch (MenuKind)
        {
            case TeamMenuKind.Partner:
                switch (BagFuncKind)
                {
                    case TBagFuncKind.ShowAll:
                        SetCardListChild(dataList[dataIndex] as CardInfo, g);
                        break;
                    case TBagFuncKind.Fragment:
                        ItemInfo info = dataList[dataIndex] as ItemInfo;
                        SetCombineChild(info, GlobalString.Text_Recruit, g);
                        break;
                    case TBagFuncKind.SellCard:
                        SetCardSellChild(dataList[dataIndex] as CardInfo, g);
                        break;
                }
                break;
            case TeamMenuKind.Bag:
                switch (BagFuncKind)
                {
                    case TBagFuncKind.ShowAll:
                        SetPropChild(dataList[dataIndex] as ItemInfo, g);
                        break;
                    case TBagFuncKind.Fragment:
                        SetCombineChild(dataList[dataIndex] as ItemInfo, GlobalString.Text_Combine, g);
                        break;
                    case TBagFuncKind.SellCard:
                        SetSellChild(dataList[dataIndex] as ItemInfo, g);
                        break;
                }
                break;
            case TeamMenuKind.Equipment:
                switch (BagFuncKind)
                {
                    case TBagFuncKind.ShowAll:
                        SetEquipmentChild(dataList[dataIndex] as ItemInfo, g);
                        break;
                    case TBagFuncKind.Fragment:
                        SetCombineChild(dataList[dataIndex] as ItemInfo, GlobalString.Text_EquipmentConbine, g);
                        break;
                    case TBagFuncKind.SellCard:
                        SetDisassembleChild(dataList[dataIndex] as ItemInfo, g);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Untyped copy of the list being shown, so recycling can read entries of either data type by
    /// index.
    /// </summary>
    System.Collections.ArrayList dataList;

    /// <summary>
    /// Keys are data indices that currently have a row object; values are indices into itemsPool.
    /// </summary>
    Hashtable dataTracker = new Hashtable();

    void ClearPool()
    {
        for (int i = 0; i < itemsPool.Count; i++)
        {
            UnityEngine.Object.Destroy(itemsPool[i].gameObject);
        }
        itemsPool.Clear();
    }

    /// <summary>
    /// Destroys the old pool, then builds poolSize inactive copies of the row prefab under the
    /// grid, each tagged with its pool number. With a 580-tall clip and 100-tall cells, poolSize is
    /// 5 + 6 = 11.
    /// </summary>
    void RefreshPool(UnityEngine.GameObject prefab)
    {
        ClearPool();
        poolSize = (int)(ScrollViewComp.panel.baseClipRegion.w / GridComp.cellHeight) + extraBuffer;
        for (int i = 0; i < poolSize; i++)
        {
            UnityEngine.GameObject go = NGUITools.AddChild(GridComp.gameObject, prefab);
            go.SetActive(false);
            go.GetComponent<ScrollViewItem>().itemNumber = i;
            go.name = "item" + i;
            itemsPool.Add(go);
        }
    }

    /// <summary>
    /// Activates and returns the pooled object, or returns null past the pool size, which ends
    /// CreateChild's build loop.
    /// </summary>
    GameObject GetObjFromPool(int i)
    {
        if (i >= 0 && i < poolSize)
        {
            itemsPool[i].gameObject.SetActive(true);
            return itemsPool[i];
        }
        return null;
    }

    /// <summary>
    /// Marks a recycling pass in progress; a call that finds it set waits one frame, then runs
    /// anyway.
    /// </summary>
    bool isUpdatingList = false;

    /// <summary>
    /// 確認元件是否可視，如果在區域外就撥放
    /// 1號向上檢查，2號向下檢查
    /// 檢查完的可視元件會換為檢查層數前，依此規則去疊層以檢查
    /// </summary>
    /// <param name="itemNumber">pool的index</param>
    /// <returns></returns>
    public System.Collections.IEnumerator ItemIsInvisible(int itemNumber)
    {
        if (this.isUpdatingList == true)
        {
            yield return null;
        }

        this.isUpdatingList = true;
        //資料比pool少，或是沒資料不需要進來
        if (dataList.Count > poolSize)
        {
            // Nothing is recycled when every data entry already has a row, so the body runs only
            // for lists longer than the pool.
            UnityEngine.GameObject item = itemsPool[itemNumber];
            int itemDataIndex = item.GetComponent<ScrollViewItem>().itemDataIndex;
            int indexToCheck = 0;
            ScrollViewItem infItem;
            if (dataTracker.ContainsKey(itemDataIndex + 1))//如果此項目向上一號項目是有資料的
            {
                //檢查向上一號的項目是否可視，可視則表示資料往上滑動，資料存在項目後出現
                infItem = itemsPool[(int)dataTracker[itemDataIndex + 1]].GetComponent<ScrollViewItem>();
                if (infItem != null && infItem.verifyVisibility())
                {
                    // Rows are scrolling up: start three entries above the reported one and walk
                    // towards index 0. Each tracked row that is no longer visible jumps forward by
                    // poolSize, so with a pool of 11, entry 4 becomes entry 15.
                    indexToCheck = itemDataIndex - (extraBuffer / 2);
                    if (dataTracker.ContainsKey(indexToCheck))
                    {
                        for (int i = indexToCheck; i >= 0; i--)//當清單要檢查的項目往上，且有資料時
                        {
                            if (dataTracker.ContainsKey(i))//如果該項目是有資料的，把它後置
                            {
                                infItem = itemsPool[(int)dataTracker[i]].GetComponent<ScrollViewItem>();
                                if (infItem != null && !infItem.verifyVisibility())//如果已經不可視，就將項目下移
                                {
                                    item = itemsPool[(int)dataTracker[i]];
                                    // The jump happens only when the target index exists in the
                                    // data; near the end of the list rows stay where they are.
                                    if (i + poolSize < dataList.Count && i > -1)
                                    {
                                        PrepareListItemWithIndex(item, i + poolSize, i);
                                    }
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }

            if (dataTracker.ContainsKey(itemDataIndex - 1))//如果此項目向下一號項目是有資料的
            {
                //反向滑動，資料存在項目前出現
                infItem = itemsPool[(int)dataTracker[itemDataIndex - 1]].GetComponent<ScrollViewItem>();
                if (infItem != null && infItem.verifyVisibility())
                {
                    // Rows are scrolling down: start three entries below the reported one and walk
                    // towards the end, moving each hidden tracked row back by poolSize, so entry
                    // 20 becomes entry 9 with a pool of 11.
                    indexToCheck = itemDataIndex + (extraBuffer / 2);
                    if (dataTracker.ContainsKey(indexToCheck))
                    {
                        for (int i = indexToCheck; i < dataList.Count; i++)//當清單要檢查的項目往下，且有資料時
                        {
                            if (dataTracker.ContainsKey(i))//如果該項目是有資料的，把它後置
                            {
                                infItem = itemsPool[(int)dataTracker[i]].GetComponent<ScrollViewItem>();
                                if (infItem != null && !infItem.verifyVisibility())//如果已經不可視，就將項目上移
                                {
                                    item = itemsPool[(int)dataTracker[i]];
                                    if (i - poolSize > -1 && i < dataList.Count)
                                    {
                                        PrepareListItemWithIndex(item, i - poolSize, i);
                                    }
                                }

                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
        this.isUpdatingList = false;
    }
    /// <summary>
    /// Moves the object by a whole pool of cells: up when the new index is smaller, down otherwise,
    /// because the grid grows downward. It then refills the row and moves its tracker entry from
    /// the old index to the new one.
    /// </summary>
    void PrepareListItemWithIndex(UnityEngine.GameObject g, int newIndex, int oldIndex)
    {
        if (newIndex < oldIndex)
        {
            g.transform.localPosition += new UnityEngine.Vector3(0, poolSize * GridComp.cellHeight, 0);
        }
        else
        {
            g.transform.localPosition -= new UnityEngine.Vector3(0, poolSize * GridComp.cellHeight, 0);
        }
        g.GetComponent<ScrollViewItem>().itemDataIndex = newIndex;
        g.name = "item" + newIndex;

        SetScrollViewItemData(g, newIndex);

        // Hashtable.Add throws if the key exists, so the new index must not already be tracked;
        // the old key is removed only after the new one is added.
        dataTracker.Add(newIndex, (int)dataTracker[oldIndex]);
        dataTracker.Remove(oldIndex);
    }

    /// <summary>
    /// Asks the grid to lay out its children again and moves the scroll view back to its start.
    /// </summary>
    void RepositionList()
    {
        GridComp.repositionNow = true;
        ScrollViewComp.ResetPosition();
    }

    #endregion
}
