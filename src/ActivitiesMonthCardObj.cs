/*
 * Month-card panel with two purchase slots; each buy button plays the Btn01 click sound and then
 * calls its BuyCostAct, and each detail button raises its DetailBtnAct event.
 */
using UnityEngine;

public class ActivitiesMonthCardObj : MonoBehaviour {
    public UITexture BgTexture;
    public UILabel TitleLbl;
    public UILabel BuyCostLbl1;
    public UILabel BuyCostLbl2;
    public UILabel DailyGetNumLbl1;
    public UILabel DailyGetNumLbl2;
    public UILabel ReminderDays1;
    public UILabel ReminderDays2;
    public UIButton BuyBtn1Comp;
    public UIButton BuyBtn2Comp;
    /// <summary>
    /// Unlike the detail events, these are plain delegate fields, so assigning one replaces any
    /// earlier handler instead of adding to it.
    /// </summary>
    public System.Action BuyCostAct1, BuyCostAct2;
    public event System.Action DetailBtnAct1;
    public event System.Action DetailBtnAct2;
    public void DoDetailBtn1()
    {
        if (DetailBtnAct1 != null)
        {
            DetailBtnAct1();
        }
    }
    public void DoDetailBtn2()
    {
        if (DetailBtnAct2 != null)
        {
            DetailBtnAct2();
        }
    }
    public void DoBuyBtn1()
    {
        App.playSound(AudioBox.instance.Btn01Sound);
        if (BuyCostAct1 != null)
        {
            BuyCostAct1();
        }
    }
    public void DoBuyBtn2()
    {
        App.playSound(AudioBox.instance.Btn01Sound);
        if (BuyCostAct2 != null)
        {
            BuyCostAct2();
        }
    }
}
