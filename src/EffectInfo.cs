/// <summary>
/// Holds one applied effect's data, its elapsed rounds and its fixed burn damage.
/// </summary>
public class EffectInfo
{
    public EffectData data;
    public int passRounds;
    public int hurtValue;
}
