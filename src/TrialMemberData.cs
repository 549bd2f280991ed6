/*
 * Carries one team member's character ID, level and name; TrialMemberObject uses the ID to pick
 * the icon.
 */
using UnityEngine;

public class TrialMemberData
{
    public int ID;
    public int LV;
    public string Name;

}
