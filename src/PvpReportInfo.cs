/*
 * One battle report row: a win or lose stamp, the opponent's name, and the prestige gained, new
 * rank and score gained, each shown only when it applies.
 */
using UnityEngine;

public class PvpReportInfo : MonoBehaviour {

	public UILabel MatchPlayer;
	public UILabel Prestige;
	public UILabel Rank;
	public UILabel Score;
	public UISprite PvpResultSprite;

	void Start () {
	}

	public void SetData(PvpReportInfoData data) {
		SetPvpResult(data.win);
		MatchPlayer.text = data.targetName;
		Prestige.gameObject.SetActive(false);
		Rank.gameObject.SetActive(false);
		Score.gameObject.SetActive(false);
		if (data.earnPrestige > 0) {
			Prestige.text = string.Format(GlobalString.PvpAdd, GlobalString.PvpPrestige, data.earnPrestige);
			Prestige.gameObject.SetActive(true);
		}
		// The rank shows when the old rank is 0 and the new one is not, or when the new number is
		// smaller; e.g. old 12 and new 8 shows 8, while old 8 and new 12 shows nothing.
		if ((data.oldRank == 0 && data.newRank != 0) || data.newRank < data.oldRank) {
			Rank.text = string.Format(GlobalString.PvpRankUp, data.newRank);
			Rank.gameObject.SetActive(true);
		}
		if (data.earnScore > 0) {
			Score.text = string.Format(GlobalString.PvpAdd, GlobalString.PvpScore, data.earnScore);
			Score.gameObject.SetActive(true);
		}
	}

	void SetPvpResult(bool win) {
		string spName;
		if (win) {
			spName = "stamp_win";
		} else {
			spName = "stamp_lose";
		}
		PvpResultSprite.spriteName = spName;
		PvpResultSprite.MakePixelPerfect();
	}
}
