/*
 * The main PVP panel. Awake wires the tab and reward buttons and shows the remaining daily PVP
 * count again on every show. Start opens the rank tab and refreshes the report and reward reminder
 * markers. The rank and report tabs are built lazily: the first selection requests data from the
 * server, and only on success is the tab prefab created, filled and kept. Loading flags block
 * duplicate requests, and currentKind decides whether a tab that finishes loading is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PvpView : MonoBehaviour
{
    public event Action OnUpdateContestView;
    
    public GameObject RewardBtn;
    public UILabel PvpDailyCount;
    public List<PvpTabBtn> Tabs;
    public GameObject pvpRankPrefab;
    public GameObject pvpReportPrefab;
    public GameObject RemindReportObj;
    public GameObject RemindRewardObj;


    IView view;
    PvpRankTabView pvpRankTabView;
    PvpReportTabView pvpReportTabView;
    /// <summary>
    /// True while a request is in flight, so repeated clicks return early instead of starting a
    /// second request or building a duplicate tab.
    /// </summary>
    bool rankLoading;
    bool reportLoading;
    /// <summary>
    /// The tab most recently selected. It is checked when a response arrives after the user may
    /// have switched tabs.
    /// </summary>
    PvpViewKind currentKind;


    /// <summary>
    /// 創建
    /// </summary>
	public static GameObject Create()
	{
        GameObject root = GameObject.Find("UI Root");
        if (root == null)
        {
            Util.LogError("UI Root not found.");
            return null;
        }

        GameObject prefab = Resources.Load("UI/PVP/PvpPanel") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load PvpPanel prefab");
            return null;
        }
        
        GameObject g = NGUITools.AddChild(root, prefab);
        if (g == null)
        {
            Util.LogError("could not instantiate PvpPanel");
            return null;
        }

        return g;
	}
    
    void Awake()
    {
        for (int i = 0; i < Tabs.Count; i++)
        {
            Tabs[i].OnClick += OnClickTab;
        }
        UIEventListener.Get(RewardBtn).onClick += OnClickReward;

        view = new View(gameObject, GlobalString.PvpTitle);
        // The count is read from DataStore each time the view is shown, not only at Awake.
        view.OnShow += () =>
        {
            SetPvpCount(DataStore.player.PVPRemainTimes);
        };

        //初始化打PVP的次數
        SetPvpCount(DataStore.player.PVPRemainTimes);
    }

    void Start()
    {
        // Selecting the rank tab first starts the rank list request. The click sound also plays
        // here.
        OnClickTab(PvpViewKind.Rank);

        CheckRemindReport();
        CheckRemindReward();
    }

    /// <summary>
    /// 點選tab選單鈕
    /// </summary>
    void OnClickTab(PvpViewKind kind)
    {
        App.playSound(AudioBox.instance.Btn02Sound);

        for (int i = 0; i < Tabs.Count; i++)
        {
            PvpTabBtn btn = Tabs[i].GetComponent<PvpTabBtn>();
            if (btn)
            {
                btn.SetSelect(btn.Kind == kind);
            }
        }

        currentKind = kind;
        // Both tabs are hidden before the chosen one is shown. Tabs that are not loaded yet are
        // still null and are skipped.
        if(pvpRankTabView) pvpRankTabView.gameObject.SetActive(false);
        if(pvpReportTabView) pvpReportTabView.gameObject.SetActive(false);

        switch (kind)
        {
            case PvpViewKind.Rank:
                ShowRankTab();
                break;
            case PvpViewKind.Report:
                ShowReportTab();
                break;
        }
    }

    /// <summary>
    /// 點選獎勵信封
    /// </summary>
    void OnClickReward(GameObject g)
    {
        App.playSound(AudioBox.instance.Btn04Sound);

        GameObject rewardViewObj =  PvpRewardView.Create();
        PvpRewardView rewardView = rewardViewObj.GetComponent<PvpRewardView>();
        // The reward panel raises OnUpdatePvpView after each reminder check, so this marker
        // follows claims made inside that panel.
        rewardView.OnUpdatePvpView += CheckRemindReward;
    }

    /// <summary>
    /// 檢查戰報提示
    /// </summary>
    void CheckRemindReport()
    {
        //PVP戰報 RemindReportObj
        NGUITools.SetActive(RemindReportObj, false);

        //檢查PVP報表資訊
        if (RemindManager.instance.CheckPvpReportRemind())
        {
            NGUITools.SetActive(RemindReportObj, true);
        }

        // Raised after each check, so Start raises it twice.
        if (OnUpdateContestView != null) OnUpdateContestView();
    }

    /// <summary>
    /// 檢查獎勵提示
    /// </summary>
    void CheckRemindReward()
    {
        //PVP獎勵相關提示 RemindRewardObj
        NGUITools.SetActive(RemindRewardObj, false);

        //檢查PVP獎勵相關
        if (RemindManager.instance.CheckPvpRewardRemind())
        {
            NGUITools.SetActive(RemindRewardObj, true);
        }

        if (OnUpdateContestView != null) OnUpdateContestView();
    }

    /// <summary>
    /// 設定剩餘次數
    /// </summary>
    public void SetPvpCount(int count)
    {   
        // string.Format puts the count into the PvpDailyCount template.
        PvpDailyCount.text = string.Format(GlobalString.PvpDailyCount, count);
    }

    #region  Tab btn

    void ShowRankTab()
    {
        if (pvpRankTabView != null)
        {
            pvpRankTabView.gameObject.SetActive(true);
            return;
        }

        if (rankLoading) return;
        rankLoading = true;
        ServerProxy.getPVPRankList((result, data) =>
        {
            // The flag is cleared before the result is checked, so a failed request can be retried
            // with another click.
            rankLoading = false;
            if (result == Result.SUCCEED)
            {
                // The tab is created on any success. Rows are added only when the payload has both
                // otherList and selfData.
                var tabObj = NGUITools.AddChild(this.gameObject, pvpRankPrefab);
                pvpRankTabView = tabObj.GetComponent<PvpRankTabView>();

                object obj;
                var dict = data as Dictionary<string, object>;
                if (dict.TryGetValue("otherList", out obj))
                {
                    //更新其他玩家資料
                    var datas = Util.toList<PvpPlayerRank>(obj as List<object>);

                    //更新自己資料
                    if (dict.TryGetValue("selfData", out obj)) 
                    {
                        // The player's own entry is kept in DataStore.player.selfdataTmp, where
                        // RewardTabView later reads the current rank.
                        DataStore.player.selfdataTmp = Util.convertObject<PvpPlayerRank>(obj, null);
                        pvpRankTabView.AddPvpPlayerRank(datas, DataStore.player.selfdataTmp);
                    }
                }
                // The new tab is shown only if the user is still on the Rank tab; otherwise it
                // stays hidden until selected.
                tabObj.SetActive(currentKind == PvpViewKind.Rank);

            }
            else if (result != Result.ERR_HANDLED)
            {
                // Failures not already handled are shown as a message box with the result's text.
                SimpleMsgBox.ShowMsg(result.ToString());
            }
        });
    }

    void ShowReportTab()
    {
        if (pvpReportTabView != null)
        {
            pvpReportTabView.gameObject.SetActive(true);
            return;
        }

        if (reportLoading) return;
        reportLoading = true;
        ServerProxy.getPVPReportList((result, data) =>
        {
            reportLoading = false;
            if (result == Result.SUCCEED)
            {
                var tabObj = NGUITools.AddChild(this.gameObject, pvpReportPrefab);
                pvpReportTabView = tabObj.GetComponent<PvpReportTabView>();

                var dict = data as Dictionary<string, object>;
                if (dict.ContainsKey("reportList"))
                {
                    //接收並更新戰報資料包
                    DataStore.player.PvpReportInfoList = Util.toList<PvpReportInfoData>(dict["reportList"] as List<object>);
                    //更新戰報表
                    pvpReportTabView.AddDatas(DataStore.player.PvpReportInfoList);
                    //並存到本機去
                    DataStore.player.SetLocalPvpReportList();

                    //手動檢查登入之後是否有PVP戰報通知
                    CheckRemindReport();
                }
                // Shown only if the Report tab is still the current one.
                tabObj.SetActive(currentKind == PvpViewKind.Report);

            }
            else if (result != Result.ERR_HANDLED)
            {
                SimpleMsgBox.ShowMsg(result);
            }
        });
    }

    #endregion

}
