using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ロールブロック情報
/// </summary>
public class RollingBlock
{
    /// <summary>
    /// ロールのブロック
    /// </summary>
    public Vector2 block;

    /// <summary>
    /// ロール情報
    /// </summary>
    public IList<RollingRoad> rollingRoads = new List<RollingRoad>();
}

/// <summary>
/// ロール情報
/// </summary>
public class RollingRoad
{
    /// <summary>
    /// ロールのスタート地点
    /// </summary>
    public MapPlayCommonDefine.eMAP_DIR_DEFINE start;

    /// <summary>
    /// ロールのエンド地点
    /// </summary>
    public MapPlayCommonDefine.eMAP_DIR_DEFINE end;
}
