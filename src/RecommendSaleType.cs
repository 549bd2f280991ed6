/// <summary>
/// Recommended sale kinds: NULL is 0, followed by item, hero and teach-exp at 1 to 3.
/// </summary>
public enum RecommendSaleType
{
    NULL = 0,
    SALE_ITEM = 1,
    SALE_HERO = 2,
    TEACH_EXP = 3,
}
