/*
 * One tab of the PVP reward panel. Awake picks a repository by the serialized RewardKind and sets
 * the header to the current score or, once rank data is loaded, the current rank. It then builds a
 * RewardTabPresenter, which fills the grid at once through AddRewardData. Each row's claim button
 * is forwarded as OnGetReward with that row's RewardID. On success, UpdateReward raises
 * OnUpdatePvpRewardView and marks the matching row as claimed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RewardTabView : MonoBehaviour, IRewardTabView
{
    public UILabel Descrption;
    public UILabel valueLbl;
    public GameObject RewardInfoPrefab;
    /// <summary>
    /// Must be set in the prefab, because Awake reads it to choose the repository and PvpRewardView
    /// finds tabs by it.
    /// </summary>
    public PvpRewardKind RewardKind;

    public UIGrid grid;
    public UIScrollView scrollView;

    public event Action<int> OnGetReward;

    List<GameObject> rewardInfos = new List<GameObject>();

    public event Action OnUpdatePvpRewardView;
    void Awake()
    {
        IRewardRepository repository = null;
        switch (RewardKind)
        {
            case PvpRewardKind.Score:
                repository = new ScoreRewardRepository();
                valueLbl.text = string.Format(GlobalString.Text_CurPoint+":"+DataStore.player.Score.ToString());
                break;
            case PvpRewardKind.Prestige:
                repository = new PrestigeRewardRepository();
                // The rank label stays hidden until PvpView has stored the player's rank entry in
                // selfdataTmp.
                NGUITools.SetActive(valueLbl.cachedGameObject, false);
                if (DataStore.player.selfdataTmp != null)
                {
                    NGUITools.SetActive(valueLbl.cachedGameObject, true);
                    valueLbl.text = string.Format(GlobalString.Text_NowRank + ":" + DataStore.player.selfdataTmp.Rank.ToString());
                }
                break;
            case PvpRewardKind.Rank:
                repository = new RankRewardRepository();
                NGUITools.SetActive(valueLbl.cachedGameObject, false);
                if (DataStore.player.selfdataTmp != null)
                {
                    NGUITools.SetActive(valueLbl.cachedGameObject, true);
                    valueLbl.text = string.Format(GlobalString.Text_NowRank + ":" + DataStore.player.selfdataTmp.Rank.ToString());
                }
                break;
        }

        // The presenter is not stored in a field. It stays reachable through the handlers it adds
        // to this view's and the repository's events.
        RewardTabPresenter presenter = new RewardTabPresenter(this, repository);
    }

    void Start()
    {

    }
    public void AddRewardData(object data)
    {
        // Null data adds no rows.
        if (data == null)
            return;

        switch (RewardKind)
        {
            case PvpRewardKind.Score:
                // Score and Rank tables are cast to Dictionary<int, DailyScoreRewardData>. A table
                // of another type becomes null, and AddReward then adds nothing.
                AddReward(data as Dictionary<int, DailyScoreRewardData>);
                break;
            case PvpRewardKind.Prestige:
                AddReward(data as Dictionary<int, PrestigeRewardData>);
                break;
            case PvpRewardKind.Rank:
                AddReward(data as Dictionary<int, DailyScoreRewardData>);
                break;
        }
    }

    public void UpdateReward(int rewardID)
    {
        // Raised on every successful claim before the row is updated. Only the first row with that
        // RewardID is changed.
        if (OnUpdatePvpRewardView != null)
            OnUpdatePvpRewardView();

        for (int i = 0; i < rewardInfos.Count; i++)
        {
            PvpRewardInfo info = rewardInfos[i].GetComponent<PvpRewardInfo>();
            if (info.RewardID == rewardID)
            {
                info.UpdateInfo();
                break;
            }
        }
    }

    void AddReward<T>(Dictionary<int, T> datas)
    {
        if (datas == null) return;

        // One row is added per entry, in dictionary order, and the key becomes the row's RewardID.
        foreach (var kv in datas)
        {
            GameObject rewardObject = NGUITools.AddChild(grid.gameObject, RewardInfoPrefab);
            if (rewardObject)
            {
                PvpRewardInfo rewardInfo = rewardObject.GetComponent<PvpRewardInfo>();
                if (rewardInfo)
                {
                    rewardInfo.SetData(RewardKind, kv.Key, kv.Value);
                    // rewardInfo is declared inside the loop, so each handler captures its own row
                    // and reports that row's ID.
                    rewardInfo.OnGetReward += () =>
                    {
                        if (OnGetReward != null)
                            OnGetReward(rewardInfo.RewardID);
                    };
                }

                rewardInfos.Add(rewardObject);
            }
        }

        // Repositions the grid and scrolls back to the start once all rows exist.
        grid.repositionNow = true;
        scrollView.ResetPosition();
    }

}
