/// <summary>
/// Item codes: categories (ItemType numbering), fragment kinds (FragmentData.FragmentKind) and equipment kinds.
/// </summary>
public static class Item
{
	public enum ItemCategory
	{
		FRAGMENT = 4,
	}

	public enum FragmentKind
	{
		PARTNER = 0,
		EQUIPMENT = 1,
		WEAPON = 2,
		DEVICE = 3,
	}

	public static class Equipment
	{
		public const byte KIND_DEVICE = 3;
	}
}
