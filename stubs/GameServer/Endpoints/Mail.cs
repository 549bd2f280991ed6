// Stand-in for the game server's mail box endpoints (/mailbox, /mailbox/get, /mailbox/read, /mailbox/delete).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using static StandIn.Reply;
using static StandIn.Tables;

namespace StandIn {

class MailArea : IArea {
	public void Register(GameServer s) {
		s.On("/mailbox", Mailbox);
		s.On("/mailbox/get", Get);
		s.On("/mailbox/read", Read);
		s.On("/mailbox/delete", Delete);
	}

	/// <summary>The account's "mails" (MailInfo keys), newest first.</summary>
	static JsonObject Mailbox(Call c) {
		var r = Ok();
		r["mail"] = new JsonArray(c.Account["mails"].AsArray().OrderByDescending(m => Num(m["SendTime"])).Select(m => m.DeepClone()).ToArray());
		return r;
	}

	/// <summary>Claims a mail's item (Content, Num) and removes it; mailID 0 claims every mail and empties the box.</summary>
	static JsonObject Get(Call c) {
		var mails = c.Account["mails"].AsArray();
		bool all = c.Body["mailID"] is JsonValue v && v.TryGetValue(out int id) && id == 0;
		var claimed = all ? mails.ToList() : new List<JsonNode> { Find(c) };
		if (claimed.Count == 0 || claimed[0] == null || !all && I(claimed[0]["Content"]) == 0)
			return Error(Res.ERR_INCORRECT_DATA);
		foreach (var m in claimed)
			mails.Remove(m);
		return Ok(ItemGrant.Give(c.Account, claimed.Where(m => I(m["Content"]) != 0).Select(m => (I(m["Content"]), I(m["Num"])))));
	}

	static JsonObject Read(Call c) {
		var mail = Find(c);
		if (mail == null)
			return Error(Res.ERR_INCORRECT_DATA);
		mail["Read"] = true;
		return Ok();
	}

	static JsonObject Delete(Call c) {
		var mail = Find(c);
		if (mail == null)
			return Error(Res.ERR_INCORRECT_DATA);
		c.Account["mails"].AsArray().Remove(mail);
		return Ok();
	}

	static JsonNode Find(Call c) {
		var id = c.Str("mailID");
		return c.Account["mails"].AsArray().FirstOrDefault(m => (string)m["_id"] == id);
	}
}

}
