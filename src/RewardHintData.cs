/*
 * Display data for one reward hint: name, icon, frame category, count as text, and icon kind.
 */
using UnityEngine;

public struct RewardHintData
{
    public string Name;
    public string Icon;
    public byte FrameCategory;
    public string Num;
    public ResourceMgr.IconKind IconKind;
}
