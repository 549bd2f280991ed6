/*
 * Shows a scrollable list of cards to choose as upgrade material, built once and then reused
 * through a static instance. CreateShowData creates the prefab under "UI Root" on first use, or
 * shows the existing one again, and then stores the card list and callbacks on it. Start wires up
 * the wrap content and opens a View with the preload coroutine. That coroutine waits for the
 * background texture and then builds six reusable rows through CreateChildObj. SetListChild fills
 * a row when the rows are first built, when the wrap content recycles one, and when RefreshRows
 * rebinds a reused list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class CardCombineList : MonoBehaviour
{
    //动态更新每个子物体数据

    public UITexture Bg;
    public UIScrollView ScrollViewComp;
    public UIWrapContent WrapContentComp;

    public UnityEngine.GameObject ListChildObj;
    /// <summary>
    /// Holds the six row objects made by CreateChildObj. Its size stays 0 until then, and
    /// RefreshRows uses that to skip rebinding before any rows exist.
    /// </summary>
    private BetterList<GameObject> ChildObjList = new BetterList<UnityEngine.GameObject>();
    private BetterList<CardMaterialChild > mChildGroup = new BetterList<CardMaterialChild>();//每个子物体所含展示标签数组
    /// <summary>
    /// CreateShowData replaces this list as a whole. Every row index is checked against its Count
    /// before use.
    /// </summary>
    private System.Collections.Generic.List<CardInfo> mCardList = new System.Collections.Generic.List<CardInfo>();

    public UILabel SelectNumTitle; public UILabel SelectExpTitle;
    public UILabel SelectNum; public UILabel SelectExp;

    public UnityEngine.GameObject OkBtnObj;
    public UILabel OkBtnLbl;

    /// <summary>
    /// Passed unchanged, together with mCheckCanSelect, to each row's SetData, and the rows decide
    /// when to call them.
    /// </summary>
    private System.Action<int, bool , int> mBtnAct;
    private System.Action mOkAct;
    private System.Action mExitAct;
    private Func<bool> mCheckCanSelect = null;
    /// <summary>
    /// Takes a card Serial and returns whether that card shows as already selected. When this is
    /// null, every row shows as unselected.
    /// </summary>
    private Func<int, bool> mCheckFunc;
    private NewbieObject _newbieObject;
    private IView view;

    #region staic
    /// <summary>
    /// The one shared instance that the static methods act on. OnDestroy clears it, so the next
    /// CreateShowData builds a fresh prefab.
    /// </summary>
    private static CardCombineList cardComebineList = null;
    #endregion

    private void OnDestroy()
    {
        cardComebineList = null;
    }
    /// <summary>
    /// Polls once per frame until the load callback sets the flag, so the rows are only created
    /// after the background texture has been assigned.
    /// </summary>
    private IEnumerator preload()
    {
        bool backgroundLoaded = false;
        AssetLoader.loadUiBackground("UI_bg_player", texture =>
        {
            Bg.mainTexture = texture;
            backgroundLoaded = true;
        });
        while (!backgroundLoaded)
        {
            yield return null;
        }

        CreateChildObj();
    }

	private void Start()
	{
        OkBtnLbl.text = GlobalString.Ok;
        SelectNumTitle.text = GlobalString.SelectTeamMember;
        SelectExpTitle.text = GlobalString.GetExp;

        UIEventListener.Get(OkBtnObj).onClick = DoOk;
        _newbieObject = gameObject.GetComponent<NewbieObject>();
        // The handler below takes the absolute value of realIndex. With minIndex set to 1 - Count,
        // indices 0 down to -(Count-1) map onto cards 0 to Count-1, so 10 cards give a minIndex of
        // -9.
        WrapContentComp.minIndex = 1 - mCardList.Count ;
        WrapContentComp.onInitializeItem = (obj, wrapIdx, realIndex) =>
               {
                   realIndex = Math.Abs(realIndex);
                    SetListChild(obj, realIndex);
               };
        // The preload coroutine is handed to the View rather than started here. DoBack is
        // subscribed to the back action and removes itself when it runs.
        this.view = new View(this.gameObject, GlobalString.CardCombineList, null, this.preload());
        this.view.OnBack += this.DoBack;
	}

    private void DoBack()
    {
        // Unsubscribes before running the exit callback and closing, so this handler runs once per
        // subscription.
        this.view.OnBack -= this.DoBack;
        if (mExitAct != null)
        {
            mExitAct();
        }
        this.view.Close();
    }

    //  设置卡片
    public static void CreateShowData(System.Collections.Generic.List<CardInfo> cardlist, Func<bool> checkCanSelect, Func<int, bool> checkFunc ,System.Action<int, bool, int> btnAct, System.Action exitAct, System.Action okAct)
    {
        // On first use, loads the prefab from Resources and adds it under the scene object named
        // "UI Root". Each failure logs an error and returns without storing any callbacks.
        if (cardComebineList == null)
        {
            var go = GameObject.Find("UI Root");

            var obj = Resources.Load("UI/Card/CardCombineList") as GameObject;
            if (obj == null)
            {
                Util.LogError("could not load equip list prefab");
                return;
            }

            var ui = NGUITools.AddChild(go, obj);
            if (ui == null)
            {
                Util.LogError("could not instantiate equip list view");
                return;
            }

            cardComebineList = ui.GetComponent<CardCombineList>();
            if (cardComebineList == null)
            {
                Util.LogError("could not get equip list view from object");
                return;
            }
        }
        else
        {
            // A reused list is shown again; Start and CreateChildObj do not rerun, so its rows
            // are rebound to the new card list below.
            SetUIActive(true);
        }
        

        // On first use these are assigned straight after AddChild, before Start runs, so the
        // minIndex set in Start already sees the new card list. RefreshRows does nothing in that
        // case because the rows are not built yet.
        cardComebineList.mBtnAct = btnAct;
        cardComebineList.mOkAct = okAct;
        cardComebineList.mExitAct = exitAct;
        cardComebineList.mCheckFunc = checkFunc; 
        cardComebineList.mCardList = cardlist;
        cardComebineList.mCheckCanSelect = checkCanSelect;
        cardComebineList.RefreshRows();
    }
    /// <summary>
    /// 卡片升级列表  -  Open 、off
    /// </summary>
    /// <param name="isShow"></param>
    public static void SetUIActive(bool isShow)
    {
        if (cardComebineList == null)
        {
            return;
        }
        
        cardComebineList.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Does nothing when no list instance exists.
    /// </summary>
    public static void SetNumExpLabel(int num, int exp)
    {
        if (cardComebineList == null)
            return;

        cardComebineList.SelectNum.text = num.ToString();
        cardComebineList.SelectExp.text = exp.ToString();
    }

    #region new
    private void SetListChild(GameObject obj,int realIndex)
    {
        // Skips recycled rows whose index falls outside the current card list.
        if (realIndex < 0 || realIndex >= mCardList.Count) 
            return;

        CardMaterialChild SetData = obj.GetComponent<CardMaterialChild>();
        int exp = mCardList[realIndex].GetCardLvUpMaterialExp();
        if (mCheckFunc != null)
        {
            // The selected state comes from mCheckFunc applied to the card's Serial, and the
            // button label is always GlobalString.Select.
            SetData.SetData(mCardList[realIndex], exp, GlobalString.Select, (mCheckFunc(mCardList[realIndex].Serial)), mBtnAct, mCheckCanSelect);
        }
        else
        {
            SetData.SetData(mCardList[realIndex], exp, GlobalString.Select, false, mBtnAct, mCheckCanSelect);
        }
        
    }
    /// <summary>
    /// Rebinds the existing rows to a new card list. Wrapping is enabled only when there are more
    /// cards than rows, and surplus rows are hidden. After re-sorting and resetting the scroll
    /// position, each visible row i gets card i. For example, with 4 cards, rows 4 and 5 are hidden
    /// and wrapping is off.
    /// </summary>
    private void RefreshRows()
    {
        if (ChildObjList.size == 0)
            return;
        WrapContentComp.minIndex = 1 - mCardList.Count;
        WrapContentComp.enabled = mCardList.Count > ChildObjList.size;
        for (int i = 0; i < ChildObjList.size; i++)
        {
            ChildObjList[i].SetActive(i < mCardList.Count);
        }
        WrapContentComp.SortAlphabetically();
        ScrollViewComp.ResetPosition();
        for (int i = 0; i < ChildObjList.size && i < mCardList.Count; i++)
        {
            SetListChild(ChildObjList[i], i);
        }
    }
    /// <summary>
    /// Builds the rows once, after the background has loaded, and also resets both selection
    /// counters to "0".
    /// </summary>
    private void CreateChildObj()
    {
         //显示效果 
        SelectNum.text = "0"; SelectExp.text = "0";
        ScrollViewComp.ResetPosition();
        //显示列表+ listChild         
        if (WrapContentComp != null && ListChildObj != null)
        {
            for (int i = 0; i < 6; i++)
            {
                GameObject go = NGUITools.AddChild(WrapContentComp.gameObject, ListChildObj);
                (go.name) = i.ToString();
                ChildObjList.Add(go);
                if (i == 0)
                {
                    // Registers the first row's check object with the newbie guide as slot 0
                    // before the guide check runs.
                    var com = go.GetComponent<CardMaterialChild>();
                    _newbieObject.SetObj(0, com.CheckObj.gameObject);
                }
            }
            ScrollViewComp.ResetPosition();
            
            WrapContentComp.SortAlphabetically();
            //当数据小于子物体数目时   关闭拖动
            if (mCardList.Count <= ChildObjList.size)
            {
                WrapContentComp.enabled = false;
            }
            for (int i = 0; i < ChildObjList.size; i++)
            {             
                if (i >= mCardList.Count)
                {
                    ChildObjList[i].SetActive(false); continue;
                }
                else
                {
                    SetListChild(ChildObjList[i], i);
                }
            }
            // Defers the guide check by one frame instead of running it while the rows are being
            // set up.
            App.runAtNextFrame( ()=> 
            {
                NewbieView.RunAndCheckNewbie( NewbieUIKind.CardCombineList , _newbieObject , false , false);
            });
        }
        
    }
    #endregion

    /// <summary>
    /// Plays the confirm sound, runs the ok callback and closes the view. The exit callback does
    /// not run on this path.
    /// </summary>
    private void DoOk(GameObject obj)
    {
        App.playSound(AudioBox.instance.Sure01Sound);
        if (mOkAct != null)
        {
            mOkAct();
        }
        this.view.Close();
    }
}
