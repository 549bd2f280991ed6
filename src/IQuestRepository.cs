/*
 * Supplies quest stage tags and stages by page type, and reports new, clear and perfect state by
 * tag ID.
 */
using System.Collections.Generic;

public interface IQuestRepository {

    IList<QuestStageTag> GetQuestStageTags(QuestPageType pageType);
    IList<QuestStageData> GetQuestStageDatas(QuestPageType pageType, int stageTagID);
    QuestStageTag GetQuestStageTag(int tagID);
    QuestStageData GetQuestStageData(int stageID);

    int GetNewStageTagID();
    int GetNewStageID();

    IList<int> GetPerfectStageTag();
    IList<int> GetClearStageTag();

    /// <summary>
    /// Rewards are checked in pairs: CanGet... for whether a reward can be claimed, and IsGet...
    /// for whether it has been claimed, each for clear and perfect rewards.
    /// </summary>
    bool CanGetPerfectClearReward(int stageTagID);
    bool CanGetClearReward(int stageTagID);

    bool IsGetPerfectReward(int stageTagID);
    bool IsGetClearReward(int stageTagID);

    int GetChallengeCount(int stageID);


    IList<ActivityStageTagData> GetActivityStageTags();
    ActivityStageTagData GetActivityStageTag(int stageTagID);
}
