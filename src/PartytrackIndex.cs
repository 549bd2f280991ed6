/// <summary>
/// Partytrack event ids of the first purchase, by login day.
/// </summary>
public enum PartytrackIndex
{
	FirstPurchaseOnesDay = 27900,
	FirstPurchaseTwoDay = 27901,
	FirstPurchaseThreeDay = 27902,
	FirstPurchaseThreeDayPast = 27903,
}
