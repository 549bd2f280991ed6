using UnityEngine;

/// <summary>
/// 出口情報
/// </summary>
public class ExitTrigger
{
    /// <summary>
    /// 出口にするブロック
    /// </summary>
    public Vector2 block;

    /// <summary>
    /// どの方向に移動するときに使用するか
    /// </summary>
    public bool up;
    /// <summary>
    /// down, left and right work like up, and several flags may be true at once.
    /// </summary>
    public bool down;
    public bool left;
    public bool right;

    /// <summary>
    /// UnityInspector上で折り畳むかどうか。
    /// </summary>
    public bool fold;

    /// <summary>
    /// 遷移先Dungeon
    /// -1は、イベント内で指定する
    /// </summary>
    public int exit;
}
