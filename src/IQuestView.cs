/*
 * Declares the quest screen: events report tab, tag and stage picks and reward claims, while
 * methods fill, clear, show and hide the stage tag and quest lists. Hide and show methods take an
 * optional onHotweenComplete Action.
 */
using System;
using System.Collections.Generic;

public interface IQuestView {

    event Action<QuestPageType> OnChangeTab;
    event Action<int> OnPickQuest;
    event Action<int> OnPickQuestTag;
    event Action OnBack;
    event Action OnShow;

    event Action OnGetClearReward;
    event Action OnGetPerfectClearReward;

    event Action<int> OnPickActivityStageTag;
    event Action OnEnterNewStageTag;

    /// <summary>
    /// Stage tags and quests each have an add, clear, hide and show method; activity stages have
    /// only add and clear, and are shown through ShowActivityStage and TweenActivityContent.
    /// </summary>
    void AddStageTags(IList<QuestStageTag> stageTags);

    void AddActivityStageTags(IList<ActivityStageTagData> stageTags);
    void AddActivityStages(IList<QuestStageData> stageDatas, string stageBanner);

    void ClearActivityStage();
    void ClearStageTags();
    void HideStageTags(Action onHotweenComplete = null);
    void ShowStageTags(Action onHotweenComplete = null);


    /// <summary>
    /// Unlike AddStageTags, this also takes the page type.
    /// </summary>
    void AddQuests(QuestPageType kind, IList<QuestStageData> quests);
    void ClearQuests();
    void HideQuests(Action onHotweenComplete = null);
    void ShowQuests(Action onHotweenComplete = null);

    void ChangeBackground(string filename);
    void SetBackground(string filename);
    void SetTitle(string title);

    void ShowUIRoot(Action onHotweenComplete = null);
    void HideUIRoot(Action onHotweenComplete = null);

    void Close();

    void HideBackTitle();

    void SetActivePageBtn(QuestPageType pageType);

    void ShowPages(bool b);

    void SetNewStageTag(int tagID);
    void SetNewStage(int stageID);

    /// <summary>
    /// Take IList&lt;int&gt;, the type returned by IQuestRepository's GetPerfectStageTag and
    /// GetClearStageTag.
    /// </summary>
    void SetPerfectStageTag(IList<int> perfectStageTags);
    void SetClearStageTag(IList<int> stageTags);
    void ShowGetRewardBtn(bool b);
    void SetGetClear(bool b);
    void SetGetPerfectClear(bool b);


    void ShowActivityStage(bool b);

    void TweenActivityContent(SlideKind kind, Action onComplete = null);

    void PagesEnable(bool b);

    void SetFromBg();

    void RunNewbie();
}
