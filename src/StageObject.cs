/*
 * Controls one row of a stage list. SetData stores the page kind, stage and quest progress, fills
 * the name, the AP cost and the remaining daily count, colours the stars on story pages, reads the
 * explore deadline and shows the recommended level. FixedUpdate then redraws the count label as a
 * countdown for timed rows and marks the row expired once the deadline passes, after which clicks
 * are ignored. Otherwise a click forwards StageID to OnQuest.
 */
using UnityEngine;
using System;
using System.Text;

public class StageObject : MonoBehaviour
{
    public int StageID;
    public UILabel NameLabel;
    public UILabel ApLabel;
    public UILabel ChallengeCountLabel;
    public UISprite NewStage;
    public System.Collections.Generic.List<UISprite> Stars;
    public UIDragScrollView dragScrollView;
    public Action<int> OnQuest;

    public UITexture Background;

    public UISprite RecommendLevelSprite;
    public UILabel RecommendLevelLabel;   

    private QuestInfo questInfo;    
    /// <summary>
    /// SetData resets this to 0 and only the Explore case sets it, so only Explore rows count down.
    /// </summary>
    private long expireTime = 0;
    private QuestPageType questKind;
    /// <summary>
    /// Only FixedUpdate sets this and only SetData clears it; while it is true, OnClickQuest drops
    /// clicks.
    /// </summary>
    private bool isExpired = false;
    /// <summary>
    /// The builder is reused so the countdown text is rebuilt in place on each physics step.
    /// </summary>
    StringBuilder sb = new StringBuilder();
    
    private void Awake()
    {    
        dragScrollView = this.gameObject.GetComponent<UIDragScrollView>();
        UIEventListener.Get(gameObject).onClick = OnClickQuest;
    }

    // Use this for initialization
    void Start()
    {

    }

    void OnClickQuest(GameObject g)
    {
        if (isExpired == true)
        {
            return;
        }

        if(null != OnQuest)
        {
            OnQuest(StageID);
        }       
    }

    /// <summary>
    /// The remaining count is DailyCount minus questInfo.Times, but only if the quest's RefreshTime
    /// falls on the current server day. For example, DailyCount 5 with Times 2 refreshed today
    /// gives 3, and refreshed yesterday gives 5. Missing stage data starts the count at 0.
    /// </summary>
    public void UpdateData()
    {
        int completeCount = 0;      
        QuestStageData sd = DataStore.GetQuestStageData(StageID);        
        if (null != sd)
        {
            NameLabel.text = sd.Name;
            ApLabel.text = string.Format(GlobalString.QuestStageAP, sd.Cost);

            completeCount = sd.DailyCount;            
            
        }
        if(null != questInfo) {            

            if (Util.longToDateTime(questInfo.RefreshTime).Date == Util.longToDateTime(DataStore.serverTime).Date)
            {
                completeCount -= questInfo.Times;
            }                   
        }
        
        ChallengeCountLabel.text = string.Format(GlobalString.QuestStageChallengeCount, completeCount);
    }

    public void SetData(QuestPageType kind,int stageID, QuestInfo info)
    {
        questKind = kind;
        StageID = stageID;
        questInfo = info;        
        expireTime = 0;
        isExpired = false;

        UpdateData();

        // Stars are shown only on Story pages; every other kind hides them.
        for (int i = 0; i < Stars.Count; ++i)
        {
            Stars[i].gameObject.SetActive(kind == QuestPageType.Story);
        }

        switch(questKind)
        {           
            case QuestPageType.Story:
            {
                for (int i = 0; i < Stars.Count; ++i)
                {
                    Stars[i].color = Color.gray;
                }

                // Lights the first rank stars of a cleared quest, capped at three and at the list
                // size. For example, rank 2 makes stars 0 and 1 white and leaves star 2 gray.
                if (null != info && info.state == eQUEST_STATE.CLEARED)
                {
                    for (int i = 0; i < 3; ++i)
                    {
                        if (i < Stars.Count && ((i + 1) <= info.rank))
                        {
                            Stars[i].color = Color.white;
                        }
                    }
                }                

                break;
            }
            case QuestPageType.Special:
            {               
                break;
            }
            case QuestPageType.Explore:
            {               
                NewStage.gameObject.SetActive(false);                

                // TryGetValue sets expireTime to 0 when the stage is missing, so the value becomes
                // 43200 on its own. A missing stage therefore counts as long expired, shows as
                // expired and takes no clicks.
                DataStore.player.Explore.Stage.TryGetValue(StageID, out expireTime);
                expireTime += 43200L;//12hr 
                break;
            }
        }

        // The recommended level is written only when LevelRule is 0; otherwise the label and
        // sprite keep their previous state.
        if (questKind != QuestPageType.Activity)
        {
            QuestStageData sd = DataStore.GetQuestStageData(StageID);
            if (null != sd)
            {
                if(0 == sd.LevelRule)
                {
                    RecommendLevelLabel.text = sd.LevelNum.ToString();
                    RecommendLevelSprite.gameObject.SetActive(true);
                }
            }
        }        
    }

    public void SetNewStage(bool b)
    {
        NewStage.gameObject.SetActive(b);
    }

    void FixedUpdate()
    {
        if(questKind == QuestPageType.Story)
        {
            return;
        }

        // Rows without a deadline return early, so the expired branch below only runs for timed
        // stages.
        if(expireTime <= 0)
        {
            return;
        }
        TimeSpan remainTSpan = Util.longToDateTime(expireTime).Subtract(
        Util.longToDateTime(DataStore.serverTime));
        // Once the deadline has passed, every later step lands here again, so the label stays on
        // the expired text until SetData resets expireTime.
        if (remainTSpan.Ticks <= 0)
        {
            isExpired = true;
            ChallengeCountLabel.text = GlobalString.Text_Expired;
        }        
        else
        {
            sb.Remove(0, sb.Length);

            // Only the largest nonzero unit is shown. For example, 1 day 5 hours shows days only,
            // 0 days 3 hours shows hours, and under a minute shows less than 1 minute.
            if (remainTSpan.Days > 0)
            {
                sb.Append(GlobalString.Text_QuestTimeRemain);
                sb.Append(remainTSpan.Days);
                sb.Append(GlobalString.Text_QuestRemainDay);
            }
            else if (remainTSpan.Hours > 0)
            {
                sb.Append(GlobalString.Text_QuestTimeRemain);
                sb.Append(remainTSpan.Hours);
                sb.Append(GlobalString.Text_QuestRemainHour);
            }
            else if (remainTSpan.Minutes > 0)
            {
                sb.Append(GlobalString.Text_QuestTimeRemain);
                sb.Append(remainTSpan.Minutes);
                sb.Append(GlobalString.Text_QuestRemainMin);
            }
            else
            {
                sb.Append(GlobalString.Text_QuestTimeLessThan);
                sb.Append(1);
                sb.Append(GlobalString.Text_QuestRemainMin);
            }

            ChallengeCountLabel.text = sb.ToString();
        }
    }   
}
