/*
 * Drives the quest-selection screen through IQuestView. The constructor subscribes to the view's
 * events, Init is a coroutine that preloads backgrounds and sets the title, and InitFinish
 * restores the last page and stage tag. Each page has two display levels, a list of stage tags and
 * the stages of one tag, tracked in displayType; Back and OnShowView branch on it. The static
 * pageType and LastStageTagId outlive each presenter, so a new screen reopens where the last one
 * left off until Reset clears them. Reward buttons open ClearRewardView panels for the tag last
 * picked through PickQuestTag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestPresenter
{

    IQuestRepository repository;
    private IQuestView mView;
    /// <summary>
    /// Static, so the current page survives between presenter instances; Reset sets it back to
    /// Story.
    /// </summary>
    public static QuestPageType pageType;

    /// <summary>
    /// StageTag while a list of tags is shown, StageData once one tag's stages are shown. Back,
    /// OnShowView and ChangePage branch on it.
    /// </summary>
    private DisplayType displayType;
    //Current StageTag Data
    private int stageTagID;
    private QuestStageTag questStageTag;

    public QuestPresenter(IQuestView view) :
        this(view, new QuestRepository())
    {

    }

    /// <summary>
    /// Last tag whose stages were opened, also static. -1 means none, and ReturnLastPage uses it to
    /// reopen that tag.
    /// </summary>
    public static int LastStageTagId = -1;
    public QuestPresenter(IQuestView view, IQuestRepository repository)
    {
        mView = view;
        mView.OnGetClearReward += GetClearReward;
        mView.OnGetPerfectClearReward += GetPerfectClearReward;
        mView.OnChangeTab += ChangePage;
        mView.OnPickQuestTag += PickQuestTag;
        mView.OnPickQuest += PickQuest;
        mView.OnBack += Back;
        mView.OnShow += OnShowView;
        mView.OnPickActivityStageTag += OnPickActivityStageTag;
        mView.OnEnterNewStageTag += EnterNewStageTag;
        this.repository = repository;
    }

    /// <summary>
    /// Shows the loading icon while one group loads the three fixed page backgrounds, each stage
    /// tag background of the current page and each activity banner. The inner wait enumerator is
    /// stepped by hand and its Current re-yielded, so this coroutine advances with it. After one
    /// extra frame the icon is hidden and the title, tab and background are set for pageType.
    /// </summary>
    public IEnumerator Init()
    {
        LoadingTransition.ShowLoadingIcon(true, false);
        // preload all stage backgrounds
        var group = new CallbackGroup()
         .add<string, Texture2D>(AssetLoader.loadStageBackground, "UI_BG_ACTIVITY", (t) => t != null)
         .add<string, Texture2D>(AssetLoader.loadStageBackground, "UI_BG_ADVENTURE", (t) => t != null)
         .add<string, Texture2D>(AssetLoader.loadStageBackground, "UI_BG_story", (t) => t != null)
         ;

        IList<QuestStageTag> tags = repository.GetQuestStageTags(pageType);
        foreach (QuestStageTag stageTag in tags)
            group.add<string, Texture2D>(AssetLoader.loadStageBackground, stageTag.BGImage, (t) => t != null);

        IList<ActivityStageTagData> actStageTags = repository.GetActivityStageTags();
        foreach (var stageTag in actStageTags)
            group.add<string, Texture2D>(AssetLoader.loadUiBackground, stageTag.StageBanner, (t) => t != null);
        // waits until all elements of the group completed (completed: must become not null and pass the condition test)
        System.Collections.IEnumerator wait = AssetLoader.waitGroupComplete(group);
        while (wait.MoveNext())
            yield return wait.Current;

        yield return null;

        LoadingTransition.ShowLoadingIcon(false, false);

        mView.SetTitle(GlobalString.QuestList);
        mView.SetActivePageBtn(pageType);
        SetBackground(pageType);
    }

    /// <summary>
    /// Non-activity pages need the UI root shown before the last page is restored; for Activity,
    /// ChangePage hides the root instead.
    /// </summary>
    public void InitFinish()
    {
        if (pageType != QuestPageType.Activity)
        {
            mView.ShowUIRoot(null);
            ReturnLastPage();
        }
        else
            ReturnLastPage();

    }


    /// <summary>
    /// Uses the stageTagID stored by the last PickQuestTag.
    /// </summary>
    void GetClearReward()
    {
        ClearRewardView.CreateClearPanel(stageTagID, () =>
        {
            mView.SetGetClear(true);
        });
    }

    void GetPerfectClearReward()
    {
        ClearRewardView.CreatePerfectClearPanel(stageTagID, () =>
        {
            mView.SetGetPerfectClear(true);
        });
    }

    /// <summary>
    /// Rebuilds the tag list for pageType and shows it, then runs the newbie guide and onComplete
    /// once the show finishes. With no tags, onComplete runs at once. Clear and perfect markers are
    /// updated and the reward button is hidden in every case.
    /// </summary>
    void ChangeStageTag(System.Action onComplete = null)
    {
        IList<QuestStageTag> stageTags = repository.GetQuestStageTags(pageType);
        if (stageTags.Count > 0)
        {
            QuestStageTag stageTag = stageTags[stageTags.Count - 1];
            if (stageTag != null)
            {
                mView.ClearStageTags();
                mView.AddStageTags(stageTags);
                mView.SetNewStageTag(repository.GetNewStageTagID());

                mView.ShowStageTags(() =>
                {
                    mView.RunNewbie();
                    if (onComplete != null)
                        onComplete();
                });
            }
        }
        else if (onComplete != null)
            onComplete();

        mView.SetClearStageTag(repository.GetClearStageTag());
        mView.SetPerfectStageTag(repository.GetPerfectStageTag());
        mView.ShowGetRewardBtn(false);

    }

    /// <summary>
    /// Page tabs stay disabled until the incoming content finishes its transition. The switch reads
    /// the previous displayType to choose which list to hide, and only afterwards is it reset to
    /// StageTag, before any hide callback runs.
    /// </summary>
    void ChangePage(QuestPageType page)
    {
        pageType = page;
        mView.PagesEnable(false);
        switch (pageType)
        {

            case QuestPageType.Activity:
                mView.HideQuests(null);
                mView.HideStageTags(null);
                mView.HideUIRoot(null);
                mView.ClearActivityStage();
                mView.AddActivityStageTags(repository.GetActivityStageTags());
                mView.TweenActivityContent(SlideKind.In, () => { mView.PagesEnable(true); });
                mView.ShowActivityStage(true);
                break;
            case QuestPageType.Story:
            case QuestPageType.Special:
                mView.ShowActivityStage(false);
                mView.ShowUIRoot(null);
                if (displayType == DisplayType.StageTag)
                {
                    mView.HideStageTags(() =>
                    {
                        ChangeStageTag(() => { mView.PagesEnable(true); });
                    });
                }
                else
                {
                    mView.HideQuests(() =>
                    {
                        ChangeStageTag(() => { mView.PagesEnable(true); });
                    });
                }

                break;
        }

        displayType = DisplayType.StageTag;

        mView.SetTitle(GlobalString.QuestList);
        mView.SetActivePageBtn(pageType);
        mView.ShowGetRewardBtn(false);
        SetBackground(page);
    }

    /// <summary>
    /// stageTagID is set before the checks, so a tag the player is too low in level for still
    /// changes the tag the reward buttons use; displayType changes only when the stages show.
    /// </summary>
    void PickQuestTag(int stageTagID)
    {
        this.stageTagID = stageTagID;

        questStageTag = repository.GetQuestStageTag(stageTagID);


        if (questStageTag == null)
            return;

        if (DataStore.player.Level < questStageTag.StageLevel)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            CentralMsg.ShowMsg(string.Format(GlobalString.Text_LevelNeedsToBe, questStageTag.StageLevel), null);
            return;
        }

        // Recorded only after the level check, so ReturnLastPage never reopens a refused tag.
        LastStageTagId = stageTagID;
        displayType = DisplayType.StageData;
        mView.ChangeBackground(questStageTag.BGImage);
        mView.SetTitle(questStageTag.Name);
        // The quest list is rebuilt only after the tag list has finished hiding.
        mView.HideStageTags(() =>
        {
            mView.ClearQuests();
            mView.AddQuests(pageType, repository.GetQuestStageDatas(pageType, stageTagID));
            mView.SetNewStage(repository.GetNewStageID());

            mView.ShowQuests(() =>
            {
                mView.RunNewbie();
            });

        });

        // Reward buttons exist only for Story and Special; their claimed state is read for this
        // tag.
        if (pageType == QuestPageType.Story || pageType == QuestPageType.Special)
        {
            mView.ShowGetRewardBtn(true);
            mView.SetGetClear(repository.IsGetClearReward(stageTagID));
            mView.SetGetPerfectClear(repository.IsGetPerfectReward(stageTagID));
        }
        else
            mView.ShowGetRewardBtn(false);
    }

    /// <summary>
    /// The checks run in order. An unknown stage does nothing, no remaining challenges opens the
    /// count-recovery dialog, and too little SP for the stage's Cost opens the SP-recovery dialog.
    /// Only when all pass is the screen torn down, and the detail view is created after the UI root
    /// has hidden.
    /// </summary>
    public void PickQuest(int stageID)
    {  
        var stageData = repository.GetQuestStageData(stageID);
        if (stageData == null) 
            return;
        
        if (repository.GetChallengeCount(stageID) <= 0)
        {
            RecoverDialogView.CreateRecoverQuestCnt(stageID);
            return;
        }
        
        if (stageData != null && DataStore.player.SP < stageData.Cost)
        {
            RecoverDialogView.CreateRecoerSp();
            return;
        }

        mView.ShowPages(false);
        mView.HideBackTitle();
        mView.HideQuests(null);
        mView.ShowActivityStage(false);
        mView.HideUIRoot(() =>
        {
            QuestStageDetailView.Create(stageID, pageType);

        });
    }

    /// <summary>
    /// At tag level on any page, Back leaves the screen. At stage level it returns to the tags. On
    /// Activity it slides the content out and back in with the tag list, and displayType changes at
    /// once. On Story and Special, displayType changes only after the quests have hidden.
    /// </summary>
    void Back()
    {
        if (pageType == QuestPageType.Activity)
        {
            if (displayType == DisplayType.StageData)
            {
                displayType = DisplayType.StageTag;
                mView.TweenActivityContent(SlideKind.Out, () =>
                {
                    mView.ClearActivityStage();
                    mView.AddActivityStageTags(repository.GetActivityStageTags());
                    mView.TweenActivityContent(SlideKind.In, null);
                });
                mView.SetTitle(GlobalString.QuestList);
            }
            else
            {
                mView.SetFromBg();
                mView.Close();
            }
        }
        else
        {
            if (displayType == DisplayType.StageData)
            {
                mView.HideQuests(() =>
                {
                    displayType = DisplayType.StageTag;
                    mView.ShowStageTags(null);
                    SetBackground(pageType);
                });
                mView.SetTitle(GlobalString.QuestList);
                mView.ShowGetRewardBtn(false);
            }
            else
            {
                mView.SetFromBg();
                mView.Close();
            }
        }
    }

    /// <summary>
    /// Maps the page to one of the three backgrounds preloaded in Init; Story and any other value
    /// use UI_BG_story.
    /// </summary>
    void SetBackground(QuestPageType pageType)
    {
        string bgName;
        switch (pageType)
        {
            case QuestPageType.Activity:
                bgName = "UI_BG_ACTIVITY";
                break;

            case QuestPageType.Special:
                bgName = "UI_BG_ADVENTURE";
                break;

            default:
                bgName = "UI_BG_story";
                break;
        }

        mView.SetBackground(bgName);
    }

    /// <summary>
    /// Re-shows whatever the current page and displayType had visible when the view returns.
    /// </summary>
    void OnShowView()
    {
        mView.ShowPages(true);
        if (pageType == QuestPageType.Activity)
        {
            mView.ShowActivityStage(true);
        }
        else
        {
            mView.ShowUIRoot(null);
            if (displayType == DisplayType.StageTag)
            {
                mView.ShowStageTags(null);
            }
            else
            {
                mView.ShowQuests(null);
            }
        }
    }

    /// <summary>
    /// A level below the tag's StageLevel only plays the error sound and shows the message.
    /// Otherwise the tag's stages and its activity banner replace the tag list between the slide
    /// out and the slide in. The title comes from DataStore's copy of the tag.
    /// </summary>
    void OnPickActivityStageTag(int stageTagID)
    {
        questStageTag = repository.GetQuestStageTag(stageTagID);
        if (questStageTag == null)
            return;

        if (DataStore.player.Level < questStageTag.StageLevel)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            CentralMsg.ShowMsg(string.Format(GlobalString.Text_LevelNeedsToBe, questStageTag.StageLevel), null);
        }
        else
        {
            App.playSound(AudioBox.instance.Btn04Sound);

            displayType = DisplayType.StageData;
            LastStageTagId = stageTagID;
            mView.TweenActivityContent(SlideKind.Out, () =>
            {
                mView.ClearActivityStage();
                mView.AddActivityStages(repository.GetQuestStageDatas(pageType, stageTagID)
                    , repository.GetActivityStageTag(stageTagID).StageBanner);
                mView.TweenActivityContent(SlideKind.In, null);
            });
            QuestStageTag stage = DataStore.GetQuestStageTag(stageTagID);
            if (stage != null)
                mView.SetTitle(stage.Name);
        }
    }

    void EnterNewStageTag()
    {
        // Opens the new tag only when its ID is positive, and only after the tag list hides.
        int tagID = repository.GetNewStageTagID();
        if (tagID > 0)
        {
            mView.HideStageTags(() =>
            {
                PickQuestTag(tagID);
            });
        }
    }

    /// <summary>
    /// Restores the page and tag saved in the static fields.
    /// </summary>
    void ReturnLastPage()
    {
        QuestView.Instance.SetPageScrollView(pageType);
        switch (pageType)
        {
            case QuestPageType.Story:
                ChangeStageTag();
                // For Story, the newest listed tag wins when it differs from the player's
                // LastClearTagIdx. Example: if LastClearTagIdx is 5 and the last listed tag has ID
                // 6, tag 6 opens; if the last listed tag is 5, the remembered LastStageTagId opens
                // instead. With no tags listed, lastId stays LastClearTagIdx and the remembered
                // tag opens.
                if (LastStageTagId > 0)
                {
                    IList<QuestStageTag> stageTags = repository.GetQuestStageTags(pageType);

                    int lastId = DataStore.player.LastClearTagIdx;
                    if (stageTags.Count > 0)
                    {
                        QuestStageTag lastStageTag = stageTags[stageTags.Count - 1];
                        if (lastStageTag != null)
                            lastId = lastStageTag.ID;
                    }
                    if (lastId != DataStore.player.LastClearTagIdx)
                    {
                        PickQuestTag(lastId);
                    }
                    else
                        PickQuestTag(LastStageTagId);
                }
                break;
            case QuestPageType.Activity:
                // Activity first switches the page, which rebuilds the activity tag list, and then
                // reopens the remembered tag.
                ChangePage(pageType);
                ChangeStageTag();
                OnPickActivityStageTag(LastStageTagId);
                break;
            case QuestPageType.Special:
                ChangeStageTag();
                // Special reopens LastStageTagId without the positive check used for Story.
                PickQuestTag(LastStageTagId);
                break;
        }
    }

    /// <summary>
    /// Clears the static state so the next screen starts on Story with no remembered tag.
    /// </summary>
    public void Reset()
    {
        pageType = QuestPageType.Story;
        LastStageTagId = -1;
    }

}
