/*
 * A single row of the equipment list. It holds its labels, sprites and three buttons, and turns
 * clicks on those buttons and on the hint object into calls of the matching Action<int>, passing
 * the row's Serial. Owners set Serial, attach handlers to the four actions, and choose the visible
 * buttons with SetBtnActive.
 */
using System;
using UnityEngine;

public class EquipCardListChild : MonoBehaviour
{
    /// <summary>
    /// Item serial passed to every click callback; the owner sets it when filling the row.
    /// </summary>
    public int Serial;
    public UILabel Name;
    public UILabel Level;
    public UILabel Effect;
    public UILabel State;
    public GameObject Btn1;
    public GameObject Btn2;
    public GameObject Btn3;
    public UIButton Btn1Comp;
    public UIButton Btn2Comp;
    public UIButton Btn3Comp;
    public UITexture Icon;
    public UISprite FrameSp;
    public UISprite EffectSprite;
    public StarGroup RankGroup;
    public UILabel IconLv;
    public UILabel FriendshipHintLbl;
    public UILabel BtnLb1;
    public UILabel BtnLb2;
    public UILabel BtnLb3;
    public GameObject HintObj;
    public UISprite BgSp;
    public GameObject Remind2Obj;

    /// <summary>
    /// Click routing is wired here, before any owner assigns callbacks. The remind marker and both
    /// friendship labels start hidden until the owner decides to show them.
    /// </summary>
    void Awake()
    {
        UIEventListener.Get(Btn1).onClick = DoBtn1;
        UIEventListener.Get(Btn2).onClick = DoBtn2;
        UIEventListener.Get(Btn3).onClick = DoBtn3;
        UIEventListener.Get(HintObj).onClick = DoHint;
        NGUITools.SetActive(Remind2Obj, false);
        FriendshipHintLbl.gameObject.SetActive(false);
        FriendshipPointLbl.gameObject.SetActive(false);
    }

    public Action<int> mBtn1Act = null;
    public Action<int> mBtn2Act = null;
    public Action<int> mBtn3Act = null;
    public Action<int> mHintAct = null;

    /// <summary>
    /// Every parameter defaults to false, so calling with no arguments hides all three buttons.
    /// </summary>
    public void SetBtnActive(
        bool btn1Visible = false,
        bool btn2Visible = false,
        bool btn3Visible = false)
    {
        Btn1.gameObject.SetActive(btn1Visible);
        Btn2.gameObject.SetActive(btn2Visible);
        Btn3.gameObject.SetActive(btn3Visible);
    }

    /// <summary>
    /// A click on a button with no handler attached is ignored.
    /// </summary>
    void DoBtn1(GameObject obj) { if (mBtn1Act != null) mBtn1Act(Serial); }
    void DoBtn2(GameObject obj) { if (mBtn2Act != null) mBtn2Act(Serial); }
    void DoBtn3(GameObject obj) { if (mBtn3Act != null) mBtn3Act(Serial); }
    void DoHint(GameObject obj) { if (mHintAct != null) mHintAct(Serial); }

    //友好度相關
    public UISprite FriendshipPointSp;
    public UILabel FriendshipPointLbl;
    public GameObject FriendshipEffect;
}
