/*
 * One skill button in a skill list. SetData stores the SkillItemData and paints the frame color
 * and property sprite from the skill's property, plus the icon. For active skills it also shows an
 * MP cost label colored by whether the current MP is enough. A click raises OnSkillSelected with
 * the stored data and the clicked object. SetFlashActive switches the highlight tween on the
 * frame.
 */
using UnityEngine;

public class SkillItemObjController : MonoBehaviour {
    #region custom_event_define
    public event DelegateDefine.DelegateSkillItemDataAndGameObjReturnVoid OnSkillSelected;
    #endregion

    public UITexture    skillIcon;
    public UISprite skillIconFrameSp; //技能图标的背景属性
    public UISprite skillProperty;
    public UILabel      mpCostLabel;
    public GameObject blackMask;

    public GameObject frameTween;
    public UISprite frame;

    /// <summary>
    /// Null until SetData is called, and a click before then passes null.
    /// </summary>
    BattlePlayCommonDefine.SkillItemData mySkillItemData;
    void Start()
    {
        UIEventListener.Get(gameObject).onClick = OnSkillBtnClicked;
    }

    void OnDestroy()
    {
    }

    public BattlePlayCommonDefine.SkillItemData GetMySkillItemData()
    {
        return mySkillItemData;
    }

    public void SetData(BattlePlayCommonDefine.SkillItemData data)
    {
        mySkillItemData = data;

        skillIconFrameSp.color = CardDataController.GetSkillPropertyColor(mySkillItemData.data.Property);
        CardDataController.SetSkillPropertySp(mySkillItemData.data.Property, skillProperty);
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_SKILL, mySkillItemData.data.Icon, skillIcon);
        if (data.data.SkillType == SkillTableType.active) {
            mpCostLabel.gameObject.SetActive(true);
            // For example, MPCost 12 shows "MP12". It is red when currentMP is 8, and uses the (0,
            // 0.73, 1) color when currentMP is 12, since 12 is not less than 12.
            mpCostLabel.text = string.Format("MP{0}", mySkillItemData.data.MPCost);

            if (mySkillItemData.currentMP < mySkillItemData.data.MPCost) {
                mpCostLabel.color = new Color(1, 0, 0);
            }
            else {
                mpCostLabel.color = new Color(0, 0.73f, 1);
            }
        }
        else {
            // Skills that are not active show no cost at all.
            mpCostLabel.gameObject.SetActive(false);
        }
    }

    public void ShowNotLearnedMask()
    {
        blackMask.SetActive(true);
    }

    void OnSkillBtnClicked(GameObject obj)
    {
        if (OnSkillSelected != null) {
            OnSkillSelected(mySkillItemData, obj);
        }
    }

    public void SetFlashActive(bool isFlash) {
        frameTween.SetActive(isFlash);
        // When flashing stops, the frame is set back to fully opaque, whatever alpha it had while
        // the tween object was active.
        if (!isFlash) {
            frame.alpha = 1;
        }

    }
}
