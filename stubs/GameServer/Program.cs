// Stand-in for the game's servers, console entry: reads settings.json beside the binary ({"port", "seed"}),
// "--port N" overrides the port; prints the URL and serves until standard input closes or the process is killed.
using System;
using System.IO;
using System.Text.Json.Nodes;

namespace StandIn {

static class Program {
	static void Main(string[] args) {
		var settings = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json")));
		int port = (int)settings["port"];
		int i = Array.IndexOf(args, "--port");
		if (i >= 0 && i + 1 < args.Length)
			port = int.Parse(args[i + 1]);
		var server = GameServer.Start(port, Path.Combine(AppContext.BaseDirectory, (string)settings["seed"]));
		Console.WriteLine(server.Url);
		while (Console.ReadLine() != null) {
		}
		server.Stop();
	}
}

}
