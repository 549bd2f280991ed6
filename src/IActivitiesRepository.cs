/// <summary>
/// Contract for reading and acting on activity state. Get methods return counts, lists or a string,
/// mostly keyed by event ID and sometimes also by an item ID, while the month card queries take a
/// MonthCardData instead. Check methods return a bool for an event ID plus a day count, charge,
/// consume amount or reward ID, or for a LimitedSaleSubData. Every Send_ method returns void and
/// takes a System.Action, so none of them reports anything back by return value and a caller can
/// only be notified through that delegate.
/// </summary>
public interface IActivitiesRepository {
    System.Collections.Generic.List<SaleEventTabData> GetActivitiesKindList();
    int GetMonthCardReminderDays(MonthCardData monthCardData);
    eMonthCardState GetMonthCardState(MonthCardData monthCardData);
    int GetAccumulationDaysNum(int eventId);
    bool CheckAccumulationDayEnough(int eventId, int days);
    bool CheckAccumulationDaysReward(int eventId, int days);
    int GetChargeDailyExchangeNum();
    int GetMaxChargeDailyExchangeNum();
    int GetExchangeCoinNum();
    int GetLimitedSaleExchangeNum(int eventid, int id);
    bool CheckLimitedExchangeItemEnough(LimitedSaleSubData data);
    bool CheckLimitedSaleResetQuota(int eventid, int id);
    int GetAccumulationChargeNum(int eventid);
    bool CheckAccumulationChargeEnough(int eventid, int charge);
    bool CheckAccumulationChargeReward(int eventid, int charge);
    int GetChargeAmountGotTimes(int eventId, int id);
    int GetChargeAmountRemainTimes(int eventId, int id);
    int GetAccumulationConsumeNum(int eventId);
    bool CheckAccumulationConsumeEnough(int eventid, int consume);
    bool CheckAccumulationConsumeReward(int eventId, int consume);
    int GetAccumulationLoginNum(int eventid);
    bool CheckAccumulationLoginEnough(int eventid, int days);
    bool CheckAccumulationLoginReward(int eventid, int days);
    InviteTabData[] GetInviteDataList();
    string GetMyInviteCode();
    int GetInviteCodeNum();
    bool HadEnteredInviteCode();
    bool CheckInviteCodeReward(int id);
    void Send_BuyMonthCard(eMonthCardKind kind, System.Action act);
    void Send_GetMonthCardGift(eMonthCardKind kind, System.Action act);
    void Send_GetAccumulationDaysReward(int eventID, int id, System.Action act);
    void Send_ExchangeCoin(System.Action act);
    void Send_LimitedSaleExchange(int eventId, int id, System.Action act);
    void Send_AccumulationCharge(int eventId, int charge, System.Action act);
    void Send_ChargeAmount(int eventId, int id, System.Action act);
    void Send_AccumulationConsume(int eventId, int id, System.Action act);
    void Send_AccumulationLogin(int eventId, int id, System.Action act);
    void Send_InputInviteCode(string str, System.Action act);
    void Send_InviteGetReward(InviteTabData inviteData, System.Action act);
}
