/*
 * One mail row that holds its MailInfo and item id. An icon click passes ItemID to HintAct, and
 * the button passes the mail to BtnAct; MailBoxPresenter sets both.
 */
using System;
using UnityEngine;

public class MailBoxChild : MonoBehaviour
{
	public MailInfo mailInfo;
	public GameObject Icon;
	public UITexture IconSp;
	public UISprite IconFrame;
	public UILabel TitleLbl;
	public UILabel ItemNameLbl;
	public UILabel DescLbl;
	public UILabel DateTimeLbl;
	public UILabel ClaimBtnLbl;
	public GameObject ClaimBtn;
	public int ItemID;

	public Action<MailInfo> BtnAct;
	public Action<int> HintAct;

	void Start ()
	{
		UIEventListener.Get(Icon).onClick = DoHint;
	}

	public void DoHint(GameObject g)
	{
		if (HintAct != null)
		{
			HintAct(ItemID);
		}
	}

	public void DoBtn()
	{
		// The sound plays even when no BtnAct is set.
		App.playSound(AudioBox.instance.Take01Sound);
		if (BtnAct != null)
		{
			BtnAct(mailInfo);
		}
	}
}
