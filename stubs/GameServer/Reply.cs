// Stand-in for the game server's reply format: "res" codes (the client's Result), and the {type, mode, data}
// blocks (the client's DataType/DataMode) that ServerProxy.onApiResponse merges into the player.
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn {

public enum Res {
	OK = 0,
	ERR_UNKNOWN = -1,
	ERR_NOT_FOUND = -2,
	ERR_INVALID_SESSION = -4,
	ERR_INCORRECT_DATA = -5,
	ERR_REQUEST_FAILED = -7,
	ERR_INVALID_TOKEN = -8,
	ERR_INVALID_RECEIPT = -10,
	ERR_RECEIPT_PAID = -11,
	ERR_TOKEN_DUPLICATED = -12,
	ERR_INVALID_REQUEST = -13,
}

public enum DataType {
	PLAYER_INFO = 0,
	CARD_LIST = 1,
	ITEM_LIST = 2,
	QUEST_LIST = 7,
	SHIP_LIST = 9,
}

public enum DataMode {
	REPLACE = 0,
	UPDATE = 1,
	APPEND = 2,
	REMOVE = 3,
}

public static class Reply {
	/// <summary>res OK, with the given data blocks as the "data" list.</summary>
	public static JsonObject Ok(params JsonObject[] blocks) {
		var r = new JsonObject { ["res"] = (int)Res.OK };
		if (blocks.Length > 0)
			r["data"] = new JsonArray(blocks);
		return r;
	}

	public static JsonObject Error(Res res) {
		return new JsonObject { ["res"] = (int)res };
	}

	public static JsonObject Block(DataType type, DataMode mode, JsonNode data) {
		return new JsonObject { ["type"] = (int)type, ["mode"] = (int)mode, ["data"] = data };
	}

	/// <summary>The account's key holding the data of a type: the player object, or the card/item/quest/ship objects keyed by serial/ID/Index.</summary>
	public static string Key(DataType type) {
		switch (type) {
		case DataType.PLAYER_INFO: return "player";
		case DataType.CARD_LIST: return "cards";
		case DataType.ITEM_LIST: return "items";
		case DataType.QUEST_LIST: return "quests";
		default: return "ships";
		}
	}

	public static JsonObject Replace(JsonObject account, DataType type) {
		return Block(type, DataMode.REPLACE, account[Key(type)].DeepClone());
	}

	/// <summary>A PLAYER_INFO update carrying the current values of the given player keys.</summary>
	public static JsonObject PlayerUpdate(JsonObject account, params string[] keys) {
		var p = account["player"];
		return Block(DataType.PLAYER_INFO, DataMode.UPDATE, new JsonObject(keys.ToDictionary(k => k, k => p[k]?.DeepClone())));
	}
}

}
