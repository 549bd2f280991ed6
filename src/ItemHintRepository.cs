/*
 * Decides whether the player may enter a stage: by level for every kind, and for story stages also
 * by comparing the stage with the player's progress. On first use it builds a map from story tag
 * ID to sort index to stage ID from DataStore and reads the last cleared tag and sort index. It
 * moves to the next tag when the last cleared tag is complete and records the ID of the first
 * uncleared stage in the current tag. This snapshot is taken once per instance and is not
 * refreshed afterwards.
 */
using System.Collections.Generic;

public class ItemHintRepository : IItemHintRepository
{
    private Dictionary<int, Dictionary<int, int>> storyQuestStages = new Dictionary<int, Dictionary<int, int>>();

    //진행상태
    private int newStageTagID;      //   최근에 클리어한 스테이지의 태그 번호
    private int newStageSortIndex;  //최근에 클리어한 스테이지의 태그 번호 안의 스테이지 번호
    private int newStageID;         //최근에 클리어한 스테이지 번호

    /// <summary>
    /// Guards InitNewStoryStageData so the map and progress values are built only once per
    /// instance.
    /// </summary>
    private bool isInit;

    public ItemHintRepository() { }


    private QuestStageTag GetQuestStageTag(int tagID)
    {
        return DataStore.GetQuestStageTag(tagID);
    }

    private void InitNewStoryStageData()
    {
        if (isInit)
            return;
        isInit = true;
        storyQuestStages.Clear();

        foreach (KeyValuePair<int, QuestStageData> pair in DataStore.questStageData)
        {
            QuestStageTag tag = GetQuestStageTag(pair.Value.TagID);

            if (tag != null && tag.Kind == QuestPageType.Story)
            {
                Dictionary<int, int> stage;

                if (!storyQuestStages.TryGetValue(pair.Value.TagID, out stage))
                {
                    stage = new Dictionary<int, int>();
                    storyQuestStages.Add(pair.Value.TagID, stage);
                }

                // Dictionary.Add throws if two story stages in one tag share a SortIndex.
                stage.Add(pair.Value.SortIndex, pair.Value.ID);
            }
        }

        newStageTagID = DataStore.player.LastClearTagIdx;
        newStageSortIndex = DataStore.player.LastClearTagNum;

        SetStoryQuestStageTags();
        SetStoryQuestStageDatas(newStageTagID);
    }

    public bool CheckPlayerLvCanEnterStage(int lv)
    {
        // A level equal to the requirement passes; for example, level 10 meets a requirement of
        // 10.
        return DataStore.player.Level >= lv ? true : false;
    }

    public bool CheckCanEnterStage(int tag, int tagNum)
    {
        InitNewStoryStageData();

        // A stage counts as reachable when its tag comes before the next tag, or in the same tag
        // when tagNum is at most newStageSortIndex or names the stage newStageID.
        Dictionary<int, int> stages;
        int stageID;
        // Example with progress at tag 3, sort index 2: any tag-2 stage passes, tag 3 index 2
        // passes, and tag 3 index 3 passes only if that slot holds newStageID. Every tag above 3
        // fails.
        return ((newStageTagID > tag) || (newStageTagID == tag && (newStageSortIndex >= tagNum
            || (newStageID != 0 && storyQuestStages.TryGetValue(tag, out stages) && stages.TryGetValue(tagNum, out stageID) && stageID == newStageID))) ? true : false);
    }

    private void SetStoryQuestStageTags()
    {
        // When nothing has been cleared, the first key the map enumerates becomes the current tag.
        if (newStageTagID == 0)
        {
            foreach (KeyValuePair<int, Dictionary<int, int>> pair in storyQuestStages)
            {
                newStageTagID = pair.Key;
                break;
            }
        }
        else
        {
            Dictionary<int, int> tag;
            // A tag counts as finished when the cleared sort index equals its stage count, for
            // example 5 of 5. Progress then moves to the first enumerated key above it, with sort
            // index 0. If no larger key exists, the values are left unchanged.
            if (storyQuestStages.TryGetValue(newStageTagID, out tag) && newStageSortIndex == tag.Count)
            {
                foreach (KeyValuePair<int, Dictionary<int, int>> pair in storyQuestStages)
                {
                    if (pair.Key > newStageTagID)
                    {
                        newStageSortIndex = 0;
                        newStageTagID = pair.Key;
                        break;
                    }
                }
            }
        }
    }

    private void SetStoryQuestStageDatas(int tagID)
    {
        QuestStageTag tag = GetQuestStageTag(tagID);
        Dictionary<int, int> stages;

        if (tag != null && storyQuestStages.TryGetValue(tagID, out stages) && tag.Kind == QuestPageType.Story)
        {
            foreach (KeyValuePair<int, int> pair in stages)
            {
                // The first enumerated stage whose sort index is past the cleared one becomes
                // newStageID. If none is found it stays 0, which CheckCanEnterStage treats as no
                // extra reachable stage.
                if (tagID == newStageTagID && pair.Key > newStageSortIndex)
                {
                    newStageID = pair.Value;
                    break;
                }
            }
        }
    }
}
