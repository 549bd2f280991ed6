/// <summary>
/// Item categories (ItemType numbering) that the props bag uses.
/// </summary>
public enum ItemKind
{
	I_PROP = 0,
	I_LUCKYBAG = 2,
	I_KEY = 7,
}
