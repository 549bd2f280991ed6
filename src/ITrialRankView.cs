/*
 * Rank screen contract: tab, member-view (two strings) and last-day events go out, while rank
 * lists and button text come in.
 */
using System;
using System.Collections.Generic;

public interface ITrialRankView {
    event Action<TrialRankKind> OnTab;
    event Action<string, string> OnViewMember;
    event Action OnLastDayRanking;

    void SetDatas(TrialRankKind kind, IList<TrialRankData> datas);

    void SetRankBtn(string s);
}
