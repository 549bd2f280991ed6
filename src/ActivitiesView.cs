/*
 * Builds and runs an activities screen with two linked rows: a row of icons at the top and a paged
 * scroll view below, with one page per entry. The screen is a prefab created lazily as a singleton
 * under "UI Root". Create attaches a new ActivitiesPresenter and passes its Init enumerator to a
 * View, while CreateSpecialMeet builds pages from the player's recommend-sale list instead. Page
 * contents load lazily: when centering of the lower view finishes, DoDragAct clears the old page,
 * and LoadPage fills the centered one two frames later, then moves the icon selection to match
 * through SetPosIdx. Each frame, LateUpdate polls the selected page, and recommend-sale pages
 * whose update callback returns true are removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ActivitiesView : MonoBehaviour, IActivitiesView
{
    /// <summary>
    /// Raised from each event page's UpdateRemindAct after its icon's red dot is refreshed. Create
    /// adds subscribers with +=, so calling Create again on the same live instance adds a second
    /// handler.
    /// </summary>
    public event Action OnUpdateMainUIRemind;

    /// <summary>
    /// Static and assigned only in Create. Start and the event branch of loadPageData read it,
    /// while the special-sale path neither sets it nor reads it.
    /// </summary>
    private static ActivitiesPresenter presenter;

    #region Components
    // Upper Picker
    public UIScrollView UpperScrollViewComp;
    public UIGrid       UpperGridComp;
    public UICenterOnChild UpperCenterOnChild;
    public GameObject   UpperChildObj;

    // Below Picker
    public UIScrollView BelowScrollViewComp;
    public UIGrid       BelowGridComp;
    public UICenterOnChild BelowCenterOnChild;
    public GameObject   BelowMonthCardObj;
    public GameObject   BelowListObj;
    public GameObject   BelowExchangeObj;
    public GameObject   BelowInviteCodeObj;
    public GameObject   BelowAddEnergyObj;
    public GameObject   BelowGiftCodeObj;
    public GameObject   BelowRecommendSaleItemObj;
    public GameObject   BelowRecommendSaleHeroObj;
    public GameObject   BelowRecommendSaleTeachObj;

    public GameObject   DetailIntroObj;
    public UILabel      DetailIntroLbl;

    public GameObject   BelowSubChildSaleObj;
    public GameObject   BelowSubChildRewardObj;
    public GameObject   BelowSubChildInviteCodeObj;
    public UILabel      NoSpecialMeetLbl;

    public GameObject actDataRoot;

    // 活動項目
    private List<TweenScaleIconChild> mUpperChildObj = new List<TweenScaleIconChild>();
    private List<ActivitiesBelowData> mBelowChildObj = new List<ActivitiesBelowData>();
    #endregion

    private IView view;
    private bool isTouched;
    private Vector2 TouchPosBegin;
    /// <summary>
    /// Index of the highlighted upper icon, set only through SetPosIdx. A value of -1 means none,
    /// which makes LateUpdate do nothing.
    /// </summary>
    private int upperIdx = -1;
    /// <summary>
    /// Index of the page whose content is currently instantiated; -1 until the first DoDragAct and
    /// again after RemoveChild.
    /// </summary>
    private int CurrentPageIdx = -1;
	/// <summary>
	/// Chooses which branch of loadPageData runs: true for recommend-sale pages, false for
	/// presenter event tabs.
	/// </summary>
	private bool  IsMeet = false;
    /// <summary>
    /// Page kind to bring into view when the screen starts, matched against each tab's Function
    /// value.
    /// </summary>
    private ActivitiesKind PrePageKind;

    private static ActivitiesView mInstance;
    /// <summary>
    /// Loads the prefab from Resources, parents it under the object named "UI Root", and caches the
    /// component. It logs an error and returns null if loading or instantiation fails. OnDestroy
    /// clears the cache, so the next access builds a new screen.
    /// </summary>
    private static ActivitiesView Instance
    {
        get
        {
            if (mInstance == null)
            {
                var parent = GameObject.Find("UI Root");
                var prefabs = Resources.Load("UI/Activities/ActivitiesView") as GameObject;
                if (prefabs == null)
                {
                    Util.LogError ("could not load ActivitiesView prefab");
                    return null;
                }
                var go = NGUITools.AddChild (parent, prefabs);
                if (go == null)
                {
                    Util.LogError ("could not instantiate ActivitiesView view");
                    return null;
                }
                mInstance = go.GetComponent<ActivitiesView>();
            }
            return mInstance;
        }
    }
    
    void Awake()
    {
		// The empty-list label starts hidden. It is shown only when the special-sale list is empty
		// at build time or becomes empty after removals.
		NGUITools.SetActive (NoSpecialMeetLbl.cachedGameObject, false);
	}

    void Start()
    {
        // On the next frame, this finds the presenter tab whose Function equals PrePageKind and
        // centers the lower view on it. That centering then loads the page through DoDragAct. If
        // no tab matches (index -1), nothing happens.
        if (PrePageKind != ActivitiesKind.NULL)
            App.runAtNextFrame(() => {
                var idx = presenter.Repository.GetActivitiesKindList().FindIndex(t => t.Function == (int)this.PrePageKind);
                if (idx != -1)
                    CenterOnChild(idx);
            });
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    void LateUpdate()
    {
        // Skips when there are no pages or no selection, or when the selection is past the end of
        // the list, for example just after RemoveChild reset it to -1.
        if (mBelowChildObj.Count == 0 || upperIdx == -1 || upperIdx >= mBelowChildObj.Count)
            return;
        
        // A page with act set runs it every frame with its event data. Otherwise, the
        // recommend-sale update runs, but only once the page content exists (childCount != 0) and
        // SetBelowChildObj has stored RecommendSaleAct.
        if (mBelowChildObj[upperIdx].act != null)
            mBelowChildObj[upperIdx].act(mBelowChildObj[upperIdx].data);
        else
        {
            if (mBelowChildObj[upperIdx].parent.transform.childCount != 0 && mBelowChildObj[upperIdx].RecommendSaleAct != null)
            {
				// A true result from the page's update removes the page immediately. When it was
				// the last page, the empty label is shown.
				if (mBelowChildObj[upperIdx].RecommendSaleAct (mBelowChildObj[upperIdx].RecommendSaleData)) 
				{
					RemoveChild (upperIdx);
					if (mBelowChildObj.Count == 0)
						NGUITools.SetActive (NoSpecialMeetLbl.cachedGameObject, true);
				}
            }
        }
    }
    
    /// <summary>
    /// The order matters: the presenter must exist before View receives presenter.Init(). The
    /// onFinished hooks connect lower-row centering to page loading and upper-row centering to
    /// switching itself off.
    /// </summary>
    public static GameObject Create(Action onUpdateMainUIRemind, ActivitiesKind prePageKind = ActivitiesKind.NULL)
    {
        presenter = new ActivitiesPresenter(Instance);
        Instance.PrePageKind = prePageKind;
        Instance.OnUpdateMainUIRemind += onUpdateMainUIRemind;
        Instance.view = new View(Instance.gameObject, string.Empty, null, presenter.Init());

        Instance.DetailIntroObj.SetActive(false);
        
        Instance.BelowCenterOnChild.onFinished = Instance.DoDragAct;
        Instance.UpperCenterOnChild.onFinished = Instance.UpperCenterFinished;
        return Instance.gameObject;
    }

	/// <summary>
	/// Builds only when no instance exists yet, so an already open screen is left untouched. It
	/// does not create a presenter or hook UpperCenterOnChild.onFinished.
	/// </summary>
	public static void CreateSpecialMeet()
    {
		if (mInstance != null)
			return;
		
        Instance.view = new View(Instance.gameObject, string.Empty, null, Instance.SpecialMeetInit());
		Instance.CreateChild_SpecialMeet ();
		Instance.DetailIntroObj.SetActive(false);
        Instance.BelowCenterOnChild.onFinished = Instance.DoDragAct;
    }

	/// <summary>
	/// Coroutine passed to View: it queues a load of the "catalog_BG" background into a
	/// CallbackGroup, checks the result for non-null, and yields the wait enumerator's steps until
	/// the group completes.
	/// </summary>
	System.Collections.IEnumerator SpecialMeetInit ()
	{
		var group = new CallbackGroup ();

		group.add<string, Texture2D> ((p, callback) => {
			AssetLoader.loadUiBackground (p, (x) => callback (x)); } , "catalog_BG", t => t != null);

		var wait = AssetLoader.waitGroupComplete (group);
		while (wait.MoveNext ())
			yield return wait.Current;
	}

	/// <summary>
	/// For each recommend-sale entry, this creates one upper icon and one empty lower page root
	/// named by its index. Page content is instantiated later by loadPageData. An empty list shows
	/// the empty label instead.
	/// </summary>
	public void CreateChild_SpecialMeet()
	{
		if (UpperGridComp == null || BelowGridComp == null)
            return;

		// IsMeet switches loadPageData to read each page's RecommendSaleData instead of the
		// presenter's event list; RecommendSaleList keeps the server's order, which a purchase sends.
		IsMeet = true;
		if (DataStore.player.RecommendSaleList.Count != 0) 
		{
			for (int i = 0; i < DataStore.player.RecommendSaleList.Count; i++) 
			{
				int idx = i;
				RecommendSaleInfo recommendInfo = DataStore.player.RecommendSaleList[i];

				// Create Upper
				var child = NGUITools.AddChild (UpperGridComp.gameObject, UpperChildObj);
				child.name = idx.ToString ();
				child.AddComponent<SlideSound> ().Init (UpperScrollViewComp, AudioBox.instance.Btn03Sound, AudioBox.instance.Slide03Sound);
				TweenScaleIconChild tweenScaleChild = child.GetComponent<TweenScaleIconChild> ();
				tweenScaleChild.ID = idx;
				SetTweenSaleIconChild (tweenScaleChild, recommendInfo);
				mUpperChildObj.Add (tweenScaleChild);

				// Create Below
				child = NGUITools.AddChild (BelowGridComp.gameObject, actDataRoot);
				child.name = idx.ToString ();
				// The lower pages get only the slide sound; the button sound argument is null.
				child.AddComponent<SlideSound> ().Init (BelowScrollViewComp, null, AudioBox.instance.Slide03Sound);
				ActivitiesBelowData belowData = new ActivitiesBelowData ();
				belowData.parent = child;
				belowData.obj = null;
				belowData.data = null;
				belowData.RecommendSaleData = recommendInfo;
				belowData.index = idx;
				belowData.BelowScrollViewComp = BelowScrollViewComp;
				// Leaving act null sends LateUpdate down the RecommendSaleAct path for these
				// pages.
				belowData.act = null;
				mBelowChildObj.Add (belowData);

			}
		} 
		else 
		{
			NGUITools.SetActive (NoSpecialMeetLbl.cachedGameObject, true);
		}
	}

    public void SetUIActive(bool active)
    {
        gameObject.SetActive(active);
    }

    /// <summary>
    /// The new title is shown from inside the hide callback, so it appears only after the old title
    /// has been hidden.
    /// </summary>
    public void SetTitle (string title)
    {
        view.HideBackTitle(() =>
        {
            view.ShowBackTitle(title);
        });
    }

    //Child
    public void CreateChild(List<SaleEventTabData> list, Action<SaleEventTabData, GameObject, ActivitiesBelowData> act)
    {
        if (UpperGridComp == null || BelowGridComp == null)
            return;

        IsMeet = false;  

        if (list.Count != 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // tweenScaleChild and belowData are declared inside the loop, so each
                // UpdateRemindAct closure refers to its own page's icon and data.
                int idx = i;

                // Create Upper
                var child = NGUITools.AddChild(UpperGridComp.gameObject, UpperChildObj);
                child.name = idx.ToString();
                TweenScaleIconChild tweenScaleChild = child.GetComponent<TweenScaleIconChild>();
                tweenScaleChild.ID = idx;
                SetTweenSaleIconChild(tweenScaleChild, list[idx]);
                child.AddComponent<SlideSound>().Init(UpperScrollViewComp, AudioBox.instance.Btn03Sound, AudioBox.instance.Slide03Sound);
                mUpperChildObj.Add(tweenScaleChild);

                // 紅點判斷
                UpdateIconRemind(tweenScaleChild, list[idx]);

                // Create Below
                child = NGUITools.AddChild(BelowGridComp.gameObject, actDataRoot);
                child.name = idx.ToString();
                child.AddComponent<SlideSound>().Init(BelowScrollViewComp, null, AudioBox.instance.Slide03Sound);
                ActivitiesBelowData belowData = new ActivitiesBelowData();
                belowData.parent = child;
                belowData.obj = null;
                belowData.data = list[idx];
                belowData.index = idx;
                belowData.BelowScrollViewComp = BelowScrollViewComp;
                // Lets a page refresh only its own icon's red dot and then tell the main UI to
                // refresh its reminders.
                belowData.UpdateRemindAct = () =>
                {
                    UpdateIconRemind(tweenScaleChild, belowData.data);

                    if (OnUpdateMainUIRemind != null)
                        OnUpdateMainUIRemind();
                };

                mBelowChildObj.Add(belowData);
            }
        }
    }
    /// <summary>
    /// Hides the dot first, then asks RemindManager whether this tab's Function needs attention.
    /// NORMAL_EXCHANGE, ACCUMULATION_SPENDING, ON_LINE_GIFT_CODE and any value not listed here
    /// leave the dot hidden.
    /// </summary>
    private void UpdateIconRemind(TweenScaleIconChild child, SaleEventTabData data)
    {
        bool isRemind = false;
		NGUITools.SetActive (child.RemindObj, false);
        switch ((eSaleEventType)data.Function)
        {
			case eSaleEventType.MONTH_CARD: 
                if (RemindManager.instance.CheckMonthCardRemind())
                    isRemind = true;
                break;
            case eSaleEventType.NORMAL_EXCHANGE:
                break;                
			case eSaleEventType.ACCUMULATION_DAYS:
				if (RemindManager.instance.CheckAllAccumulationDaysRemind (data))
                    isRemind = true;
                break;
			case eSaleEventType.ACCUMULATION_CHARGE: 
                if (RemindManager.instance.CheckAllAccumulatioChargeRemind(data))
                    isRemind = true;
                break;
            case eSaleEventType.ACCUMULATION_SPENDING:
                break;
			case eSaleEventType.SINGLE_PRICE:
                if (RemindManager.instance.CheckChargeAmountRemind(data))
                    isRemind = true;
                break;
			case eSaleEventType.SINGLE_CONSUME:
                if (RemindManager.instance.CheckAccumulationConsumeRemind(data))
                    isRemind = true;
                break;
			case eSaleEventType.INVITE_ACTIVITY:
                if (RemindManager.instance.CheckInviteCodeRemind())
                    isRemind = true;
                break;
			case eSaleEventType.ACCUMULATION_LOGIN:
                if (RemindManager.instance.CheckAccumulationLoginRemind(data))
                    isRemind = true;
                break;
			case eSaleEventType.ADD_ENERGY:
                if (RemindManager.instance.CheckAddEnergyRemind())
                    isRemind = true;
                break;
			case eSaleEventType.ON_LINE_GIFT_CODE:
                break;
        }
        
        if (isRemind)
            NGUITools.SetActive(child.RemindObj, true);
    }

    private void RemoveChild(int childIdx)
    {
        // Looks entries up by their stored ID and index rather than by list position, so a
        // BuySuccess closure holding a page's current index finds the right entries.
        var removeUpperObj = mUpperChildObj.Find(t=>t.ID == childIdx);
        var removeBelowObj = mBelowChildObj.Find(t=>t.index == childIdx);

        if (removeUpperObj != null && removeBelowObj != null)
        {
            mUpperChildObj.Remove(removeUpperObj);
            mBelowChildObj.Remove(removeBelowObj);
            NGUITools.DestroyImmediate(removeUpperObj.gameObject);

			NGUITools.DestroyImmediate(removeBelowObj.parent);

            // Renumbering restores ID, index and name to list position. For example, with pages 0,
            // 1 and 2, removing 1 turns the old page 2 into page 1.
            for (int i = 0; i < mUpperChildObj.Count; i++)
            {
                mUpperChildObj[i].ID = i;
                mUpperChildObj[i].name = i.ToString();        
            }
 
            for (int i = 0; i < mBelowChildObj.Count; i++)
            {
                mBelowChildObj[i].index = i;
                mBelowChildObj[i].parent.name = i.ToString();
            }
        }

        // Both indices reset even when nothing was found, so the next DoDragAct treats whatever
        // page is centered as new and loads it.
        CurrentPageIdx = -1;
        upperIdx = -1;
        UpperGridComp.Reposition();
        BelowGridComp.Reposition();
        // Deactivates and then reactivates the lower scroll view after the grids are repositioned.
        NGUITools.SetActive(BelowScrollViewComp.gameObject, false);
        NGUITools.SetActive(BelowScrollViewComp.gameObject, true);
    }
    /// <summary>
    /// Initializes the sale component in the AtActivity state and stores its CallUpdate so
    /// LateUpdate can poll it. A successful purchase or claim removes the page, removes the entry
    /// from the player's list, and shows the empty label if no pages remain.
    /// </summary>
    private void SetBelowChildObj(RecommendSaleInfo info, GameObject obj, ActivitiesBelowData belowData)
    {
        var recommendSaleChild = obj.GetComponent<ActivitiesRecommendSale>();
		recommendSaleChild.Init(ActivitiesRecommendSale.ActiveState.AtActivity, info);
        belowData.RecommendSaleAct = recommendSaleChild.CallUpdate;

        Action BuySuccess = () =>
        {
            // belowData.index is read when the purchase completes, so the renumbering in
            // RemoveChild after earlier removals is taken into account.
            RemoveChild(belowData.index);           
            DataStore.player.RecommendSaleList.Remove(info);
            NGUITools.SetActive(NoSpecialMeetLbl.cachedGameObject, mBelowChildObj.Count == 0);
        };

        // Handlers are added with +=. A type not listed here gets no buy handler.
        switch (info.type)
        {
            case RecommendSaleType.SALE_ITEM:
                recommendSaleChild.BtnBuyAct += () =>
                {
                    recommendSaleChild.BuyItem(info, () =>
                    {
                        BuySuccess();
                    });
                };
                recommendSaleChild.IconAct += () =>
                {
					ItemHintView.CreateShowDataByID(info.Id, 1, 0 , null, false); 
                };
                break;
            case RecommendSaleType.SALE_HERO:
                recommendSaleChild.BtnBuyAct += () =>
                {
                    recommendSaleChild.BuyItem(info, () =>
                    {
                        BuySuccess();
                    });
                };
                recommendSaleChild.IconAct += () =>
                {
					CardDetailHint.CreateShowDataByID(info.Id, rankStar: 0, add_star: 1, onCancel: null, TheCharacterCanBeTrained: null);
                };
                break;
            case RecommendSaleType.TEACH_EXP:
                recommendSaleChild.BtnBuyAct += () =>
                {
                    recommendSaleChild.GetExp(info, false,() =>
                    {
                        BuySuccess();
                    });
                };
                // The teach page has two buttons: both call GetExp with the same callback, and
                // only the flag passed (false or true) differs.
                recommendSaleChild.BtnDoubleAct += () =>
                {
                    recommendSaleChild.GetExp(info, true, () =>
                    {
                        BuySuccess();
                    });
                };
                break;
        }
        
    }
    #region Below(Rreward/sale/invitationCode)
	/// <summary>
	/// This method and the next two are thin wrappers that pick the row prefab (reward, sale or
	/// invite code) and the grid of the given page object.
	/// </summary>
	public void CreateRewardSubChild<T>(T[] list, ActivitiesListObj parentObj, Action<T, GameObject> action)
    {
        CreateSubChild<T>(list, parentObj.GridComp, BelowSubChildRewardObj, action);
    }
	public void CreateSaleSubChild<T>(T[] list, ActivitiesListObj parentObj, Action<T, GameObject> action)
    {
        CreateSubChild<T>(list, parentObj.GridComp, BelowSubChildSaleObj, action);
    }
    public void CreateInviteCodeSubChild<T>(T[] list, ActivitiesInviteCodeObj parentObj, Action<T, GameObject> action)
    {
        CreateSubChild<T>(list, parentObj.GridComp, BelowSubChildInviteCodeObj, action);
    }
        /// <summary>
        /// Instantiates one row per array element into the grid and passes each element with its
        /// new object to action, then repositions the grid once. If the grid or prefab is null, it
        /// does nothing.
        /// </summary>
        void CreateSubChild<T>(T[] list, UIGrid gridComp, GameObject childObj, Action<T, GameObject> action)
    {
        if (gridComp != null && childObj != null)
        {
            for (int i = 0; i < list.Length; i++)
            {
                var child = NGUITools.AddChild(gridComp.gameObject, childObj);
                if (action != null)
                    action(list[i], child);
            }
            gridComp.Reposition();
        }
    }
    #endregion

    /// <summary>
    /// Maps an event tab's Function to a page prefab. Six progress-style types share BelowListObj,
    /// and any unlisted value falls back to the month-card prefab.
    /// </summary>
    GameObject GetBelowChildObj(SaleEventTabData data)
    {
        switch ((eSaleEventType)data.Function)
        {
            case eSaleEventType.MONTH_CARD:
                return BelowMonthCardObj;
            case eSaleEventType.NORMAL_EXCHANGE:
                return BelowExchangeObj;
            case eSaleEventType.ACCUMULATION_DAYS:
			case eSaleEventType.ACCUMULATION_CHARGE:
            case eSaleEventType.ACCUMULATION_SPENDING:
			case eSaleEventType.SINGLE_PRICE:
			case eSaleEventType.SINGLE_CONSUME:
            case eSaleEventType.ACCUMULATION_LOGIN:
                return BelowListObj;
            case eSaleEventType.INVITE_ACTIVITY:
                return BelowInviteCodeObj;
            case eSaleEventType.ADD_ENERGY:
                return BelowAddEnergyObj;
            case eSaleEventType.ON_LINE_GIFT_CODE:
                return BelowGiftCodeObj;
        }
        return BelowMonthCardObj;
    }
    
    /// <summary>
    /// Any unlisted recommend-sale type falls back to the item prefab.
    /// </summary>
    GameObject GetBelowChildObj(RecommendSaleInfo data)
    {
        switch (data.type)
        {
            case RecommendSaleType.SALE_ITEM:
                return BelowRecommendSaleItemObj;
            case RecommendSaleType.SALE_HERO:
                return BelowRecommendSaleHeroObj;
            case RecommendSaleType.TEACH_EXP:
                return BelowRecommendSaleTeachObj;
        }
        return BelowRecommendSaleItemObj;
    }
    
	private void SetTweenSaleIconChild(TweenScaleIconChild child, SaleEventTabData data)
    {
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_ACTIVITIES, data.Icon, child.IconSp);
        child.IconLbl.text = data.Name;
        // Tapping the icon that is already selected does nothing. Any other tap centers the lower
        // view, which then loads that page through DoDragAct.
        child.SelectAct += (idx) =>
        {
            if (upperIdx == idx)
                return;
            CenterOnChild(idx);
        };
    }
    
    private void SetTweenSaleIconChild(TweenScaleIconChild child, RecommendSaleInfo data)
    {
        // Every recommend-sale icon uses the same texture, and only the label depends on type.
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_ACTIVITIES, "icon_activity_invitation", child.IconSp);
        switch (data.type)
        {
            case RecommendSaleType.SALE_ITEM:
                child.IconLbl.text = GlobalString.Text_SPItemSeller;
                break;
            case RecommendSaleType.SALE_HERO:
                child.IconLbl.text = GlobalString.Text_SPCharSeller;
                break;
            case RecommendSaleType.TEACH_EXP:
                child.IconLbl.text = GlobalString.Text_SPTeachSeller;
                break;
        }
        // Assigned with =, unlike the event-tab version, which uses +=, so this replaces any
        // handler already on the icon.
        child.SelectAct = (idx) =>
        {
            if (upperIdx == idx)
                return;
            CenterOnChild(idx);
        };
    }

    /// <summary>
    /// Runs when lower centering finishes. It parses the centered object's name as a page index and
    /// ignores non-numeric names. Work is done only when the index changed: for example, centering
    /// "3" while CurrentPageIdx is 1 releases page 1 and then loads page 3.
    /// </summary>
    void DoDragAct()
    {
        var obj = BelowCenterOnChild.centeredObject;
        if (obj == null)
            return;

        int idx = -1;
        if (!int.TryParse(obj.name, out idx) || idx == -1)
            return;
        
        var old = CurrentPageIdx;
        CurrentPageIdx = idx;

        if (old != CurrentPageIdx)
        {
            // 釋放上一次的資料
            releasePageData(old);
            LoadPage();
        }
        
    }

    /// <summary>
    /// Switches upper centering off once it finishes; SetPosIdx switches it back on before each new
    /// centering.
    /// </summary>
    void UpperCenterFinished()
    {
        UpperCenterOnChild.enabled = false;
    }
    /// <summary>
    /// Flashes only the icon whose ID matches and runs the page's pageSelectAct if one is set.
    /// Then, unless isCenter is false, it scrolls the upper row with clamping. With 10 icons: idx 1
    /// centers icon 2, idx 8 centers icon 7, and idx 5 centers icon 5. With fewer than three icons,
    /// the row is reset instead.
    /// </summary>
    public void SetPosIdx(int idx, bool isCenter = true)
    {
        if (upperIdx == idx)
            return;

        upperIdx = idx;
        mUpperChildObj.ForEach(t=>
        {
            if (t.ID == idx)
                t.SetFlashActive(true);
            else
                t.SetFlashActive(false);
        });

        if (idx < mBelowChildObj.Count)
        {
            if (mBelowChildObj[idx].BelowScrollViewComp != null && mBelowChildObj[idx].pageSelectAct != null)
                mBelowChildObj[idx].pageSelectAct();
        }
    
        if (!isCenter)
            return;

        UpperCenterOnChild.enabled = true;
        if (idx <= 2)
        {
			if (mUpperChildObj.Count >= 3)
			{
				UpperCenterOnChild.CenterOn (mUpperChildObj [2].gameObject.transform);
			} 
			else 
			{
				UpperScrollViewComp.ResetPosition ();
			}
        }
		else if (idx >= mUpperChildObj.Count - 3)
        {
            UpperCenterOnChild.CenterOn(mUpperChildObj[mUpperChildObj.Count - 3].gameObject.transform);
        }
        else if (idx >= 3)
        {
            UpperCenterOnChild.CenterOn(mUpperChildObj[idx].gameObject.transform);
        }
           
    }
    
    /// <summary>
    /// Indexes by list position. Once centering finishes, onFinished runs DoDragAct, which does the
    /// actual loading.
    /// </summary>
    public void CenterOnChild(int idx)
    {
        BelowCenterOnChild.CenterOn(mBelowChildObj[idx].parent.transform);
    }

    public void LoadPage()
    {
        LoadingTransition.ShowLoadingIcon(true, false);
        {
            // 比較特別的處理，換端時要先設為LOAD的icon，所以只能延時一點才執行LOADPAGE
            App.runAtNextFrame(() => {
                App.runAtNextFrame(() => {
                        // 載入當前頁面
                        loadPageData(CurrentPageIdx);
                        SetPosIdx(CurrentPageIdx);
                    });
                });
        }
    }

    /// <summary>
    /// Instantiates the page prefab into the page's empty root. In the event branch, the
    /// presenter's tab list is indexed by page position, so it must stay in the same order as the
    /// pages CreateChild built.
    /// </summary>
    private void loadPageData(int pageIdx) 
    {
        if (pageIdx < 0 || pageIdx >= mBelowChildObj.Count)
            return;

		if (IsMeet) {
			RecommendSaleInfo recommendInfo = mBelowChildObj [pageIdx].RecommendSaleData;
			GameObject prefabChild = GetBelowChildObj (recommendInfo);
			// Unlike the event branch, this keeps the newly instantiated object as the page
			// content.
			GameObject child = NGUITools.AddChild (mBelowChildObj [pageIdx].parent, prefabChild);
			child.name = pageIdx.ToString ();

			ActivitiesBelowData belowData = mBelowChildObj [pageIdx];
			belowData.obj = child;
			SetBelowChildObj (recommendInfo, child, belowData);
		} 
		else 
		{
			if (pageIdx < 0 || pageIdx >= mBelowChildObj.Count)
				return;
			List<SaleEventTabData> SaleEventType = presenter.Repository.GetActivitiesKindList ();
			GameObject prefabChild = GetBelowChildObj (SaleEventType [pageIdx]);
			GameObject child = NGUITools.AddChild (mBelowChildObj [pageIdx].parent, prefabChild);
			// Takes the page root's first child as the content object. That is the newly added
			// prefab when the root was empty beforehand.
			child = mBelowChildObj [pageIdx].parent.transform.GetChild (0).gameObject; // get ActivityiesDataRoot

			child.name = pageIdx.ToString ();
			child.AddComponent<SlideSound> ().Init (BelowScrollViewComp, null, AudioBox.instance.Slide03Sound);

			var belowData = mBelowChildObj [pageIdx];
			belowData.obj = child;
			presenter.SetBelowChildObj (SaleEventType [pageIdx], child, belowData);
		}
		LoadingTransition.ShowLoadingIcon(false, false);

    }

    /// <summary>
    /// Destroys all content under the page root but keeps the root itself. Out-of-range indices,
    /// including the -1 passed on the first load, are ignored.
    /// </summary>
    private void releasePageData(int pageIdx)
    {
        if (pageIdx < 0 || pageIdx >= mBelowChildObj.Count)
            return;

        var parent = mBelowChildObj[pageIdx].parent.transform;
        while (parent.childCount > 0)
        {
            NGUITools.Destroy(parent.GetChild(0).gameObject);
        }
    }

    private void releaseNeighborPageData(int pageIdx)
    {
        // pageIdx is the target page relative to CurrentPageIdx. A jump of more than two releases
        // the current page and both of its neighbours. For example, with CurrentPageIdx 5 and
        // pageIdx 3 (diff -2), pages 5 and 6 are released. A diff of 0 releases nothing.
        var diff = pageIdx - CurrentPageIdx;
        var csh = Math.Abs(diff);
        if (csh > 2)
        {
            releasePageData(CurrentPageIdx - 1);
            releasePageData(CurrentPageIdx);
            releasePageData(CurrentPageIdx + 1);
        }
        else
        {
            if (diff == -2)
            {
                // 向下翻兩頁的狀況
                releasePageData(CurrentPageIdx);
                releasePageData(CurrentPageIdx + 1);
            }
            else if (diff == -1)
            {
                // 向下翻動的狀況，移除下一個
                releasePageData(CurrentPageIdx + 1);
            }
            else if (diff == 1)
            {
                // 向上翻動的狀況
                releasePageData(CurrentPageIdx - 1);
            }
            else if (diff == 2)
            {
                // 向上翻兩頁的狀況
                releasePageData(CurrentPageIdx - 1);
                releasePageData(CurrentPageIdx);
            }
        }

    }

    private void loadNeighborPageData(int pageIdx)
    {
        // Loads the pages on both sides of pageIdx; the first and last pages load only their inner
        // neighbour. For example, with 4 pages, page 3 loads page 2. With a single page,
        // loadPageData(1) is out of range and does nothing.
        if (pageIdx == 0)
        {
            // 開頭，載入下一個
            loadPageData(1);
        }
        else if (pageIdx == mBelowChildObj.Count - 1)
        {
            // 結束，載入前一個
            loadPageData(mBelowChildObj.Count - 2);
        }
        else
        {
            // 載入下一個與前一個
            loadPageData(pageIdx + 1);
            loadPageData(pageIdx - 1);
        }
        
    }

    private void loadPreviousPageData(int pageIdx)
    {
        // When moving forward, loads every page strictly between the current page and the target.
        // For example, current 2 and target 5 loads pages 3 and 4. Moving backward or staying put
        // loads nothing.
        if (pageIdx > CurrentPageIdx)
        {
            for (int i = CurrentPageIdx + 1; i < pageIdx; i++)
            {
                loadPageData(i);
            }
        }
        
    }
    private void loadNextPageData(int pageIdx)
    {
        // An index past the last page is ignored by loadPageData.
        loadPageData(pageIdx + 1);       
    }

    #region DetailIntro
    
    /// <summary>
    /// Fills the detail popup's text before showing it.
    /// </summary>
    public void DoOpenDetailIntro(string info)
    {
        DetailIntroLbl.text = info;
        DetailIntroObj.SetActive(true);
    }

    public void DoCloseDetailIntro()
    {
        // Plays the close sound and then hides the detail popup.
        App.playSound(AudioBox.instance.Close01Sound);
        DetailIntroObj.SetActive(false);
    }
    #endregion

}

/// <summary>
/// Holds the widgets of one invite-code row. DoBtn passes the row's inviteData to BtnAct, but only
/// when a handler has been assigned.
/// </summary>
public class InviteCodeChild : MonoBehaviour
{
    public InviteTabData inviteData;
    public int ID;
    public UISprite     BgFrameSp;
    public UILabel      BtnLbl;
    public UILabel      NameLbl;

	public UILabel IconName;
	public UILabel IconNum;
    public UITexture      IconSp;
    public UISprite     FrameSp;
    public UIButton     BtnComp;
    public int          ItemID;
    public GameObject   IconObj;
    public Action<InviteTabData> BtnAct;

    public void DoBtn()
    {
        if (BtnAct != null)
            BtnAct(inviteData);
    }
}
