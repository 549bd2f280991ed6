/// <summary>
/// Plain data: a card, its currency and price, and an end time.
/// </summary>
public class RecommendHeroInfo
{
	public int Card;
	public int Currency;
	public int Price;
	public long EndTime;
}
