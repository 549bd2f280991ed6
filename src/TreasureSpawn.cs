using UnityEngine;

/// <summary>
/// 宝箱配置情報
/// </summary>
public class TreasureSpawn
{
    /// <summary>
    /// 座標
    /// </summary>
    public Vector2 position;

    /// <summary>
    /// 抽選時の重み付け
    /// </summary>
    public int Weight;

    /// <summary>
    /// 宝箱の種類
    /// </summary>
    public TreasureKind Kind;

    /// <summary>
    /// Kind種別が、Treasure time2のとき使用するアイテムID
    /// </summary>
    public int ItemID;

    /// <summary>
    /// Kind種別が、Treasure time2のとき使用する入手量
    /// </summary>
    public int amount;

    public TreasureSpawn(int row, int col)
    {
        // row goes into x and col into y, so position.x holds the row index.
        position = new Vector2(row, col);
    }
}
