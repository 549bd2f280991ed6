using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class J13Scratch {
	[Fact]
	public void Explore() {
		var cmds = File.ReadAllLines("/tmp/j13/cmds.txt");
		var sb = new System.Text.StringBuilder();
		var old = System.Console.Out;
		var log = new StringWriter();
		System.Console.SetOut(log);
		try {
			using (var play = new Play()) {
				foreach (var line in cmds) {
					if (line.Trim() == "" || line.StartsWith("#")) continue;
					sb.Append("> ").Append(line).Append('\n');
					if (line == "login") { play.LoginToMain(); play.ClosePopups(); sb.Append("ok\n"); }
					else if (line.StartsWith("until ")) sb.Append(play.Player.Until(() => play.Player.Find(line.Substring(6)) != null)).Append('\n');
					else if (line == "errors") sb.Append(string.Join("\n", EngineHost.Errors)).Append('\n');
					else if (line.StartsWith("state ")) { lock (play.Server.State) sb.Append(play.Server.FindAccount("10000001")[line.Substring(6)].ToJsonString()).Append('\n'); }
					else sb.Append(play.Player.Execute(line)).Append('\n');
				}
			}
		} finally {
			System.Console.SetOut(old);
			File.WriteAllText("/tmp/j13/out.txt", sb.ToString());
			File.WriteAllText("/tmp/j13/log.txt", log.ToString());
		}
	}
}
