/*
 * Drives the store screen. Init loads the background, optional music and the server's product list
 * as one group, then pushes the gacha costs, VIP data and save-point state into the view and
 * renders the current tab. ChangeTab and ShowCurTab switch between the gacha, shop and charge
 * pages; shop children are created on the first visit and only renewed after that. The charge page
 * keeps only the server products that the in-app store also lists. For first-time buyers it
 * remembers the largest coin pack, so DoCharge can ask before a smaller one is bought. Draws, shop
 * buys and in-app purchases each finish in a callback that refreshes the view.
 */
#define ENABLE_LOG
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StorePresenter
{
    IStoreRepository repository;
    IStoreView view;
    
    /// <summary>
    /// This is the last tab chosen through ChangeTab. ShowCurTab renders from it, so SetData and
    /// Init redraw whichever page is open.
    /// </summary>
    StoreTabKind CurTab;
    /// <summary>
    /// These are read from the repository in Init and stay zero until then. The gacha labels and
    /// SetData's affordable-draw count depend on them.
    /// </summary>
    int mGacha1Cost;
    int mGacha2Cost;
    /// <summary>
    /// Init fills this from the server. initPurchase attaches an IapProduct to the entries the
    /// in-app store knows.
    /// </summary>
    List<PurchaseProductInfo> purchaseProducts = new List<PurchaseProductInfo>();
    /// <summary>
    /// This is recomputed on every charge-page render while the player has no first charge.
    /// DoCharge compares the chosen pack against it.
    /// </summary>
    PurchaseProductInfo largestPurchaseProduct;
	
    /// <summary>
    /// This overload uses the DataStore-backed StoreRepository.
    /// </summary>
    public StorePresenter(IStoreView view)
        : this(view, new StoreRepository())
    {}
	
    public StorePresenter(IStoreView view, IStoreRepository repository) {
        this.view = view;
        this.repository = repository;
    }
    /// <summary>
    /// These two flags guard one-time view setup in ShowCurTab. The banner is set on the first
    /// gacha visit, and shop children are built on the first shop visit.
    /// </summary>
    private bool isSetBanner = false;
    private bool isCreateStoreChild = false;
	
    /// <summary>
    /// This is a coroutine, so the costs and view setup below only happen once it has been stepped
    /// past the wait.
    /// </summary>
    public IEnumerator Init() {
        AudioClip bgm = null;
        // All loads join one group, so the code after the wait sees the background, the music when
        // requested, and the store info together.
        var group = new CallbackGroup();
        group.add<string,Texture2D>( AssetLoader.loadUiBackground, "SAINT_PLACE_BG", (texture)=>{
            return texture;
        });

        string bgmStr = "UI_Level_Events";
        // Music is loaded only when App.CheckMusic returns false for this name. Otherwise bgm
        // stays null and nothing is played.
        if (!App.CheckMusic(bgmStr))
        {
            group.add<string, AudioClip>(AssetLoader.loadMusic, bgmStr, (clip) =>
            {
                return bgm = clip;
            });
        }
        // purchaseProducts is replaced before the result is checked, so it holds whatever list the
        // server passed, even on failure.
        group.add<Result, List<PurchaseProductInfo>>( ServerProxy.getStoreInfo, (result, products) => {
            this.purchaseProducts = products;
            return result == Result.OK;
        });

        // Stepping the wait by hand and re-yielding each value suspends this coroutine exactly as
        // the wait itself would.
        IEnumerator wait = AssetLoader.waitGroupComplete(group);
        while (wait.MoveNext()) {
            yield return wait.Current;
        }
        if(bgm!=null){
            App.playMusic(bgm);
        }
        // The costs are read only after the loads. SetData below divides the store coin by
        // mGacha1Cost.
        this.mGacha1Cost = repository.GetGacha1Cost();
        this.mGacha2Cost = repository.GetGacha2Cost();

        //Banner Lbl設定
        //一抽的Gem貸幣
        view.ChangeBackground("SAINT_PLACE_BG");
        view.SetEggSelectCost1Lbl(mGacha1Cost.ToString());
        //十連的Gem貸幣
        view.SetEggSelectCost2Lbl(mGacha2Cost.ToString());

        //Save Point Tab Child設定
        view.SetFirstChargeGift();
        view.CreateVIPChild( repository.GetVIPInfoData() );

        SetTabSavePointObj();

        //搬來這邊，以後也許會用到吧。
        SetData();
        // When the view has a pending jump to charging, the flag is cleared before switching. On
        // this path ShowCurTab runs twice.
        if (view.IsGoToCharge())
        {
            view.SetGoToCharge(false);
            ChangeTab(StoreTabKind.Charge);
        }
    }

    public void ChangeTab(StoreTabKind tab)
    {
        CurTab = tab;
        ShowCurTab();
    }
	
    public void ShowCurTab()
    {
        //防止重複購買。
        if (CurTab != StoreTabKind.Charge)
        {
            // This runs on every non-charge render, including redraws caused by SetData.
            Iap.release();
        }
        switch (CurTab)
        {
            case StoreTabKind.Gacha:
                //Init時搬過來，之後有要再打開。
                if(!isSetBanner)
                {
                    isSetBanner = true;
                    view.SetGachaBanner();
                }
                view.ShowPageEgg();
                break;
            case StoreTabKind.Store:
                view.ShowPageShop();
                //因為SubChild的創建如果是寫在Init只會創建一次，因為Renew只能更新現有的SubChild數量
                //所以Init會執行一次CreateSubChildPage，之後就只走else來更新顯示。
                if(isCreateStoreChild)
                {
                    view.RenewStoreChild();
                }
                else
                {
                    isCreateStoreChild = true;
                    view.SetStorePageInfo(repository.GetShopInfoList());
                }
                break;
            case StoreTabKind.Charge:
                // The loading icon stays on until initPurchase calls back. That happens at once
                // for an empty list, after the player dismisses the error box, or when the store
                // query returns.
                LoadingTransition.ShowLoadingIcon(true);
                // From here on, purchases are verified through the server proxy. The verifier is
                // set again on each charge render.
                Iap.verifier = ServerProxy.verifyPurchase;
                initPurchase((products) =>
                {
                    // For example, NTCoin values 60, 300 and 300 pick the first 300 pack, because
                    // the comparison is strict. Packs with 0 are skipped, so if every pack has 0
                    // the result stays null and DoCharge never warns.
                    if (!DataStore.player.HadFirstCharge)
                    {
                        largestPurchaseProduct = null;
                        products.ForEach(p =>
                        {
                            if (p.NTCoin > 0)
                            {
                                if (largestPurchaseProduct == null || p.NTCoin > largestPurchaseProduct.NTCoin)
                                {
                                    largestPurchaseProduct = p;
                                }
                            }
                        });
                    }
                    LoadingTransition.ShowLoadingIcon(false);
                    view.CreateSavePointChild(products);
                    view.ShowPageSavePoint();
                    SetCurSavePointState();
                });
                break;
        }
    }
    #region Purchase
    /// <summary>
    /// Returns, in server order, the server products whose productId appears in the in-app store's
    /// list, each with its IapProduct attached. An empty server list returns an empty list at once.
    /// A null store answer also gives an empty list, but only after the message is dismissed.
    /// </summary>
    void initPurchase(System.Action<List<PurchaseProductInfo>> callback)
    {
        List<PurchaseProductInfo> items = new List<PurchaseProductInfo>();
        int count = purchaseProducts.Count;
        if (count == 0)
        {
            Util.trigger(callback, items);
            return;
        }
        string[] ids = new string[count];
        for (int i = 0; i < count; i++)
        {
            ids[i] = purchaseProducts[i].productId;
        }
        Iap.getProductList(ids, (iapProdcuts) =>
        {
            if (iapProdcuts == null)
            {
                SimpleMsgBox.ShowMsg(GlobalString.CouldNotGetPurchaseProductList, () =>
                {
                    Util.trigger(callback, items);
                });
                return;
            }
            for (int i = 0; i < count; i++)
            {
                PurchaseProductInfo item = purchaseProducts[i];
                for (int j = 0; j < iapProdcuts.Count; j++)
                {
                    IapProduct iapProduct = iapProdcuts[j];
                    if (item.productId.Equals(iapProduct.id))
                    {
                        // The server's own entry is modified, so purchaseProducts also keeps the
                        // attached IapProduct.
                        item.iapProduct = iapProduct;
                        items.Add(item);
                        // Removing the matched store entry shortens later scans. It also means a
                        // productId repeated in the server list is kept only as many times as the
                        // store returns it.
                        iapProdcuts.RemoveAt(j);
                        break;
                    }
                }
            }
            Util.trigger(callback, items);
        });
    }
    #endregion

    void SetCurSavePointState()
    {
        // The first argument says whether the first-charge offer still applies; the second is
        // DataStore's VIP switch.
        view.SetSavePointPageInfo(!DataStore.player.HadFirstCharge, DataStore.OpenVIP);
    }
	void SetTabSavePointObj()
	{
        view.SetFirstSaveTabObj(!DataStore.player.HadFirstCharge);
	}
	
	/// <summary>
	/// For example, a store coin of 250 and a single-draw cost of 100 give 2.5, which is floored to
	/// 2 for the icon. The current tab is then redrawn.
	/// </summary>
	public void SetData()
	{
        view.SetGachaNumIcon(Mathf.FloorToInt((float)DataStore.player.StoreCoin/mGacha1Cost));
        ShowCurTab();
	}
	
    public void DoEggSubUIActiveAct()
    {
        view.SetOwnNumLbl(GetStoreGachaSelfCoin());
        view.SetFirstGachaLbl(DataStore.player.FirstDrawCard);

        view.SetEggInfo1Lbl(string.Format(GlobalString.Text_GachaPaidIntro2, GetBeSureGachaTimes()));
        view.SetEggInfo2Lbl( string.Format(GlobalString.Text_GachaPaidIntro3, GetNextGachaRate()) );
    }

    /// <summary>
    /// Returns the bare amount when one single draw is affordable. Otherwise the amount is wrapped
    /// in NGUI colour markup.
    /// </summary>
    public string GetStoreGachaSelfCoin () 
	{
		uint ownCoin = DataStore.player.StoreCoin;
		if(mGacha1Cost<=ownCoin)
		{
	        return ownCoin.ToString();
		}
		else
		{
			return string.Format("[ff0000]{0}[-]",ownCoin);
		}
	}
    /// <summary>
    /// Uses the rate entry with GachaSetID 4 in gacha data 1; if none matches, the freshly
    /// constructed GachaSubData stays. While DrawTimes is below 9 the rate is FirstTenPercent.
    /// After that, Percent is indexed by the next draw's place in its block of ten. For example,
    /// DrawTimes 13 gives curTime 4 and Percent[3], while DrawTimes 19 gives curTime 0, which maps
    /// to Percent[9]. The result is scaled by 100 and floored.
    /// </summary>
    public int GetNextGachaRate()
    {
        float result = 0.0f;
        uint curTime = (DataStore.player.DrawTimes + 1) % 10;
        GachaData gachaData = DataStore.GetGachaData(1);
        GachaSubData subData = new GachaSubData();

        for (int i = 0; i < gachaData.GachaRate.Length; i++) {
            if (gachaData.GachaRate[i].GachaSetID == 4) {
                subData = gachaData.GachaRate[i];
                break;
            }
        }

        if (DataStore.player.DrawTimes < 9) {
            result = subData.FirstTenPercent;
        } else {
            if (curTime == 0) {
                result = subData.Percent[9];
            } else {
                result = subData.Percent[curTime - 1];
            }
        }

        return Mathf.FloorToInt(result * 100);
    }

    /// <summary>
    /// Counts the draws left to the next multiple of ten. DrawTimes 13 gives 7, and 20 gives 10, so
    /// the result never reaches 0.
    /// </summary>
    public uint GetBeSureGachaTimes()
    {
        return 10 - (DataStore.player.DrawTimes % 10);
    }

    /// <summary>
    /// A count of 1 charges the single-draw cost and any other count charges the second cost. The
    /// count itself goes to the server unchanged.
    /// </summary>
    public void DoEggGacha (int count)
	{
		if (DataStore.player.Cards.Count > DataStore.GetCardMaxNum()) {
            CentralMsg.ShowMsg(GlobalString.Text_GachaBagFull);
			return;
		}
		int moneys = 0;
		if (count == 1) {
			moneys = repository.GetGacha1Cost();
		} else {
			moneys = repository.GetGacha2Cost();
		}

		if (DataStore.player.StoreCoin < moneys) {
            App.playSound(AudioBox.instance.Error01Sound);
            SimpleMsgBox.ShowMsg(GlobalString.Text_JumpToSavePoint, delegate()
            {
                ChangeTab(StoreTabKind.Charge);
            });
			return;
		}
        App.playSound(AudioBox.instance.Buy01Sound);
		// The card book is copied before the request, so newness is judged against a snapshot
		// taken before this draw.
		Dictionary<int, byte> tmpCardBook = new Dictionary<int, byte> ();
		foreach (var book in DataStore.player.CardBook) {
			tmpCardBook.Add (book.Key, book.Value);
		}
		ServerProxy.drawCard (DrawCardKind.GEM, count, delegate(Result result, int[] dataAy) {
			if (result == Result.OK) {
                if (dataAy == null)
                {
                    Util.Log("drawCard result : card array is null");
                    return;
                }
				bool[] isNew = new bool[dataAy.Length];
				for (int i=0;i<dataAy.Length;i++) {
					// A card is marked old only when the snapshot holds it with value 1; missing
					// keys and other values mark it new. Repeats within one draw therefore get the
					// same flag.
					if(tmpCardBook.ContainsKey(dataAy[i]) && tmpCardBook[dataAy[i]]==1)
					{
						isNew[i]=false;	
					}
					else
					{
						isNew[i]=true;
					}
				}
				// The store UI and main buttons stay disabled while results show. The buttons come
				// back in the close callback only when newbie is 99.
				view.SetUIActive(false);
                MainUI.SetFuncBtnClick(false);
                GachaResultView.createGachaResultView(CardGachaKind.GEM, dataAy, isNew, ()=>
                {
                    view.CloseUI();
                    GachaResultMsg.CreateShowData(dataAy);
                    if (DataStore.player.newbie == 99)
                    {
                        MainUI.SetFuncBtnClick(true);
                    }
                });
			}
		});
	}
	
    /// <summary>
    /// Picks the balance by MoneyKind 0, 1 or 2; any other kind returns false with no message. A
    /// positive DiscountPrice replaces Price, so a Price of 500 with a discount of 400 needs 400.
    /// When the balance is short, kind 1 offers the charge tab, kind 0 offers an exchange, and kind
    /// 2 names the currency.
    /// </summary>
    bool CheckCoinEnough(ShopInfoData data)
    {
		string moneyName = string.Empty;
		uint moneys = 0;
		int price = 0;
		
		switch (data.MoneyKind) {
			case 0:
				moneyName = GlobalString.GameCoin;
				moneys = DataStore.player.GameCoin;
				break;
			case 1:
				moneyName = GlobalString.StoreCoin;
				moneys = DataStore.player.StoreCoin;
				break;
			case 2:
				moneyName = GlobalString.PirateCoin;
				moneys = DataStore.player.PirateCoin;
				break;
			default:
				return false;
		}
		if (data.DiscountPrice > 0) {
			price = data.DiscountPrice;
		} else {
			price = data.Price;
		}
		
		if(moneys<price)
		{
			if(data.MoneyKind==1)
			{
				SimpleMsgBox.ShowMsg(GlobalString.Text_JumpToSavePoint, delegate()
                {
                    ChangeTab(StoreTabKind.Charge);
                });
			}
			else if(data.MoneyKind==0)
			{
				AskExchangeMoney();
			}
			else
			{
                CentralMsg.ShowMsg(string.Format(GlobalString.NoMoney,moneyName));
			}
            return false;
		}
        else
        {
            return true;
        }
    }
    void AskExchangeMoney()
    {
        string okStr = GlobalString.Button_JumpTo;
        // GoToExchangeMoney is the callback passed together with the Button_JumpTo text.
        SimpleMsgBox.ShowMsg( GlobalString.Text_NoMoney, GoToExchangeMoney,  null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL,  string.Empty, okStr );
    }
    void GoToExchangeMoney()
    {
        MainUI.ChangePage(MainFuncKind.Activity, ActivitiesKind.GameCoinExchange);
    }
	
	public void DoPurchaseHint (ShopInfoData data) 
	{
        ItemHintView.CreateShowDataByID( data.ItemIdx, 1, 0, null );
	}
	
	/// <summary>
	/// Checks the VIP level first, then the per-item limit (only when PurchaseAmount is positive),
	/// then the balance. The first failure plays the error sound and stops. CheckCoinEnough shows
	/// its own message, so that branch adds only the sound.
	/// </summary>
	public void DoPurchase (ShopInfoData data) 
	{
        if (data.VIPLevel > DataStore.player.VIPLv)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            CentralMsg.ShowMsg(GlobalString.Text_VIPLvIsNotEnough);
            return;
        }

        if (data.PurchaseAmount > 0)
        {
            if( !DataStore.player.CheckPurchaseProducts(data.Idx, data.PurchaseAmount))
            {
                App.playSound(AudioBox.instance.Error01Sound);
                CentralMsg.ShowMsg(GlobalString.Text_PurchaseAmountLimit);
                return;
            }
        }

        if (!CheckCoinEnough(data))
        {
            App.playSound(AudioBox.instance.Error01Sound);
            return;
        }
        App.playSound(AudioBox.instance.Buy01Sound);
        ServerProxy.buyStoreItem( data.Idx,delegate(Result result) {
			// ERR_HANDLED gets no further message here; any other non-OK result shows the failure
			// text.
			if( result == Result.OK )
			{
                view.ResetStoreSubChildSub( data.Idx );
                DataStore.player.notifyChanged();
                CentralMsg.ShowMsg(GlobalString.Text_BuySuccess);
			}
			else if( result != Result.ERR_HANDLED )
			{
                CentralMsg.ShowMsg(GlobalString.Text_BuyFailed);
			}
        });
	}
	
    public void DoCharge(PurchaseProductInfo data)
    {
        // A null product is ignored.
        if (data == null)
        {
            return;
        }
        string targetString = data.productId.ToLower();
        // Before the first charge, picking any pack other than the largest one asks for
        // confirmation, except when the lower-cased productId contains month_large or month_small.
        // Only the callback passed with the message buys the chosen pack. For example, a largest
        // pack of 300 against a chosen pack of 60 shows 600 and 120.
        if (!DataStore.player.HadFirstCharge
            && !targetString.Contains("month_large")
            && !targetString.Contains("month_small")
            && largestPurchaseProduct != null
            && data != largestPurchaseProduct)
        {
            int largestNTCoin = largestPurchaseProduct.NTCoin * 2;
            int currentNTCoin = data.NTCoin * 2;
            string okStr = GlobalString.PurchaseKeepChooseItem;
            string cancelStr = GlobalString.PurchaseLargestItem;
            SimpleMsgBox.ShowMsg(
                string.Format(GlobalString.PurchaseNotLargestWarningMessage, largestNTCoin, currentNTCoin),
                () => {
                    purchaseItem(data.productId, data.Price);
                }, 
                null,
                SimpleMsgBox.eMsgStyle.MS_OK_CANCEL,
                cancelStr,
                okStr);
        }
        else
        {
            purchaseItem(data.productId, data.Price);
        }
    }

    /// <summary>
    /// Every result hides the loading icon and shows msgStr. A result not listed in the switch
    /// leaves msgStr empty.
    /// </summary>
    void purchaseItem(string id, int price)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // This is captured before the request, so it reflects the player's state when buying
        // started, not after success.
        bool isFirstPurchase = !DataStore.player.HadFirstCharge;
        Iap.purchaseProduct(id, (result)=>{
            string msgStr = string.Empty;
            switch (result)
            {
                case PurchaseResult.Success:
                    DataStore.player.notifyChanged();
                    SetTabSavePointObj();
                    SetCurSavePointState();                    
                    view.RenewSavePointChild();
                    msgStr = GlobalString.Text_BuySuccess;
                    // On success this reports the payment with the price in NT$, plus one
                    // first-purchase event chosen by DailyLoginNum 1, 2, 3 or later.
                    Partytrack.sendPayment(id, 1, "NT$", price);
                    if (isFirstPurchase)
                    { 
                        switch (DataStore.player.DailyLoginNum)
                        {
                            case 1:
                                Partytrack.sendEvent((int)PartytrackIndex.FirstPurchaseOnesDay);
                                break;
                            case 2:
                                Partytrack.sendEvent((int)PartytrackIndex.FirstPurchaseTwoDay);
                                break;
                            case 3:
                                Partytrack.sendEvent((int)PartytrackIndex.FirstPurchaseThreeDay);
                                break;
                            default:
                                Partytrack.sendEvent((int)PartytrackIndex.FirstPurchaseThreeDayPast);
                                break;
                        }
                    }
                    break;
                case PurchaseResult.Failed:
                    msgStr = GlobalString.PurchaseFailed;
                    break;
                case PurchaseResult.Cancelled:
                    msgStr = GlobalString.PurchaseCancelled;
                    break;
                case PurchaseResult.Error:
                    msgStr = GlobalString.VerifyPurchaseError;
                    break;
                case PurchaseResult.Invalid:
                    msgStr = GlobalString.VerifyPurchaseInvalid;
                    break;
                case PurchaseResult.Paid:
                    msgStr = GlobalString.VerifyPurchasePaid;
                    break;
            }
            LoadingTransition.ShowLoadingIcon(false);
            SimpleMsgBox.ShowMsg( msgStr );
        });
    }
}
