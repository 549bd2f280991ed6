/*
 * Fills one stage tag entry. SetData shows the name, turns the clear and perfect flags and the new
 * marker off, and shows a level limit only when StageLevel is above 0, coloured by whether the
 * player meets it. The flag setters swap the flag sprite between its on and off names instead of
 * hiding it.
 */
using UnityEngine;

public class StageTagObject : MonoBehaviour
{
    public int ID;
    public UILabel NameLabel;
    public UILabel LevelLabel;
    public UISprite NewStageSprite;
    public GameObject ClearSprite;
    public GameObject PerfectSprite;
    public Color32 LevelColor = Color.yellow;
    public Color32 WarningColor = Color.red;

    // Use this for initialization
    void Start()
    {
    }

    public void SetNewStageSprite(bool b)
    {
        NewStageSprite.gameObject.SetActive(b);
    }

    public void SetData(QuestStageTag stageTag)
    {
        ID = stageTag.ID;
        NameLabel.text = stageTag.Name;
        SetClearActive(false);
        SetPerfectActive(false);     
        NewStageSprite.gameObject.SetActive(false);
        // A StageLevel of 0 hides the limit label. A player exactly at the limit, such as level 10
        // against a limit of 10, gets LevelColor rather than WarningColor.
        if (0 < stageTag.StageLevel)
        {
            LevelLabel.text = string.Format(GlobalString.Text_LevelLimit, stageTag.StageLevel);
            LevelLabel.gameObject.SetActive(true);
            if (DataStore.player.Level >= stageTag.StageLevel)
            {
                LevelLabel.color = LevelColor;
            }
            else
            {
                LevelLabel.color = WarningColor;
            }
        }
        else
        {
            LevelLabel.gameObject.SetActive(false);
        }
    }

    public void SetClearActive(bool b)
    {
        string spName = string.Empty;
        if(b)
        {
            spName = "icon_stageclean_on";
        }
        else
        {
            spName = "icon_stageclean_off";
        }

        ClearSprite.GetComponent<UISprite>().spriteName = spName;
    }

    public void SetPerfectActive(bool b)
    {
        string spName = string.Empty;
        if (b)
        {
            spName = "icon_flag_on";
        }
        else
        {
            spName = "icon_flag_off";
        }

        PerfectSprite.GetComponent<UISprite>().spriteName = spName;
    }
}
