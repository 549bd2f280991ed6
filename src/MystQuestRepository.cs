using System.Collections.Generic;

/// <summary>
/// The mystery quests: the stages found while exploring, while they are still open.
/// </summary>
public class MystQuestRepository
{
	public IList<QuestStageData> GetQuestStageDatas()
	{
		List<QuestStageData> datas = new List<QuestStageData>();
		foreach (KeyValuePair<int, long> stage in DataStore.player.Explore.Stage)
		{
			QuestStageData data = DataStore.GetQuestStageData(stage.Key);
			if (data != null && DataStore.player.CheckExploreStageOpen(stage.Value))
				datas.Add(data);
		}
		return datas;
	}
}
