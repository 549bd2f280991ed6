/*
 * A skill slot button. SetData shows the skill icon, a frame colored by property, the property
 * sprite, the MP cost, and a dark overlay when the skill is not learned. It also stores the index
 * and callback that a click reports back. SetFlashActive toggles the highlight tween.
 */
using UnityEngine;
using System;

public class SkillSubObj : MonoBehaviour
{
    public UILabel Cost;
    public UISprite TweenFrame;
    public GameObject TweenObj;
    public UITexture Icon;
    public UISprite FrameSp;
    public UISprite BlackSp;
    public UISprite Property;
    Action<int> BtnAct;
    public int mIndex;

    void Start()
    {
        UIEventListener.Get(this.gameObject).onClick = DoBtnAct;
    }

    public void SetData(int index, bool learned, string contidion, SkillTableData skilldata, Action<int> btnact)
    {
        mIndex = index;
        Icon.gameObject.SetActive(true);
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_SKILL, skilldata.Icon, Icon);
        FrameSp.color = CardDataController.GetSkillPropertyColor(skilldata.Property);
        CardDataController.SetSkillPropertySp(skilldata.Property, Property);
        // Skills with zero MP cost hide the cost label; otherwise a cost of 15, for example, shows
        // "MP15".
        if (skilldata.MPCost == 0)
        {
            Cost.gameObject.SetActive(false);
        }
        else
        {
            Cost.gameObject.SetActive(true);
            Cost.text = string.Format("MP{0}", skilldata.MPCost);
        }
        

        // The dark overlay is shown only for skills not yet learned.
        BlackSp.gameObject.SetActive(!learned);
        BtnAct = btnact;
    }

    public void SetFlashActive(bool isFlash)
    {
        TweenObj.SetActive(isFlash);
        // Restores full frame alpha so the stopped tween does not leave it faded.
        if (!isFlash)
        {
            TweenFrame.alpha = 1f;
        }
    }

    void DoBtnAct(GameObject obj)
    {
        if (BtnAct != null)
        {
            BtnAct(mIndex);
        }
    }
}
