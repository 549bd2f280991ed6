/*
 * Tests card level-up, refining and rank-up through the card screens, and CardInfo's exp
 * arithmetic directly. Picked materials are identified by the texture name shown in each slot.
 * Gold is read from the server under the State lock and compared with each step's cost.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TeamTests;

public class CardTests {
	const string LvUp = "UI Root/CardLvUp(Clone)", Picker = "UI Root/CardCombineList(Clone)", LvUpAni = "UI Root/CardLvUpAniView(Clone)";
	const string Refine = "UI Root/CardRefine(Clone)", MsgBox = Play.MsgBox + "/Buttons/";

	static string Texture(Play play, string path) {
		return play.Player.Get<UITexture>(path)?.mainTexture?.name;
	}

	static string Coins(Play play) {
		lock (play.Server.State)
			return play.Server.FindAccount("10000001")["player"]["GameCoin"].ToJsonString();
	}

	[Fact]
	public void LevelUpAsksBeforeEatingARareCardAndCarriesTheExp() {
		using (var play = Formation(1)) {
			play.Click(Info + "/LvUp");
			BagTests.Tap(play, LvUp + "/Materials");
			play.Until(Picker + "/List/Wrap/4/Check");
			Assert.Equal("Exp 388", play.Text(Picker + "/List/Wrap/3/Info"));
			play.Click(Picker + "/List/Wrap/4/Check");
			play.Click(Picker + "/List/Wrap/0/Check");
			// The two checked cards add up to 400 exp, which is enough to show level 9 after.
			Assert.Equal("400", play.Text(Picker + "/Exp"));
			play.Click(Picker + "/Ok");
			play.Until(() => play.Text(LvUp + "/Lv/After") == "9");
			Assert.Equal(new[] { "Tobin", "Pip", "empty_item" }, new[] { 1, 2, 3 }.Select(i => Texture(play, LvUp + "/Materials/" + i)));
			play.Click(LvUp + "/LevelUp");
			// Using a rare card as material asks first, and Cancel keeps all eight cards.
			play.Click(MsgBox + "Cancel");
			Assert.Equal(8, Cards(play).Count);
			play.Click(LvUp + "/LevelUp");
			play.Click(MsgBox + "Ok");
			// Skip jumps the level-up animation to its result.
			BagTests.Tap(play, LvUpAni + "/Skip");
			Assert.Equal("9", play.Text(LvUpAni + "/Lv/After"));
			play.Click(LvUpAni + "/Ok");
			play.Until(() => play.Text(LvUp + "/Lv/Before") == "9");
			Assert.Equal("1850", play.Text(LvUp + "/Normal/NextExp"));
			lock (play.Server.State) {
				// The card reaches level 9 with 220 exp carried over, and both cards used as
				// material are gone from the account.
				Assert.Equal("{\"Serial\":2,\"ID\":1043001,\"Lv\":9,\"ExpValue\":220,\"RankValue\":0,\"FriendshipPoint\":120}", Cards(play)["2"].ToJsonString());
				Assert.False(Cards(play).ContainsKey("4") || Cards(play).ContainsKey("13"));
			}
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void AutoAddTakesSpareLowRankCardsWorstFirstUpToTheLevelCap() {
		using (var play = BagTests.Open("Partner", BagTests.Rows + "13/Btn1")) {
			BagTests.Tap(play, BagTests.Rows + "13/Btn1");
			BagTests.Tap(play, LvUp + "/AutoAdd");
			// Here AutoAdd fills only one slot, with Mira for 250 exp and level 3; a second tap
			// finds nothing left and toasts.
			Assert.Equal(new[] { "Mira", "empty_item" }, new[] { 1, 2 }.Select(i => Texture(play, LvUp + "/Materials/" + i)));
			Assert.Equal("250", play.Text(LvUp + "/Normal/GetExp"));
			Assert.Equal("3", play.Text(LvUp + "/Lv/After"));
			play.Click(LvUp + "/AutoAdd");
			BagTests.Toasted(play, "There is no material to add.");
			// The Back collider is enabled only after the screen settles, so the test waits for it
			// before clicking.
			play.Until(() => play.Player.Get<BoxCollider>(Play.Main + "/BackTitle/Back").enabled);
			play.Click(Play.Main + "/BackTitle/Back");
			BagTests.Tap(play, BagTests.Rows + "2/Btn1");
			BagTests.Tap(play, LvUp + "/AutoAdd");
			// For row 2's card AutoAdd takes Pip, then Mira, for 375.
			Assert.Equal(new[] { "Pip", "Mira", "empty_item" }, new[] { 1, 2, 3 }.Select(i => Texture(play, LvUp + "/Materials/" + i)));
			Assert.Equal("375", play.Text(LvUp + "/Normal/GetExp"));
		}
	}

	[Fact]
	public void ExpCarriesAcrossLevelsAndAMaterialIsWorthAQuarterOfItsExp() {
		using (var play = new Play()) {
			play.LoginToMain();
			var wren = new CardInfo { ID = 1043001, Lv = 8, ExpValue = 1500 };
			wren.AddExp(2500);
			// 2500 exp added to 1500 at level 8 carries over two levels to 10 with 250 left; 100
			// more stays within level 10.
			Assert.Equal((10, 250), (wren.Lv, wren.ExpValue));
			wren.AddExp(100);
			Assert.Equal((10, 350), (wren.Lv, wren.ExpValue));
			// A level 3 card with 100 exp is worth 300 + 88, and a card with only an ID set is
			// worth 100.
			Assert.Equal(300 + 88, new CardInfo { ID = 1033001, Lv = 3, ExpValue = 100 }.GetCardLvUpMaterialExp());
			Assert.Equal(100, new CardInfo { ID = 1011001 }.GetCardLvUpMaterialExp());
		}
	}

	[Fact]
	public void RefineWarnsAboutARefinedMaterialAndRaisesTheRank() {
		using (var play = Formation(2)) {
			play.Click(Info + "/Break");
			// Rank 0 costs 500, and the material slot shows the Bottle texture while it is empty.
			play.Until(() => play.Text(Refine + "/Normal/Cost") == "500" && Texture(play, Refine + "/Normal/Material") == "Bottle");
			play.Click(Refine + "/Normal/Material");
			play.Until(List + "11/Btn");
			// The picker offers cards 12 and 11 in that order; 11 is at +1, which triggers the
			// rare warning.
			Assert.Equal(new[] { "12", "11" }, play.Player.Find(List).GetComponent<UIGrid>().GetChildList().Select(t => t.name));
			play.Click(List + "11/Btn");
			play.Until(() => play.Text(Refine + "/Normal/Material/Rank") == "+1");
			play.Click(Refine + "/Normal/Refine");
			Assert.Equal("The selected material is rare. Use it anyway?", play.Text(Play.MsgBox + "/Msg"));
			play.Click(MsgBox + "Ok");
			play.Until(() => play.Text("UI Root/CardRefineAniView(Clone)/After/Name") == "[4FDC44]Sea Witch Nerine +1[-]");
			BagTests.Tap(play, "UI Root/CardRefineAniView(Clone)/Ok");
			// After refining, the cost rises to 800 and the first rank mark lights; gold is 15000
			// − 500 = 14500, card 3 is rank 1 and card 11 is consumed.
			play.Until(() => play.Text(Refine + "/Normal/Cost") == "800" && Texture(play, Refine + "/Normal/Material") == "Bottle");
			Assert.Equal("icon_refine_on", play.Player.Get<UISprite>(Refine + "/Ranks/1").spriteName);
			Assert.Equal("14500", Coins(play));
			lock (play.Server.State)
				Assert.Equal((1, false), ((int)Cards(play)["3"]["RankValue"], Cards(play).ContainsKey("11")));
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void RefineRefusesWhenNoSpareCardFitsAsMaterial() {
		using (var play = Formation(0)) {
			play.Click(Info + "/Break");
			play.Until(Refine + "/Normal/Material/Red");
			// With no spare card that fits, the material slot's collider is off and Refine only
			// toasts.
			Assert.False(play.Player.Get<BoxCollider>(Refine + "/Normal/Material").enabled);
			play.Click(Refine + "/Normal/Refine");
			BagTests.Toasted(play, "No material selected.");
		}
	}

	[Fact]
	public void RankUpTurnsAFullyRefinedCardIntoItsNextForm() {
		using (var play = BagTests.Open("Partner", BagTests.Rows + "4/Btn2")) {
			BagTests.Tap(play, BagTests.Rows + "4/Btn2");
			BagTests.Tap(play, Refine + "/Sp/RefineSp");
			// Tobin at +7 ranks up for 6000, leaving 15000 − 6000 = 9000. The card keeps key 4 but
			// takes the new ID at rank 0, and stack 2 drops to 5.
			play.Until(() => play.Text("UI Root/RefineSp(Clone)/Cost") == "6000");
			Assert.Equal("[3c96ff]Deckhand Tobin +7[-]", play.Text("UI Root/RefineSp(Clone)/Name"));
			BagTests.Tap(play, "UI Root/RefineSp(Clone)/RefineSp");
			play.Until(() => Texture(play, "UI Root/CardRefineSpAniView(Clone)/Materials/1") == "I_Parts");
			Assert.Equal("[be5aff]Bosun Tobin[-]", play.Text("UI Root/CardRefineSpAniView(Clone)/Name"));
			play.Click("UI Root/CardRefineSpAniView(Clone)/Ok");
			play.Until(() => play.Text(BagTests.Rows + "4/Name") == "[be5aff]Bosun Tobin[-]");
			Assert.Equal("9000", Coins(play));
			lock (play.Server.State) {
				Assert.Equal((1014001, 0), ((int)Cards(play)["4"]["ID"], (int)Cards(play)["4"]["RankValue"]));
				Assert.Equal(5, (int)BagTests.Items(play)["2"]["Num"]);
			}
			Assert.Empty(EngineHost.Errors);
		}
	}
}
