// Stand-in for the game's servers, console entry: reads settings.json beside the binary ({"port", "seed"}), prints the
// URL and serves until standard input closes or the process is killed.
using System;
using System.IO;
using System.Text.Json.Nodes;

namespace StandIn {

static class Program {
	static void Main() {
		var settings = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json")));
		var server = GameServer.Start((int)settings["port"], Path.Combine(AppContext.BaseDirectory, (string)settings["seed"]));
		Console.WriteLine(server.Url);
		while (Console.ReadLine() != null) {
		}
		server.Stop();
	}
}

}
