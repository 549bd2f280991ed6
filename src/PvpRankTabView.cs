/*
 * Rank tab that builds one row per ranked player in a scrolling grid and relays row clicks as its
 * own view-team and challenge events, which the presenter created in Awake subscribes to. Rows
 * ranked 10 or better use their own prefab and can be challenged only when the player's rank is 20
 * or better. After building, the next frame resets the scroll view and centres it on the last row
 * created; centring on the first or last row is moved one row inward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PvpRankTabView : MonoBehaviour, IPvpRankTabView
{
	public event System.Action < string, string> OnViewTeamMember;
	public event System.Action <string, int, string> OnChallenge;

	public GameObject PvpPlayerRankPrefab;
    public GameObject PvpPlayerRank10Prefab;

	public PvpPlayerInfo RolePvpRank;
	
	public UIScrollView ScrollView;
	public UIGrid grid;
	
	public UICenterOnChild CenterLink;

	private List<GameObject> playerInfos;
	
	void Awake()
	{
		new PvpRankPresenter (this);
		CenterLink.Recenter ();

		playerInfos = new List<GameObject> ();
	}

	void Start()
	{
		CenterLink.onCenter = OnCenter;
	}
	
	public void AddPvpPlayerRank (IList<PvpPlayerRank> playerRanks, PvpPlayerRank selfdata /*自己的资料*/)
	{
		bool isRank20 = false;

		if (selfdata != null && selfdata.Rank <= 20) {
			isRank20 = true;
		}

		if (playerRanks != null && playerRanks.Count > 0)
		{
			// offsetRank pushes entries down by one from the first entry that shares the player's
			// rank, and resets to 0 at the player's own entry. Example: own rank 5 and other
			// accounts ranked 4, 5, 6 become 4, 6, 7.
			int offsetRank = 0;
	        GameObject playerInfoObj = null;

            for (int i = 0; i < playerRanks.Count; i++)
			{
				if (playerRanks[i].accountID == selfdata.accountID)
				{
					offsetRank = 0;
					continue;
				}
				else
				{
					if (playerRanks[i].Rank == selfdata.Rank)
					{
						offsetRank += 1;
					}
			
					bool canChallenge = true;

					// This changes the caller's PvpPlayerRank objects, so the shifted rank is what
					// the row shows and what a challenge sends.
					playerRanks[i].Rank += offsetRank;
					
	                if (playerRanks[i].Rank <= 10)
					{
						playerInfoObj = NGUITools.AddChild (grid.gameObject, PvpPlayerRank10Prefab);
						if (!isRank20) {
							canChallenge = false;
						}
	                }
	                else
					{
						playerInfoObj = NGUITools.AddChild (grid.gameObject, PvpPlayerRankPrefab);
	                }
					
					if((bool)playerInfoObj)
					{
					    PvpPlayerInfo item = playerInfoObj.GetComponent<PvpPlayerInfo>();
	                    if ((bool)item)
						{
							item.SetData (playerRanks[i], false, canChallenge);
							item.OnViewTeamMember = ViewTeamMember;
							item.OnChallenge = Challenge;
	                    }
					}

					if (playerInfoObj != null) {
						playerInfos.Add(playerInfoObj);
					}
				}
			}
	        // make sure data above is redraw after panel is set to active
			App.runAtNextFrame(()=>{
				ScrollView.ResetPosition ();
				if (playerInfoObj != null) {
					CenterLink.CenterOn(playerInfoObj.transform);
				}
	        });
	    }
	
        if (selfdata != null)
		{
		    SetRolePvpRank(selfdata);
		}
	}

	/// <summary>
	/// The player's own row gets no challenge callback; SetData hides its challenge button anyway.
	/// </summary>
	public void SetRolePvpRank(PvpPlayerRank pvpPlayerRank)
	{
        RolePvpRank.SetData(pvpPlayerRank, true, true);
        RolePvpRank.OnViewTeamMember = ViewTeamMember;
	}

	void ViewTeamMember(string accountID, string name) {
		if (OnViewTeamMember != null) {
			OnViewTeamMember(accountID, name);
		}
	}

	void Challenge(string s, int rank, string playername) {
		if (OnChallenge != null) {
			OnChallenge(s, rank, playername);
		}
	}

	/// <summary>
	/// Keeps the first and last rows from resting at the centre by moving to their neighbour; this
	/// applies only with at least three rows.
	/// </summary>
	void OnCenter (GameObject go) {
		int count = playerInfos.Count;
		if (count >= 3) {
			GameObject first = playerInfos[0];
			GameObject last = playerInfos[playerInfos.Count - 1];

			if (go == first) {
				CenterLink.CenterOn(playerInfos[1].transform);
			} else if (go == last) {
				CenterLink.CenterOn(playerInfos[playerInfos.Count - 2].transform);
			}
		}
	}
}
