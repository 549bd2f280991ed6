/*
 * A selectable list row. ChangeToggle flips the selection and plays a check or erase sound.
 * SetSelect shows the check sprite and reports the Serial and state to SelectAct. The hint button
 * reports the Serial to HintAct.
 */
using System;
using UnityEngine;

public class DisassembleChild : MonoBehaviour
{
	public int Serial;
	public UILabel Name;
	public UILabel Effect;
	public UILabel State;
	public UILabel Level;
	public UITexture Icon;
	public UISprite FrameSp;
	public StarGroup RankGroup;
	public UILabel IconLv;
	public GameObject HintObj;
	
	public GameObject CheckObj;
	public UISprite CheckSp;
	public UISprite BgSp;
	public UISprite EffectSprite;

	public Action<int> HintAct;
	public Action<int, bool> SelectAct;

	bool mIsSelect = false;

	void Start ()
    {
		UIEventListener.Get(CheckObj).onClick = ChangeToggle;
		UIEventListener.Get(HintObj).onClick = DoHint;

		// The row starts with the check sprite hidden.
		CheckSp.gameObject.SetActive(false);
	}

	private void DoHint(GameObject obj)
	{
		if(HintAct != null)
		{
			HintAct(Serial);
		}
	}

	public void ChangeToggle(GameObject obj)
	{
		SetSelect(!mIsSelect);

		if(mIsSelect)
		{
			App.playSound(AudioBox.instance.Check01Sound);
		}
		else
		{
			App.playSound(AudioBox.instance.Erase01Sound);
		}
	}

	/// <summary>
	/// SelectAct fires on every call, including when a caller sets the state from code, not only
	/// when the row is clicked.
	/// </summary>
	public void SetSelect(bool isSelect)
	{
		mIsSelect = isSelect;
		CheckSp.gameObject.SetActive(mIsSelect);

		if(SelectAct != null)
		{
			SelectAct(Serial, mIsSelect);
		}
	}
}
