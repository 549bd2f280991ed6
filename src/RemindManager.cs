// Singleton class manage all remind states in game

#define ENABLE_LOG

using System;
using System.Collections.Generic;

/// <summary>
/// Decides whether the game should show "something to do" reminders (mail, presents, card and
/// equipment refining, fragment combining, ship purchases, card-book rewards, PVP rewards and
/// sale-event rewards), working from state held in DataStore and DataStore.player. Each Check
/// method reads that state and returns true as soon as one qualifying entry is found, so no check
/// changes any data. The Check* methods for whole features loop over the player's collections or
/// table data and call the single-item checks. CheckAllActivitiesRemind walks the sale-event table
/// and hands each live event to the check for its function type, which compares accumulated
/// progress with tier thresholds and the set of tiers already claimed. A single shared instance is
/// created lazily through the instance property.
/// </summary>
public class RemindManager {
	private static RemindManager _instance = null;
	public static RemindManager instance {
		get {
			// Created on first access and reused by every later call, including the calls inside
			// this class's own loops.
			if(_instance == null) {
				_instance = new RemindManager();
			}
			return _instance;
		}
	}

	/// <summary>
	/// True for any non-empty list; the list itself must not be null.
	/// </summary>
	public bool CheckMail(List<MailInfo> MailList) {
		if(MailList.Count > 0) {
			return true;
		} else {
			return false;
		}
	}
	
	public bool CheckRecommendSale() {
		TimeSpan ts;
		
		// Only TEACH_EXP entries count, and the first one whose time is up gives true; the
		// remaining TimeSpan from the out parameter is not used.
		if(DataStore.player.RecommendSaleList.Count > 0) {
			foreach(RecommendSaleInfo info in DataStore.player.RecommendSaleList) {
				if(info.type == RecommendSaleType.TEACH_EXP) {
					if(DataStore.player.CheckRecommendTimeUp(info, out ts)) {
						return true;
					}
				}
			}
		}
		
		return false;
	}
	public bool CheckPresent() {
		// An unclaimed login reward wins immediately; otherwise each level-reward tier at or below
		// the player's level is checked for having been claimed.
		if(!DataStore.player.CheckGotLoginReward()) {
			return true;
		}
		foreach (KeyValuePair<int, LevelRewardTabData> kvp in DataStore.levelRewardTab)
		{
			if (DataStore.player.Level >= kvp.Value.Level && !DataStore.player.CheckHadGotLevelReward (kvp.Value.Level))
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// At the rank cap the card can rank up only if RankUpIdx &gt; 0, coins cover the cost and the
	/// rank-up item is held in sufficient quantity. Below the cap it needs the coin cost for its
	/// current rank value plus either a material card or a spare duplicate.
	/// </summary>
	public bool CheckPartnerRefineRemind(CardInfo info, bool ignoreRank2 = false) {
		if(info == null) {
			return false;
		}
		
		// Cards with this Job value never produce a refine reminder.
		if(info.data != null && info.data.Job == 9) { 
			return false;
		}
		
		if(ignoreRank2 && info.data.Rank <= 2) {
			return false;
		}
		
		int limit = CardDataController.RankValueLimit(info.data);
		
		// A card already at or above its rank limit with RankUpIdx 0 falls through to the final
		// false.
		if(info.RankValue >= limit) {
			// try rank up
			if(info.data.RankUpIdx > 0) {
				int cost = DataStore.GetCardRefineCost(info.data.Rank, 9);
				if(DataStore.player.GameCoin < cost) {
					return false;
				}
				
				CardRefinePropData data = DataStore.GetCardReinfeProp(info.data.RankUpItem);
				if(data == null) {
					return false;
				}
				
				if(!DataStore.CheckPropEnough(data)) {
					return false;
				}
				
				return true;
			}
		}
		else {
			// determine if player has enough game coin
			int cost = DataStore.GetCardRefineCost(info.data.Rank, info.RankValue);
			if(DataStore.player.GameCoin < cost) {
				return false;
			}
			
			// Material card ID for this rank; any owned card with that ID counts as usable
			// material.
			int materialid = DataStore.GetCardMaterialData(info.data.Rank);
			
			foreach(KeyValuePair<int, CardInfo> kvp in DataStore.player.Cards) {
				CardInfo subinfo = kvp.Value;
				
				if(subinfo.ID == materialid) {
					return true;
				}
				
				// A duplicate is another copy with the same card ID but a different serial, and it
				// counts only while it is not in the team.
				if(subinfo.ID == info.ID && subinfo.Serial != info.Serial) {
					// check wethe this card is already in team
					if(!DataStore.player.IsTeamMember(subinfo.Serial)) {
						return true;
					}
				}
			}
		}
		
		return false;
	}
	
	public bool CheckAllPartnerRefineRemind(bool ignoreRank2 = false) {
		foreach(KeyValuePair<int, CardInfo> kvp in DataStore.player.Cards) {
			// Rank filtering happens here in the loop, and each remaining card is checked by
			// CheckPartnerRefineRemind with its default arguments.
			if(ignoreRank2 && kvp.Value.data.Rank <= 2) {
				continue;
			}
			
			if(instance.CheckPartnerRefineRemind(kvp.Value)) {
				return true;
			}
		}
		
		return false;
	}
	
	public bool CheckAllPartnerMaterialRemind() {
		// A fragment qualifies when its item category is FRAGMENT, its fragment data marks it as a
		// partner fragment, and the owned count reaches CombinationNum. For example, 30 held
		// against a CombinationNum of 30 gives true.
		foreach(KeyValuePair<int, ItemInfo> kvp in DataStore.player.Items) {
			ItemInfo info = kvp.Value;
			if(info.itemData == null || info.itemData.Category != (int)Item.ItemCategory.FRAGMENT) {
				continue;
			}
			
			FragmentData fragdata = DataStore.GetFragmentData(info.ID);
			if(fragdata == null || fragdata.FragmentKind != (int)Item.FragmentKind.PARTNER) {
				continue;
			}
			
			if(DataStore.player.GetItemNum(info.ID) >= fragdata.CombinationNum) {
				return true;
			}
		}
 		
		return false;
	}

	public bool CheckAllPropsMaterialRemind() {
		foreach(KeyValuePair<int, ItemInfo> kvp in DataStore.player.Items) {
			ItemInfo info = kvp.Value;
			if(info.itemData == null || info.itemData.Category != (int)Item.ItemCategory.FRAGMENT) {
				continue;
			}
			
			FragmentData fragdata = DataStore.GetFragmentData(info.ID);
			// Only weapon and device fragments are considered here; partner and equipment
			// fragments have their own checks.
			if(fragdata == null || (fragdata.FragmentKind != (int)Item.FragmentKind.WEAPON && fragdata.FragmentKind != (int)Item.FragmentKind.DEVICE)) {
				continue;
			}

			// If the combination target already has a player special-stage record, the fragment is
			// skipped even when enough pieces are held.
			PlayerSpecialStageData infoSpecial = DataStore.player.GetSpecialStage(fragdata.CombinationID);
			if (infoSpecial != null) {
				continue;
			}
			if(DataStore.player.GetItemNum(info.ID) >= fragdata.CombinationNum) {
				return true;
			}
		}
 		
		return false;
	}
	
	public bool CheckEquipmentRefineRemind(ItemInfo info) {
		// Devices, and items without equipment data or sub-data, never get a refine reminder.
		if(info == null || info.equipmentData == null || info.SubData == null || info.equipmentData.Kind == (int)Item.Equipment.KIND_DEVICE) {
			return false;
		}

		int limit = CardDataController.RankValueLimit(info.equipmentData);
		// This mirrors the card logic: at the limit only a rank-up with enough coins and enough of
		// the rank-up prop counts, and with RankUpNextID 0 the result is false.
		if(info.SubData.RankValue >= limit) {

			if(info.equipmentData.RankUpNextID > 0) {
				int cost = DataStore.GetEquipRefineCost(info.equipmentData.BaseRank, 9);
				if(DataStore.player.GameCoin < cost) {
					return false;
				}
				
				if(DataStore.CheckPropEnough(info.equipmentData.RankUpProp)) {
					return true;
				}
			}
		}
		else {
			// determine if player has enough game coin
			int cost = DataStore.GetEquipRefineCost(info.equipmentData.BaseRank, info.SubData.RankValue);
			if(DataStore.player.GameCoin < cost) {
				return false;
			}
			
			// The material ID depends on both the equipment kind and its base rank.
			int materialid = DataStore.GetEqMaterialData(info.equipmentData.Kind, info.equipmentData.BaseRank);
			
			foreach(KeyValuePair<int, ItemInfo> kvp in DataStore.player.Items) {
				// Items equipped by a holder are never offered as material, so this skip must come
				// before both matches below.
				if(kvp.Value.SubData != null && kvp.Value.SubData.Holder > 0) {
					continue;
				}
				
				if(kvp.Value.ID == materialid) {
					return true;
				}
				
				// A duplicate is the same item ID under a different dictionary key, the key being
				// compared with the item's serial.
				if(kvp.Value.ID == info.ID && kvp.Key != info.Serial) {
					return true;
				}
			}
		}
		
		return false;
	}
	
	public bool CheckAllEquipmentRefineRemind() {
		foreach(KeyValuePair<int, ItemInfo> kvp in DataStore.player.Items) {
			// Every item in the bag is tested; the single-item check rejects non-equipment itself.
			if(instance.CheckEquipmentRefineRemind(kvp.Value)) {
				return true;
			}
		}
		
		return false;
	}
	
	public bool CheckAllEquipmentMaterialRemind() {
		foreach(KeyValuePair<int, ItemInfo> kvp in DataStore.player.Items) {
			ItemInfo info = kvp.Value;
			if(info.itemData == null || info.itemData.Category != (int)Item.ItemCategory.FRAGMENT) {
				continue;
			}
			
			FragmentData fragdata = DataStore.GetFragmentData(info.ID);
			// Same rules as the weapon and device check, applied to equipment fragments.
			if(fragdata == null || fragdata.FragmentKind != (int)Item.FragmentKind.EQUIPMENT) {
				continue;
			}

			// determine special
			PlayerSpecialStageData infoSpecial = DataStore.player.GetSpecialStage(fragdata.CombinationID);
			if (infoSpecial != null) {
				continue;
			}
			
			if(DataStore.player.GetItemNum(info.ID) >= fragdata.CombinationNum) {
				return true;
			}
		}
		
		return false;
	}
	
	public bool CheckAllBoatCanBuyRemind() {
		foreach(KeyValuePair<int, ShipData> kvp in DataStore.shipDataTab) {
			// Ships already owned are skipped, so only a purchasable new ship triggers the
			// reminder.
			if(DataStore.player.HasShip(kvp.Key)) {
				continue;
			}
			
			ShipData shipdata = kvp.Value;
			// determine wethe this boat can unlock to be bought
			bool unlock = true;
			// Every unlock condition must pass, so a ship with an empty condition list counts as
			// unlocked straight away.
			foreach(ShipUnlockCondition condition in shipdata.unlockConditions) {
				if(!ShipUI.CheckUnLockCondition(condition.ConditionID, condition.ConditionVal)) {
					unlock = false;
					break;
				}
			}
			
			if(unlock) {
				return true;
			}
		}
		
		return false;
	}

	public bool CheckIllustrationsRemind()
	{
		// Tiers are keyed by their point threshold, and the threshold itself is the key used to
		// look up whether the reward was claimed. For example, with 120 points, a 100-point tier
		// that has not been claimed gives true.
		uint curPoint = DataStore.player.GetAllPointNum();

		foreach (KeyValuePair< uint,IllustrationsTabData> kvp in DataStore.illustrationsTab)
		{
			bool gotpresent = DataStore.player.CheckHadGotCardBookReward (kvp.Value.Point);
			if (!gotpresent && curPoint >= kvp.Value.Point)
				return true;
		}
		return false;
	}

	public bool CheckPvpRemind(){
		// Below the arena level limit no PVP reminder is shown, whatever reports or rewards exist.
		if (DataStore.player.Level >= DataStore.GetConstantTabData((int)Constant.ConstantCategory.ARENA_LIMIT_LEVEL)) {
			if (CheckPvpReportRemind()) {
				return true;
			}
			if (CheckPvpRewardRemind()) {
				return true;
			}
		}
		return false;
	}
	
	public bool CheckPvpReportRemind(){
		return DataStore.player.HasNewPvpReport();
	}
	
	public bool CheckPvpRewardRemind(){
		if (CheckPvpDailyScoreRewardRemind()) {
			return true;
		}
		if (CheckPvpDailyRankRewardRemind()) {
			return true;
		}
		if (CheckPvpRankRewardRemind()) {
			return true;
		}
		
		return false;
	}
	
	public bool CheckPvpDailyScoreRewardRemind(){
		// A score reward reminds when its condition is met and its present has not yet been
		// collected.
		foreach(KeyValuePair<int, DailyScoreRewardData> kvp in DataStore.pvpDailyScoreReward) {
			if(PvpRewardInfo.CheckDailyScoreRewardData(kvp.Key)) {
				if(!PvpRewardInfo.CheckDailyScoreRewardGotPresent(kvp.Key)) {
					return true;
				}
			}
		}
		
		return false;
	}
	
	public bool CheckPvpDailyRankRewardRemind(){
		return false;
	}

	public bool CheckPvpRankRewardRemind(){
		foreach(KeyValuePair<int, DailyScoreRewardData> kvp in DataStore.pvpRankReward) {
			// A result above -1 is treated as the rank reward being reached, and a negative
			// claimed result as not yet collected.
			if(PvpRewardInfo.CheckRankRewardData(kvp.Key) > -1) {
				if(PvpRewardInfo.CheckRankRewardDataGotPresent(kvp.Key) < 0) {
					return true;
				}
			}
		}
		
		return false;
	}

	public bool CheckAllActivitiesRemind() {
		for (int i = 0; i < DataStore.saleEventTab.Count; i++) {			
			// An EndTime of 0 means the event never ends; any other value at or before the server
			// time marks the event as over, and it is skipped.
			if (DataStore.saleEventTab[i].EndTime != 0 && DataStore.saleEventTab[i].EndTime <= DataStore.serverTime) {
				continue;
			}
	
			switch((Constant.Function)DataStore.saleEventTab[i].Function){
			case Constant.Function.MONTH_CARD:
				if (CheckMonthCardRemind()) {
					return true;
				}
				break;
			case Constant.Function.ACCUMULATION_DAYS_CHARGE:
				if (CheckAllAccumulationDaysRemind(DataStore.saleEventTab[i])) {
					return true;
				}
				break;
			case Constant.Function.ACCUMULATION_CHARGE:
				if(CheckAllAccumulatioChargeRemind(DataStore.saleEventTab[i])){
					return true;
				}
				break;
			// Limited-sale and seven-day events add no reminder in this loop.
			case Constant.Function.LIMITED_SALE:
				break;
			case Constant.Function.SEVEN_DAY_REWARDS:
				break;
			case Constant.Function.CHARGE_AMOUNT:
				if (CheckChargeAmountRemind(DataStore.saleEventTab[i])) {
					return true;
				}
				break;
			case Constant.Function.ACCUMULATION_CUNSUME:
				if(CheckAccumulationConsumeRemind(DataStore.saleEventTab[i])) {
					return true;
				}
				break;
			case Constant.Function.INVITE:
				if (CheckInviteCodeRemind()) {
					return true;
				}
				break;
			case Constant.Function.ACCUMULATION_LOGIN:
				if (CheckAccumulationLoginRemind(DataStore.saleEventTab[i])) {
					return true;
				}
				break;
			case Constant.Function.ENERGY:
				if (CheckAddEnergyRemind()) {
					return true;
				}
				break;
			default:
				break;
			}
		}
		return false;
	}

	public bool CheckMonthCardRemind() {
		// Either the small or the huge month card being in the BUY window, three days or fewer
		// left, is enough.
		if (GetMonthCardState(DataStore.player.SmallMonthCardInfo) == (byte)Constant.MonthCardState.BUY) {
			return true;
		}
		if (GetMonthCardState(DataStore.player.HugeMonthCardInfo) == (byte)Constant.MonthCardState.BUY) {
			return true;
		}
		return false;
	}

	public int GetMonthCardReminderDays(MonthCardData monthCardData) {
		if (monthCardData == null) {
			return 0;
		}
		// Both times are cut down to their calendar date before subtracting, so the time of day is
		// ignored. An expiry on day 10 at 23:00 seen on day 7 at 01:00 gives 3.
		DateTime expireTime = Util.longToDateTime(monthCardData.expireTime);
		DateTime expireDate = new DateTime(expireTime.Year, expireTime.Month, expireTime.Day);
		expireTime = Util.longToDateTime(DataStore.serverTime);
		DateTime serverDate = new DateTime(expireTime.Year, expireTime.Month, expireTime.Day);

		return expireDate.Subtract(serverDate).Days;
	}

	public byte GetMonthCardState(MonthCardData monthCardData) {
		if (monthCardData != null) {
			// The states map from the remaining whole days: an expireTime of 0 or 0 days or fewer
			// gives EXPIRE, 1–3 gives BUY, and more than 3 gives BOUGHT. A null card also gives
			// EXPIRE.
			if (monthCardData.expireTime == 0 || GetMonthCardReminderDays(monthCardData) <= 0) {
				return (byte)Constant.MonthCardState.EXPIRE;
			} else {
				if (GetMonthCardReminderDays(monthCardData) <= 3) {
					return (byte)Constant.MonthCardState.BUY;
				} else {
					return (byte)Constant.MonthCardState.BOUGHT;
				}
			}
		} 
		return (byte)Constant.MonthCardState.EXPIRE;
	}

	public bool CheckExchangeRemind(){
		if(GetMaxChargeDailyExchangeNum() - GetChargeDailyExchangeNum() > 0){
			// The price rises linearly with today's exchange count, ORIGINAL_PRICE + RISING_MARKUP
			// × count. With a base of 50 and a markup of 10, the third exchange of the day costs
			// 70, and the check compares that price with StoreCoin.
			int cost = DataStore.GetConstantTabData((int)Constant.ConstantCategory.ORIGINAL_PRICE) + DataStore.GetConstantTabData((int)Constant.ConstantCategory.RISING_MARKUP) * GetChargeDailyExchangeNum();
			if(DataStore.player.StoreCoin >= cost) {
				return true;
			}
		}
		return false; 
	}
	
	public int GetChargeDailyExchangeNum(){
		// The stored count belongs to the last update day, so on a new server date it reads as 0
		// without any write.
		if(!Util.equalServerDate(DataStore.player.ActivityDailyChargeLastUpdateTime)){
			return 0;
		}
		return DataStore.player.ActivityDailyChargeNum;
	}
	
	public int GetMaxChargeDailyExchangeNum(){
		if(DataStore.OpenVIP){
			// The daily cap comes from the VIP function table, using the player's VIP level when
			// VIP is open and the no-VIP level otherwise.
			return DataStore.GetVIPFuncNum(DataStore.GetConstantTabData((int)Constant.ConstantCategory.MAX_QUOTA_EXCHANGE),(int)Constant.VIPFunction.EXCHANGE,DataStore.player.VIPLv);
		}else{
			return DataStore.GetVIPFuncNum(DataStore.GetConstantTabData((int)Constant.ConstantCategory.MAX_QUOTA_EXCHANGE),(int)Constant.VIPFunction.EXCHANGE,DataStore.GetNoVIPLv);
		}
	}
	
	public int GetExchangeCoinNum(){
		// Looks up the recover row for the next exchange, one past today's count, and falls back
		// to the maximum row when the table has no entry that high.
		int timesNext = GetChargeDailyExchangeNum() + 1;
		RecoverData recoverData = DataStore.GetRecoverData(timesNext);
		if(recoverData == null){
			recoverData = DataStore.GetRecoverDataMax();
		}
		return recoverData.Exchange;
	}

	public bool CheckLimitedSaleRemind(SaleEventTabData data){
		LimitedSaleSubData[] subDatas = DataStore.GetLimitedSaleTabData(data.EventIdx);
		
		if (subDatas == null) {
			return false;
		}
		
		for (int i = 0; i < subDatas.Length; i++) {
			// The remaining quota is Quota minus the times already exchanged. Quota 3 with 3 used
			// gives 0.
			int quotaResult = subDatas[i].Quota - GetLimitedSaleExchangeNum(data.EventIdx,subDatas[i].Num);
			
			// For daily-reset entries whose last exchange was not today, the full quota is
			// restored, so Quota 3 with 3 used yesterday gives 3.
			if (subDatas[i].Reset == 1 && CheckLimitedSaleResetQuota(data.EventIdx,subDatas[i].Num)){
				quotaResult = subDatas[i].Quota;
			}

			if (quotaResult > 0 && CheckLimitedExchangeItemEnough(subDatas[i])) {
				return true;
			}
		}
		return false;
	}
	
	public int GetLimitedSaleExchangeNum(int eventid,int id){
		if (DataStore.player.LimitedSaleExchangeNum.ContainsKey(eventid) && DataStore.player.LimitedSaleExchangeNum[eventid].ContainsKey(id)) {
			return DataStore.player.LimitedSaleExchangeNum[eventid][id].times;
		}
		return 0;
	}
	
	public bool CheckLimitedExchangeItemEnough(LimitedSaleSubData data){
		// GAMECOIN, CHARGECOIN and ARENACOIN map to the player's three currencies; any other
		// CoinType value is treated as an item ID and compared against how many of that item the
		// player holds.
		switch (data.CoinType) {
		case (int)Constant.LimitedSaleCoinType.GAMECOIN:
			if (DataStore.player.GameCoin >= data.Price) {
				return true;
			}
			break;
		case (int)Constant.LimitedSaleCoinType.CHARGECOIN:
			if (DataStore.player.StoreCoin >= data.Price) {
				return true;
			}
			break;
		case (int)Constant.LimitedSaleCoinType.ARENACOIN:
			if (DataStore.player.PirateCoin >= data.Price) {
				return true;
			}
			break;
		default:
			if(DataStore.player.GetItemNum(data.CoinType) >= data.Price) {
				return true;
			}
			break;
		}
		
		return false;
	}

	public bool CheckLimitedSaleResetQuota(int eventid,int id){
		if (DataStore.player.LimitedSaleExchangeNum.ContainsKey(eventid) && DataStore.player.LimitedSaleExchangeNum[eventid].ContainsKey(id)) {
			// True when a record exists and its update time is not on the current server date;
			// with no record there is nothing to reset.
			return !Util.equalServerDate(DataStore.player.LimitedSaleExchangeNum[eventid][id].updateTime);
		}
		return false;
	}
	
	public bool CheckAllAccumulationDaysRemind(SaleEventTabData data){
		AccumulationDaysChargeSubData[] subDatas = DataStore.GetAccumulationDaysChargeTabData(data.EventIdx);

		if (subDatas == null) {
			return false;
		}

		for (int i = 0; i < subDatas.Length; i++) {
			// A tier reminds when the accumulated day count reaches its Days and that Days value
			// is not in the event's claimed set.
			if (CheckAccumulationDayEnough(data.EventIdx,subDatas[i].Days) && CheckAccumulationDaysReward(data.EventIdx,subDatas[i].Days)) {
				return true;
			}
		}
		return false;
	}
	
	public int GetAccumulationDaysNum(int eventId) {
		if (DataStore.player.AccumulationDays.ContainsKey(eventId)) {
			return DataStore.player.AccumulationDays[eventId];
		}		
		return 0;
	}
	
	public bool CheckAccumulationDayEnough(int eventId, int days) {
		int remainTimes = GetAccumulationDaysNum(eventId);

		// This amounts to count >= days; 5 accumulated days against a 7-day tier gives -2, and so
		// false.
		remainTimes -= days;

		return remainTimes >= 0;
	}
	
	public bool CheckAccumulationDaysReward(int eventId,int days) {
		// A missing event entry means nothing has been claimed yet, so the tier counts as
		// claimable.
		if (DataStore.player.AccumulationDaysReward.ContainsKey(eventId) && DataStore.player.AccumulationDaysReward[eventId].Contains(days)) {
			return false;
		}
		return true;
	}
	
	public bool CheckAllAccumulatioChargeRemind(SaleEventTabData data){
		AccumulationChargeSubData[] subDatas = DataStore.GetAccumulationChargeTabData(data.EventIdx);

		if (subDatas == null) {
			return false;
		}

		for (int i = 0; i < subDatas.Length; i++) {
			// Tiers are identified by their Charge threshold, which is used both to compare
			// against the accumulated charge and as the claimed-set key.
			if (CheckAccumulationChargeEnough(data.EventIdx,subDatas[i].Charge) && CheckAccumulationChargeReward(data.EventIdx,subDatas[i].Charge)) {
				return true;
			}
		}
		return false;
	}
	
	public int GetAccumulationChargeNum(int eventid){
		if (DataStore.player.AccumulationChargeNum.ContainsKey(eventid)) {
			return DataStore.player.AccumulationChargeNum[eventid];
		}
		return 0;
	}
	
	public bool CheckAccumulationChargeEnough(int eventid,int charge){
		int remainTimes = GetAccumulationChargeNum(eventid);

		remainTimes -= charge;

		return remainTimes >= 0;
	}

	public bool CheckAccumulationChargeReward(int eventid,int charge){
		if (DataStore.player.AccumulationChargeReward.ContainsKey(eventid) && DataStore.player.AccumulationChargeReward[eventid].Contains(charge)) {
			return false;
		}
		return true;
	}
	
	public bool CheckChargeAmountRemind(SaleEventTabData data){
		ChargeAmountSubData[] subDatas = DataStore.GetChargeAmountTabData(data.EventIdx);
		if (subDatas == null) {
			return false;
		}

		for (int i = 0; i < subDatas.Length; i++) {	
			// A tier is claimable while its got-times stay below Quota and the server-side
			// remaining times is positive. With no record, remaining times is 0, so no reminder
			// follows.
			int quotaResult = subDatas[i].Quota - GetChargeAmountGotTimes(data.EventIdx,subDatas[i].Charge);
			if (quotaResult > 0 && GetChargeAmountRemainTimes(data.EventIdx,subDatas[i].Charge) > 0) {
				return true;
			}
		}
		return false;
	}
	
	public int GetChargeAmountGotTimes(int eventId,int id){
		if (DataStore.player.ChargeAmount.ContainsKey(eventId) && DataStore.player.ChargeAmount[eventId].ContainsKey(id)) {
			return DataStore.player.ChargeAmount[eventId][id].gotTimes;
		}
		return 0;
	}
	
	public int GetChargeAmountRemainTimes(int eventId,int id){
		if (DataStore.player.ChargeAmount.ContainsKey(eventId) && DataStore.player.ChargeAmount[eventId].ContainsKey(id)) {
			return DataStore.player.ChargeAmount[eventId][id].remainTimes;
		}
		return 0;
	}

	public bool CheckAccumulationConsumeRemind(SaleEventTabData data){
		ConsumeSubData[] subDatas = DataStore.GetConsumeTabData(data.EventIdx);
		
		if (subDatas == null) {
			return false;
		}
		
		for (int i = 0; i < subDatas.Length; i++) {
			// Same threshold and claimed-set pattern as the other accumulation events, keyed by
			// the Consume amount.
			if (CheckAccumulationConsumeEnough(data.EventIdx,subDatas[i].Consume) && CheckAccumulationConsumeReward(data.EventIdx,subDatas[i].Consume)) {
				return true;
			}
		}
		return false;
	}
	
	public int GetAccumulationConsumeNum(int eventId){
		if (DataStore.player.AccumulationConsumeNum.ContainsKey(eventId)) {
			return DataStore.player.AccumulationConsumeNum[eventId];
		}
		return 0;
	}
	
	public bool CheckAccumulationConsumeEnough(int eventId,int consume) {
		int remainTimes = GetAccumulationConsumeNum(eventId);
		
		remainTimes -= consume;
		
		return remainTimes >= 0;
	}
	
	public bool CheckAccumulationConsumeReward(int eventId,int consume) {
		if (DataStore.player.AccumulationConsumeReward.ContainsKey(eventId) && DataStore.player.AccumulationConsumeReward[eventId].Contains(consume)) {
			return false;
		}
		return true;
	}

	public bool CheckInviteCodeRemind() {
		InviteTabData[] tabDatas = GetInviteDataList();
		if (tabDatas == null) {
			return false;
		}
		
		foreach (InviteTabData tabdata in tabDatas) {
			// Condition 1 tiers need the player to have entered someone's invite code; condition 2
			// tiers need the player's invite count to reach Value. In both cases the tier must
			// still be unclaimed.
			if (tabdata.Condition == 1) {
				if (HadEnteredInviteCode() && !CheckInviteCodeReward(tabdata.ID)) {
					return true;
				}
			} else if(tabdata.Condition == 2){
				if (!CheckInviteCodeReward(tabdata.ID) && tabdata.Value <= GetInviteCodeNum()) {
					return true;
				}
			}
		}
		return false;
	}
	
	public InviteTabData[] GetInviteDataList(){
		// A missing invite table is logged and returns null, which CheckInviteCodeRemind treats as
		// nothing to remind.
		if (DataStore.activityTabs.InviteDataTab == null) {
			Util.Log("InviteDataTab Is Null");
			return null;
		}
		// The table's values are copied into a new array, so callers can iterate it without
		// touching the dictionary.
		BetterList<InviteTabData> list = new BetterList<InviteTabData>();
		
		foreach (KeyValuePair<int,InviteTabData> kvp in DataStore.activityTabs.InviteDataTab) {
			list.Add(kvp.Value);
		}
		
		return list.ToArray();
	}
	
	public string GetMyInviteCode() {
		return DataStore.player.accountID;
	}
	
	public int GetInviteCodeNum() {
		return DataStore.player.InviteCodeNum;
	}
	
	public bool HadEnteredInviteCode() {
		return DataStore.player.EnterInviteCode;
	}
	
	public bool CheckInviteCodeReward(int id) {
		return DataStore.player.inviteCodeReward.Contains(id);
	}

	public bool CheckAccumulationLoginRemind(SaleEventTabData data) {
		AccumulationLoginSubData[] subDatas = DataStore.GetAccumulationLoginTabData(data.EventIdx);

		if (subDatas == null) {
			return false;
		}

		for (int i = 0; i < subDatas.Length; i++) {
			// Login tiers follow the same rule, accumulated login days at least the tier's Days
			// and that Days value not yet claimed.
			if (CheckAccumulationLoginEnough(data.EventIdx,subDatas[i].Days) && CheckAccumulationLoginReward(data.EventIdx,subDatas[i].Days)) {
				return true;
			}
		}
		return false;

	}
	
	public int GetAccumulationLoginNum(int eventid){
		if (DataStore.player.AccumulationLoginNum.ContainsKey(eventid)) {
			return DataStore.player.AccumulationLoginNum[eventid];
		}
		return 0;
	}
	
	public bool CheckAccumulationLoginEnough(int eventid,int days){
		int remainTimes = GetAccumulationLoginNum(eventid);
		
		remainTimes -= days;
		
		return remainTimes >= 0;
	}
	
	public bool CheckAccumulationLoginReward(int eventid,int days){
		if (DataStore.player.AccumulationLoginReward.ContainsKey(eventid) && DataStore.player.AccumulationLoginReward[eventid].Contains(days)) {
			return false;
		}
		return true;
	}
	
	public bool CheckAddEnergyRemind() {			
		// The reminder stays on from the first moment of each new server date until the energy
		// reward is collected that day.
		return !Util.equalServerDate(DataStore.player.LastGotChickenTime);
	}
}
