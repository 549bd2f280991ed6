/*
 * Lists the player's gift items so one can be sent to a card, and forwards the pick to a
 * presenter. CreateShowData instantiates the prefab, stores it in the static Instance, creates a
 * GiftListPresenter for the card serial and routes OnSelect to the presenter's SelectAct. Start
 * hands the presenter's preload coroutine to a View. The presenter then calls back
 * ChangeBackground, CreateData, RenewList and SetActive through the IGiftList interface. Each
 * row's button reaches OnSelect through a closure set in SetData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GiftList : MonoBehaviour, IGiftList
{
    public event Action<int, GiftData> OnSelect;
    public UITexture BgTexture;
    public UIScrollView ScrollViewComp;
    public UIGrid GridComp;
    public GameObject ChildObj;
    private GiftListPresenter presenter;
    public static GiftList Instance;
    private BetterList<GiftListChild> mGiftChildList = new BetterList<GiftListChild>();
    private NewbieObject _newbieObject;

    // Use this for initialization
    void Start() 
    {
        _newbieObject = gameObject.GetComponent<NewbieObject>();
        // presenter is assigned by CreateShowData right after instantiation, before Start runs, so
        // it is set here when the page is opened through that method.
        var preload = presenter.preload();
        IView view = new View(this.gameObject, GlobalString.Text_SelectGift, null, preload);
    }

    public static void CreateShowData(int cardSerial)
    {
        GameObject uiRoot = GameObject.Find("UI Root");
        GameObject uiPrefab = Resources.Load("UI/FriendshipSys/GiftList") as GameObject;
        
        // 如果場景上沒有giftlist
        if (uiPrefab == null) 
        {
            Util.LogError("could not load gift list prefab");
            return;
        }
        
        GameObject uiObj = NGUITools.AddChild(uiRoot, uiPrefab);
        if (uiObj == null)
        {
            Util.LogError("could not instantiate gift List view");
            return;
        }
        
        Instance = uiObj.GetComponent<GiftList>();
        
        if(Instance == null)
        {
            Util.LogError("could not get gift list view from object");
            return;
        }

        Instance.presenter = new GiftListPresenter(Instance, cardSerial);
        Instance.OnSelect += Instance.presenter.SelectAct;
    }

    public void SetActive(bool isActive) 
    {
        gameObject.SetActive(isActive);
    }

    public void ChangeBackground(string filename)
    {
        if (BgTexture)
        {
            BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
        }
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public void CreateData(List<ItemInfo> list)
    {
        if (GridComp == null || ChildObj == null) 
        { 
            return;
        }

        ScrollViewComp.ResetPosition();
        // Only the tracking list is cleared. Rows are then added in the same order as list, so an
        // index into mGiftChildList matches the presenter's list position used by RenewList.
        mGiftChildList.Clear();

        if (GridComp != null && ChildObj != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                var child = NGUITools.AddChild(GridComp.gameObject, ChildObj);
                child.name = i.ToString();
                var comp = child.GetComponent<GiftListChild>();
                SetData(comp, list[i]);

                //set newbie
                if (_newbieObject)
                {
                    // && binds tighter than ||. The tutorial row is the fun book at newbie stage
                    // 22 or the rose at stage 23, and its button is registered with the tutorial
                    // helper.
                    if (DataStore.player.newbie == 22 && list[i].ID == (int)GiftListUI.TutorialGiftID.FUN_BOOK || DataStore.player.newbie == 23 && list[i].ID == (int)GiftListUI.TutorialGiftID.ROSE)
                    {
                        _newbieObject.SetObj(0, comp.BtnObj);
                    }  
                }

                mGiftChildList.Add(comp);
            }

            //set newbie
            if (DataStore.player.newbie == 22 || DataStore.player.newbie == 23) 
            {
                // The handler clears itself before running the tutorial step, so the step fires on
                // the first re-layout only.
                GridComp.onReposition = () => 
                {
                    GridComp.onReposition = null;
                    NewbieView.RunAndCheckNewbie(NewbieUIKind.GiftListUI, _newbieObject);
                };   
            }

            ScrollViewComp.ResetPosition();
            GridComp.Reposition();
        }
    }

    /// <summary>
    /// An index at or beyond the row count is ignored. A null info means the item is gone: the row
    /// is destroyed and removed, later rows shift down one index, and the grid is marked for
    /// re-layout.
    /// </summary>
    public void RenewList(int idx, ItemInfo info)
    {
        if (idx < mGiftChildList.size)
        {
            if (info != null)
            {
                SetData(mGiftChildList[idx], info);
            }
            else
            {    
                Destroy(mGiftChildList[idx].gameObject);
                mGiftChildList.RemoveAt(idx);
                GridComp.repositionNow = true;
            }
        }
    }

    private void SetData(GiftListChild child, ItemInfo info)
    {
        child.mSerial = info.Serial;
        child.mGiftData = DataStore.GetGiftData(info.ID);

        //按鈕的動作
        child.mBtnAct = (serial, giftData) => 
        {
            // OnSelect is read when the button is clicked, so handlers added after the row was
            // built are still called.
            if (OnSelect != null)
            {
                OnSelect(serial, giftData);
            }
        };

        //設定圖
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, info.itemData.Icon, child.Icon);
        child.NameLbl.text = info.itemData.Name;
        child.IntroLbl.text = info.itemData.Explain;
        child.KindLbl.text = CardDataController.GetGiftKindStr(child.mGiftData.Kind);
        child.NumLbl.text = info.Num.ToString();
    }
}
