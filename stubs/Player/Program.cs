// The Player's console: `Player [--server URL] [--data DIR]`, then one command a line on standard input.
using System;

namespace StandIn {
	static class Program {
		static void Main(string[] args) {
			string server = null, data = null;
			for (int i = 0; i + 1 < args.Length; i++) {
				if (args[i] == "--server") server = args[++i];
				else if (args[i] == "--data") data = args[++i];
			}
			var player = PlayerHost.Start(server, data);
			player.Frames(1);
			string line;
			while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
				if (line.Trim().Length == 0) continue;
				Console.WriteLine(player.Execute(line));
			}
		}
	}
}
