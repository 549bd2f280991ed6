/*
 * Tests equipping, levelling, refining and awakening equipment from the card screen and the
 * equipment bag. Each step is checked against the header gold and each item's SubData on the
 * server. Holder reads an item's Holder field under the State lock.
 */
using StandIn;
using UnityEngine;
using Xunit;
using static BagTests;

public class EquipTests {
	const string Card = "UI Root/CardInfo(Clone)/Equips/", List = "UI Root/EquipList(Clone)/", LvUp = "UI Root/EquipLvUp(Clone)/", Refine = "UI Root/EquipRefine(Clone)/";

	static string Holder(Play play, string serial) {
		lock (play.Server.State)
			return Items(play)[serial]["SubData"]["Holder"].ToJsonString();
	}

	[Fact]
	public void PutsOnAVestAndSwapsTheCutlassButLevelsNoneAboveThePlayer() {
		using (var play = Open("Team", Card + "Equip2")) {
			// Slot 1 starts at level 9, and SelfEquipment shows the piece already worn.
			play.Until(() => play.Text(Card + "Equip1/Lv") == "9");
			play.Click(Card + "Equip1");
			Tap(play, List + "SelfEquipment/Btn1");
			play.Until(() => play.Text(LvUp + "Level") == "9 -> 10");
			// Going back and reopening must bring up the same level-up screen.
			play.Back();
			Tap(play, List + "SelfEquipment/Btn1");
			play.Until(() => play.Text(LvUp + "Level") == "9 -> 10");
			// One level costs 450, so gold goes from 15000 to 14550.
			play.Click(LvUp + "LvUp");
			play.Until(() => play.Text(Play.Main + "/Header/GameCoin") != "15000");
			// Extra frames let the header finish changing before its exact value is checked.
			play.Player.Frames(30);
			Assert.Equal("14550", play.Text(Play.Main + "/Header/GameCoin"));
			lock (play.Server.State)
				Assert.Equal(10, (int)Items(play)["5"]["SubData"]["Level"]);
			play.Until(() => play.Text(LvUp + "Level") == "10 -> 11");
			play.Back();
			play.Back();
			play.Until(() => play.Text(Card + "Equip1/Lv") == "10");
			play.Click(Card + "Equip2");
			play.Until(List + "List/Grid/7/Btn3");
			// Row 7 is the only candidate offered for slot 2.
			Assert.Equal(1, play.Player.Find(List + "List/Grid").transform.childCount);
			play.Click(List + "List/Grid/7/Btn3");
			play.Until(() => play.Text(Card + "Equip2/Name") == "[ffffff]Leather ..[-]");

			play.Click(Card + "Equip1");
			play.Until(List + "List/Grid/6/Btn3");
			Assert.Equal("Equipped by Rowan", play.Text(List + "SelfEquipment/State"));
			// Swapping row 6 into slot 1 sets Holder to 0 on item 5 and to 1 on items 6 and 7.
			play.Click(List + "List/Grid/6/Btn3");
			play.Until(() => play.Text(Card + "Equip1/Lv") == "12");
			Assert.Equal("0", Holder(play, "5"));
			Assert.Equal("1", Holder(play, "6"));
			Assert.Equal("1", Holder(play, "7"));

			play.Click(Card + "Equip1");
			play.Until(() => play.Text(List + "SelfEquipment/Level") == "12");
			// Item 6 is level 12, which is the player's level, so its level-up is refused.
			play.Click(List + "SelfEquipment/Btn1");
			Toasted(play, "Equipment level cannot exceed your player level.");
			Assert.Null(play.Player.Find("UI Root/EquipLvUp(Clone)"));
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void LevelsUpOnceThenAutoUpToThePlayerLevel() {
		using (var play = Open("Equipment", Rows + "5/Btn1")) {
			play.Click(Rows + "5/Btn1");
			play.Until(() => play.Text(LvUp + "Level") == "9 -> 10");
			// The first level costs 450; auto then adds two more to reach 12, and 1500 is spent in
			// all, so the two auto levels cost 1050 together.
			Assert.Equal("450", play.Text(LvUp + "Cost"));
			play.Click(LvUp + "LvUp");
			play.Until(() => play.Text(LvUp + "Level") == "10 -> 11");
			play.Click(LvUp + "Auto");
			play.Until(() => play.Text(LvUp + "Effect/Popup/Info") == "Level +2!" && play.Text(LvUp + "LvLimit") == "12/20");
			Assert.Equal("13500", play.Text(Play.Main + "/Header/GameCoin"));
			play.Click(LvUp + "LvUp");
			Toasted(play, "Equipment level cannot exceed your player level.");
			lock (play.Server.State)
				Assert.Equal(12, (int)Items(play)["5"]["SubData"]["Level"]);
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void RefinesWithAWhetstoneNotWithoutMaterialAndAwakensACutlassAtItsCap() {
		using (var play = Open("Equipment", Rows + "8/Btn2")) {
			play.Click(Rows + "8/Btn2");
			play.Until(() => play.Text(Refine + "LimitLv") == "1/1");
			// Row 8 at 1/1 has its material slot disabled, so Refine only toasts.
			Assert.Equal(Refine + "Refine/Material is disabled", play.Player.Click(Refine + "Refine/Material"));
			play.Click(Refine + "Refine/Button");
			Toasted(play, "No material selected.");
			play.Back();

			Tap(play, Rows + "7/Btn2");
			play.Until(() => play.Text(Refine + "LimitLv") == "3/20");
			Assert.Equal("100", play.Text(Refine + "Refine/Cost"));
			play.Click(Refine + "Refine/Material");
			// Whetstone row 9 is picked; the refine costs 100 and leaves 2 in that stack.
			Tap(play, "UI Root/MaterialList(Clone)/List/Grid/9/Select");
			Tap(play, Refine + "Refine/Button");
			play.Until(() => play.Player.Get<UISprite>(Refine + "RankValues/1")?.spriteName == "icon_refine_on");
			Assert.Equal("14900", play.Text(Play.Main + "/Header/GameCoin"));
			play.Back();

			Tap(play, Rows + "6/Btn2");
			// Row 6 at its refine cap awakens for 1000, leaving 13900. It becomes ID 10101002 at
			// rank 0 with level 12 and Holder 0, and stack 2 falls to 5.
			play.Until(() => play.Text(Refine + "RefineSp/Info") == "Refine limit reached. This equipment can now be awakened.");
			play.Click(Refine + "RefineSp/Button");
			play.Until(() => play.Text("UI Root/RefineSp(Clone)/Cost") == "1000");
			Tap(play, "UI Root/RefineSp(Clone)/RefineSp");
			Tap(play, "UI Root/EquipmentCommonAni(Clone)/Ok");
			play.Until(() => play.Text(Play.Main + "/Header/GameCoin") == "13900");
			Assert.Null(play.Player.Find("UI Root/RefineSp(Clone)"));
			lock (play.Server.State) {
				Assert.Equal(1, (int)Items(play)["7"]["SubData"]["RankValue"]);
				Assert.Equal(2, (int)Items(play)["9"]["Num"]);
				Assert.Equal("{\"Level\":12,\"RankValue\":0,\"Holder\":0}", Items(play)["6"]["SubData"].ToJsonString());
				Assert.Equal(10101002, (int)Items(play)["6"]["ID"]);
				Assert.Equal(5, (int)Items(play)["2"]["Num"]);
			}
			Assert.Empty(EngineHost.Errors);
		}
	}
}
