/// <summary>
/// 月カードのデータ格納　保持
/// </summary>
public class MonthCardData {

	/// <summary>
	/// A raw long with no conversion here, so readers decide how to interpret it.
	/// </summary>
	public long expireTime;
}
