/*
 * Holds the widgets of an exchange activity panel; DoChargeBtn and DoExchangeBtn take no input and
 * just raise ChargeAct or ExchangeAct when something has subscribed.
 */
using UnityEngine;

public class ActivitiesExchangeObj : MonoBehaviour {

    public UITexture BgTexture;
    public UILabel TitleLbl;
    public UITexture CharacterTexture;        
    public UILabel CostLbl;
    public UISprite CostSp;
    public UILabel ExchangeNumLbl;
    public UILabel DailyExchangeInfoLbl;
    public GameObject ChargeBtnObj;
    public UIButton DailyExchangeBtnComp;
    /// <summary>
    /// Raising either event with no subscriber does nothing, since both Do methods check for null
    /// first.
    /// </summary>
    public event System.Action ChargeAct;
    public event System.Action ExchangeAct;

    public void DoChargeBtn()
    {
        if (ChargeAct != null)
        {
            ChargeAct();
        }
    }
    public void DoExchangeBtn()
    {
        if (ExchangeAct != null)
        {
            ExchangeAct();
        }
    }
}
