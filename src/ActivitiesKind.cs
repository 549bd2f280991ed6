/// <summary>
/// Integer codes one to eleven for activity kinds, with NULL reserved as zero.
/// </summary>
public enum ActivitiesKind : int {
    NULL = 0,
    MonthCard = 1,
    AccumulationChargeDays = 2,
    GameCoinExchange = 3,
    LimitedSale = 4,
    AccumulationCharge = 5,
    ChargeAmount = 6,
    Consume = 7,
    InviteCode = 8,
    AccumulationLogin = 9,
    AddEnergy = 10,
    GiftCode = 11,
}
