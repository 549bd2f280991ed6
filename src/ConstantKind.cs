/// <summary>
/// Constant table keys; the first-charge reward items are 4, 5 and 6.
/// </summary>
public enum ConstantKind
{
	FIRST_CHARGE_REWARD_ITEM_01 = 4,
}
