/*
 * Holds the data for one event placed on an NPC: talkID, getItem and fold are always present, plus
 * one payload field for each event kind (camera move, exit triggers, replace tiles, enemies or
 * guide data). Assigning EventKind, directly or through the kind constructor, creates the
 * container that kind needs when it is still null, so a new event can be filled in without a null
 * check. Changing the kind later keeps every payload already created, so data from an earlier kind
 * stays on the object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Npc仕込みイベント情報
/// </summary>
public class NpcEvent
{
    /// <summary>
    /// イベントID
    /// </summary>
    private NpcEventKind eventKind;

    /// <summary>
    /// 会話テーブルID
    /// </summary>
    public int talkID;

    /// <summary>
    /// 画面スクロール
    /// </summary>
    public MoveCamera moveCamera;

    /// <summary>
    /// 出口設置情報
    /// </summary>
    public IList<ExitTrigger> exitTriggers;

    /// <summary>
    /// 入手するアイテムDungeion/Eventテーブルの宝箱情報ID
    /// </summary>
    public Vector2 getItem;

    /// <summary>
    /// 置き換えイベント
    /// </summary>
    public IList<ReplaceTile> replaceTiles;

    /// <summary>
    /// 敵情報
    /// </summary>
    public IList<EventEnemy> eventEnemys;

    /// <summary>
    /// ガイド情報
    /// </summary>
    public GuideEventData guideEvent;

    /// <summary>
    /// Npc配置情報に記録時に使用する
    /// UnityInspector上で折り畳むかどうか。
    /// </summary>
    public bool fold;

    /// <summary>
    /// Leaves every payload null and the kind at its default value; set EventKind afterwards to get
    /// the matching container created.
    /// </summary>
    public NpcEvent()
    {
    }
    
    public NpcEvent(NpcEventKind kind)
    {
        // Assigns through the property, not the field, so the payload for this kind is created
        // during construction.
        EventKind = kind;
    }

    public NpcEventKind EventKind
    {
        get
        {
            return eventKind;
        }

        set
        {
            eventKind = value;
            // Only creates what is still null, so an existing list or object is never replaced;
            // GetItem and unknown kinds create nothing, because getItem is a Vector2 value.
            switch (eventKind)
            {
                case NpcEventKind.ExitTrigger:
                    if (exitTriggers == null)
                    {
                        exitTriggers = new List<ExitTrigger>();
                    }
                    break;
                case NpcEventKind.GetItem:
                    break;
                case NpcEventKind.Battle:
                    if (eventEnemys == null)
                    {
                        eventEnemys = new List<EventEnemy>();
                    }
                    break;
                case NpcEventKind.MoveCamera:
                    if (moveCamera == null)
                    {
                        moveCamera = new MoveCamera();
                    }
                    break;
                case NpcEventKind.ReplaceTile:
                    if (replaceTiles == null)
                    {
                        replaceTiles = new List<ReplaceTile>();
                    }
                    break;
                case NpcEventKind.Guide:
                    if (guideEvent == null)
                    {
                        guideEvent = new GuideEventData();
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
