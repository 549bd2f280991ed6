/*
 * Shows the player's friend list as a page that slides in from above, with one item per friend
 * sorted by a chosen rule. Start may first refresh the accepted-friend list from the server. Init
 * then wires the buttons, subscribes to the player's add and remove friend events, fills the count
 * label and grid, and wraps the page in a View whose show and back events slide it in and out. The
 * sort rule lives in a static field, so it survives the page being destroyed and reopened.
 * SortOptionUI reports a new rule as an int, and ReLoadItmes casts it back and rebuilds the grid.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using BattlePlayCommonDefine;
using UnityEngine;
using Holoville.HOTween;

public class FriendPage : MonoBehaviour
{
    public UILabel friendCountLabel;
    public UIScrollView myScrollView;
    public UIGrid myGrid;
    public GameObject friendReqBtn;
    public GameObject sortRuleBtn;
    public UILabel sortRuleLabel;
    public GameObject RemindFriendInvited;

    private GameObject myItemPrefab;
    private List<GameObject> myItems = new List<GameObject>();
    private View myView = null;
	
	/// <summary>
	/// Static, so every FriendPage instance shares it and a reopened page starts with the last rule
	/// picked. It defaults to last-online time.
	/// </summary>
	static SortOptionUI.eSortDataType currentSortType = SortOptionUI.eSortDataType.SDT_LAST_ONLINE_TIME;

	void Start()
	{
        PlayerInfo playerInfo = DataStore.player;

        // The server is asked for the accepted-friend list only while the player is below the
        // friend limit, and Init then runs from its callback. At or above the limit the page
        // builds from the cached FriendDatas at once.
        if (playerInfo.FriendDatas.Count < playerInfo.MaxFriendNum)
        {
            ServerProxy.friendPage(eFriendListStatus.FRIEND_ACCEPTED, delegate(Result reqFriendListResult)
            {
				Init();
            });
            return;
        }

		Init ();
	}

    private void Init()
    {
        UIEventListener.Get(this.friendReqBtn).onClick = OnFriendReqBtnClicked;
        UIEventListener.Get(this.sortRuleBtn).onClick = OnSortRuleBtnClicke;

        PlayerInfo playerInfo = DataStore.player;

        playerInfo.onAddFriend += OnAddFriend;

        playerInfo.onDelFriend += OnDelFriend;

        this.SetFriendCountLabel();

        this.LoadAllItems();

        this.myView = new View(this.gameObject, GlobalString.Text_Mercenary_Friend, null, null);
        this.myView.OnShow += OnShow;
        this.myView.OnBack += OnClose;

        this.ShowUI(true);
    }

    public void ShowUI(bool show, Action onCompletedCallBack = null)
    {
        // Slides the page vertically by 1280 local units over 0.5 s with a back easing. Showing
        // moves it from y=1280 to 0 and hiding from 0 to 1280. The position is snapped to the
        // start first, so every call animates the full distance.
        Vector3 fromPos, toPos;
        if (show)
        {
            fromPos = new Vector3(0f, 1280f, 0f);
            toPos = Vector3.zero;
        }
        else
        {
            fromPos = Vector3.zero;
            toPos = new Vector3(0f, 1280f, 0f);
        }

        this.transform.localPosition = fromPos;

        var tp = new TweenParms()
            .Prop("localPosition", toPos)
            .Ease(EaseType.EaseInOutBack)
            .OnComplete(delegate()
            {
                if (onCompletedCallBack != null)
                {
                    onCompletedCallBack();
                }
            });

        HOTween.To(this.transform, 0.5f, tp);
    }

    /// <summary>
    /// Removes the handlers added in Init. Removing a delegate that was never added does nothing,
    /// so this also holds if the page is destroyed before Init ran.
    /// </summary>
    void OnDestroy()
    {
        PlayerInfo playerInfo = DataStore.player;
        playerInfo.onAddFriend -= OnAddFriend;
        playerInfo.onDelFriend -= OnDelFriend;
    }

    void OnShow()
    {
        this.ShowUI(true);
    }

    /// <summary>
    /// The View is closed only after the slide-out tween completes, so the page stays visible while
    /// it animates away.
    /// </summary>
    void OnClose()
    {
        this.ShowUI(false, delegate()
        {
            this.myView.Close();
        });
    }

    /// <summary>
    /// Only instantiates the prefab under the object named "UI Root". All setup happens later, in
    /// the new instance's Start.
    /// </summary>
    public static void CreateShowData()
    {
        GameObject uiRoot = GameObject.Find("UI Root");
        GameObject mapMsgPrefab = Resources.Load("UI/FriendUI/FriendPage") as GameObject;
        // 如果場景上沒有FriendPage
        if (mapMsgPrefab == null) 
        {
            Util.LogError("could not load FriendPage prefab");
            return;
        }

        GameObject msgObj = NGUITools.AddChild(uiRoot, mapMsgPrefab);
        if (msgObj == null)
        {
            Util.LogError("could not instantiate FriendPage");
            return;
        }
    }
    
    private void SetFriendCountLabel()
    {
        PlayerInfo playerInfo = DataStore.player;
        // For example, 12 friends with a limit of 50 gives the localized friend caption followed
        // by "12/50".
        this.friendCountLabel.text = string.Format("{0} {1}/{2}", GlobalString.Text_Mercenary_Friend, playerInfo.FriendDatas.Count, playerInfo.MaxFriendNum);
    }

    private void OnAddFriend(MercenaryData data)
    {
        this.SetFriendCountLabel();
        this.LoadAllItems();
    }

    /// <summary>
    /// Does not rebuild the items. It only asks the grid to re-lay out, resets the scroll position
    /// and refreshes the count.
    /// </summary>
    private void OnDelFriend(MercenaryData data)
    {
        this.myGrid.repositionNow = true;
        this.myScrollView.ResetPosition();
        this.SetFriendCountLabel();
    }

	/// <summary>
	/// Rebuilds the whole grid for a rule given as an int, matching the SortOptionUI event
	/// signature, and records it as the shared current rule.
	/// </summary>
	void ReLoadItmes(int sortType)
	{
		SortOptionUI.eSortDataType dataType = (SortOptionUI.eSortDataType)sortType;
		currentSortType = dataType;
        this.ClearItems();

		PlayerInfo playerInfo = DataStore.player;

		List<MercenaryData> originList = playerInfo.FriendDatas;

		int count = originList.Count;

		// Sorts a copy, so the player's FriendDatas list itself is not reordered.
		List<MercenaryData> dataList = new List<MercenaryData>();
		for(int i = 0; i < count; i++){
			dataList.Add(originList[i]);
		}
		
		// A value with no case, such as SDT_MAX, leaves the copy in its original order and the
		// rule label unchanged.
		switch(dataType)
		{
		case SortOptionUI.eSortDataType.SDT_LAST_ONLINE_TIME:
			dataList.Sort(new MercenaryLastOnlineTimeComparer());
			this.sortRuleLabel.text = GlobalString.Text_LastOnlineTime;
			break;
		case SortOptionUI.eSortDataType.SDT_LEVEL:
			dataList.Sort(new MercenaryLevelComparer());
            this.sortRuleLabel.text = GlobalString.Button_Level;
			break;
		case SortOptionUI.eSortDataType.SDT_HP:
            dataList.Sort(new MercenaryHPComparer());
			this.sortRuleLabel.text = GlobalString.Text_EffectHP;
			break;
		case SortOptionUI.eSortDataType.SDT_STR:
            dataList.Sort(new MercenarySTRComparer());
			this.sortRuleLabel.text = GlobalString.Text_EffectStr;
			break;
		case SortOptionUI.eSortDataType.SDT_INT:
            dataList.Sort(new MercenaryINTComparer());
			this.sortRuleLabel.text = GlobalString.Text_EffectInt;
			break;
		case SortOptionUI.eSortDataType.SDT_AGI:
            dataList.Sort(new MercenaryAGIComparer());
			this.sortRuleLabel.text = GlobalString.Text_EffectSP14;
			break;
		}
		
		for (int i = 0; i < count; i++)
		{
			this.AddItem(dataList[i]);
		}

        // The grid re-lays out its children only when repositionNow is set. The scroll view is
        // reset because its content has just changed.
        this.myGrid.repositionNow = true;
        this.myScrollView.ResetPosition();
	}

    /// <summary>
    /// Needs myItemPrefab, which LoadAllItems loads on first use. Each new item is tracked in
    /// myItems so ClearItems can destroy it.
    /// </summary>
    public void AddItem(MercenaryData data)
    {
        GameObject itemObj = NGUITools.AddChild(this.myGrid.gameObject, this.myItemPrefab);

        FriendItem comp = itemObj.GetComponent<FriendItem>();
        comp.SetData(data);

        this.myItems.Add(itemObj);
    }

    private void ClearItems()
    {
        foreach (GameObject go in this.myItems)
        {
            Destroy(go);
        }

        this.myItems.Clear();
    }

    /// <summary>
    /// Loads the item prefab once, then rebuilds with the stored rule, so a rebuild after a friend
    /// is added keeps the chosen sort.
    /// </summary>
    public void LoadAllItems()
    {
        if (this.myItemPrefab == null)
        {
            this.myItemPrefab = Resources.Load<GameObject>("UI/FriendUI/FriendItem");
        }

        this.ReLoadItmes((int)currentSortType);
    }

    /// <summary>
    /// The page is slid off-screen, not closed, before the invited-friends page is created.
    /// </summary>
    private void OnFriendReqBtnClicked(GameObject obj)
    {
        App.playSound (AudioBox.instance.Btn04Sound);
        this.ShowUI(false, delegate()
        {
            BeInvitedPage.CreateShowData();
        });
    }

    /// <summary>
    /// Creates a new popup as a child of this page on each click. The popup destroys itself after a
    /// choice, so its subscription to ReLoadItmes goes with it.
    /// </summary>
    private void OnSortRuleBtnClicke(GameObject obj)
    {
        App.playSound (AudioBox.instance.Btn04Sound);
        SortOptionUI sortOptionUI =  SortOptionUI.CreateShowData(this.gameObject);
        sortOptionUI.onSortTypeChanged += this.ReLoadItmes;
    }
}
