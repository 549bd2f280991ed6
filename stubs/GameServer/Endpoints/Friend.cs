// Stand-in for the game server's friend endpoints (/friend/friendPage).
using System.Linq;
using System.Text.Json.Nodes;
using static StandIn.Reply;

namespace StandIn {

class FriendArea : IArea {
	public void Register(GameServer s) {
		s.On("/friend/friendPage", FriendPage);
	}

	/// <summary>kind 1 (FRIEND_INVITED): the accounts in "invitations"; kind 2 (FRIEND_ACCEPTED): those in "friends".</summary>
	static JsonObject FriendPage(Call c) {
		int kind = c.Int("kind");
		if (kind != 1 && kind != 2)
			return Error(Res.ERR_INCORRECT_DATA);
		var ids = c.Account[kind == 1 ? "invitations" : "friends"].AsArray();
		var r = Ok();
		r["list"] = new JsonArray(ids.Select(id => c.Server.FindAccount((string)id)).Where(a => a != null).Select(Mercenary).ToArray());
		return r;
	}

	/// <summary>An account as the client's MercenaryData: its leader is the card in the first team slot.</summary>
	public static JsonNode Mercenary(JsonObject account) {
		var p = account["player"];
		return new JsonObject {
			["accountID"] = p["accountID"].DeepClone(),
			["playerName"] = p["Name"].DeepClone(),
			["lastOnLineTimeSec"] = account["lastLogin"].DeepClone(),
			["leaderInfo"] = account["cards"][p["Team"][0].ToString()]?.DeepClone(),
		};
	}
}

}
