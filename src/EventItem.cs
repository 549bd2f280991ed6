using UnityEngine;

/// <summary>
/// 入手アイテム情報
/// </summary>
public class EventItem
{
    /// <summary>
    /// 取得する宝箱座標
    /// </summary>
    public Vector2 treasure;
}
