using System;

/// <summary>
/// セールイベントタブ情報
/// </summary>
public class SaleEventTabData
{
	/// <summary>
	/// タブID
	/// </summary>
	public int Idx { get; private set; }

	/// <summary>
	/// タブ名
	/// </summary>
	public string Name { get; private set; }

	/// <summary>
	/// バナー画像ファイル名
	/// </summary>
	public string Icon { get; private set; }

	/// <summary>
	/// 移動先画面を表す機能ID
	/// </summary>
	public int Function { get; private set; }

	/// <summary>
	/// セール状態情報ID
	/// </summary>
	public int EventIdx { get; private set; }

	/// <summary>
	/// セール開始日時
	/// </summary>
	public long StartTime { get; private set; }

	/// <summary>
	/// セール終了日時
	/// </summary>
	public long EndTime { get; private set; }

	/// <summary>
	/// セールの説明文
	/// </summary>
	public string Text { get; private set; }

	/// <summary>
	/// 背景画像ファイル名
	/// </summary>
	public string BG { get; private set; }

	/// <summary>
	/// セール開始日時をDateTime値で返します。
	/// </summary>
	public DateTime GetStartTime ()
	{
		// StartTime and EndTime stay raw longs. Each call converts through Util.longToDateTime, so
		// nothing is cached between calls.
		return Util.longToDateTime( StartTime );
	}

	/// <summary>
	/// セール終了日時をDateTime値で返します。
	/// </summary>
	public DateTime GetEndTime ()
	{
		return Util.longToDateTime( EndTime );
	}
}
