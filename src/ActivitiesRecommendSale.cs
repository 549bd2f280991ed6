/*
 * Drives one recommended-sale panel for an item, a hero or an experience reward. Init fills icons,
 * labels and buttons by sale type and by whether the panel shows after a fight or inside the
 * activity page. While the component is enabled, LateUpdate then refreshes the countdown every
 * frame through CallUpdate. Button and icon clicks close the optional view and raise events for
 * callers. Callers then run BuyItem or GetExp, which check funds, find the sale's index in the
 * player's recommended-sale list and send that index to the server. Until Init runs, linkInfo is
 * null and CallUpdate returns at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ActivitiesRecommendSale : MonoBehaviour
{
	/// <summary>
	/// Chooses the layout in Init: AfterFight keeps the Yes button and, for item and hero sales,
	/// wraps the panel in a closable view; AtActivity hides Yes.
	/// </summary>
	public enum ActiveState
	{
		AfterFight,
		AtActivity
	}

	public event Action BtnBuyAct;
	public event Action BtnYesAct;
	public event Action BtnDoubleAct;
	public event Action IconAct;

	public UITexture IconTex;
	public UISprite FrameSp;
	public UILabel IconLbl;
	public UILabel TimeLbl;
	public UISprite CurrencySprite;
	public UILabel PriceLbl;
	public UILabel ExpLbl;
	public UILabel ExpDoubleLbl;
	public UILabel ExpDoubleExplainLbl;

	public GameObject BtnBuy;
	public GameObject BtnYes;
	public GameObject BtnDouble;

	/// <summary>
	/// Sale set by Init and re-read every LateUpdate to refresh the timer.
	/// </summary>
	private RecommendSaleInfo linkInfo;

	/// <summary>
	/// Created only for item and hero sales in the AfterFight state, so each button handler
	/// null-checks it before closing it.
	/// </summary>
	private IView view;

	/// <summary>
	/// Each hookup is skipped when its reference is unset, so prefabs lacking a button still load;
	/// GetComponent&lt;UIButton&gt; expects each assigned button object to carry one.
	/// </summary>
	private void Awake()
	{
		if (BtnBuy != null)
		{
			EventDelegate.Add(BtnBuy.GetComponent<UIButton>().onClick, DoBtnBuy);
		}
		if (BtnYes != null)
		{
			EventDelegate.Add(BtnYes.GetComponent<UIButton>().onClick, DoBtnYes);
		}
		if (BtnDouble != null)
		{
			EventDelegate.Add(BtnDouble.GetComponent<UIButton>().onClick, DoBtnDouble);
		}
		if (IconTex != null)
		{
			UIEventListener.Get(IconTex.cachedGameObject).onClick = DoIcon;
		}
	}

	/// <summary>
	/// Runs only while enabled, and Init sets enabled from bUpdate, so panels created without
	/// bUpdate never tick.
	/// </summary>
	private void LateUpdate()
	{
		CallUpdate(linkInfo);
	}

	/// <summary>
	/// 時間更新
	/// </summary>
	public bool CallUpdate(RecommendSaleInfo setData)
	{
		if (setData == null)
			return false;

		// Experience sales keep Buy and Double disabled on every call until the time is up, when
		// the branch below turns them back on in the same call.
		if (setData.type == RecommendSaleType.TEACH_EXP)
		{
			Util.enableButton(BtnBuy, false);
			Util.enableButton(BtnDouble, false);
		}

		TimeSpan ts;
		if (DataStore.player.CheckRecommendTimeUp(setData, out ts))
		{
			TimeLbl.text = GlobalString.Text_ActivityIsTimeUp;
			if (setData.type == RecommendSaleType.TEACH_EXP)
			{
				NGUITools.SetActive(TimeLbl.cachedGameObject, false);
				NGUITools.SetActive(BtnYes, false);
				Util.enableButton(BtnBuy, true);
				Util.enableButton(BtnDouble, true);
				return false;
			}
			return true;
		}
		else
		{
			TimeLbl.text = String.Format(GlobalString.Text_TimeCounter, ts.Days, ts.Hours, ts.Minutes, ts.Seconds);
		}
		return false;
	}

	public void Init(ActiveState state, RecommendSaleInfo setData, bool bUpdate = false)
	{
		if (setData == null)
		{
			throw new ArgumentException();
		}
		// The component is disabled unless bUpdate is true, which stops LateUpdate from refreshing
		// the countdown.
		this.enabled = bUpdate;
		linkInfo = setData;

		switch (setData.type)
		{
			case RecommendSaleType.SALE_ITEM:
				ItemData item = DataStore.GetItemData(setData.Id);
				CardDataController.SetItemTextureWithFrame(item, IconTex, FrameSp, null);
				IconLbl.text = item.Name;
				SetCurrency((CurrencyKind)setData.Currency);
				PriceLbl.text = setData.Price.ToString();
				switch (state)
				{
					case ActiveState.AfterFight:
						// The view wraps this panel's own game object so the button handlers can
						// close it before raising their events.
						view = new View(gameObject, string.Empty, null, null);
						break;
					case ActiveState.AtActivity:
						// With Yes hidden in the activity page, the Buy button is moved to local x
						// = 0.
						Vector3 pos = BtnBuy.transform.localPosition;
						pos.x = 0;
						BtnBuy.transform.localPosition = pos;
						NGUITools.SetActive(BtnYes, false);
						break;
				}
				break;
			case RecommendSaleType.SALE_HERO:
				CardData card = DataStore.GetCardData(setData.Id);
				ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, card.RoleTextureName, IconTex);
				CardDataController.SetFrame(eFrameSpKind.card, card.Rank, FrameSp);
				IconLbl.text = card.Name;
				SetCurrency((CurrencyKind)setData.Currency);
				PriceLbl.text = setData.Price.ToString();
				switch (state)
				{
					case ActiveState.AfterFight:
						view = new View(gameObject, string.Empty, null, null);
						break;
					case ActiveState.AtActivity:
						Vector3 pos = BtnBuy.transform.localPosition;
						pos.x = 0;
						BtnBuy.transform.localPosition = pos;
						NGUITools.SetActive(BtnYes, false);
						break;
				}
				break;
			case RecommendSaleType.TEACH_EXP:
				// For experience sales Id is the amount shown, and the double label shows twice
				// that, e.g. Id 500 shows 1000; Price is the required item count that GetExp
				// checks.
				ExpLbl.text = setData.Id.ToString();
				ExpDoubleLbl.text = (setData.Id * 2).ToString();
				ExpDoubleExplainLbl.text = string.Format(GlobalString.Text_EXPEventDouble, setData.Price);
				switch (state)
				{
					// After a fight only Yes stays visible; in the activity page Yes is hidden and
					// Buy and Double remain.
					case ActiveState.AfterFight:
						NGUITools.SetActive(BtnBuy, false);
						NGUITools.SetActive(BtnDouble, false);
						break;
					case ActiveState.AtActivity:
						NGUITools.SetActive(BtnYes, false);
						break;
				}
				break;
		}
		// Run once here so the timer text and button states are correct at once, even when the
		// component is not enabled.
		CallUpdate(setData);
	}

	/// <summary>
	/// Unknown currency kinds leave the current sprite unchanged.
	/// </summary>
	private void SetCurrency(CurrencyKind currencyKind)
	{
		if (CurrencySprite == null)
			return;
		switch (currencyKind)
		{
			case CurrencyKind.Game:
				CurrencySprite.spriteName = "T_COIN";
				break;
			case CurrencyKind.Pirate:
				CurrencySprite.spriteName = "PIRATE_COIN";
				break;
			case CurrencyKind.Store:
				CurrencySprite.spriteName = "market_coin";
				break;
		}
	}

	/// <summary>
	/// Raw codes map 0 to game coins, 2 to pirate coins and 1 to store coins; a price equal to the
	/// balance counts as enough, and any other code returns false.
	/// </summary>
	private bool HaveEnoughMoney(RecommendSaleInfo info)
	{
		switch (info.Currency)
		{
			case 0:
				if (info.Price <= DataStore.player.GameCoin)
					return true;
				break;
			case 2:
				if (info.Price <= DataStore.player.PirateCoin)
					return true;
				break;
			case 1:
				if (info.Price <= DataStore.player.StoreCoin)
					return true;
				break;
		}
		return false;
	}

	/// <summary>
	/// Uses the same code mapping as HaveEnoughMoney; an unknown code yields an empty name in the
	/// no-money message.
	/// </summary>
	private string GetCurrencyName(RecommendSaleInfo info)
	{
		switch (info.Currency)
		{
			case 0:
				return GlobalString.GameCoin;
			case 1:
				return GlobalString.StoreCoin;
			case 2:
				return GlobalString.PirateCoin;
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// The server receives the sale's position in RecommendSaleList, found by reference, not the
	/// sale itself. If the sale is missing, it logs, flags the list for refresh and shows nothing.
	/// onComplete runs only on SUCCESS.
	/// </summary>
	public void BuyItem(RecommendSaleInfo info, Action onComplete)
	{
		if (HaveEnoughMoney(info))
		{
			App.playSound(AudioBox.instance.Buy01Sound);
			var idx = DataStore.player.RecommendSaleList.FindIndex(t => t == info);
			if(idx < 0){
				Util.LogError("ActivitiesRecommendSale BuyItem index < 0");
				UpdateManager.instance.isUpdateRecommendSaleList = true;
				return;
			}

			ServerProxy.buyRecommendSale(idx, (result) =>
					{
				if (result == Result.SUCCESS)
				{
					CentralMsg.ShowMsg(GlobalString.Text_BuySuccess);
					DataStore.player.notifyChanged();
					if (onComplete != null)
					{
						onComplete();
					}
				}
			});
		}
		else
		{
			App.playSound(AudioBox.instance.Error01Sound);
			string currency = GetCurrencyName(info);
			CentralMsg.ShowMsg(string.Format(GlobalString.NoMoney, currency));
		}
	}

	/// <summary>
	/// 取得經驗
	/// </summary>
	public void GetExp(RecommendSaleInfo info, bool bDouble, Action onComplete)
	{
		// A single claim needs no check; a double claim needs an owned item stack with the ID
		// below whose Num is at least info.Price.
		bool isEnough = true;
		if (bDouble)
		{
			isEnough = false;
			foreach (var item in DataStore.player.Items)
			{
				if (item.Value.ID == 10503002 && item.Value.Num >= info.Price)
				{
					isEnough = true;
					break;
				}
			}
		}
		if(!isEnough)
		{
			App.playSound(AudioBox.instance.Error01Sound);
			CentralMsg.ShowMsg(GlobalString.Text_EXPEventWarningMessage);
			return;
		}
		App.playSound(AudioBox.instance.Buy01Sound);
		var idx = DataStore.player.RecommendSaleList.FindIndex(t => t == info);
		if(idx < 0){
			Util.LogError("ActivitiesRecommendSale GetExp index < 0");
			UpdateManager.instance.isUpdateRecommendSaleList = true;
			return;
		}
		// On success, a levelUpCards entry in the response triggers a message box; onComplete runs
		// right after the box opens, not when it is dismissed.
		ServerProxy.getExpRecommendSale(idx, bDouble, (result, data) =>{
			if (result == Result.SUCCESS)
			{
				Dictionary<string, object> dic = data as Dictionary<string, object>;
				object v;
				if (dic.TryGetValue("levelUpCards", out v))
				{
					List<LevelUpCardData> DataList = Util.toObjectArray<List<LevelUpCardData>>(v as List<object>);
					PlayerInfo player = DataStore.player;
					// The shared level-up list is cleared now but refilled only when the player
					// dismisses the message box.
					PlayDataMgr.Instance.levelUpCardList.Clear();

					var msg = string.Format(GlobalString.getString("Msg_TeamGetExp") + ":{0}", info.Id);
					SimpleMsgBox.ShowMsg(msg, delegate
                          {
						if (DataList.Count > 0)
						{
							for (int i = 0; i < DataList.Count; i=i+1)
							{
								// Each levelled card is cloned twice, once set to oldLV and once
								// to newLV, giving LevelUpCardUI a before and after pair.
								BattlePlayCommonDefine.LevelUpCardChgInfo c = new BattlePlayCommonDefine.LevelUpCardChgInfo();
								CardInfo ri = player.GetCardInfo(DataList[i].CardSerial);
								CardInfo nowCard = ri.clone();
								nowCard.Lv = DataList[i].oldLV;
								
								CardInfo r = ri.clone();
								r.Lv = DataList[i].newLV;

								c.oldCardInfo = nowCard;
								c.newCardInfo = r;

								PlayDataMgr.Instance.levelUpCardList.Add(c);
							}

							// The level-up list UI appears only if at least one card levelled;
							// pressing OK destroys it and closes the activity panel.
							GameObject ccl = Resources.Load("UI/MapPlay/LevelUpCardListUI") as GameObject;
							if (ccl != null)
							{
								GameObject ccb = MainUI.instance.ShowAtActivityPanel(ccl);
								if (ccb != null)
								{
									LevelUpCardUI lc = ccb.GetComponent<LevelUpCardUI>();
									lc.LoadAllLevelUpCardInfos();
									lc.OnOKEvent += delegate()
										{
										NGUITools.DestroyImmediate(ccb);
										MainUI.instance.CloseActivityPanel();
									};
								}
							}
						}
					});
				}
				if (onComplete != null)
				{
					onComplete();
				}
			}
		});
	}

	/// <summary>
	/// Takes a GameObject because it is registered through UIEventListener in Awake.
	/// </summary>
	public void DoIcon(GameObject obj)
	{
		if (IconAct != null)
			IconAct();
	}

	public void DoBtnBuy()
	{
		if (view != null)
		{
			view.Close();
		}
		if (BtnBuyAct != null)
			BtnBuyAct();
	}

	public void DoBtnYes()
	{
		App.playSound(AudioBox.instance.Sure01Sound);
		if (view != null)
		{
			view.Close();
		}
		if (BtnYesAct != null)
			BtnYesAct();
	}

	public void DoBtnDouble()
	{
		if (view != null)
		{
			view.Close();
		}
		if (BtnDoubleAct != null)
			BtnDoubleAct();
	}

}
