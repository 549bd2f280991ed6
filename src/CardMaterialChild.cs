/*
 * Drives one card row in a list, set up in one of two modes. The first SetData uses an action
 * button that, through DoBtn, reports the card's serial and then runs an exit callback. The second
 * hides the button and uses a check box that toggles selection, reporting serial, state and the
 * card's experience, with an optional predicate that can refuse new selections. Both fill name,
 * rank stars, level, refine value and icon, and tapping the hint object opens the card detail.
 */
using UnityEngine;

public class CardMaterialChild : MonoBehaviour
{
    public UIButton BtnComp;
    public GameObject BtnObj;
    public UILabel BtnLbl;
    public UILabel NameLbl;
    public UILabel LvLbl;
    public UILabel InfoLbl;
    public StarGroup RankGroup;
    public UITexture IconSp;
    public UISprite IconFrameSp;
    public UILabel IconLv;

    public GameObject HintObj;

    public GameObject CheckObj;
    public UILabel CheckLbl;
    public UISprite CheckSp;

    /// <summary>
    /// Serial of the displayed card, passed to every callback and to the detail popup.
    /// </summary>
    int mSerial;
    /// <summary>
    /// Experience the card provides, shown as "Exp n" and passed to the select callback; set only
    /// in select mode.
    /// </summary>
    int mCardExp;

    System.Action<int> mBtnAct;

    System.Action mExitAct;

    System.Action<int, bool, int> mSelectAct;

    bool mIsSelect;

    System.Func<bool> mCheckCanSelect;


    /// <summary>
    /// Wires the check box to toggling and the hint object to the detail popup for both modes.
    /// </summary>
    void Awake ()
    {
        UIEventListener.Get(CheckObj).onClick = ChangeToggle;
        UIEventListener.Get(HintObj).onClick = DoCardHint;
    }


    public void SetData (CardInfo info, string btnText, bool btnEnable, System.Action<int> btnact, System.Action exitact)
    {
        mSerial = info.Serial;

        CheckObj.SetActive(false);

        Util.enableButton(BtnComp.gameObject, btnEnable);
        BtnLbl.text = btnText;
        mBtnAct = btnact;
        mExitAct = exitact;

        CardDataController.SetCardNameLabel(info, NameLbl);

        RankGroup.SetCardRankSp(info.data);

        LvLbl.text = info.Lv.ToString();
        // Shows the refine value with a plus sign; for example, RankValue 3 displays +3.
        IconLv.text = string.Format("+{0}", info.RankValue);

        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, info.data.RoleTextureName, IconSp);
        CardDataController.SetFrame(eFrameSpKind.card, info.data.Rank, IconFrameSp);

        InfoLbl.text = string.Empty;
    }


    /// <summary>
    /// Callbacks are stored before SetSelect, so the select callback fires at once with the initial
    /// state.
    /// </summary>
    public void SetData (CardInfo info, int exp, string checkText, bool isSelect, System.Action<int, bool, int> selectact, System.Func<bool> checkCanSelect)
    {
        mSerial = info.Serial;

        mCardExp = exp;

        BtnObj.SetActive(false);
        CheckLbl.text = checkText;
        mSelectAct = selectact;
        mCheckCanSelect = checkCanSelect;

        SetSelect(isSelect);

        CardDataController.SetCardNameLabel(info, NameLbl);

        RankGroup.SetCardRankSp(info.data);
        
        LvLbl.text = info.Lv.ToString();
        IconLv.text = string.Format("+{0}", info.RankValue); 
        
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, info.data.RoleTextureName, IconSp);
        CardDataController.SetFrame(eFrameSpKind.card, info.data.Rank, IconFrameSp);

        InfoLbl.text = string.Format("Exp {0}", mCardExp);
    }
    
    
    /// <summary>
    /// Updates only the button text and enabled state, keeping the stored card and callbacks.
    /// </summary>
    public void RenewData (string btnText, bool btnEnable)
    {
        Util.enableButton(BtnComp.gameObject, btnEnable);
        BtnLbl.text = btnText;
    }


    /// <summary>
    /// A new selection is refused when the predicate returns false; deselecting is always allowed,
    /// so a full selection can still shrink.
    /// </summary>
    void ChangeToggle (GameObject obj)
    {
        if (mCheckCanSelect != null)
        {
            if (!mIsSelect && !mCheckCanSelect())
            {
                Util.Log("Cannot select anymore");
                return;
            }
        }

        SetSelect(!mIsSelect);
        
        if(mIsSelect)
            App.playSound(AudioBox.instance.Check01Sound);
        else
            App.playSound(AudioBox.instance.Erase01Sound);
    }


    /// <summary>
    /// Stores the state, notifies the owner with serial, state and exp, and shows or hides the
    /// tick.
    /// </summary>
    void SetSelect (bool isSelect)
    {
        mIsSelect = isSelect;

        if (mSelectAct != null)
            mSelectAct(mSerial, mIsSelect, mCardExp);

        CheckSp.gameObject.SetActive(mIsSelect);
    }


    /// <summary>
    /// Plays a click, then runs the button callback with the serial before the exit callback;
    /// either may be null.
    /// </summary>
    public void DoBtn ()
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        
        if (mBtnAct != null)
            mBtnAct(mSerial);

        if (mExitAct != null)
            mExitAct();
    }


    /// <summary>
    /// Opens the card detail popup for this row's serial.
    /// </summary>
    void DoCardHint (GameObject obj)
    {
        CardDetailHint.CreateShowData(mSerial, false, 0, null, null);
    }
}
