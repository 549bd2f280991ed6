// Stand-in for the game server's copy of the static tables: reads the content server's Resources/Data/<Name>.json
// (the same rows the client loads) for the rules the endpoints compute with.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn {

static class Tables {
	static readonly Dictionary<string, JsonNode> cache = new Dictionary<string, JsonNode>();

	public static JsonNode Get(string name) {
		lock (cache) {
			if (!cache.TryGetValue(name, out var t))
				cache[name] = t = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Data", name + ".json")));
			return t;
		}
	}

	/// <summary>The row of an array table whose key member has the value, or null.</summary>
	public static JsonNode Row(string name, string key, long value) {
		return Get(name).AsArray().FirstOrDefault(r => Num(r[key]) == value);
	}

	public static int Constant(int idx) {
		return I(Row("ConstantTabData", "Idx", idx)?["Value"]);
	}

	/// <summary>A whole number as whichever code wrote it (int, long, double or parsed), 0 when absent.</summary>
	public static long Num(JsonNode n) {
		return n == null ? 0 : (long)double.Parse(n.ToJsonString(), CultureInfo.InvariantCulture);
	}

	public static int I(JsonNode n) {
		return (int)Num(n);
	}

	/// <summary>The day of a time on the server's clock (time_offset from UTC).</summary>
	public static long Day(GameServer s, long time) {
		return (time + Num(s.State["time_offset"])) / 86400;
	}
}

}
