/*
 * Holds one shop entry's widget references and its ShopInfoData. Clicking the icon calls mHintAct,
 * and DoBtn calls mBtnAct, each with that data and only when the action is set.
 */
using UnityEngine;

public class StoreSubChild : MonoBehaviour
{
    public UILabel NameLbl = null;
    public UILabel IntroLbl = null;
    public UILabel PriceLbl = null;
    public UISprite PriceSp = null;
    public UILabel CountLbl = null;
    public UISprite CountSp = null;
	public UILabel CanBuyNumLbl = null;
    public UIButton BtnComp = null;
    public UITexture IconSp = null;
    public GameObject CountObj = null;
    public GameObject IconObj = null;

    public System.Action<ShopInfoData> mBtnAct = null;
    public System.Action<ShopInfoData> mHintAct = null;

    public ShopInfoData mShopInfoData = null;

    private void Awake()
    {
        // The click handler is attached once in Awake, so replacing IconObj later won't move it.
        UIEventListener.Get(IconObj).onClick = DoHint;
    }
    void DoHint(GameObject obj)
    {
        if (mHintAct != null)
        {
            mHintAct(mShopInfoData);
        }
    }
	
    public void DoBtn()
    {
        if (mBtnAct != null)
        {
            mBtnAct(mShopInfoData);
        }
    }
}
