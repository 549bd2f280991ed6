using System;
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// For the job tests: the server stand-in on a free port (or down) and a fresh Player against it, with a fresh data
/// folder, so a first login sees a new device. Paths are those of the scene layouts ("UI Root/MainUI/Tabs/Team").
/// </summary>
public sealed class Play : IDisposable {
	public const string Login = "UI Root/Login", Main = "UI Root/MainUI", Home = "UI Root/HomeUI(Clone)";
	public const string MsgBox = "LoadingTransition/MessageBox(Clone)";

	public readonly GameServer Server = GameServer.Start();
	public readonly PlayerHost Player;
	readonly string data = Directory.CreateTempSubdirectory("play").FullName;

	public Play(bool serverUp = true) {
		if (!serverUp) Server.Stop();
		Player = PlayerHost.Start(Server.Url, data);
	}

	/// <summary>A touch on the active object at path, then one frame.</summary>
	public void Click(string path) {
		Assert.Null(Player.Click(path));
		Player.Frames(1);
	}

	public void Until(Func<bool> condition) {
		Assert.True(Player.Until(condition), "still waiting; the screen:\n" + Player.Dump());
	}

	public void Until(string path) {
		Until(() => Player.Find(path) != null);
	}

	public string Text(string path) {
		var label = Player.Get<UILabel>(path);
		return label == null ? null : label.text;
	}

	/// <summary>Fast login on the Login screen as a new device: agrees to the terms and confirms the warning.</summary>
	public void FastLogin() {
		Until(Login + "/LoginMethods/Fast");
		Click(Login + "/LoginMethods/Fast");
		Click(Login + "/TermsOfUse/Agree");
		Click(MsgBox + "/Buttons/Ok");
	}

	/// <summary>
	/// Logs in as the seeded player and taps the screen with the preselected server; returns when Main is up (transition
	/// over, header and Home page shown). The login popups (notification, announcements, binding offer) are still open.
	/// </summary>
	public void LoginToMain() {
		FastLogin();
		Until(Login + "/ServerView/Now");
		Click(Login);
		Until(() => Player.Find(Home) != null && Player.Find("LoadingTransition/Panel/Circle") == null);
	}

	/// <summary>Closes the login popups the way a player does: no binding, OK to the notification, back from the announcements.</summary>
	public void ClosePopups() {
		Click(MsgBox + "/Buttons/Cancel");
		Click("UI Root/LoginNotificationUI(Clone)/Ok");
		Until(() => Player.Get<BoxCollider>(Main + "/BackTitle/Back").enabled);
		Click(Main + "/BackTitle/Back");
		Until(() => Player.Find("UI Root/AnnouncementView(Clone)") == null);
	}

	/// <summary>The title bar's back button, once it has slid in.</summary>
	public void Back() {
		Until(() => Player.Get<BoxCollider>(Main + "/BackTitle/Back").enabled);
		Click(Main + "/BackTitle/Back");
	}

	public void Dispose() {
		Server.Stop();
		Directory.Delete(data, true);
	}
}
