/// <summary>
/// ItemData.Category of the gifts (ItemType numbering).
/// </summary>
public enum ePropsCategory
{
	PROP_FUNSHOP_GIFT = 3,
}
