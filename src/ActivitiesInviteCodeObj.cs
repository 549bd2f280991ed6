/*
 * Invite-code panel: DoCodeOk passes the current CodeInput text to CodeOkAct, DoCodeCancel raises
 * CodeCancelAct, and SetSubUIActive shows or hides InviteUIObj. SetRenewAct stores a data and
 * child pair together with a callback, and RenewAct later replays that callback with the stored
 * pair.
 */
using UnityEngine;

public class ActivitiesInviteCodeObj : MonoBehaviour {

    public UITexture BgTexture;
    public UITexture UpperBgTexture;
    public UILabel TitleLbl;    
    public UIScrollView ScrollViewComp;
    public UIGrid GridComp;
    public UILabel InviteInfoLbl;
    public UILabel InviteCodeLbl;
    public UIDragScrollView DragScrollViewComp;
    public GameObject InviteChildObj;
    public UIInput CodeInput;
    public UIButton CodeOkBtn;    
    public GameObject InviteUIObj;

    public System.Action<string> CodeOkAct;
    public System.Action CodeCancelAct;

    InviteTabData mInviteData;
	InviteCodeChild mInviteChild;
	System.Action<InviteTabData, InviteCodeChild> mRenewAct;

	public void SetRenewAct(InviteTabData data, InviteCodeChild child,System.Action<InviteTabData, InviteCodeChild> renewAct)
	{
		this.mInviteData = data;
		this.mInviteChild = child;
		this.mRenewAct = renewAct;
	}


    public void DoCodeOk()
    {
        if (CodeOkAct != null)
        {
            CodeOkAct(CodeInput.value);
        }
    }
    public void DoCodeCancel()
    {
        if (CodeCancelAct != null)
        {
            CodeCancelAct();
        }
    }

    /// <summary>
    /// Hiding also empties CodeInput, so a reopened sub-panel starts blank; showing keeps whatever
    /// text is already there.
    /// </summary>
    public void SetSubUIActive(bool isActive)
    {
        InviteUIObj.SetActive(isActive);
        if (!isActive)
        {
            CodeInput.value = string.Empty;
        }
    }
	
	/// <summary>
	/// Does nothing until SetRenewAct has supplied a callback; after that, each call passes the
	/// same stored pair.
	/// </summary>
	public void RenewAct()
	{
		if(this.mRenewAct != null)
			this.mRenewAct(this.mInviteData, this.mInviteChild);
	}
}
