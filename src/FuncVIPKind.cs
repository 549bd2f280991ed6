/// <summary>
/// VIP functions: the index into VIPTabData.SubData (7 is the one-button explore).
/// </summary>
public enum FuncVIPKind
{
	APBUY = 1,
	PVPBUY = 2,
	EPBUY = 3,
	GREEN_CARD = 4,
	GREEN_CARD_LIST = 5,
	CHECK_POWER = 6,
	SAODANG_AGAIN = 8,
	WORLD_HOLE = 9,
	WORLD_BOSS_SLOT = 10,
}
