/*
 * Drives the trial tower's main menu. Awake wires the rule, start and ranking buttons, hands a
 * music-loading coroutine to the View wrapper and subscribes to player changes. Start fills the
 * labels, asks the server for the player's rank and opens the reward panel if an extra reward is
 * pending. UpdateChallengeCount picks the static StageLv from the daily rank reward table and maps
 * it to a tier through GetTrialLevel; TrialEndView reads the same StageLv to reopen the selection.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

//无限关
public class TrialMainView : MonoBehaviour
{
    public UnityEngine.GameObject RuleBtn;
    public UnityEngine.GameObject StartTrialBtn;
    public UnityEngine.GameObject RankBtn; //排行

    public UILabel ChallengeCount; //挑戦回数
    public UILabel AddEffectCount; //効果アップ回数
    public UILabel DailyFloor;  //本日の階
    public UILabel NowRank; //現在順位
    public UILabel StageLevel; //該当試練階級

    /// <summary>
    /// Static, so it keeps its last value across panels; it stays 0 until UpdateChallengeCount
    /// first finds a match.
    /// </summary>
    public static int StageLv = 0;//通过传递关卡等级来配置用户挑战的等级

    // PVP结束奖励是否可领取
    private GameObject TrialRewardObj = null;

    public event Action OnRule;
    public event Action OnStartTrial;
    public event Action OnRank;

    /// <summary>
    /// Instantiates the panel under "UI Root"; each failed step logs and returns. No reference is
    /// kept, because the panel sets itself up in its own Awake and Start.
    /// </summary>
    public static void Create()
    {
        GameObject uiRoot = GameObject.Find("UI Root");
        if (uiRoot == null)
        {
            Util.LogError("UI Root not found.");
            return;
        }

        GameObject prefab = Resources.Load("UI/Trial/TrialMainPanel") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load TrialMainPanel prefab");
            return;
        }

        GameObject gObj = NGUITools.AddChild(uiRoot, prefab);
        if (gObj == null)
        {
            Util.LogError("could not instantiate TrialMainPanel");
            return;
        }
    }

    /// <summary>
    /// 依data上试练阶级
    /// </summary>
    /// <param name="StageLv">選択したステージ</param>
    /// <returns></returns>
    public static TrialLevelKind GetTrialLevel(int StageLv)
    {
        // The three table entries are upper bounds checked in order, so the first one greater than
        // StageLv decides the tier. With entries 10, 20 and 30, a StageLv of 15 gives Lv_B, and 30
        // or more gives Lv_D.
        int LvA = DataStore.GetConstantTabData(71);
        int LvB = DataStore.GetConstantTabData(72);
        int LvC = DataStore.GetConstantTabData(73);

        if (StageLv < LvA)
        { return TrialLevelKind.Lv_A; }
        else if (StageLv < LvB)
        { return TrialLevelKind.Lv_B; }
        else if (StageLv < LvC)
        { return TrialLevelKind.Lv_C; }
        else
        { return TrialLevelKind.Lv_D; }
    }


    public enum TrialLevelKind
    {
        Lv_A = 1,
        Lv_B = 2,
        Lv_C = 3,
        Lv_D = 4,
    }

    void Awake()
    {
        UIEventListener.Get(RuleBtn).onClick += ClickRuleBtn;
        UIEventListener.Get(StartTrialBtn).onClick += ClickStartTrialBtn;
        UIEventListener.Get(RankBtn).onClick += ClickRankBtn;
        IEnumerator downloadResource = preload();
        new View(gameObject, GlobalString.TrialTower, null, downloadResource);

        // Paired with the removal in OnDestroy.
        DataStore.player.onChanged += UpdateChallengeCount;
    }

    /// <summary>
    /// If App.CheckMusic reports the track, the coroutine ends at once. Otherwise it starts the
    /// load and yields one frame at a time until the callback sets musicLoaded, then plays the
    /// clip.
    /// </summary>
    System.Collections.IEnumerator preload()
    {
        AudioClip bgm = null;
        bool musicLoaded = false;

        string bgmStr = "Unlimited Stage";
        if (App.CheckMusic(bgmStr))
        {
            yield break;
        }
        else
        {
            AssetLoader.loadMusic(bgmStr, delegate(AudioClip clip)
            {
                bgm = clip;
                musicLoaded = true;
            });

            while (!musicLoaded)
            {
                yield return null;
            }
            App.playMusic(bgm);
        }
    }

    void OnDestroy()
    {
        DataStore.player.onChanged -= UpdateChallengeCount;

        if (TrialRewardObj != null)
        {
            Destroy(TrialRewardObj);

        }
    }

    void Start()
    {
        UpdateChallengeCount();

        //取得自己的排名
        ServerProxy.getMyRank((Result result, object data) =>
        {
            if (result == Result.SUCCEED)
            {
                object index = null;
                Dictionary<string, object> map = data as Dictionary<string, object>;
                // A missing "selfRank" key leaves the rank label unchanged.
                if (map.TryGetValue("selfRank", out index))
                {
                    SetRank(Convert.ToInt32(index));
                }
            }
        });

        // A positive item count opens the reward panel.
        if (DataStore.player.InfiniteBattleExtraReward.item > 0) //有奖励
        {
            TrialRewardObj = TrialRewardView.Create();
        }
    }

    /// <summary>
    /// 今日の挑战回数
    /// </summary>
    void UpdateChallengeCount()
    {
        ChallengeCount.text = string.Format(GlobalString.PvpDailyCount, DataStore.player.InfiniteBattleRemainContines);

        // Takes the key of the first entry, in the dictionary's enumeration order, that
        // CheckPrestigeRewardData accepts. If no entry is accepted, StageLv keeps its previous
        // value.
        foreach (KeyValuePair<int,PrestigeRewardData> sortedElem in DataStore.pvpDailyRankReward)
        {
            if (PvpRewardInfo.CheckPrestigeRewardData(sortedElem.Value))
            {
                StageLv = sortedElem.Key;
                break;
            }
        }


        string _Levelname = string.Empty;
        // No default case is needed, because GetTrialLevel returns only these four kinds.
        switch (GetTrialLevel(StageLv))
        {
            case TrialLevelKind.Lv_A:
                _Levelname = GlobalString.TrialLevelA;
                break;
            case TrialLevelKind.Lv_B:
                _Levelname = GlobalString.TrialLevelB;
                break;
            case TrialLevelKind.Lv_C:
                _Levelname = GlobalString.TrialLevelC;
                break;
            case TrialLevelKind.Lv_D:
                _Levelname = GlobalString.TrialLevelD;
                break;
        }
        StageLevel.text=string.Format(GlobalString.DailyTrial,_Levelname);

        //记录当天到达的最大阶层
        DailyFloor.text = string.Format(GlobalString.TrialTodayFloor, DataStore.player.InfiniteBattleTopFloor);
    }

    /// <summary>
    /// 试练ルール
    /// </summary>
    /// <param name="g"></param>
    void ClickRuleBtn(GameObject g)
    {
        TrialRuleView.Create();
    }

    /// <summary>
    /// 試練開始
    /// </summary>
    /// <param name="g"></param>
    void ClickStartTrialBtn(GameObject g)
    {
        App.playSound(AudioBox.instance.AdventureSound);

        // With no attempts left the start is refused; otherwise the selection opens at the current
        // StageLv.
        if (DataStore.player.InfiniteBattleRemainContines > 0)
        {
            TrialSelectView.Create(StageLv);
        }
        else
        {
            CentralMsg.ShowMsg(GlobalString.OutOfChallengeCount);
        }
    }

    /// <summary>
    /// 试练排行
    /// </summary>
    /// <param name="g"></param>
    void ClickRankBtn(GameObject g)
    {
        App.playSound(AudioBox.instance.Btn02Sound);
        TrialRankView.Create();
    }


    void SetRank(int rank)
    {
        // A rank of 999 leaves the label empty; any other value is formatted into TrialNowRank.
        if (rank != 999)
        {
            NowRank.text = String.Format(GlobalString.TrialNowRank, rank);
        }
        else
        {
            NowRank.text = string.Empty;
        }
    }

  

}
