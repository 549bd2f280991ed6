/*
 * Holds field-only data for one trial buff entry.
 */
using UnityEngine;

public class TrialBuffData
{
    public int ID;
    public int BuffKind;
    public float UpPrecentage;
    public int Cost;
    public string Name;
    public int SpriteKind;
}
