/*
 * One row of the item source list: DoBtn plays a sound and runs the attached action, if any, while
 * sItemHintData carries a row's text, button visibility, enabled state and action.
 */
using UnityEngine;

public class ItemHintSourceObj : MonoBehaviour
{
    public UILabel NameLbl;
    public UIButton BtnComp;

    public System.Action BtnAct = null;

    public void DoBtn()
    {
        App.playSound(AudioBox.instance.Btn04Sound);

        if (BtnAct != null)
            BtnAct();
    }
}

public class sItemHintData
{
    public string NameStr;
    public bool BtnEnable;
    public bool BtnActive;
    public System.Action Act;

    /// <summary>
    /// The defaults describe a visible, enabled button with empty text and no action.
    /// </summary>
    public sItemHintData()
    {
        NameStr = string.Empty;
        BtnEnable = true;
        BtnActive = true;
        Act = null;
    }
}
