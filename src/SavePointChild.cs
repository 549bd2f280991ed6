/*
 * Relays a click on BtnObj: it plays the buy sound and passes mChargeTabData to mBtnAct when a
 * handler is set, so the owner must assign both.
 */
using UnityEngine;
using System;

public class SavePointChild : MonoBehaviour {
	public UILabel PriceLbl;
	public UISprite PriceSp;
	public UILabel BonusLbl;
	public UISprite BonusSp;
	public UILabel CostLbl;
	public UILabel InfoLbl;
	public GameObject BtnObj;
	
	public Action <PurchaseProductInfo> mBtnAct;
		
	
	public PurchaseProductInfo mChargeTabData;
	
	void Awake () {
		UIEventListener.Get(BtnObj).onClick = DoBtn;
	}

	void DoBtn(GameObject obj)
	{
		App.playSound(AudioBox.instance.Buy01Sound);
		if (mBtnAct != null)
		{
			mBtnAct(mChargeTabData);
		}
	}
}
