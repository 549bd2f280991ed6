using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Npc配置情報
/// </summary>
public class NpcSpawn
{
    /// <summary>
    /// 座標
    /// </summary>
    public Vector2 position;

    /// <summary>
    /// true: イベント実行後繰り返す false: 仏ｰ恵と１回のみ
    /// </summary>
    public bool repeatEvent;

    /// <summary>
    /// Npc配置情報
    /// </summary>
    public IList<NpcEvent> npcEvents = new List<NpcEvent>();
}
