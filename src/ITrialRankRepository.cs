/*
 * Rank lists for each trial tier. The last-day query both returns a list and takes a callback.
 */
using System.Collections.Generic;

public interface ITrialRankRepository {
    IList<TrialRankData> GetRankData(TrialRankKind kind);

    IList<TrialRankData> GetLastDayRankData(TrialRankKind kind, System.Action<IList<TrialRankData>> onFetched);
}
