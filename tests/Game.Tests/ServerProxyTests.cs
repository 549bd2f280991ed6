/*
 * Calls ServerProxy directly while the client runs, checking the Result values and that replies
 * update the same DataStore.player object in place. Call turns a callback method into a blocking
 * one by running frames through play.Until until the callback has fired.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>ServerProxy against the server stand-in: the results callers check, and the data blocks merged into DataStore.player.</summary>
public class ServerProxyTests {
	static T Call<T>(Play play, Action<Action<T>> call) {
		T result = default(T);
		bool done = false;
		// The result stays default(T) until the callback sets it; Until fails the test if it never
		// comes.
		call(r => { result = r; done = true; });
		play.Until(() => done);
		return result;
	}

	[Fact]
	public void AnEmptyTokenOrAnExpiredSessionBecomesTheResultCallersCheck() {
		using (var play = new Play()) {
			play.Until(Play.Login + "/LoginMethods/Fast");
			// An empty token is answered with ERR_INVALID_TOKEN.
			Assert.Equal(Result.ERR_INVALID_TOKEN, Call<Result>(play, cb => ServerProxy.login(LoginType.Fast, "", "x", (r, list) => cb(r))));

			play.LoginToMain();
			play.ClosePopups();
			// NewSession gives the account a new session, so the client's session is stale; the
			// mailbox call returns ERR_HANDLED, the proxy shows the invalid-session message
			// itself, and its Ok leads back to Login.
			lock (play.Server.State) play.Server.NewSession(play.Server.FindAccount("10000001"));
			Assert.Equal(Result.ERR_HANDLED, Call<Result>(play, cb => ServerProxy.mailbox((r, mails) => cb(r))));
			play.Until(() => play.Text(Play.MsgBox + "/Msg") == StaticString.InvalidSessionMessage);
			play.Click(Play.MsgBox + "/Buttons/Ok");
			play.Until(Play.Login + "/LoginMethods/Fast");
		}
	}

	[Fact]
	public void DataBlocksReplaceUpdateAppendAndRemoveInThePlayer() {
		using (var play = new Play()) {
			play.LoginToMain();
			play.ClosePopups();
			// Taken once and read after each call, so the asserts show the replies merged into
			// this object: quest times 1 then 0, gems below 120, card 13 gone and 8 cards down to
			// 7.
			var player = DataStore.player;
			Assert.Equal(8, player.Cards.Count);
			Assert.Equal(Result.OK, Call<Result>(play, cb => ServerProxy.enterStage(1002001, "0", (r, data) => cb(r))));
			Assert.Equal(1, player.GetQuestInfo(1002001).Times);
			Assert.Equal(Result.OK, Call<Result>(play, cb => ServerProxy.buyQuestRemainTimes(1002001, cb)));
			Assert.Equal(0, player.GetQuestInfo(1002001).Times);
			Assert.True(player.StoreCoin < 120);
			Assert.Equal(Result.OK, Call<Result>(play, cb => ServerProxy.cardSell(new[] { 13 }, (r, items) => cb(r))));
			Assert.False(player.Cards.ContainsKey(13));
			Assert.Equal(7, player.Cards.Count);
			Assert.Empty(EngineHost.Errors);
		}
	}
}
