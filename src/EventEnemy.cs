using UnityEngine;

/// <summary>
/// 敵配置情報
/// </summary>
public class EventEnemy
{
    /// <summary>
    /// EnemyID
    /// </summary>
    public int ID;

    /// <summary>
    /// 敵の数　0以上の数値を指定してください
    /// </summary>
    public int quantity;

    /// <summary>
    /// Npc配置情報に記録時に使用する
    /// UnityInspector上で折り畳むかどうか。
    /// </summary>
    public bool fold;
}
