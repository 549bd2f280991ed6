/*
 * Data of one PvP report; PvpReportInfo reads the win flag, target name, prestige, ranks and
 * score.
 */
using UnityEngine;

public class PvpReportInfoData {
	public bool win;
	public int earnPrestige;
	public int oldRank;
	public int newRank;
	public int earnScore;
	public int earnPirateCoin;
	public string targetName;
	public string master;
	public long createTime;
}
