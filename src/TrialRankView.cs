/*
 * Runs the trial ranking panel. Create first requests the ranking lists and builds the panel only
 * on success, giving it a TrialRankPresenter with a repository made from the response. The tab
 * buttons and the previous-day button raise OnTab and OnLastDayRanking for the presenter, which
 * answers through SetDatas and SetRankBtn. Each row's party button is forwarded as OnViewMember.
 * Start selects the LevelA tab so that a list appears when the panel opens.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TrialRankView : MonoBehaviour, ITrialRankView
{
    public UnityEngine.GameObject LastDayRankBtn; //前日排行按钮
    public UnityEngine.GameObject RankPrefab;
    public UIGrid grid;
    public UIScrollView ScrollView;
    public List<TrialRankButton> Tabs;

    public event Action<TrialRankKind> OnTab;
    public event Action<string, string> OnViewMember;
    public event Action OnLastDayRanking;

    public static void Create()
    {
        //请求排名数据
        ServerProxy.getInfiniteBattleRankingList((Result result, object data) =>
        {
            if (result == Result.SUCCEED)
            {
                // The lookups run inside the callback, so the panel appears only after the data
                // has arrived.
                GameObject uiRoot = GameObject.Find("UI Root");
                if (uiRoot == null)
                {
                    Util.LogError("UI Root not found.");
                    return;
                }

                GameObject prefab = Resources.Load("UI/Trial/TrialRankPanel") as GameObject;
                if (prefab == null)
                {
                    Util.LogError("could not load TrialRankPanel prefab");
                    return;
                }

                GameObject gObj = NGUITools.AddChild(uiRoot, prefab);
                if (gObj == null)
                {
                    Util.LogError("could not instantiate TrialRankPanel");
                    return;
                }

                ITrialRankView view = gObj.GetComponent(typeof(ITrialRankView)) as ITrialRankView;
                // The presenter is not stored; the view's event subscriptions keep it reachable.
                TrialRankPresenter presenter = new TrialRankPresenter(view, new TrialRankRepository(data));
            }
            else if (result != Result.ERR_HANDLED)
            {
                // ERR_HANDLED results get no message; other failures show a message box, and no
                // panel is built.
                SimpleMsgBox.ShowMsg(result);
            }
        });
    }

    /// <summary>
    /// Tracks the row objects made by SetDatas so that ClearRankData can destroy them.
    /// </summary>
    IList<GameObject> rankObjects = new List<GameObject>();

    void Awake()
    {
        UIEventListener.Get(LastDayRankBtn).onClick += OnClickLastRankBtn;

        for (int i = 0; i < Tabs.Count; i++)
        {
            Tabs[i].OnClick += SelectRankTab;
        }

        new View(gameObject, GlobalString.TrialRank, null, null);
    }

    void SelectRankTab(TrialRankKind kind)
    {
        App.playSound(AudioBox.instance.Btn04Sound);

        for (int i = 0; i < Tabs.Count; i++)
        {
            // Only the tab whose RankKind matches the chosen kind is highlighted.
            Tabs[i].SetSelect(kind == Tabs[i].RankKind);

            if (null != OnTab)
            {
                OnTab(kind);
            }
        }
    }

    void Start()
    {
        // Start runs after Create has built the presenter, so this first selection reaches its
        // OnTab handler.
        SelectRankTab(TrialRankKind.LevelA);
    }

    public void SetDatas(TrialRankKind kind, IList<TrialRankData> datas)
    {
        // Old rows are always destroyed first, so null data leaves an empty list.
        ClearRankData();

        if (null == datas) //排名为空
        {
            return;
        }

        for (int i = 0; i < datas.Count; i++)
        {
            GameObject gObj = NGUITools.AddChild(grid.gameObject, RankPrefab);
            TrialRankObject rankObj = gObj.GetComponent<TrialRankObject>();
            rankObj.SetData(kind, datas[i]);
            rankObjects.Add(gObj);

            // Each row's click is wrapped so that a sound plays before the account ID and name are
            // forwarded.
            rankObj.OnViewMember += delegate(string id, string playerName)
            {
                App.playSound(AudioBox.instance.Btn04Sound);

                if (null != OnViewMember)
                {
                    OnViewMember(id, playerName);
                }
            };
        }

        // Flags the grid to lay out its new children.
        grid.repositionNow = true;

        // The scroll view is reset one frame later, once the grid has had a frame to reposition.
        App.runAtNextFrame(delegate()
        {
            ScrollView.ResetPosition();
        });
    }

    /// <summary>
    ///清理排名被选择Tab后的所有排名数据
    /// </summary>
    void ClearRankData()
    {
        for (int i = 0; i < rankObjects.Count; i++)
        {
            Destroy(rankObjects[i]);
        }
        rankObjects.Clear();
    }

    void OnClickLastRankBtn(GameObject g)
    {
        App.playSound(AudioBox.instance.Btn04Sound);

        if (null != OnLastDayRanking)
        {
            OnLastDayRanking();
        }
    }

    public void SetRankBtn(string s)
    {
        // Writes to the first UILabel found under the button.
        LastDayRankBtn.GetComponentInChildren<UILabel>().text = s;
    }

}
