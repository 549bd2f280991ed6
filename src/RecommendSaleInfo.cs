using System;

/// <summary>
/// A recommended offer: Id is the item, card or (for TEACH_EXP) the experience; Price the cost or item amount.
/// </summary>
public class RecommendSaleInfo
{
	public RecommendSaleType type;
	public int Id;
	public int Currency;
	public int Price;
	public long EndTime;

	public DateTime GetEndTime() {
		return Util.longToDateTime(EndTime);
	}
}
