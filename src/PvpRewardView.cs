/*
 * The PVP reward panel. Create places it under UI Root, Awake wires the tab and close buttons, and
 * Start opens the score tab and refreshes all three tab reminder markers. Each tab's content is
 * built from its prefab the first time the tab is selected, and it is hooked so a successful claim
 * reruns that tab's reminder check. The content is then kept in tabViews and only toggled on later
 * selections. Every reminder check raises OnUpdatePvpView so an outer view can refresh its own
 * marker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PvpRewardView : MonoBehaviour
{
    public List<PvpRewardTab> TabBtns;
    public GameObject CloseBtn;
    public GameObject ScoreTabPrefab;
    public GameObject PrestigeTabPrefab;
    public GameObject RankTabPrefab;
    /// <summary>
    /// 日積分頁籤提示
    /// </summary>
    public GameObject RemindScoreTabObj;
    /// <summary>
    /// 昨日榮譽頁籤提示
    /// </summary>
    public GameObject RemindPrestigeTabObj;
    /// <summary>
    /// 聯盟排名頁籤提示
    /// </summary>
    public GameObject RemindRankTabObj;

    List<GameObject> tabViews = new List<GameObject>();
    public event Action<PvpRewardKind> OnTab;

    IView view;
    public event Action OnUpdatePvpView;
    /// <summary>
    /// 創建
    /// </summary>
    public static GameObject Create()
    {
        // Logs and returns null if UI Root, the prefab or the instance is missing, so callers must
        // check the result.
        GameObject root = GameObject.Find("UI Root");
        if (root == null)
        {
            Util.LogError("UI Root not found.");
            return null;
        }

        GameObject prefab = Resources.Load("UI/PVP/PvpRewardPanel") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load PvpRewardPanel prefab");
            return null;
        }

        GameObject g = NGUITools.AddChild(root, prefab);
        if (g == null)
        {
            Util.LogError("could not instantiate PvpRewardPanel");
            return null;
        }

        return g;
    }

    void Awake()
    {
        for (int i = 0; i < TabBtns.Count; i++)
        {
            // Replaces each tab's OnTab so that selecting a tab plays a sound and then switches
            // the content.
            TabBtns[i].OnTab = ((kind) =>
            {
                App.playSound(AudioBox.instance.Btn02Sound);
                SetViewKind(kind);
            });
        }

        UIEventListener.Get(CloseBtn).onClick += ClickClose;
        // Close goes through this wrapper, which is given an empty title.
        view = new View(gameObject, string.Empty);
    }

    void Start()
    {
        SetViewKind(PvpRewardKind.Score);
        CheckRemindScoreTab();
        CheckRemindPrestigeTab();
        CheckRemindRankTab();
    }

    void SetViewKind(PvpRewardKind kind)
    {
        //選中TAB按鈕
        for (int i = 0; i < TabBtns.Count; i++)
        {
            PvpRewardTab btn = TabBtns[i].GetComponent<PvpRewardTab>();
            if (btn != null)
            {
                btn.SetSelect(btn.Kind == kind);
            }
        }

        //關閉tab頁
        for (int i = 0; i < tabViews.Count; i++)
        {
            // Every tab built so far is hidden before the chosen one is shown or created.
            tabViews[i].SetActive(false);
        }

        //挑選一個視圖
        GameObject tabObj = GetTabView(kind);
        //判斷是否已存在
        if (tabObj != null)
        {
            // An existing instance is reused instead of built again.
            tabObj.SetActive(true);
            return;
        }

        // Each prefab's RewardTabView must carry the matching RewardKind, because GetTabView looks
        // tabs up by that field. Otherwise a new copy would be built on every selection.
        switch (kind)
        {
            case PvpRewardKind.Score:
                tabObj = NGUITools.AddChild(this.gameObject, ScoreTabPrefab);
                RewardTabView scoreView = tabObj.GetComponent<RewardTabView>();
                if (scoreView != null)
                {
                    scoreView.OnUpdatePvpRewardView += CheckRemindScoreTab;
                }
                break;
            case PvpRewardKind.Prestige:
                tabObj = NGUITools.AddChild(this.gameObject, PrestigeTabPrefab);
                RewardTabView prestigeView = tabObj.GetComponent<RewardTabView>();
                if (prestigeView != null)
                {
                    prestigeView.OnUpdatePvpRewardView += CheckRemindPrestigeTab;
                }
                break;
            case PvpRewardKind.Rank:
                tabObj = NGUITools.AddChild(this.gameObject, RankTabPrefab);
                RewardTabView rankView = tabObj.GetComponent<RewardTabView>();
                if (rankView != null)
                {
                    rankView.OnUpdatePvpRewardView += CheckRemindRankTab;
                }
                break;
        }

        // The new tab is kept so later selections reuse it.
        tabViews.Add(tabObj);
    }

    /// <summary>
    /// 取得視圖
    /// </summary>
    GameObject GetTabView(PvpRewardKind kind)
    {
        for (int i = 0; i < tabViews.Count; i++)
        {
            // Matching uses the RewardKind field on the stored tab, not the kind that was used to
            // create it.
            RewardTabView obj = tabViews[i].GetComponent<RewardTabView>();

            if (obj.RewardKind == kind)
                return tabViews[i];
        }

        return null;
    }

    void ClickClose(GameObject g)
    {
        App.playSound(AudioBox.instance.Close01Sound);

        view.Close();
    }

    /// <summary>
    /// 檢查積分獎勵提示
    /// </summary>
    void CheckRemindScoreTab()
    {
        // The marker is cleared first and then set only while RemindManager reports something
        // claimable, so it reflects the state after each claim.
        NGUITools.SetActive(RemindScoreTabObj, false);

        if (RemindManager.instance.CheckPvpDailyScoreRewardRemind())
        {
            NGUITools.SetActive(RemindScoreTabObj, true);
        }

        // Raised after each check, so Start raises it three times.
        if (OnUpdatePvpView != null) OnUpdatePvpView();
    }

    /// <summary>
    /// 檢查榮譽獎勵提示
    /// </summary>
    void CheckRemindPrestigeTab()
    {
        NGUITools.SetActive(RemindPrestigeTabObj, false);

        if (RemindManager.instance.CheckPvpDailyRankRewardRemind())
        {
            NGUITools.SetActive(RemindPrestigeTabObj, true);
        }

        if (OnUpdatePvpView != null) OnUpdatePvpView();
    }

    /// <summary>
    /// 檢查排名獎勵提示
    /// </summary>
    void CheckRemindRankTab()
    {
        NGUITools.SetActive(RemindRankTabObj, false);

        if (RemindManager.instance.CheckPvpRankRewardRemind())
        {
            NGUITools.SetActive(RemindRankTabObj, true);
        }

        if (OnUpdatePvpView != null) OnUpdatePvpView();
    }
}
