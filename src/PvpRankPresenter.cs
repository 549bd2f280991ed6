/*
 * Handles the rank tab's view-team and challenge events. Viewing asks the server for a player's
 * team cards and opens PvpMemberView. Challenging checks the remaining attempts, enters PvP on the
 * server, turns the returned opponent team into enemy data with a line mode each, resets play data
 * and starts the PvP battle. With no attempts left, a recover dialog opens instead.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Opponent snapshot parsed from targetPVPData; team holds card serials by slot, and teamCards
/// holds the cards themselves.
/// </summary>
public class PvpMatchData {
	public string accountID;
	public int playerLV;
	public List<CardInfo> teamCards;
	public List<ItemInfo> teamEquipments;
	public int rank;
	public int[] team = new int[6];
}


public class PvpRankPresenter {
	IPvpRankTabView view;
	IPvpRankRepository repository;
	PvpViewKind viewKind;

	/// <summary>
	/// Uses the live repository, whose attempt count comes from the player data.
	/// </summary>
	public PvpRankPresenter (IPvpRankTabView view):this(view,new PvpRankRepository()) {
	}

	public PvpRankPresenter (IPvpRankTabView view, IPvpRankRepository repository) {
		this.view = view;
		this.view.OnChallenge += Challenge;
		this.view.OnViewTeamMember += ViewTeamMember;
		this.repository = repository;
		Init ();
	}

	void Init () {
	}

	void ViewTeamMember(string accountID, string name) {
		ServerProxy.getPVPPlayerTeamInfo (accountID, (result,data) => {
			if (result == Result.SUCCESS) {
				Dictionary<string, object> dict = (data as Dictionary<string, object>);
				object obj;
				if (dict.TryGetValue ("TeamCards", out obj)) {
					List<CardInfo> temp = Util.toList<CardInfo> ((obj as List<object>));
					PvpMemberView.Create(accountID, name, temp);
				}
			} else if (result != Result.ERR_HANDLED) {
				SimpleMsgBox.ShowMsg (result);
			}
		});	}

	void Challenge(string accountID, int rank, string playerName) {
		if (repository.GetPvpCount()>0) {
			ServerProxy.enterPVP(accountID, rank, (result, data) => {
				if (result == Result.SUCCESS) {
					// Marks the report list for refresh once entry succeeds.
					UpdateManager.instance.isUpdatePvpReportList=true;

					Dictionary<string,object> dict = (data as Dictionary<string,object>);
					object obj;
					if (dict.TryGetValue("targetPVPData", out obj)) {
						PvpMatchData pvpMatchData = Util.convertObject<PvpMatchData>(obj);
						if (pvpMatchData!=null) {
							List<MapPlayCommonDefine.EnemyData> enemyDataList = new List<MapPlayCommonDefine.EnemyData>();
							for (int i = 0; i < pvpMatchData.teamCards.Count; i++) {
								enemyDataList.Add(new MapPlayCommonDefine.EnemyData{
									dataFromServer = new EnemyDataFromServer {
										enemyID = pvpMatchData.teamCards[i].ID,
									},
									lineMode = GetLineMode(pvpMatchData.team, pvpMatchData.teamCards[i].Serial)
								});
							}

							var enterStageData = new EnterStageData ();
							enterStageData.StageLV = pvpMatchData.playerLV;
							enterStageData.EnemyList = new List<EnemyDataFromServer>(); // 假数据
							enterStageData.BossList = new List<EnemyDataFromServer>(); // 假数据

							// Play data is cleared before the new stage and enemies are set, so
							// nothing from an earlier stage carries over.
							PlayDataMgr.Instance.ClearDatas ();

							PlayDataMgr.Instance.SetEnterStageData (enterStageData);
							PlayDataMgr.Instance.CreateEnemyRoleDatas (enemyDataList, playerName);

							BattleController.enterPvpBattle (false, null);
						}
					}

				} else if (result != Result.ERR_HANDLED) {
					SimpleMsgBox.ShowMsg (result);
				}
			});
		} else {
			RecoverDialogView.CreateRecoerPVP();
		}
	}

	/// <summary>
	/// Returns 0 when the serial is in slots 0 to 2, and 1 otherwise, including when it is not
	/// found; if it appears twice, the last slot counts. Example: team {11,12,13,14,0,0} with
	/// serial 14 gives index 3, so the result is 1.
	/// </summary>
	int GetLineMode(int[] team, int cardId) {
		int teamCount = team.Length;
		int index = -1;
		for (int i = 0; i < teamCount; i++) {
			if (team[i] == cardId)
				index = i;
		}
		if (index >= 0 && index < 3)
			return 0;
		return 1;
	}
}
