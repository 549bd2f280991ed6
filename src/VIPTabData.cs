/// <summary>
/// A VIP level: the total charge it needs and the extra count of each function (SubData[FuncVIPKind - 1]).
/// </summary>
public class VIPTabData
{
	public int Level;
	public int Cost;
	public int[] SubData;
}
