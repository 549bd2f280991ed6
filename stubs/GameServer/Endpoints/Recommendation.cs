// Stand-in for the game server's recommended-sale endpoints (/recommendation).
using System.Text.Json.Nodes;
using static StandIn.Reply;

namespace StandIn {

class RecommendationArea : IArea {
	public void Register(GameServer s) {
		s.On("/recommendation", List);
	}

	/// <summary>The account's open sales, "recommendations" ({Type, Data} each); none when it has no such key.</summary>
	static JsonObject List(Call c) {
		var r = Ok();
		r["list"] = c.Account["recommendations"]?.DeepClone() ?? new JsonArray();
		return r;
	}
}

}
