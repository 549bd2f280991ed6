/*
 * Holds one gift row's widgets and data, filled by GiftList.SetData. A click plays a sound and, if
 * mBtnAct is set, passes it the row's item serial and gift data.
 */
using System;
using UnityEngine;

public class GiftListChild : MonoBehaviour
{
    public int mSerial;
    public UILabel NameLbl;
    public UILabel IntroLbl;
    public UILabel KindLbl;
    public UILabel NumLbl;
    public UITexture Icon;
    public GameObject BtnObj;
    public Action<int, GiftData> mBtnAct;
    public GiftData mGiftData;

    void Awake() 
    {
        UIEventListener.Get(this.BtnObj).onClick = this.DoBtn;
    }

    public void DoBtn(GameObject obj)
    {
        App.playSound (AudioBox.instance.Take01Sound);
        if (mBtnAct != null)
        {
            mBtnAct(mSerial, mGiftData);
        }
    }
}
