/*
 * Holds one row of a trial ranking list, built by Util.toList in TrialRankRepository and shown by
 * TrialRankObject.
 */
using UnityEngine;
using System;

public class TrialRankData
{
    public string accountID;
    public string Name;
    public int rank;
    public int floor;
    public Int64 updateTime;
    public int continueIn;
}
