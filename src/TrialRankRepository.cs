/*
 * Stores trial ranking lists by tier. The constructor parses today's lists from the server
 * response that TrialRankView.Create received. The previous day's lists are fetched on first
 * request and then cached. Each response carries up to four lists, under keys "topTenList1" to
 * "topTenList4", which map in order to LevelA through LevelD.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class TrialRankRepository : ITrialRankRepository
{
    /// <summary>
    /// Today's rows per tier, filled once in the constructor.
    /// </summary>
    Dictionary<TrialRankKind, List<TrialRankData>> dictDatas = new Dictionary<TrialRankKind, List<TrialRankData>>();

    /// <summary>
    /// The previous day's rows per tier, filled by the first successful request.
    /// </summary>
    Dictionary<TrialRankKind, List<TrialRankData>> dictLastDatas = new Dictionary<TrialRankKind, List<TrialRankData>>();
    private int playerRank;

    /// <summary>
    /// Set only after a successful response, so a failed request leaves the cache empty and the
    /// next call asks the server again.
    /// </summary>
    private bool isGetLastRankData = false;

    public TrialRankRepository(object data)
    {
        object arrRankList;

        Dictionary<string, object> map = data as Dictionary<string, object>;

        // A missing key leaves that tier out of the dictionary, and GetRankData then returns null
        // for it.
        if (map.TryGetValue("topTenList1", out arrRankList))
        {
            dictDatas.Add(TrialRankKind.LevelA, Util.toList<TrialRankData>(arrRankList as List<object>));
        }
        if (map.TryGetValue("topTenList2", out arrRankList))
        {
            dictDatas.Add(TrialRankKind.LevelB, Util.toList<TrialRankData>(arrRankList as List<object>));
        }
        if (map.TryGetValue("topTenList3", out arrRankList))
        {
            dictDatas.Add(TrialRankKind.LevelC, Util.toList<TrialRankData>(arrRankList as List<object>));
        }
        if (map.TryGetValue("topTenList4", out arrRankList))
        {
            dictDatas.Add(TrialRankKind.LevelD, Util.toList<TrialRankData>(arrRankList as List<object>));
        }

        object index = null;
        // Convert.ToInt32 accepts whichever numeric type the response holds.
        if (map.TryGetValue("selfRank", out index))
        {
            playerRank=Convert.ToInt32(index);
        }
    }

    /// <summary>
    /// Before the cache is filled it starts a request and returns null at once. The callback fills
    /// the cache and hands the kind's rows to onFetched.
    /// </summary>
    public IList<TrialRankData> GetLastDayRankData(TrialRankKind kind, Action<IList<TrialRankData>> onFetched)
    {
        List<TrialRankData> datas = null;

        // Once the cache is filled, rows are returned at once and onFetched is not called; a tier
        // absent from the response yields null.
        if (isGetLastRankData)
        {
            dictLastDatas.TryGetValue(kind, out datas);
            return datas;
        }

        ServerProxy.getRankingListYesterday((Result result, object data) =>
        {
            if (result == Result.SUCCEED)
            {
                object arrRankList;

                Dictionary<string, object> map = data as Dictionary<string, object>;

                if (map.TryGetValue("topTenList1", out arrRankList))
                {
                    dictLastDatas.Add(TrialRankKind.LevelA, Util.toList<TrialRankData>(arrRankList as List<object>));
                }
                if (map.TryGetValue("topTenList2", out arrRankList))
                {
                    dictLastDatas.Add(TrialRankKind.LevelB, Util.toList<TrialRankData>(arrRankList as List<object>));
                }
                if (map.TryGetValue("topTenList3", out arrRankList))
                {
                    dictLastDatas.Add(TrialRankKind.LevelC, Util.toList<TrialRankData>(arrRankList as List<object>));
                }
                if (map.TryGetValue("topTenList4", out arrRankList))
                {
                    dictLastDatas.Add(TrialRankKind.LevelD, Util.toList<TrialRankData>(arrRankList as List<object>));
                }

                // Because the flag is set before the rows are handed over, later calls read the
                // cache instead of requesting again.
                isGetLastRankData = true;

                // The method has already returned, so the rows go to onFetched.
                dictLastDatas.TryGetValue(kind, out datas);
                onFetched(datas);
            }
            else if (result != Result.ERR_HANDLED)
            {
                // On these failures onFetched is never called, so the view keeps the empty grid.
                SimpleMsgBox.ShowMsg(result);
            }
        });
        return datas;
    }

    public IList<TrialRankData> GetRankData(TrialRankKind kind)
    {
        List<TrialRankData> datas;
        // Returns null for a tier the response did not contain, which the view shows as an empty
        // list.
        if (dictDatas.TryGetValue(kind, out datas))
        {
            return datas;
        }
        return null;
    }
}
