/*
 * Holds the widgets of one reward row; pressing its button plays a sound and passes the row's
 * stored point threshold to the attached callback, if any.
 */
using UnityEngine;

public class IllustrationsRewardChild : MonoBehaviour
{
    public UILabel PointLbl;
    public UILabel BtnLbl;
    public UITexture IconSp;
    public UILabel ItemName;
    public UIButton BtnComp;
    public UILabel NumLbl;
    public uint Point;
    public System.Action<uint> BtnAct = null;

    public void DoBtn()
    {
        App.playSound(AudioBox.instance.Take01Sound);

        if (BtnAct != null)
            BtnAct(Point);
    }
}
