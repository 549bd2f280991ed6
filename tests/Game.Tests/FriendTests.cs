/*
 * Drives the friend page through the client and checks both the screen and the account the server
 * stores. Open waits until the count reads 2 of 20, so later reads see the loaded list. Names
 * reads the order on screen, and Friends reads the account's friends array while holding the
 * server state lock.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FriendTests {
	const string Page = "UI Root/FriendPage(Clone)", Grid = Page + "/Scroll/Grid", Invited = "UI Root/BeInvitedPage(Clone)";

	static Play Open() {
		var play = BagTests.Open("Friend", Page);
		play.Until(() => play.Text(Page + "/Count") == "Friends 2/20");
		return play;
	}

	static string[] Names(Play play) {
		var grid = play.Player.Find(Grid).transform;
		// Takes the Name label of each grid child in child order, so the result follows the
		// current sort.
		return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).Find("Name").GetComponent<UILabel>().text).ToArray();
	}

	static string[] Friends(Play play) {
		// Copies the ids into an array while the server state lock is held, so the array can still
		// be checked after the lock is released.
		lock (play.Server.State)
			return play.Server.FindAccount("10000001")["friends"].AsArray().Select(f => (string)f).ToArray();
	}

	[Fact]
	public void ListsSortsAndRemovesFriends() {
		using (var play = Open()) {
			Assert.Equal(new[] { "Standin User", "Marlin" }, Names(play));
			Assert.Equal("2024/12/31 08:00", play.Text(Grid + "/FriendItem(Clone)/LastOnline"));
			play.Click(Page + "/Sort");
			play.Click(Page + "/SortOptionUI(Clone)/Level");
			Assert.Equal("Level", play.Text(Page + "/Sort/Label"));
			Assert.Equal(new[] { "Marlin", "Standin User" }, Names(play));

			// After the level sort the first item holds the second friend, so deleting it leaves
			// only the other name and the single id 10000002 on the server.
			play.Click(Grid + "/FriendItem(Clone)/Delete");
			play.Until(() => play.Text(Page + "/Count") == "Friends 1/20");
			Assert.Equal(new[] { "Standin User" }, Names(play));
			Assert.Equal(new[] { "10000002" }, Friends(play));
			Assert.Empty(EngineHost.Errors);
		}
	}

	/// <summary>An invitation from a host whose list is full stays after the refusal message; refusing drops it.</summary>
	[Fact]
	public void AcceptsInvitationsUnlessTheHostsListIsFull() {
		using (var play = Open()) {
			play.Click(Page + "/Invitations");
			play.Until(() => play.Text(Invited + "/Name") == "Coral");
			play.Click(Invited + "/Accept");
			play.Until(() => play.Text(Invited + "/Name") == "Skipper");
			play.Click(Invited + "/Accept");
			play.Until(() => play.Text(Play.MsgBox + "/Msg") == "Their friend list is full.");
			play.Click(Play.MsgBox + "/Buttons/Ok");
			Assert.Equal("Skipper", play.Text(Invited + "/Name"));
			play.Click(Invited + "/Refuse");
			play.Until(() => play.Player.Find(Invited) == null && play.Text(Page + "/Count") == "Friends 3/20");
			Assert.Equal(new[] { "10000002", "10000003", "10000004" }, Friends(play));
			lock (play.Server.State)
				Assert.Empty(play.Server.FindAccount("10000001")["invitations"].AsArray());
			Assert.Empty(EngineHost.Errors);
		}
	}
}
