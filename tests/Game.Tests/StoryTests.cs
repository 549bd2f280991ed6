/*
 * Drives the running game through its UI to check how stories play: once from a debug component
 * and once before entering a stage that has not been cleared. Tap and X are small helpers over the
 * shared Play session, and the test reads panel children by their path under the story panel root
 * S.
 */
using UnityEngine;
using Xunit;

public class StoryTests {
	const string S = "UI Root/StoryPanel(Clone)";

	/// <summary>
	/// Player.Click returns null once the click lands and a message such as "... is disabled"
	/// otherwise, so this retries until the button takes the click, then runs one frame so the
	/// click's result can show.
	/// </summary>
	static void Tap(Play play, string path) {
		play.Until(() => play.Player.Click(path) == null);
		play.Player.Frames(1);
	}

	/// <summary>
	/// Reads the local x of the Left or Right speaker, which tracks their slide on and off screen.
	/// </summary>
	static float X(Play play, string side) {
		return play.Player.Find(S + "/" + side).transform.localPosition.x;
	}

	/// <summary>
	/// The debug button of TestStory plays its story. Fog Bank, not cleared yet, opens with its story: narration, a speaker sliding in, the same speaker again at once
	/// with an item shown, a second speaker in front of the first, narration sending both off with a shaken background,
	/// an effect; the last tap enters the stage.
	/// </summary>
	[Fact]
	public void TheDebugButtonAndAStageNotClearedPlayTheirStories() {
		using (var play = new Play()) {
			// Taking the stage out of the account's quests makes it count as not cleared, so
			// entering it plays its story; Server.State is locked because the server reads the
			// same account data.
			lock (play.Server.State) play.Server.FindAccount("10000001")["quests"].AsObject().Remove("1001004");
			play.LoginToMain();
			play.ClosePopups();
			new GameObject("Debug").AddComponent<TestStory>().StoryID = 100004;
			// One frame lets the new TestStory start before PlayStory is pressed.
			play.Player.Frames(1);
			play.Player.Press("PlayStory");
			play.Until(() => play.Text(S + "/Text") == "Captain Rowan, the chart shows more trouble along the coast.");
			play.Click(S);
			play.Until(() => play.Player.Find(S) == null);

			play.Click(Play.Home + "/Quest");
			Tap(play, "UI Root/QuestPanel(Clone)/UIRoot/Tags/Scroll/Grid/StageTag1001");
			Tap(play, "UI Root/QuestPanel(Clone)/UIRoot/Stages/Scroll/Grid/Quest1001004");
			Tap(play, "UI Root/QuestStageDetailPanel(Clone)/Go");
			Tap(play, "UI Root/BattlePrepareUI(Clone)/Go");
			play.Until(() => play.Text(S + "/Text") == "Fog rolls over the bank. Somewhere a bell tolls.");
			Assert.Equal("Story_Fog", play.Player.Get<UITexture>(S + "/Bg1").mainTexture.name);
			play.Click(S);
			// The text is blank straight after the tap, while the next speaker slides in, and
			// fills in later.
			Assert.Equal("", play.Text(S + "/Text"));
			play.Until(() => play.Text(S + "/Text") == "Captain Rowan, I can't see the bow from here!");
			Assert.Equal("Deckhand Tobin", play.Text(S + "/Left/Panel/Name"));
			Assert.Equal("Tobin_1", play.Player.Get<UI2DSprite>(S + "/Left/Panel/Character").sprite2D.name);
			// -190 is where the left speaker rests once it has finished sliding in.
			Assert.Equal(-190f, X(play, "Left"));
			play.Click(S);
			Assert.Equal("Take the old compass.", play.Text(S + "/Text"));
			Assert.Equal("E_Compass", play.Player.Get<UITexture>(S + "/Icon").mainTexture.name);
			play.Click(S);
			Assert.Null(play.Player.Find(S + "/Icon"));
			play.Until(() => play.Text(S + "/Text") == "Ships ahead! They're firing!");
			Assert.Equal("Gull Scout Mira", play.Text(S + "/Right/Panel/Name"));
			Assert.Equal("Mira_2_0", play.Player.Get<UI2DSprite>(S + "/Right/Panel/Emotion").sprite2D.name);
			// The speaker who is not talking is drawn gray and the one talking is drawn white.
			Assert.Equal(Color.gray, play.Player.Get<UILabel>(S + "/Left/Panel/Name").color);
			Assert.Equal(Color.white, play.Player.Get<UILabel>(S + "/Right/Panel/Name").color);
			play.Click(S);
			Assert.Equal("A cannonball hits the water.", play.Text(S + "/Text"));
			Assert.Equal("BG_Stage_Harbor", play.Player.Get<UITexture>(S + "/Bg0").mainTexture.name);
			// The narration sends both speakers off to -1280 and 1280, so the test waits until
			// both have arrived.
			play.Until(() => X(play, "Left") == -1280f && X(play, "Right") == 1280f);
			play.Click(S);
			Assert.Equal("Spray rains down on the deck.", play.Text(S + "/Text"));
			Assert.NotNull(play.Player.Find(S + "/Story_Splash(Clone)"));
			play.Click(S);
			// Role0 under Field appears only once the battle scene has loaded, which shows that
			// the last tap entered the stage.
			play.Until(() => play.Player.Find("Field/Roles/Role0") != null);
			Assert.Null(play.Player.Find(S));
			lock (play.Server.State) Assert.Equal(1001004, (int)play.Server.FindAccount("10000001")["playing"]["stage"]);
			Assert.Empty(EngineHost.Errors);
		}
	}
}
