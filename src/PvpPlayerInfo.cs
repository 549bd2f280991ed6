/*
 * Row showing one ranked player's rank, name, prestige and daily score, with buttons to view the
 * team or to challenge. SetData must run before either button is clicked, because both handlers
 * read the stored PvpPlayerRank. Each click plays a sound and forwards the account ID (plus the
 * rank for challenges) and the name to the assigned callback.
 */
using UnityEngine;

public class PvpPlayerInfo : MonoBehaviour {

	public UILabel Rank;
	public UILabel PlayerName;
	public UILabel Prestige;
	public UILabel DailyScore;
	public GameObject ViewTeamMemberBtn;
	public GameObject ChallengeBtn;
    public GameObject RolePlayerRankRoot;

	private PvpPlayerRank pvpPlayerRank;

	public System.Action<string, string> OnViewTeamMember;
	public System.Action<string, int, string> OnChallenge;

	void Awake () {
		UIEventListener.Get (ViewTeamMemberBtn).onClick += OnClickViewTeamMember;
		UIEventListener.Get (ChallengeBtn).onClick += OnClickChallenge;
	}

	private void OnClickViewTeamMember(GameObject g) {
		App.playSound (AudioBox.instance.Btn04Sound);
		if (OnViewTeamMember != null) {
			OnViewTeamMember(pvpPlayerRank.accountID, pvpPlayerRank.Name);
		}
	}

	private void OnClickChallenge(GameObject g) {
		App.playSound (AudioBox.instance.AdventureSound);
		if (OnChallenge != null)
			OnChallenge (pvpPlayerRank.accountID, pvpPlayerRank.Rank, pvpPlayerRank.Name);
	}

	/// <summary>
	/// SetData the specified player.
	/// </summary>
	public void SetData(PvpPlayerRank player, bool isPlayer = false, bool canChallenge = true) {
		pvpPlayerRank = player;
		Rank.text = pvpPlayerRank.Rank.ToString ();
		PlayerName.text = pvpPlayerRank.Name.ToString ();
		Prestige.text = pvpPlayerRank.Prestige.ToString ();
		DailyScore.text = pvpPlayerRank.Score.ToString ();
		// On the player's own row the challenge button is always hidden and the own-rank marker
		// shown, whatever canChallenge was passed.
		if (isPlayer) {
			canChallenge = false;
		}
		ChallengeBtn.SetActive (canChallenge);
	    RolePlayerRankRoot.SetActive(isPlayer);
	}

}
