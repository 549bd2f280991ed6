// Stand-in for the game server's mail box endpoints (/mailbox).
using System.Linq;
using System.Text.Json.Nodes;
using static StandIn.Reply;

namespace StandIn {

class MailArea : IArea {
	public void Register(GameServer s) {
		s.On("/mailbox", Mailbox);
	}

	/// <summary>The account's "mails" (MailInfo keys), newest first.</summary>
	static JsonObject Mailbox(Call c) {
		var r = Ok();
		r["mail"] = new JsonArray(c.Account["mails"].AsArray().OrderByDescending(m => (long)m["SendTime"]).Select(m => m.DeepClone()).ToArray());
		return r;
	}
}

}
