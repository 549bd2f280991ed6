using UnityEngine;

/// <summary>
/// 壁・タイル差し替え情報
/// </summary>
public class ReplaceTile
{
    /// <summary>
    /// 差し替え種別
    /// </summary>
    public ReplaceTileType type;

    /// <summary>
    /// 差し替え地点
    /// </summary>
    public Vector2 tile;

    /// <summary>
    /// 階層
    /// </summary>
    public int layer;

    /// <summary>
    /// 差し替え対象IDもしくは変更するIDのリソース
    /// typeが、show,deletemap以外のとき使用します
    /// </summary>
    public int tileID;

    /// <summary>
    /// UnityInspector上で折り畳むかどうか。
    /// </summary>
    public bool fold;
}
