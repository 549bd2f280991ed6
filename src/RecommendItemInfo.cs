/// <summary>
/// Plain data: an item, its currency and price, and an end time.
/// </summary>
public class RecommendItemInfo
{
	public int Item;
	public int Currency;
	public int Price;
	public long EndTime;
}
