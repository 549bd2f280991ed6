/*
 * Mediates between the ranking panel and its repository. It remembers the current tab and whether
 * today's or the previous day's ranking is shown. Tab clicks and the toggle button both end in
 * SwitchTab, which reads the matching list and passes it to the view. Party requests fetch the
 * chosen player's team from the server.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrialRankPresenter
{
    public ITrialRankView view;
    public ITrialRankRepository repository;

    private TrialRankKind rankKind;
    /// <summary>
    /// Starts on today's ranking; only LastDayRanking flips it.
    /// </summary>
    private bool isTodayRank = true;

    public TrialRankPresenter(ITrialRankView view, ITrialRankRepository repository)
    {
        this.view = view;
        this.view.OnTab += SwitchTab;
        this.view.OnViewMember += ViewMember;
        this.view.OnLastDayRanking += LastDayRanking;


        this.repository = repository;
    }

    void SwitchTab(TrialRankKind kind)
    {
        rankKind = kind;
        if (isTodayRank)
        {
            view.SetDatas(rankKind, repository.GetRankData(rankKind));
        }
        else
        {
            // Before the previous day's data is cached, this call returns null, so SetDatas first
            // clears the grid and the callback fills it when the server answers. Once the data is
            // cached, the rows come back directly and the callback is not used.
            view.SetDatas(rankKind, repository.GetLastDayRankData(rankKind, (datas) => view.SetDatas(kind, datas)));
        }
    }

    void ViewMember(string accountID, string playerName)
    {
        ServerProxy.getPVPPlayerTeamInfo(accountID, (Result result, object data) =>
        {
            if (result == Result.SUCCEED)
            {
                Dictionary<string, object> map = data as Dictionary<string, object>;
                object Cards;
                // The team is shown only when the response carries "TeamCards".
                if (map.TryGetValue( "TeamCards", out Cards))
                {
                    List<CardInfo> listCardInfo = Util.toList<CardInfo>(Cards as List<object>);
                    PvpMemberView.Create(accountID, playerName, listCardInfo);
                }
            }
            else if (result != Result.ERR_HANDLED)
            {
                SimpleMsgBox.ShowMsg(result);
            }
        });
    }

    private void LastDayRanking()
    {        
        // After the flip, the button shows the other mode's name, so on today's list it reads the
        // previous-day label.
        isTodayRank = !isTodayRank;

        if ( isTodayRank)
        {
            view.SetRankBtn(GlobalString.Test_LastDayRank);
        }
        else
        {
            view.SetRankBtn(GlobalString.TodayTrialRank);
        }

        SwitchTab(rankKind);
    }
}
