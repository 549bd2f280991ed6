/*
 * One reward row in the PVP reward panel. SetData picks a setter by reward kind; the setter fills
 * the item slots and decides the label and button state from player data in DataStore. Score
 * rewards check a score threshold plus a per-day claim record. Prestige rewards compare the last
 * final rank with a bracket and show only a description. Rank rewards look up qualification and
 * claim lists. The claim button raises OnGetReward, and the tab view sends RewardID to the server;
 * after a successful claim, UpdateInfo marks the row as claimed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PvpRewardInfo : MonoBehaviour
{
    public UILabel RewardName;
    public UILabel GetRewardLabel;
    public UILabel Description;
    public GameObject GetRewardBtn;
    /// <summary>
    /// Must hold at least as many slots as the longest reward list, because the setters index it
    /// directly.
    /// </summary>
    public List<PvpRewardItem> rewardItems;
    public event Action OnGetReward;

    public PvpRewardKind RewardKind { get; private set; }
    /// <summary>
    /// This is the dictionary key passed in as index, and it is the ID sent back when the reward is
    /// claimed.
    /// </summary>
    public int RewardID { get; private set; }

    void Awake()
    {
        UIEventListener.Get(GetRewardBtn).onClick += (g) =>
        {
            App.playSound(AudioBox.instance.Take01Sound);

            if (OnGetReward != null)
                OnGetReward();
        };
    }

    void Start()
    {

    }
    /// <summary>
    /// 傳入資料
    /// </summary>
    public void SetData(PvpRewardKind kind, int index, object data)
    {
        // Kinds with no case leave the row unfilled. The caller must pass the data type that
        // matches the kind.
        RewardKind = kind;
        switch (kind)
        {
            case PvpRewardKind.Score:
                SetDailyScoreRewardData(index, data as DailyScoreRewardData);
                break;
            case PvpRewardKind.Prestige:
                SetPrestigeRewardData(index, data as PrestigeRewardData);
                break;
            case PvpRewardKind.Rank:
                SetRankRewardData(index, data as DailyScoreRewardData);
                break;
        }
    }

    /// <summary>
    /// 設定每日積分獎勵資料
    /// </summary>
    void SetDailyScoreRewardData(int index, DailyScoreRewardData data)
    {
        // For score rewards the key is also the score threshold compared with the player's Score.
        RewardID = index;
        RewardName.text = data.RewardName;
        // The button starts disabled; only the claim check below turns it on.
        Util.enableButton(GetRewardBtn, false);

        for (int i = 0; i < data.Rewards.Length; i++)
        {
            //設定道具資料
            rewardItems[i].SetData(data.Rewards[i]);
            rewardItems[i].gameObject.SetActive(true);

            UIEventListener.Get(rewardItems[i].gameObject).onClick += OnItemClick;

            //設定獲得獎勵文字
            if (CheckDailyScoreRewardData(index))
            {
                if (CheckDailyScoreRewardGotPresent(index))
                {
                    GetRewardLabel.text = GlobalString.PvpRewardReceived;
                    Util.enableButton(GetRewardBtn, false);
                }
                else
                {
                    GetRewardLabel.text = GlobalString.PvpGetReward;
                    Util.enableButton(GetRewardBtn, true);
                }
            }
            else
            {
                GetRewardLabel.text = GlobalString.ScoreNotEnough;
                Util.enableButton(GetRewardBtn, false);
            }
        }
    }

    /// <summary>
    /// True when the player's score reaches the threshold. For example, index 100 with Score 100
    /// gives true and Score 99 gives false.
    /// </summary>
    public static bool CheckDailyScoreRewardData(int index)
    {
        if (DataStore.player.Score >= index)
            return true;

        return false;
    }

    /// <summary>
    /// 每日積分獎勵今日是否已領取
    /// </summary>
    public static bool CheckDailyScoreRewardGotPresent(int index)
    {
        long value;
        // A reward counts as claimed only if its stored claim time falls on the same calendar date
        // as the server time. A claim from an earlier date counts as unclaimed, so the reward can
        // be claimed again each day.
        if (DataStore.player.PVPGotDailyPresents.TryGetValue(index, out value))
        {
            if (Util.longToDateTime(value).Date == Util.longToDateTime(DataStore.serverTime).Date)
                return true;
        }

        return false;
    }

    /// <summary>
    /// 設定每日榮譽獎勵資料
    /// </summary>
    void SetPrestigeRewardData(int index, PrestigeRewardData data)
    {
        RewardID = index;
        RewardName.text = data.RankName;
        Util.enableButton(GetRewardBtn, false);

        for (int i = 0; i < data.Rewards.Count; i++)
        {
            //設定道具資料
            rewardItems[i].SetData(data.Rewards[i]);
            rewardItems[i].gameObject.SetActive(true);

            UIEventListener.Get(rewardItems[i].gameObject).onClick += OnItemClick;

            //設定獎勵描述與按鈕
            if (data.RankLowest == 0)
            {
                Description.text = string.Format("{0}" + GlobalString.Text_Below, data.RankHighest);
            }
            else
            {
                if (data.RankLowest == data.RankHighest)
                {
                    Description.text = string.Format("{0}", data.RankHighest);
                }
                else
                {
                    Description.text = string.Format("{0}-{1}", data.RankHighest, data.RankLowest);
                }
            }

            if (CheckPrestigeRewardData(data))
            {
                // NGUI colour markup turns the text green when the player's last final rank falls
                // inside the bracket.
                Description.text = string.Format("[00FF00]{0}[-]", Description.text);
            }

            Description.gameObject.SetActive(true);
            // Prestige rows never show a claim button, only the description.
            GetRewardBtn.SetActive(false);
        }
    }

    /// <summary>
    /// 檢查昨日榮譽結算領取獎勵
    /// </summary>
    public static bool CheckPrestigeRewardData(PrestigeRewardData data)
    {
        // An open bracket matches any last final rank equal to or greater than RankHighest; for
        // example, RankHighest 51 matches 51 and above. Otherwise both bounds are inclusive, so
        // bracket 1 to 10 matches 5 but not 11.
        if (data.RankLowest == 0)
        {
            if (DataStore.player.LastFinalRank >= data.RankHighest)
                return true;
        }
        else
        {
            if (DataStore.player.LastFinalRank <= data.RankLowest && DataStore.player.LastFinalRank >= data.RankHighest)
                return true;
        }

        return false;
    }

    /// <summary>
    /// 是否已經領取過昨日榮譽戰排名結算並且給予獎勵
    /// </summary>
    public static bool CheckPrestigeRewardDataGotPresent()
    {
        // Claimed when the recorded claim time is on the same date as the server time.
        if (Util.longToDateTime(DataStore.player.GotLastFinalRankPresentTime).Date == Util.longToDateTime(DataStore.serverTime).Date)
            return true;

        return false;
    }

    /// <summary>
    /// 設定排名獎勵資料
    /// </summary>
    void SetRankRewardData(int index, DailyScoreRewardData data)
    {
        RewardID = index;
        RewardName.text = data.RewardName;

        for (int i = 0; i < data.Rewards.Length; i++)
        {
            //設定道具資料
            rewardItems[i].SetData(data.Rewards[i]);
            rewardItems[i].gameObject.SetActive(true);

            UIEventListener.Get(rewardItems[i].gameObject).onClick += OnItemClick;
        }

        //設定獲得獎勵文字
        if (CheckRankRewardData(index) > -1)
        {
            if (CheckRankRewardDataGotPresent(index) > -1)
            {
                GetRewardLabel.text = GlobalString.PvpRewardReceived;
                Util.enableButton(GetRewardBtn, false);
            }
            else
            {
                GetRewardLabel.text = GlobalString.PvpGetReward;
                Util.enableButton(GetRewardBtn, true);
            }
        }
        else
        {
            // Without qualification the row still shows the get-reward text, but the button is
            // disabled.
            GetRewardLabel.text = GlobalString.PvpGetReward;
            Util.enableButton(GetRewardBtn, false);
        }
    }

    public static int CheckRankRewardData(int index)
    {
        return DataStore.player.GotRankQualifications.FindIndex(t => t == index);
    }

    /// <summary>
    /// 排名獎勵是否已領取
    /// </summary>
    public static int CheckRankRewardDataGotPresent(int index)
    {
        return DataStore.player.GotRankPresents.FindIndex(t => t == index);
    }

    /// <summary>
    /// 更新獎勵資訊
    /// </summary>
    public void UpdateInfo()
    {
        // Marks the row as claimed without rechecking DataStore.
        GetRewardLabel.text = GlobalString.PvpRewardReceived;
        Util.enableButton(GetRewardBtn, false);
    }

    void OnItemClick(GameObject g)
    {
        // Shows the hint only when the clicked object carries a PvpRewardItem.
        PvpRewardItem rewardItem = g.GetComponent<PvpRewardItem>();
        if (rewardItem != null)
            ItemHintView.CreateShowDataByID(rewardItem.ItemID, 1, 0, null, false);
    }
}
