/// <summary>
/// Holds one RecoverInfo each for AP, EP and PVP.
/// </summary>
public class RecoverTimeInfo
{
	public RecoverInfo AP;
	public RecoverInfo EP;
	public RecoverInfo PVP;
}
