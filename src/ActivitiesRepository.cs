/*
 * Supplies the activity screens with data and server actions. GetActivitiesKindList filters and
 * sorts the sale-event tabs from DataStore, and most query methods pass straight through to
 * RemindManager.instance. The Send_ methods wrap ServerProxy or the in-app purchase call and run
 * the caller's Action only on success. Several of them call DataStore.player.notifyChanged before
 * that callback so player-bound views refresh. Failures show nothing except in the month-card
 * purchase and gift calls, which display a message.
 */
using System;
using System.Collections.Generic;

public class ActivitiesRepository : IActivitiesRepository {
	/// <summary>
	/// Builds a new list each call, keeping tabs whose EndTime is 0 or later than serverTime. For
	/// example, with serverTime 1000, EndTime 900 is dropped while 0 and 1200 stay. Tabs are then
	/// ordered by Idx, highest first, so Idx 3, 7, 5 become 7, 5, 3; List.Sort is unstable, so
	/// equal Idx values have no fixed order.
	/// </summary>
	public List<SaleEventTabData> GetActivitiesKindList() {
		List<SaleEventTabData> tempSaleEventTab = new List<SaleEventTabData>();
		//排除錯誤資料
		for(int i = 0; i < DataStore.saleEventTab.Count; i++){
			if( DataStore.saleEventTab[i].EndTime != 0 
			   && DataStore.saleEventTab[i].EndTime <= DataStore.serverTime ){
				continue;
			}
			
			tempSaleEventTab.Add(DataStore.saleEventTab[i]);
		}
		//降冪排序
		tempSaleEventTab.Sort(delegate(SaleEventTabData a, SaleEventTabData b) {
			if (a.Idx > b.Idx) {
				return -1;
			}
			else if (a.Idx < b.Idx) {
				return 1;
			}
			else {
				return 0;
			}
		} );
		return tempSaleEventTab;
	}
	
	public int GetMonthCardReminderDays(MonthCardData monthCardData) {
		return RemindManager.instance.GetMonthCardReminderDays(monthCardData);
	}
	
	public eMonthCardState GetMonthCardState(MonthCardData monthCardData){
		// The value from RemindManager is cast directly to eMonthCardState.
		return (eMonthCardState)RemindManager.instance.GetMonthCardState(monthCardData);
	} 

	public int GetAccumulationDaysNum(int eventId) {
		return RemindManager.instance.GetAccumulationDaysNum(eventId);
	}	
	
	public bool CheckAccumulationDayEnough(int eventId, int days) {
		return RemindManager.instance.CheckAccumulationDayEnough(eventId,days);
	}	
	
	public bool CheckAccumulationDaysReward(int eventId, int days) {
		return RemindManager.instance.CheckAccumulationDaysReward(eventId,days);
	}	

	public int GetChargeDailyExchangeNum() {
		return RemindManager.instance.GetChargeDailyExchangeNum();
	}	
	
	public int GetMaxChargeDailyExchangeNum() {
		return RemindManager.instance.GetMaxChargeDailyExchangeNum();
	}	
	
	public int GetExchangeCoinNum(){
		return RemindManager.instance.GetExchangeCoinNum();
	}

	public int GetLimitedSaleExchangeNum(int eventid, int id){
		return RemindManager.instance.GetLimitedSaleExchangeNum(eventid, id);
	}

	public bool CheckLimitedExchangeItemEnough(LimitedSaleSubData data) {
		return RemindManager.instance.CheckLimitedExchangeItemEnough(data);
	}

	public bool CheckLimitedSaleResetQuota(int eventid, int id){
		return RemindManager.instance.CheckLimitedSaleResetQuota(eventid, id);
	}

	public int GetAccumulationChargeNum(int eventid){
		return RemindManager.instance.GetAccumulationChargeNum(eventid);
	}
	
	public bool CheckAccumulationChargeEnough(int eventid, int charge){
		return RemindManager.instance.CheckAccumulationChargeEnough(eventid,charge);
	}

	public bool CheckAccumulationChargeReward(int eventid, int charge){
		return RemindManager.instance.CheckAccumulationChargeReward(eventid,charge);
	}

	public int GetChargeAmountGotTimes(int eventId, int id) {
		return RemindManager.instance.GetChargeAmountGotTimes(eventId, id);
	}

	public int GetChargeAmountRemainTimes(int eventId, int id){
		return RemindManager.instance.GetChargeAmountRemainTimes(eventId, id);
	}

	public int GetAccumulationConsumeNum(int eventId){
		return RemindManager.instance.GetAccumulationConsumeNum(eventId);
	}

	public bool CheckAccumulationConsumeEnough(int eventId, int consume){
		return RemindManager.instance.CheckAccumulationConsumeEnough(eventId,consume);
	}
	public bool CheckAccumulationConsumeReward(int eventId, int consume){
		return RemindManager.instance.CheckAccumulationConsumeReward(eventId,consume);
	}
	
	public int GetAccumulationLoginNum(int eventid){
		return RemindManager.instance.GetAccumulationLoginNum(eventid);
	}

	public bool CheckAccumulationLoginEnough(int eventid,int days){
		return RemindManager.instance.CheckAccumulationLoginEnough(eventid,days);
	}
	public bool CheckAccumulationLoginReward(int eventid,int days){
		return RemindManager.instance.CheckAccumulationLoginReward(eventid,days);
	}

	public InviteTabData[] GetInviteDataList() {
		return RemindManager.instance.GetInviteDataList();
	}
	public string GetMyInviteCode() {
		return RemindManager.instance.GetMyInviteCode();
	}
	public int GetInviteCodeNum() {
		return RemindManager.instance.GetInviteCodeNum();
	}
	public bool HadEnteredInviteCode() {
		return RemindManager.instance.HadEnteredInviteCode();
	}
	public bool CheckInviteCodeReward(int id) {
		return RemindManager.instance.CheckInviteCodeReward(id);
	}

	/// <summary>
	/// Buys the card's store product through the app store; the server verifies the receipt.
	/// </summary>
	public void Send_BuyMonthCard(eMonthCardKind kind, Action act) {
		// The verifier is assigned before the purchase starts so the receipt check goes through
		// ServerProxy.verifyPurchase.
		Iap.verifier = ServerProxy.verifyPurchase;
		// MC_SMALL buys the small card product; any other kind buys the large one.
		Iap.purchaseProduct(kind == eMonthCardKind.MC_SMALL ? GlobalConst.smallMonthCard : GlobalConst.largeMonthCard, result => {
			if (result == PurchaseResult.Success) {
				DataStore.player.notifyChanged();
				if (act != null) {
					act();
				}
			}
			else {
				// A cancelled purchase gets its own message; every other non-success result shows
				// the generic failure text.
				SimpleMsgBox.ShowMsg(result == PurchaseResult.Cancelled ? GlobalString.PurchaseCancelled : GlobalString.PurchaseFailed);
			}
		});
	}
	
	public void Send_GetMonthCardGift(eMonthCardKind kind, Action act) {
		// Failure messages are skipped when the result is ERR_HANDLED, and reason codes other than
		// 1 to 3 show nothing.
		ServerProxy.getMonthCardGift((int)kind, (result, reason) => {
			if (result == Result.SUCCESS) {
				if (act != null) {
					act();
				}
			}
			else if (result != Result.ERR_HANDLED) {
				switch(reason) {
				case 1:	//not exist
					CentralMsg.ShowMsg(GlobalString.Msg_MonthCard_NoCard);
					break;			
				case 2:	//expire
					CentralMsg.ShowMsg(GlobalString.Msg_MonthCard_Expire);
					break;			
				case 3:	//got it!
					CentralMsg.ShowMsg(GlobalString.Msg_MonthCard_HadGot);
					break;				
				}
			}
		});
	}
	
	public void Send_GetAccumulationDaysReward(int eventID, int id, Action act) {
		// Unlike the exchange and charge calls below, this call does not notify player changes
		// before the callback.
		ServerProxy.getAccDaysChargePresents(eventID,id, result => {
			if (result == Result.SUCCESS) {
				if (act != null) {
					act();
				}
			}
		});
	}

	public void Send_ExchangeCoin(Action act) {
		ServerProxy.gameCoinExchange(result => {
			if (result == Result.SUCCESS) {
				DataStore.player.notifyChanged();
				if (act != null) {
					act();
				}
			}
		});
	}

	public void Send_LimitedSaleExchange(int eventId, int id, Action act) {
		ServerProxy.buyLimitedSaleExchange(eventId, id, result => {
			if (result == Result.SUCCESS) {
				DataStore.player.notifyChanged();
				if (act != null) {
					act();
				}
			}
		});
	}

	public void Send_AccumulationCharge(int eventId,int charge, Action act) {
		// ServerProxy takes the charge before the event ID, the reverse of this method's
		// parameters; the same order applies to the charge-amount, consume and login calls below.
		ServerProxy.getAccChargePresents(charge, eventId, result => {
			if (result == Result.SUCCESS) {
				DataStore.player.notifyChanged();
				if (act != null) {
					act();
				}
			}
		});
	}
	
	public void Send_ChargeAmount(int eventId, int charge, Action act) { 
		ServerProxy.getChargeAmountPresents(charge, eventId, result => {
			if (result == Result.SUCCESS) {
				DataStore.player.notifyChanged();
				if (act != null) {
					act();
				}
			}
		});
	}

	public void Send_AccumulationConsume(int eventId, int Consume, Action act) {
		ServerProxy.getAccConsumePresents(Consume, eventId, result => {
			if (result == Result.SUCCESS) {
				DataStore.player.notifyChanged();
				if (act != null) {
					act();
				}
			}
		});
	}

	public void Send_AccumulationLogin(int eventId, int days, Action act) {
		ServerProxy.getAccDailyLoginPresents(days, eventId, result => {
			if (result == Result.SUCCESS) {
				if (act != null) {
					act();
				}
			}
		});
	}

	public void Send_InputInviteCode(string str, Action act) {
		ServerProxy.acceptInviteCode(str, result => {
			if (result == Result.SUCCESS) {
				if (act != null) {
					act();
				}
			}
		});
	}
	public void Send_InviteGetReward(InviteTabData inviteData, Action act) {
		// Only the invite entry's ID is sent to the server.
		ServerProxy.getInviteCodePresent(inviteData.ID, result => {
			if (result == Result.SUCCESS) {
				if (act != null) {
					act();
				}
			}
		});
	}
}
