// Stand-in for the game server's friend endpoints (/friend/friendPage, /friend/replyInvitation, /friend/removeFriend).
using System.Linq;
using System.Text.Json.Nodes;
using static StandIn.Reply;

namespace StandIn {

class FriendArea : IArea {
	public void Register(GameServer s) {
		s.On("/friend/friendPage", FriendPage);
		s.On("/friend/replyInvitation", ReplyInvitation);
		s.On("/friend/removeFriend", RemoveFriend);
	}

	/// <summary>Both accounts drop each other; an account not among the friends is an error.</summary>
	static JsonObject RemoveFriend(Call c) {
		var id = c.Str("friend");
		var friends = c.Account["friends"].AsArray();
		var friend = friends.FirstOrDefault(f => (string)f == id);
		var other = c.Server.FindAccount(id);
		if (friend == null || other == null)
			return Error(Res.ERR_INCORRECT_DATA);
		friends.Remove(friend);
		var back = other["friends"].AsArray();
		back.Remove(back.FirstOrDefault(f => (string)f == (string)c.Player["accountID"]));
		return Ok();
	}

	const int FriendLimit = 20;

	/// <summary>
	/// Accepting makes both friends unless a list is full (reason 2: the player's, 1: the host's; the invitation stays);
	/// refusing drops the invitation. An invitation not held is reason 3 (canceled).
	/// </summary>
	static JsonObject ReplyInvitation(Call c) {
		var host = c.Str("host");
		bool accept = c.Body["accept"] is JsonValue v && v.TryGetValue(out bool b) ? b : throw new BadRequest("accept");
		var invitations = c.Account["invitations"].AsArray();
		var invitation = invitations.FirstOrDefault(id => (string)id == host);
		var from = c.Server.FindAccount(host);
		if (invitation == null || from == null)
			return Reason(3);
		if (accept) {
			if (c.Account["friends"].AsArray().Count >= FriendLimit)
				return Reason(2);
			if (from["friends"].AsArray().Count >= FriendLimit)
				return Reason(1);
			c.Account["friends"].AsArray().Add(host);
			from["friends"].AsArray().Add(c.Player["accountID"].DeepClone());
		}
		invitations.Remove(invitation);
		return Ok();
	}

	static JsonObject Reason(int reason) {
		var r = Error(Res.ERR_INCORRECT_DATA);
		r["reason"] = reason;
		return r;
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
