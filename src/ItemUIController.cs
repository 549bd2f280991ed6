/*
 * Lists the player's usable items from PlayDataMgr.Instance.playerItems in a scrollable grid. It
 * stays subscribed to OnNewItemAdded from Start until OnDestroy, so new items are appended as they
 * arrive. The first enable loads the prefab and does the first full load; LoadAllItems rebuilds
 * the grid from scratch after that. Every selection goes through OnItemBtnClicked, which lights up
 * the chosen item when flashing is on and raises OnItemClicked. Each item reports its own
 * destruction so that it can be dropped from the tracking list.
 */
using UnityEngine;
using System.Collections.Generic;  //Dictionary, List

public class ItemUIController : MonoBehaviour {
    #region custom_event_define
    public event DelegateDefine.DelegateUseItemReturnVoid OnItemClicked;
    public event DelegateDefine.DelegatGameObjReturnVoid OnCancelClicked;
    #endregion

    /// <summary>
    /// Also works as the first-load flag in OnEnable.
    /// </summary>
    GameObject itemRrefab;
    public GameObject   itemRoot;
    public UIGrid       itemGrid;
    public GameObject   cancelBtn;
    public UIScrollView myScrollView;
    public GameObject SlideBg;                //滑动时的触发background
    public AudioClip SlideSound;
    public AudioClip BtnSound;
    public AudioClip CloseSound;

    /// <summary>
    /// Only gets items added while showFlash was true, so EnableFlash has to be called before items
    /// are added to change which ones are tracked.
    /// </summary>
    List<UseItemObjController> controllers = new List<UseItemObjController>();
    bool showFlash = true;

    void Start()
    {
        // Items are named by their ID string, so the order follows string comparison; for example,
        // "10" sorts before "9".
        itemGrid.sorting = UIGrid.Sorting.Alphabetic; //will be overwrite obj's name before repostion grid
        UIEventListener.Get(cancelBtn).onClick = OnCancelBtnClicked;
        // New items go straight to AddUseItemData, so they are appended without clearing the grid
        // and without the checkEquip test.
        PlayDataMgr.Instance.OnNewItemAdded += AddUseItemData;
    }


    void OnDestroy()
    {
        // Unsubscribes so the singleton stops calling into a destroyed component.
        PlayDataMgr.Instance.OnNewItemAdded -= AddUseItemData;
    }

    void OnEnable()
    {
        myScrollView.ResetPosition();
            // Only the first enable loads items; later enables keep the existing ones.
            if (itemRrefab == null) { //的是首次加载
                itemRrefab = Resources.Load<GameObject>("UI/Common/UseItmeObj");
                LoadAllItems();
            }
    }

    public void EnableFlash(bool enable)
    {
        showFlash = enable;
    }

    public void LoadAllItems()
    {
        if (itemRrefab == null) {
            itemRrefab = Resources.Load<GameObject>("UI/Common/UseItmeObj");
        }
        ClearAllItems();
        List<BattlePlayCommonDefine.UseItemData> useItems = PlayDataMgr.Instance.playerItems;
        for (int i = 0; i < useItems.Count; ++i)
        {
            BattlePlayCommonDefine.UseItemData useItemData = useItems[i];
            // When DataStore.player.newbie equals 3, index 0 always takes the newbie path and
            // skips the checkEquip test. All other items are shown only when checkEquip is true.
            if (DataStore.player.newbie == 3 && i == 0) {
                AddNewbieUseItemData(useItemData);
                continue;
            }
            if (useItemData.checkEquip) {
                AddUseItemData(useItemData);
            }

        }

        // Uses the full list count, not the number of items actually shown.
        if (SlideBg != null && useItems.Count > 0) {
            SlideBg.AddComponent<SlideSound>().Init(myScrollView, BtnSound, SlideSound);
        }
    }

    /// <summary>
    /// 因为itemGrid.RemoveChild（obj.transform)，只是能隐藏不可见，但还占空间，先用遍历回收
    /// </summary>
    void ClearAllItems()
    {
        List<Transform> childTrans = itemGrid.GetChildList();
        foreach (var trans in childTrans) {
            // DestroyImmediate removes the child at once, so the grid no longer counts it when it
            // repositions.
            GameObject.DestroyImmediate(trans.gameObject);
        }
        // Empties only the list returned by GetChildList; it does not touch the grid itself.
        childTrans.Clear();
        // controllers is cleared on every reload so no destroyed item stays in it.
        controllers.Clear();
        itemGrid.repositionNow = true;
    }

    void AddNewbieUseItemData(BattlePlayCommonDefine.UseItemData data)
    {
        GameObject newObj = NGUITools.AddChild(itemGrid.gameObject, this.itemRrefab);
        // The name is what the alphabetic grid sorting uses.
        newObj.name = data.itemInfoTabData.ID.ToString();
        UseItemObjController controller = newObj.GetComponent<UseItemObjController>();
        if (showFlash) {
            controllers.Add(controller);
        }
        controller.SetUseItemData(data);
        // Lets OnItemObjDestory drop this controller from controllers when the item object is
        // destroyed.
        controller.OnItemObjDestroy += OnItemObjDestory;
        controller.OnItemSelected += (BattlePlayCommonDefine.UseItemData useItemdata, GameObject gameObj) =>
        {
            OnItemBtnClicked(useItemdata, gameObj);
            // Runs the normal selection first, then moves the newbie guide on.
            NewbieView.RunNextNewbie(NewbieUIKind.BattleScene);
        };
        newObj.AddComponent<SlideSound>().Init(myScrollView, BtnSound, SlideSound);
    }

    void AddUseItemData(BattlePlayCommonDefine.UseItemData data)
    {
        GameObject newObj = NGUITools.AddChild(itemGrid.gameObject, this.itemRrefab);
        newObj.name = data.itemInfoTabData.ID.ToString();
        UseItemObjController controller = newObj.GetComponent<UseItemObjController>();
        if (showFlash) {
            controllers.Add(controller);
        }
        controller.SetUseItemData(data);
        controller.OnItemObjDestroy += OnItemObjDestory;
        controller.OnItemSelected += OnItemBtnClicked;
        newObj.AddComponent<SlideSound>().Init(myScrollView, BtnSound, SlideSound);
    }

    void OnItemBtnClicked(BattlePlayCommonDefine.UseItemData data, GameObject obj)
    {
        if (showFlash) {
            controllers.ForEach((UseItemObjController controller) => {
                // Only the item whose GameObject matches obj is lit; every other tracked item is
                // turned off.
                if (controller.gameObject != null && controller.gameObject == obj) {
                    controller.SetFlashActive(true);
                }
                else {
                    controller.SetFlashActive(false);
                }
            });
        }

        if (OnItemClicked != null) {
            OnItemClicked(data);
        }
        

    }

    void OnCancelBtnClicked(GameObject obj)
    {
        App.playSound(CloseSound);
        // The event is raised before hiding. Only itemRoot is hidden, not this object.
        if (OnCancelClicked != null) {
            OnCancelClicked(obj);
        }
        ShowItemUI(false);
    }

    public bool SelFirstOne()
    {
        // Takes the grid's first child and returns false when there is none.
        Transform childTrans = itemGrid.GetChild(0);
        if (childTrans == null) {
            return false;
        }

        UseItemObjController controller = Util.getComponent<UseItemObjController>(childTrans);
        BattlePlayCommonDefine.UseItemData data = controller.GetMyUseItemData();
        // Goes through the same path as a click, so the flash and OnItemClicked behave as if the
        // user had picked it.
        OnItemBtnClicked(data, childTrans.gameObject);
        return true;
    }

    public void ShowItemUI(bool show)
    {
        itemRoot.SetActive(show);
    }


    void OnItemObjDestory(GameObject obj)
    {
        UseItemObjController controller = obj.GetComponent<UseItemObjController>();
        controller.OnItemObjDestroy -= OnItemObjDestory; //要remove否则调用同一个事件注册两次
        // Does nothing when the controller was never tracked, as happens when showFlash was off at
        // the time it was added.
        controllers.Remove(controller);

        //这句代码不能删，原先用RemoveChild也会自动repostition
        itemGrid.repositionNow = true;
    }
}
