// Stand-in for the game server's PvP endpoints (/PVP/getPVPReportList).
using System.Text.Json.Nodes;
using static StandIn.Reply;

namespace StandIn {

class PvpArea : IArea {
	public void Register(GameServer s) {
		s.On("/PVP/getPVPReportList", ReportList);
	}

	/// <summary>The account's "pvpReports" (PvpReportInfoData keys); none when it has no such key.</summary>
	static JsonObject ReportList(Call c) {
		var r = Ok();
		r["reportList"] = c.Account["pvpReports"]?.DeepClone() ?? new JsonArray();
		return r;
	}
}

}
