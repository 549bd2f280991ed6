/*
 * Holds process-wide static state: the player, session, server config, activity and sale data, and
 * the static game tables. loadDatas starts a coroutine that downloads each file named in tables
 * and deserialises it with MiniJSON. Each table's action then builds a fresh dictionary through
 * index. loaded turns true only when every table succeeded, after which every player card rechecks
 * its learned skills. Lookups go through find and at, which return null, 0 or a Null object
 * instead of throwing. Before loading finishes they see empty or earlier tables. serverTime
 * carries the server clock forward between syncs using Unity's real time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// The player's state, the server's clock and the static tables. loadDatas fetches every table from the
/// content server as Data/&lt;Name&gt;.json: an array of rows keyed by the row's id member, or, for rows
/// without one, an object keyed by id.
/// </summary>
public static class DataStore
{
	public enum VipFuncType
	{
		RaidsFunction = 4,
		oneButtonExplore = 7,
	}

	public const int _0_INVALID_CARD_SERIAL = 0;
	/// <summary>
	/// UTC, so offsets from it are Unix seconds whatever the device's time zone.
	/// </summary>
	public static readonly DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// Created when the class loads, so these objects exist before login; loading() replaces only
	/// the tables, never these.
	/// </summary>
	public static PlayerInfo player = new PlayerInfo();
	public static Session session = new Session();
	public static ServerConfig serverConfig = new ServerConfig();
	public static List<SaleEventTabData> saleEventTab = new List<SaleEventTabData>();
	public static ActivityDataTabs activityTabs = new ActivityDataTabs();
	public static AnnouncementInfo[] announcements = new AnnouncementInfo[0];
	public static AnnouncementInfo[] oldAnnouncements = new AnnouncementInfo[0];
	/// <summary>
	/// Starts null, unlike the announcement arrays above, so readers must check it.
	/// </summary>
	public static LaunchFStageCardData[] launchFStageCards;
	public static long lastLoginTime;
	public static int serverTimeOffset;
	/// <summary>
	/// Level that HasVIPFunction uses while the VIP table is empty.
	/// </summary>
	public const int GetNoVIPLv = 0;

	/// <summary>
	/// Base and mark are only ever set together, by the serverTime setter.
	/// </summary>
	static long serverTimeBase;
	static float serverTimeMark;
	/// <summary>
	/// Set false at the start of each load and true only after every table loads, so isLoggedIn
	/// stays false during a reload and after a failed one.
	/// </summary>
	static bool loaded;

	/// <summary>
	/// Seconds since the epoch on the server's clock: the last time the server sent, run on since then.
	/// </summary>
	public static long serverTime {
		// Realtime elapsed since the last sync is added and truncated to whole seconds: set 1000
		// at realtime 50.0, read at 62.7, gives 1000 + 12 = 1012. Before any set, it counts
		// seconds since startup.
		get { return serverTimeBase + (long)(Time.realtimeSinceStartup - serverTimeMark); }
		set { serverTimeBase = value; serverTimeMark = Time.realtimeSinceStartup; }
	}

	/// <summary>
	/// The VIP system is open when its table has levels.
	/// </summary>
	public static bool OpenVIP {
		// VIP table keys are levels, so an empty table, as before loading, means closed.
		get { return vipDataTab.Count > 0; }
	}

	public static bool isLoggedIn {
		// Needs both a completed table load and a non-empty session id.
		get { return loaded && !string.IsNullOrEmpty(session.sid); }
	}

	/// <summary>
	/// Public tables can be read or reassigned from anywhere; the private ones below are reached
	/// only through the accessors.
	/// </summary>
	public static Dictionary<int, CardData> cardData = new Dictionary<int, CardData>();
	public static Dictionary<int, QuestStageData> questStageData = new Dictionary<int, QuestStageData>();
	public static Dictionary<int, ShopInfoData> shopInfoDataTab = new Dictionary<int, ShopInfoData>();
	public static Dictionary<int, VIPTabData> vipDataTab = new Dictionary<int, VIPTabData>();
	public static Dictionary<int, DailyLoginRewardTabData> dailyLoginRewardTab = new Dictionary<int, DailyLoginRewardTabData>();
	public static Dictionary<int, LevelRewardTabData> levelRewardTab = new Dictionary<int, LevelRewardTabData>();
	public static Dictionary<uint, IllustrationsTabData> illustrationsTab = new Dictionary<uint, IllustrationsTabData>();
	public static Dictionary<int, TrialBuffData> buffEffectStore = new Dictionary<int, TrialBuffData>();
	public static Dictionary<int, DailyScoreRewardData> pvpDailyScoreReward = new Dictionary<int, DailyScoreRewardData>();
	public static Dictionary<int, PrestigeRewardData> pvpDailyRankReward = new Dictionary<int, PrestigeRewardData>();
	public static Dictionary<int, DailyScoreRewardData> pvpRankReward = new Dictionary<int, DailyScoreRewardData>();
	public static Dictionary<int, InfinityRankingRewardData> infinityRankingRewardTab = new Dictionary<int, InfinityRankingRewardData>();
	public static Dictionary<int, FriendEffectData> friendEffectTab = new Dictionary<int, FriendEffectData>();
	public static Dictionary<int, int> cardMaterialTab = new Dictionary<int, int>();
	public static Dictionary<int, NpcTalkData> npcTalkDatas = new Dictionary<int, NpcTalkData>();
	public static Dictionary<int, ShipData> shipDataTab = new Dictionary<int, ShipData>();

	static Dictionary<int, ItemData> itemDataTab = new Dictionary<int, ItemData>();
	static Dictionary<int, ConstantTabData> constantTab = new Dictionary<int, ConstantTabData>();
	static Dictionary<int, CardExpData> cardExpTab = new Dictionary<int, CardExpData>();
	static Dictionary<int, SkillTableData> skillTab = new Dictionary<int, SkillTableData>();
	static Dictionary<int, QuestStageTag> questStageTagTab = new Dictionary<int, QuestStageTag>();
	static Dictionary<int, EffectMsgTabData> effectMsgTab = new Dictionary<int, EffectMsgTabData>();
	static Dictionary<int, FragmentData> fragmentTab = new Dictionary<int, FragmentData>();
	static Dictionary<int, ChestData> chestTab = new Dictionary<int, ChestData>();
	static Dictionary<int, ItemInfoTabData> itemInfoTab = new Dictionary<int, ItemInfoTabData>();
	static Dictionary<uint, PlayerBaseData> playerBaseTab = new Dictionary<uint, PlayerBaseData>();
	static Dictionary<int, CardRefinePropData> cardRefinePropTab = new Dictionary<int, CardRefinePropData>();
	static Dictionary<int, CharacterSkill> characterSkillTab = new Dictionary<int, CharacterSkill>();
	static Dictionary<int, EquipmentData> equipmentTab = new Dictionary<int, EquipmentData>();
	static Dictionary<int, InfinityStageData> infinityStageTab = new Dictionary<int, InfinityStageData>();
	static Dictionary<int, CutinEffectSetting> cutinEffectTab = new Dictionary<int, CutinEffectSetting>();
	static Dictionary<int, HomeNPCTalkData> homeNpcTalkTab = new Dictionary<int, HomeNPCTalkData>();
	static Dictionary<int, RecoverData> recoverTab = new Dictionary<int, RecoverData>();
	static Dictionary<int, ShipExpData> shipExpTab = new Dictionary<int, ShipExpData>();
	static Dictionary<int, AIPatternData> aiPatternTab = new Dictionary<int, AIPatternData>();
	static Dictionary<int, CharacterBaseValueData> baseValueTab = new Dictionary<int, CharacterBaseValueData>();
	static Dictionary<int, CharacterLevelValueData> levelValueTab = new Dictionary<int, CharacterLevelValueData>();
	static Dictionary<int, FriendshipData> friendshipTab = new Dictionary<int, FriendshipData>();
	static Dictionary<int, GachaData> gachaTab = new Dictionary<int, GachaData>();
	static Dictionary<int, GiftData> giftTab = new Dictionary<int, GiftData>();
	static Dictionary<int, ChatData> chatTab = new Dictionary<int, ChatData>();
	static Dictionary<int, KeyTabData> keyTab = new Dictionary<int, KeyTabData>();
	static Dictionary<int, WeatherData> weatherTab = new Dictionary<int, WeatherData>();
	static Dictionary<int, RefineCost> cardRefineCostTab = new Dictionary<int, RefineCost>();
	static Dictionary<int, RefineCost> equipRefineCostTab = new Dictionary<int, RefineCost>();
	static Dictionary<int, EquipmentLvUpCost> equipLvUpCostTab = new Dictionary<int, EquipmentLvUpCost>();
	static Dictionary<int, EqMaterialTabData> eqMaterialTab = new Dictionary<int, EqMaterialTabData>();
	static Dictionary<int, List<StoryData>> storyTab = new Dictionary<int, List<StoryData>>();
	static Dictionary<int, List<int>> npcMessageTab = new Dictionary<int, List<int>>();
	static List<LoadingHintData> loadingHints = new List<LoadingHintData>();
	static string[] commonNames = new string[0];
	static string[] suchNames = new string[0];
	static string[] forbiddenTexts = new string[0];

	/// <summary>
	/// Maps each file under Data/ to the action that parses it and stores the result. Each action
	/// assigns a new dictionary, so a reload swaps tables whole. Entries with a null key function
	/// use the object-keyed JSON form. CardMaterialTabData keeps only rank to Idx, with the last
	/// row of a rank winning.
	/// </summary>
	static Dictionary<string, Action<object>> tables = new Dictionary<string, Action<object>> {
		{ "ConstantTabData", j => constantTab = index<int, ConstantTabData>(j, r => r.Idx) },
		{ "CardData", j => cardData = index<int, CardData>(j, r => r.ID) },
		{ "ItemData", j => itemDataTab = index<int, ItemData>(j, r => r.ID) },
		{ "CardExpData", j => cardExpTab = index<int, CardExpData>(j, r => r.Type) },
		{ "PlayerBaseData", j => playerBaseTab = index<uint, PlayerBaseData>(j, r => r.Level) },
		{ "SkillTableData", j => skillTab = index<int, SkillTableData>(j, r => r.ID) },
		{ "CharacterSkill", j => characterSkillTab = index<int, CharacterSkill>(j, r => r.ID) },
		{ "CharacterBaseValueData", j => baseValueTab = index<int, CharacterBaseValueData>(j, r => r.ID) },
		{ "CharacterLevelValueData", j => levelValueTab = index<int, CharacterLevelValueData>(j, r => r.ID) },
		{ "FriendshipData", j => friendshipTab = index<int, FriendshipData>(j, r => r.ID) },
		{ "FriendEffectData", j => friendEffectTab = index<int, FriendEffectData>(j, null) },
		{ "AIPatternData", j => aiPatternTab = index<int, AIPatternData>(j, r => r.m_AIPatternID) },
		{ "EffectMsgTabData", j => effectMsgTab = index<int, EffectMsgTabData>(j, r => r.EffectID) },
		{ "CutinEffectSetting", j => cutinEffectTab = index<int, CutinEffectSetting>(j, r => r.SkillID) },
		{ "QuestStageData", j => questStageData = index<int, QuestStageData>(j, r => r.ID) },
		{ "QuestStageTag", j => questStageTagTab = index<int, QuestStageTag>(j, r => r.ID) },
		{ "EquipmentData", j => equipmentTab = index<int, EquipmentData>(j, r => r.ID) },
		{ "FragmentData", j => fragmentTab = index<int, FragmentData>(j, r => r.ID) },
		{ "ChestData", j => chestTab = index<int, ChestData>(j, r => r.ID) },
		{ "KeyTabData", j => keyTab = index<int, KeyTabData>(j, r => r.Idx) },
		{ "ItemInfoTabData", j => itemInfoTab = index<int, ItemInfoTabData>(j, r => r.ID) },
		{ "CardRefinePropData", j => cardRefinePropTab = index<int, CardRefinePropData>(j, r => r.ID) },
		{ "CardMaterialTabData", j => { cardMaterialTab = new Dictionary<int, int>(); foreach (var r in index<int, CardMaterialTabData>(j, r => r.Rank).Values) cardMaterialTab[r.Rank] = r.Idx; } },
		{ "EqMaterialTabData", j => eqMaterialTab = index<int, EqMaterialTabData>(j, r => r.Type) },
		{ "CardRefineCost", j => cardRefineCostTab = index<int, RefineCost>(j, r => r.Rank) },
		{ "EquipRefineCost", j => equipRefineCostTab = index<int, RefineCost>(j, r => r.Rank) },
		{ "EquipmentLvUpCost", j => equipLvUpCostTab = index<int, EquipmentLvUpCost>(j, r => r.Level) },
		{ "ShipData", j => shipDataTab = index<int, ShipData>(j, r => r.ID) },
		{ "ShipExpData", j => shipExpTab = index<int, ShipExpData>(j, r => r.GroupId) },
		{ "ShopInfoData", j => shopInfoDataTab = index<int, ShopInfoData>(j, r => r.Idx) },
		{ "VIPTabData", j => vipDataTab = index<int, VIPTabData>(j, r => r.Level) },
		{ "GachaData", j => gachaTab = index<int, GachaData>(j, r => r.GachaType) },
		{ "GiftData", j => giftTab = index<int, GiftData>(j, r => r.ID) },
		{ "ChatData", j => chatTab = index<int, ChatData>(j, r => r.Idx) },
		{ "RecoverData", j => recoverTab = index<int, RecoverData>(j, null) },
		{ "DailyLoginRewardTabData", j => dailyLoginRewardTab = index<int, DailyLoginRewardTabData>(j, r => r.Days) },
		{ "LevelRewardTabData", j => levelRewardTab = index<int, LevelRewardTabData>(j, r => r.Level) },
		{ "IllustrationsTabData", j => illustrationsTab = index<uint, IllustrationsTabData>(j, r => r.Point) },
		{ "TrialBuffData", j => buffEffectStore = index<int, TrialBuffData>(j, r => r.ID) },
		{ "InfinityStageData", j => infinityStageTab = index<int, InfinityStageData>(j, null) },
		{ "InfinityRankingRewardData", j => infinityRankingRewardTab = index<int, InfinityRankingRewardData>(j, null) },
		{ "PvpDailyScoreReward", j => pvpDailyScoreReward = index<int, DailyScoreRewardData>(j, r => r.Score) },
		{ "PvpDailyRankReward", j => pvpDailyRankReward = index<int, PrestigeRewardData>(j, r => r.ID) },
		{ "PvpRankReward", j => pvpRankReward = index<int, DailyScoreRewardData>(j, r => r.Score) },
		{ "NpcTalkData", j => npcTalkDatas = index<int, NpcTalkData>(j, r => r.ID) },
		{ "HomeNPCTalkData", j => homeNpcTalkTab = index<int, HomeNPCTalkData>(j, r => r.ID) },
		{ "NpcMessage", j => npcMessageTab = index<int, List<int>>(j, null) },
		{ "StoryData", j => storyTab = index<int, List<StoryData>>(j, null) },
		{ "WeatherData", j => weatherTab = index<int, WeatherData>(j, r => r.ID) },
		{ "LoadingHintData", j => loadingHints = Util.toObjectArray<List<LoadingHintData>>((List<object>)j) },
		{ "CommonName", j => commonNames = Util.toObjectArray<string[]>((List<object>)j) },
		{ "SuchName", j => suchNames = Util.toObjectArray<string[]>((List<object>)j) },
		{ "ForbiddenText", j => forbiddenTexts = Util.toObjectArray<string[]>((List<object>)j) },
	};

	/// <summary>
	/// With a key function the JSON must be an array. Each row goes under key(row), and a later row
	/// with the same key replaces the earlier one. Without a key function the JSON must be an
	/// object, converted by Util.toDictionary. JSON of the wrong shape fails the cast, which
	/// loading catches and reports as a failed table.
	/// </summary>
	static Dictionary<K, T> index<K, T>(object json, Func<T, K> key) {
		if (key == null) return Util.toDictionary<K, T>((Dictionary<string, object>)json);
		Dictionary<K, T> result = new Dictionary<K, T>();
		foreach (T row in Util.toObjectArray<T[]>((List<object>)json)) result[key(row)] = row;
		return result;
	}

	/// <summary>
	/// Fetches the tables one after the other, reporting progress 0..1; done(false) when one fails.
	/// </summary>
	public static void loadDatas(Action<float> progress, Action<bool> done) {
		// Returns at once; the result arrives only through the progress and done callbacks.
		App.startCoroutine(loading(progress, done));
	}

	static IEnumerator loading(Action<float> progress, Action<bool> done) {
		// Cleared first so lookups and isLoggedIn don't treat a reload in progress as complete.
		loaded = false;
		int count = 0;
		foreach (var table in tables) {
			// Each file is requested through ArchiveProvider and awaited before the next one
			// starts, so tables load strictly one at a time.
			WWW www = Singleton<ArchiveProvider>.instance.load("Data/" + table.Key + ".json");
			yield return www;
			// A download error skips parsing. A parse or cast failure becomes the error message
			// instead, so both end in the same branch below.
			string error = www.error;
			if (error == null) {
				try {
					// A null from Json.Deserialize becomes a FormatException, so no table is
					// stored as null.
					table.Value(Json.Deserialize(www.text) ?? throw new FormatException("not JSON"));
				} catch (Exception e) {
					error = e.Message;
				}
			}
			// Loading stops at the first failing table. Tables handled before it keep their new
			// data, the rest keep their old data, loaded stays false and done gets false.
			if (error != null) {
				Util.LogError("could not load table {0}: {1}", table.Key, error);
				Util.trigger(done, false);
				yield break;
			}
			// Pre-increment and the float cast make the first report 1/n, not 0, and the last
			// exactly 1: with 40 tables, 0.025 then on to 40/40 = 1. Integer division would report
			// 0 until the end.
			Util.trigger(progress, ++count / (float)tables.Count);
		}
		loaded = true;
		// Runs after loaded is set and before done(true), so the recheck happens with every table
		// in place.
		foreach (CardInfo card in player.Cards.Values) card.CheckLearnSkill();
		Util.trigger(done, true);
	}

	/// <summary>
	/// Returns null on a missing key; the class constraint is what lets null stand for "absent".
	/// </summary>
	static T find<K, T>(Dictionary<K, T> table, K key) where T : class {
		T value;
		return table.TryGetValue(key, out value) ? value : null;
	}

	/// <summary>
	/// Bounds-checked read giving 0 for null arrays and out-of-range indexes: at([5, 7], 2) is 0,
	/// at([5, 7], 1) is 7.
	/// </summary>
	static int at(int[] values, int i) {
		return values != null && i >= 0 && i < values.Length ? values[i] : 0;
	}

	/// <summary>
	/// Only card and item lookups fall back to a Null object; every other getter here returns null
	/// for a missing id.
	/// </summary>
	public static CardData GetCardData(int id) { return find(cardData, id) ?? CardData.Null; }
	public static ItemData GetItemData(int id) { return find(itemDataTab, id) ?? ItemData.Null; }
	public static SkillTableData GetSkillTableData(int id) { return find(skillTab, id); }
	public static CharacterSkill GetCharacterSkillData(int id) { return find(characterSkillTab, id); }
	public static CharacterBaseValueData GetCharacterBaseValueData(int id) { return find(baseValueTab, id); }
	public static CharacterLevelValueData GetCharacterLevelValueData(int id) { return find(levelValueTab, id); }
	public static FriendshipData GetFriendshipData(int id) { return find(friendshipTab, id); }
	public static AIPatternData GetAIPatternData(int id) { return find(aiPatternTab, id); }
	public static EffectMsgTabData GetEffectMsgTabData(int id) { return find(effectMsgTab, id); }
	public static CutinEffectSetting GetCutinEffectSetting(int skillId) { return find(cutinEffectTab, skillId); }
	public static QuestStageData GetQuestStageData(int id) { return find(questStageData, id); }
	public static QuestStageTag GetQuestStageTag(int id) { return find(questStageTagTab, id); }
	public static EquipmentData GetEquipmentData(int id) { return find(equipmentTab, id); }
	public static FragmentData GetFragmentData(int id) { return find(fragmentTab, id); }
	public static ChestData GetChestData(int id) { return find(chestTab, id); }
	public static KeyTabData GetKeyData(int id) { return find(keyTab, id); }
	public static ItemInfoTabData GetItemInfoTabData(int id) { return find(itemInfoTab, id); }
	public static CardRefinePropData GetCardReinfeProp(int id) { return find(cardRefinePropTab, id); }
	public static PlayerBaseData GetPlayerBaseData(uint level) { return find(playerBaseTab, level); }
	public static ShipData GetShipData(int id) { return find(shipDataTab, id); }
	public static ShipExpData GetShipExpData(int id) { return find(shipExpTab, id); }
	public static VIPTabData GetVIPTabData(int level) { return find(vipDataTab, level); }
	public static GachaData GetGachaData(int type) { return find(gachaTab, type); }
	public static GiftData GetGiftData(int id) { return find(giftTab, id); }
	public static RecoverData GetRecoverData(int times) { return find(recoverTab, times); }
	public static InfinityStageData GetInfinityStageData(int difficulty) { return find(infinityStageTab, difficulty); }
	public static NpcTalkData GetNPCTalkData(int id) { return find(npcTalkDatas, id); }
	public static HomeNPCTalkData GetHomeNPCTalkData(int id) { return find(homeNpcTalkTab, id); }
	public static WeatherData GetWeatherData(int id) { return find(weatherTab, id); }

	public static int GetConstantTabData(int idx) {
		ConstantTabData data = find(constantTab, idx);
		// A missing row gives 0, the same as a stored value of 0.
		return data == null ? 0 : data.Value;
	}

	public static RecoverData GetRecoverDataMax() {
		RecoverData max = null;
		int last = int.MinValue;
		// Picks the row with the largest key whatever the table order: keys 1, 2, 5 give row 5. An
		// empty table gives null.
		foreach (var kv in recoverTab) if (kv.Key > last) { last = kv.Key; max = kv.Value; }
		return max;
	}

	public static List<StoryData> getStoryData(int storyId) {
		// A missing story gives a new empty list on each call; adding to it does not change
		// storyTab.
		return find(storyTab, storyId) ?? new List<StoryData>();
	}

	public static List<int> getNpcMessage(CharacterClassKind kind) {
		return find(npcMessageTab, (int)kind) ?? new List<int>();
	}

	/// <summary>
	/// Experience a card of the given exp model needs from level lv to the next.
	/// </summary>
	public static int GetCardExpNeed(byte expModel, int lv) {
		CardExpData data = find(cardExpTab, expModel);
		// The table is keyed by exp model, and level lv reads index lv - 1: lv 3 reads
		// ExpToNextLevel[2]. A level past the array, or a missing model, needs 0.
		return data == null ? 0 : at(data.ExpToNextLevel, lv - 1);
	}

	public static int GetCardTotalExp(byte expModel, int lv, int exp) {
		// Adds the needs of levels 1 to lv - 1 to the exp within the current level: lv 3 with exp
		// 20 gives 20 + need(1) + need(2).
		for (int i = 1; i < lv; i++) exp += GetCardExpNeed(expModel, i);
		return exp;
	}

	public static uint GetCurLvTotalExp(uint level) {
		uint total = 0;
		// Levels 0 and 1 give 0. A missing level row adds nothing instead of failing.
		for (uint i = 1; i < level; i++) {
			PlayerBaseData data = GetPlayerBaseData(i);
			if (data != null) total += data.ExpRequired;
		}
		return total;
	}

	/// <summary>
	/// Coins to refine a card or an equipment of the rank at its current refine value.
	/// </summary>
	public static int GetCardRefineCost(int rank, int rankValue) { return cost(cardRefineCostTab, rank, rankValue); }
	public static int GetEquipRefineCost(int baseRank, int rankValue) { return cost(equipRefineCostTab, baseRank, rankValue); }

	static int cost(Dictionary<int, RefineCost> table, int rank, int rankValue) {
		RefineCost data = find(table, rank);
		// rankValue indexes Cost directly from 0, unlike the base-rank getters, which subtract 1:
		// rankValue 0 reads Cost[0].
		return data == null ? 0 : at(data.Cost, rankValue);
	}

	/// <summary>
	/// Coins to level up an equipment of the base rank (1..) from the level.
	/// </summary>
	public static int GetEquipLvUpCost(int level, int baseRank) {
		EquipmentLvUpCost data = find(equipLvUpCostTab, level);
		// Keyed by level; base rank 1 reads LvUpCost[0], and a rank past the array costs 0.
		return data == null ? 0 : at(data.LvUpCost, baseRank - 1);
	}

	public static int GetCardMaterialData(int rank) {
		int id;
		// 0 when the rank has no material.
		return cardMaterialTab.TryGetValue(rank, out id) ? id : 0;
	}

	/// <summary>
	/// The refine material item of an equipment kind (EqMaterialTabData.Type) and base rank (1..).
	/// </summary>
	public static int GetEqMaterialData(int kind, int baseRank) {
		EqMaterialTabData data = find(eqMaterialTab, kind);
		// Base rank 2 reads idx[1]; an unknown kind or rank gives 0.
		return data == null ? 0 : at(data.idx, baseRank - 1);
	}

	public static bool CheckPropEnough(CardRefinePropData data) {
		// A null row counts as not enough, while a null prop list in the overload below counts as
		// enough.
		return data != null && CheckPropEnough(data.Prop);
	}

	public static bool CheckPropEnough(ItemGroup[] props) {
		if (props == null) return true;
		foreach (ItemGroup prop in props) {
			// Entries with ID 0 are ignored. The check fails at the first item the player holds
			// fewer of than Num.
			if (prop.ID != 0 && player.GetItemNum(prop.ID) < prop.Num) return false;
		}
		return true;
	}

	public static bool NotEnoughMoney(CurrencyKind kind, int price) {
		switch (kind) {
			case CurrencyKind.Game: return player.GameCoin < price;
			case CurrencyKind.Store: return player.StoreCoin < price;
			// Every kind other than Game and Store is checked against PirateCoin.
			default: return player.PirateCoin < price;
		}
	}

	/// <summary>
	/// Values come from serverConfig as it stands, with no table lookup.
	/// </summary>
	public static int GetCardMaxNum() { return serverConfig.maxCardNum; }
	public static int GetItemMaxNum() { return serverConfig.maxItemNum; }

	/// <summary>
	/// The highest VIP level whose cost the total charge reaches (0 below the first).
	/// </summary>
	public static int GetVIPLv(int totalCharge) {
		int level = 0;
		foreach (VIPTabData data in vipDataTab.Values) {
			// Scans every row, so table order doesn't matter: with costs 100 for level 1 and 500
			// for level 2, a charge of 300 gives 1.
			if (data.Cost <= totalCharge && data.Level > level) level = data.Level;
		}
		return level;
	}

	/// <summary>
	/// baseNum plus what the VIP level adds to the function (FuncVIPKind, Constant.VIPFunction).
	/// </summary>
	public static int GetVIPFuncNum(int baseNum, int func, int vipLv) {
		VIPTabData data = GetVIPTabData(vipLv);
		// func is 1-based into SubData: func 4 reads SubData[3]. A missing level adds 0, leaving
		// baseNum.
		return baseNum + (data == null ? 0 : at(data.SubData, func - 1));
	}

	public static int GetVIPFuncNum(int baseNum, int func) {
		return GetVIPFuncNum(baseNum, func, player.VIPLv);
	}

	public static bool HasVIPFunction(int vipLv, VipFuncType func) {
		// A function counts as available only when the level adds more than 0. With an empty VIP
		// table every lookup misses, so this is false.
		return GetVIPFuncNum(0, (int)func, vipLv) > 0;
	}

	public static bool HasVIPFunction(VipFuncType func) {
		return HasVIPFunction(OpenVIP ? player.VIPLv : GetNoVIPLv, func);
	}

	/// <summary>
	/// The story a gift of the given kind plays for the chat template (ChatData.StoryIdx by gift kind).
	/// </summary>
	public static int GetGiftStoryIdx(int chatIdx, int friendshipPoint, int giftKind) {
		ChatData data = find(chatTab, chatIdx);
		// giftKind indexes StoryIdx from 0; a missing chat row or out-of-range kind gives 0.
		return data == null ? 0 : at(data.StoryIdx, giftKind);
	}

	/// <summary>
	/// The buff percent of the highest friendship tier the points reach.
	/// </summary>
	public static int getFriendBuffPercent(int friendshipPoint) {
		int tier = int.MinValue, percent = 0;
		foreach (var kv in friendEffectTab) {
			// Keys are point thresholds, and the largest one not above the points wins. With tiers
			// 0, 100 and 300, 250 points use tier 100. Points below every tier give 0.
			if (kv.Key <= friendshipPoint && kv.Key > tier) { tier = kv.Key; percent = kv.Value.BuffPercent; }
		}
		return percent;
	}

	public static uint GetGameCoinExchangeNum(uint level) {
		GameCoinExchangeTabData data = activityTabs.GameCoinExchangeTab;
		// level is 1-based: level 1 reads Values[0]. Level 0, a level past the array, or a missing
		// table gives 0.
		return data == null || data.Values == null || level < 1 || level > data.Values.Length ? 0 : data.Values[level - 1];
	}

	public static AccumulationDaysChargeSubData[] GetAccumulationDaysChargeTabData(int eventIdx) { return sub(activityTabs.AccumulationDaysChargeTab, eventIdx); }
	public static LimitedSaleSubData[] GetLimitedSaleTabData(int eventIdx) { return sub(activityTabs.LimitedSaleTab, eventIdx); }
	public static AccumulationChargeSubData[] GetAccumulationChargeTabData(int eventIdx) { return sub(activityTabs.AccumulationChargeTab, eventIdx); }
	public static ChargeAmountSubData[] GetChargeAmountTabData(int eventIdx) { return sub(activityTabs.ChargeAmountTab, eventIdx); }
	public static ConsumeSubData[] GetConsumeTabData(int eventIdx) { return sub(activityTabs.ConsumeTab, eventIdx); }
	public static AccumulationLoginSubData[] GetAccumulationLoginTabData(int eventIdx) { return sub(activityTabs.AccumulationLoginTab, eventIdx); }

	static T[] sub<T>(Dictionary<int, T[]> tab, int eventIdx) {
		// Null when the activity table hasn't arrived or the event has no entry.
		return tab == null ? null : find(tab, eventIdx);
	}

	public static ActivityStageTagData GetActivityStageTagData(int id) {
		return activityTabs.ActivityStageTagTab == null ? null : find(activityTabs.ActivityStageTagTab, id);
	}

	/// <summary>
	/// Open between its start and end (an end of 0 never closes) on the listed days of the week (none: every day).
	/// </summary>
	public static bool IsActivityStageOpen(ActivityStageTagData data) {
		long now = serverTime;
		// Both ends are inclusive: with EndTime 2000, now = 2000 is still open and 2001 is closed.
		if (data == null || now < data.StartTime || (data.EndTime != 0 && now > data.EndTime)) return false;
		// Day values are compared with DayOfWeek as an int, where Sunday is 0.
		return data.Day == null || data.Day.Count == 0 || data.Day.Contains((int)Util.longToDateTime(now).DayOfWeek);
	}

	/// <summary>
	/// A random hint among those for the player's level, or null.
	/// </summary>
	public static LoadingHintData GetLoadingHintData() {
		// Hints are filtered by level into a new list on each call. Random.Range with int bounds
		// excludes the maximum, so any index up to Count - 1 can be picked.
		List<LoadingHintData> hints = loadingHints.FindAll(h => h.PlayerLevel <= player.Level);
		return hints.Count == 0 ? null : hints[UnityEngine.Random.Range(0, hints.Count)];
	}

	public static string GetRandomCommonName() { return randomOf(commonNames); }
	public static string GetRandomSuchName() { return randomOf(suchNames); }

	static string randomOf(string[] names) {
		// An empty list gives an empty string rather than null.
		return names.Length == 0 ? string.Empty : names[UnityEngine.Random.Range(0, names.Length)];
	}

	public static bool IsForbiddenText(string text) {
		if (string.IsNullOrEmpty(text)) return false;
		foreach (string word in forbiddenTexts) {
			// Case-insensitive ordinal substring match, so any listed word inside a longer text
			// counts. Empty list entries are skipped so they don't match everything.
			if (!string.IsNullOrEmpty(word) && text.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0) return true;
		}
		return false;
	}
}
