/*
 * Declares an explore quest view that receives quest stage data through AddQuests.
 */
using System.Collections.Generic;

public interface IExploreQuestListView {

    void AddQuests(IList<QuestStageData> quests);
}
