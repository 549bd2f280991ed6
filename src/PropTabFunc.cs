/// <summary>
/// ItemInfoTabData.Function of the recovery props (BattlePlayCommonDefine.eItemEffectType values).
/// </summary>
public enum PropTabFunc
{
	AP_Recovery = 12,
	PvPEnergy_Recovery = 15,
	EP_Recovery = 16,
}
