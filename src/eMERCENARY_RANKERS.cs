/// <summary>
/// Mercenary kinds as the ranking board compares them: NONE is a friend (no invitation to offer).
/// </summary>
public static class eMERCENARY_RANKERS
{
	public const MercenaryData.eMercenaryKind NONE = MercenaryData.eMercenaryKind.MK_FRIEND;
}
