using System;
using System.Collections.Generic;

/// <summary>
/// Refreshes from the server, when marked stale, what the main screen's badges read: the mail list, the
/// recommended sales (DataStore.player.RecommendSaleList) and the PvP reports (PvpReportInfoList). A
/// failed request leaves the earlier data and the mark; the callback runs either way.
/// </summary>
public class UpdateManager : Singleton<UpdateManager>
{
	public bool isUpdateMailInfo = true;
	public bool isUpdateRecommendSaleList = true;
	public bool isUpdatePvpReportList = true;

	List<MailInfo> mailList = new List<MailInfo>();
	PlayerInfo player;

	/// <summary>
	/// The sales and reports live on DataStore.player, which each login replaces: a new player's are fetched anew.
	/// </summary>
	void CheckPlayer() {
		if (player == DataStore.player)
			return;
		player = DataStore.player;
		isUpdateRecommendSaleList = isUpdatePvpReportList = true;
	}

	public void UpdateMailInfo(Action<List<MailInfo>> callback) {
		if (!isUpdateMailInfo) {
			callback(mailList);
			return;
		}
		ServerProxy.mailbox((result, list) => {
			if (result == Result.OK) {
				mailList = list ?? new List<MailInfo>();
				isUpdateMailInfo = false;
			}
			callback(mailList);
		});
	}

	/// <summary>
	/// The reply lists the sales under "list", each in the shape of /recommendation/require ({Type, Data}).
	/// </summary>
	public void UpdateRecommendSale(Action callback) {
		CheckPlayer();
		if (!isUpdateRecommendSaleList) {
			callback();
			return;
		}
		ServerProxy.getRecommendSale((result, data) => {
			object list;
			if (result == Result.OK && (data as Dictionary<string, object>).TryGetValue("list", out list)) {
				DataStore.player.RecommendSaleList.Clear();
				foreach (object sale in list as List<object>)
					PlayDataMgr.Instance.AnalysisRecommendSaleData(sale);
				isUpdateRecommendSaleList = false;
			}
			callback();
		});
	}

	public void UpdatePvpReportList(Action callback) {
		CheckPlayer();
		if (!isUpdatePvpReportList) {
			callback();
			return;
		}
		ServerProxy.getPVPReportList((result, data) => {
			object list;
			if (result == Result.OK && (data as Dictionary<string, object>).TryGetValue("reportList", out list)) {
				DataStore.player.PvpReportInfoList = Util.toList<PvpReportInfoData>(list as List<object>);
				isUpdatePvpReportList = false;
			}
			callback();
		});
	}
}
