/// <summary>
/// Plain records of gacha types, each holding per-set percentage arrays and a first-ten percentage.
/// </summary>
public class GachaSubData
{
	public int GachaSetID;
	public float[] Percent;
    public float FirstTenPercent;    
}

public class GachaData
{
	public byte GachaType;
	public GachaSubData[] GachaRate;
}
