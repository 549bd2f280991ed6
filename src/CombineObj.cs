/*
 * Fills one fragment row: icon, name and a count of held items against CombinationNum. The combine
 * button is enabled only when enough are held. Clicks pass the item ID and fragment data to the
 * callbacks given in SetData.
 */
using System;
using UnityEngine;

public class CombineObj : MonoBehaviour
{
	public int mID;

	public UILabel Name;
	public UILabel Num;
	public GameObject BtnObj;
	public UILabel BtnLb1;
	public GameObject HintObj;
	public UITexture Icon;
	public UISprite FrameSp;
	public UILabel IconLv;
	public UIButton BtnComp;
	
	public FragmentData mFragmentdata;

	public Action<int, FragmentData> mBtnAct;
	public Action<FragmentData> mHintAct;
	
	void Start ()
    {
		UIEventListener.Get(BtnObj).onClick = DoCombine;
		UIEventListener.Get(HintObj).onClick = DoHint;
	}

	public void SetData(ItemInfo info, string btnStr, Action<int, FragmentData> btnAct, Action<FragmentData> hintAct)
	{
		mID = info.ID;
		mBtnAct = btnAct;
		mHintAct = hintAct;
		BtnLb1.text = btnStr;
		IconLv.text = string.Empty;

		CardDataController.SetItemTextureWithFrame(info.itemData, Icon, FrameSp, Name);

		mFragmentdata = DataStore.GetFragmentData(info.ID);
		// Without fragment data, the count label and the button state are left as they were, and
		// the callbacks receive null.
		if(mFragmentdata == null) { return; }

		// The check uses the player's item count, while the label shows info.Num. For example, 8
		// held with 10 needed disables the button and shows a red "8/10".
		if(DataStore.player.GetItemNum(info.ID) >= mFragmentdata.CombinationNum)
		{
			Util.enableButton(BtnObj, true);
			Num.text = string.Format("[00ff00]{0}/{1}[-]", info.Num, mFragmentdata.CombinationNum);
		}
		else
		{
			Util.enableButton(BtnObj, false);
			Num.text = string.Format("[ff0000]{0}/{1}[-]", info.Num, mFragmentdata.CombinationNum);
		}

	}

	//合成
	private void DoCombine(GameObject obj)
	{
		if(mBtnAct != null)
		{
			mBtnAct(mID, mFragmentdata);
		}
	}

	private void DoHint(GameObject obj)
	{
		if(mHintAct != null)
		{
			mHintAct(mFragmentdata);
		}
	}



}
