/// <summary>
/// The slots of an effect's EffectValues.
/// </summary>
public class EffectValueUtil
{
	public enum eEffectValueData
	{
		eValue = 0,
		eRound = 1,
		ePercent = 2
	}
}
