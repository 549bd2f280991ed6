/*
 * A clickable list entry for one activity stage tag. SetData fills in the name, the level
 * requirement, the banner and the time text. The level text is coloured by whether the player's
 * level meets the requirement. For Kind 1 the time text is a countdown to an end time, and for
 * Kind 2 it is a fixed list of weekday names. FixedUpdate redraws the countdown on every physics
 * step until the end time passes. A click raises OnStageTag with the StageTagID that SetData
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class ActivityStageTagObject : MonoBehaviour
{
    /// <summary>
    /// Raised with StageTagID on click. When it is null, clicks do nothing.
    /// </summary>
    public Action<int> OnStageTag;
    public int StageTagID;
    public UILabel NameLabel;
    public UILabel TimeLabel;
    public UILabel LevelLabel;
    public UITexture Background;
    public UIDragScrollView dragScrollView;
    DateTime stageTime;
    ActivityStageTagData stageTagData;
    public Color32 LevelColor = Color.yellow;
    public Color32 WarningColor = Color.red;

    QuestStageTag stageTag;

    void Awake()
    {
        // Replaces any value assigned in the inspector with the component on this object, which is
        // null if there is none.
        dragScrollView = gameObject.GetComponent<UIDragScrollView>();
        UIEventListener.Get(this.gameObject).onClick += OnClickStageTag;
    }

    void Start()
    {

    }

    void OnClickStageTag(GameObject g)
    {
        if (OnStageTag != null)
            OnStageTag(StageTagID);
    }

    /// <summary>
    /// Set only by SetData for Kind 1. For other kinds it keeps its default of zero ticks, so the
    /// countdown branch in FixedUpdate does not run against a positive server time.
    /// </summary>
    DateTime endTime;
    /// <summary>
    /// The builder is reused and cleared before each use, so each step does not allocate a new one.
    /// </summary>
    StringBuilder sb = new StringBuilder();
    void FixedUpdate()
    {
        // There is nothing to show until SetData has stored data.
        if (stageTagData == null) return;
        // Kind 2 shows the fixed weekday text written by SetData, so it has no countdown.
        if (stageTagData.Kind == 2) return;

        // Once the end time is reached the label stops updating and keeps its last text.
        if (endTime.Ticks > DataStore.serverTime)
        {
            TimeSpan diff = endTime.Subtract(Util.longToDateTime(DataStore.serverTime));
            // A remainder of zero or less shows the time-up text instead of a count.
            if (diff.Ticks <= 0)
            {
                TimeLabel.text = GlobalString.Text_ActivityIsTimeUp;
                return;
            }

            sb.Remove(0, sb.Length);
            // Only the largest non-zero unit is shown. For example, 1 day 5 hours shows 1 with the
            // day text, and 0 days 3 hours 20 minutes shows 3 with the hour text.
            if (diff.Days > 0)
            {
                sb.Append(GlobalString.Text_QuestTimeRemain);
                sb.Append(diff.Days);
                sb.Append(GlobalString.Text_QuestRemainDay);
            }
            else if (diff.Hours > 0)
            {
                sb.Append(GlobalString.Text_QuestTimeRemain);
                sb.Append(diff.Hours);
                sb.Append(GlobalString.Text_QuestRemainHour);
            }
            else if (diff.Minutes > 0)
            {
                sb.Append(GlobalString.Text_QuestTimeRemain);
                sb.Append(diff.Minutes);
                sb.Append(GlobalString.Text_QuestRemainMin);
            }
            else
            {
                // With less than one minute left, the label reads the less-than text followed by 1
                // minute.
                sb.Append(GlobalString.Text_QuestTimeLessThan);
                sb.Append(1);
                sb.Append(GlobalString.Text_QuestRemainMin);
            }

            TimeLabel.text = sb.ToString();
        }
    }

    public void SetData(ActivityStageTagData data)
    {
        // Null input is ignored. If DataStore has no stage tag for the ID, only the data and ID
        // are stored and the labels keep their old text.
        if (data == null) return;
        stageTagData = data;
        StageTagID = stageTagData.ID;
        stageTag = DataStore.GetQuestStageTag(stageTagData.ID);

        if (stageTag != null)
        {
            NameLabel.text = stageTag.Name;
            LevelLabel.text = string.Format(GlobalString.Text_LevelLimit, stageTag.StageLevel);
            // A player level equal to or above the requirement gets LevelColor; anything lower
            // gets WarningColor.
            if (DataStore.player.Level >= stageTag.StageLevel)
            {
                LevelLabel.color = LevelColor;
            }
            else
            {
                LevelLabel.color = WarningColor;
            }
            Background.mainTexture = AssetLoader.getCachedUiBackground(data.StageBanner);

            if (stageTagData.Kind == 1)
            {
                endTime = Util.longToDateTime(stageTagData.EndTime);
            }
            else if (stageTagData.Kind == 2)
            {
                // Weekday names are joined with no separator, in list order, and unknown values
                // add nothing. For example, Day [1, 3] gives the Monday text followed by the
                // Wednesday text.
                string dayOfWeek = string.Empty;
                if (stageTagData.Day != null && stageTagData.Day.Count > 0)
                {
                    for (int i = 0; i < stageTagData.Day.Count; i++)
                    {
                        dayOfWeek += GetDayOfWeekStr(stageTagData.Day[i]);
                    }
                }
                TimeLabel.text = string.Format(GlobalString.StageDayOfWeek, dayOfWeek);
            }
        }
    }

    /// <summary>
    /// Maps 0 through 6 to Sunday through Saturday, the same numbering as System.DayOfWeek. Any
    /// other value returns an empty string.
    /// </summary>
    string GetDayOfWeekStr(int day)
    {
        switch (day)
        {
            case 0: return GlobalString.Sunday;
            case 1: return GlobalString.Monday;
            case 2: return GlobalString.Tuesday;
            case 3: return GlobalString.Wednesday;
            case 4: return GlobalString.Thursday;
            case 5: return GlobalString.Friday;
            case 6: return GlobalString.Saturday;
            default: return string.Empty;
        }
    }
}
