/*
 * Supplies present box data from DataStore and sends claim requests through ServerProxy. Each
 * claim method calls the given action only when the server reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// プレゼントボックスが委譲し，データを保持するクラス
/// </summary>
public class GiftBoxRepository: IGiftBoxRepository
{     
    /// <summary>
    /// デイリーログインボーナスのList
    /// </summary>
    public List<DailyLoginRewardTabData> GetLoginRewardList()
    {
        var l_list = new List<DailyLoginRewardTabData>(DataStore.dailyLoginRewardTab.Count);
        var tempFormerDayList = new List<DailyLoginRewardTabData>();

        // Without daily reward data an empty list is returned, so the login tab shows no rows.
        if (DataStore.player.DailyReward == null) 
        {
            return l_list;
        }
        
        int l_dailyRewardCount = 0;
        
        // The cutoff is Day when today's reward is claimed and Day + 1 otherwise. Entries keyed
        // below the cutoff move to the end, keeping the dictionary's enumeration order. For
        // example, Day 2 unclaimed gives cutoff 3: keys 3 and up come first, then the keys below
        // 3.
        if (DataStore.player.CheckGotLoginReward())
        {
            l_dailyRewardCount = DataStore.player.DailyReward.Day;
        }
        else
        {
            l_dailyRewardCount = DataStore.player.DailyReward.Day + 1;
        }
        
        // まだ貰えてないやつらはリストの前に持ってく
        foreach(KeyValuePair<int, DailyLoginRewardTabData> kvp in DataStore.dailyLoginRewardTab)
        {
            if (kvp.Key < l_dailyRewardCount)
            {
                tempFormerDayList.Add(kvp.Value);
            }
            else
            {
                l_list.Add(kvp.Value);
            }

        }
        
        l_list.AddRange(tempFormerDayList);
        
        return l_list;
    }
    
    /// <summary>
    /// LV報酬のリスト．
    /// </summary>
    public List<LevelRewardTabData> GetLevelRewardList()
    {
        var l_list = new List<LevelRewardTabData>();

        foreach(KeyValuePair<int, LevelRewardTabData> kvp in DataStore.levelRewardTab)
        {
            l_list.Add(kvp.Value);
        }
        
        return l_list;
    }
    
    /// <summary>
    /// レベル報酬受け取り済みか
    /// </summary>
    public bool CheckHadGotLvReward(int lv)
    {
        return DataStore.player.CheckHadGotLevelReward(lv);
    }
    
    /// <summary>
    /// その日のログボ受け取り済みか
    /// </summary>
    public bool CheckHadGotLoginReward()
    {
        // Having no daily reward data counts as not yet claimed.
        if (DataStore.player.DailyReward == null)
        {
            return false;
        }
        
        return DataStore.player.CheckGotLoginReward();
    }

    public void SendServerGetLoginReward(DailyLoginRewardTabData data, Action act)
    {
        ServerProxy.giftboxDailyData(delegate(Result result)
        {
            // Any other result drops act, so the caller sees no change; a null act is allowed.
            if (result == Result.SUCCESS)
            {
                if (act != null)
                {
                    act();
                }
            }
        });
    }
    
    public void SendServerGetLevelReward(LevelRewardTabData data, Action act)
    {
        ServerProxy.giftboxLevelData(data.Level, delegate(Result result)
        {
            if (result == Result.SUCCESS)
            {
                if (act != null)
                {
                    act();
                }
            }
        });
    }
}
