/*
 * Declares the client's request surface toward its game servers: login and server choice, newbie
 * progress, mail, cards and equipment, ships, stages, tavern and smith, friends, payments and
 * presents, PvP, trials, account transfer and purchase verification. Every request returns void
 * and hands its reply to an Action<object> callback, so the caller gets the response untyped and
 * must cast it. Only the read-only identity property and the two Change methods take no callback.
 */
using System.Collections.Generic;
using System;

public interface IServerProvider
{
    /// <summary>
    /// Only a getter is declared, so callers can read this value but not set it through the
    /// interface.
    /// </summary>
    string identity { get; }
    /// <summary>
    /// Unlike the requests below, these two methods take no callback, so the caller gets no reply
    /// from them.
    /// </summary>
    void ChangeLoginServer();
    void ChangeGameServer(string url);

    /// <summary>
    /// accountBinding below takes the same LoginType, token and rawId values.
    /// </summary>
    void login(LoginType type, string token, string rawId, Action<object> callback);
    void selectGameServer(int serverId, Action<object> callback);
    void home(Action<object> callback);
    void chooseRole(int gender, Action<object> callback);
    void chooseName(string name, Action<object> callback);
    void newbieFinishChapter(int chapter, Action<object> callback);

    void mailbox(Action<object> callback);
    /// <summary>
    /// Each of these mail calls names a single mail by its string ID, except mailClaimAll, which
    /// takes none.
    /// </summary>
    void mailClaim (string mailID, Action<object> callback);
	void mailClaimAll (Action<object> callback);
	void mailRead (string mailID, Action<object> callback);
	void mailDelete (string mailID, Action<object> callback);

    void giftboxDailyData(Action<object> callback);
    void giftboxLevelData(int level, Action<object> callback);

    void drawCard (DrawCardKind kind, int amount, Action<object> callback);
    void equipItem (int cardSerial, int position, int equipSerial, Action<object> callback);
    void upgradeEquipmentLv (int acceptorSerial, bool auto, Action<object> callback);

    void refineItem (int acceptorSerial, int materialSerial, Action<object> callback);
    void itemRankUp (int equipSerial, Action<object> callback);

    /// <summary>
    /// Takes several material serials in one array, while refineItem and cardRefine each take a
    /// single material serial.
    /// </summary>
    void upgradeCardLv (int acceptorSerial, int[] materialSerials, Action<object> callback);
    void cardRankUp (int acceptorSerial, Action<object> callback);

    void cardRefine (int acceptorSerial, int materialSerial, Action<object> callback);

    void cardSell (int[] cardSerialArray, Action<object> callback);

    void editTeam (int index, int cardSerial, Action<object> callback);

    /// <summary>
    /// Sends the whole team as one int array, the same shape that IShipJobRepository uses in
    /// GetTeamFormat and Send_ChangeJob.
    /// </summary>
    void editTeamJob(int[] team, Action<object> callback);

    void sendGift(int cardSerial, int giftSerial, Action<object> callback);

    void buyShip(int shipIdx, Action<object> callback);
    void takeShip(int shipIdx, Action<object> callback);
    void refitShip(int shipIdx, Action<object> callback);

    /// <summary>
    /// mercenaryAccount is a string account key, like the account strings used by the friend and
    /// PvP calls.
    /// </summary>
    void enterStage(int stageID, string mercenaryAccount, Action<object> callback);
    void exitStage(ExitStageReqData data, Action<object> callback);
    void giveUpStage (List<int> enemies, Action<object> callback);
    void rebornAll(Action<object> callback);

    /// <summary>
    /// Adds and removals travel together in one request as two separate lists.
    /// </summary>
    void updateItems(List<UpdatedItemData> addItems, List<UpdatedItemData> delItems, Action<object> callback);

    void tavern(Action<object> callback);
    void recruit(CharacterClassKind kind, int index, Action<object> callback);
    void tavernResetCharacter(bool useItem, Action<object> callback);

    void smith(Action<object> callback);
    void smithBuy(int index, Action<object> callback);
    void smithResetItem(bool useItem, Action<object> callback);

    void explore(Action<object> callback);
    void exploreCharge(int type, int itemID, Action<object> callback); // type:限定探索, 自由探索

    void getAllies(Action<object> callback);
    void inviteFriend(string accountID, Action<object> callback);
    /// <summary>
    /// kind picks the page through eFriendListStatus, whose members are FRIEND_INVITED (1) and
    /// FRIEND_ACCEPTED (2).
    /// </summary>
    void friendPage(eFriendListStatus kind, Action<object> callback);
    void removeFriend(string friendAccount, Action<object> callback);
    void replyInvitation(string friendAccount, bool accept, Action<object> callback);

    void getMonthCardBonus(int kind, Action<object> callback);

    //Payment
    void storePurchase(int idx, Action<object> callback);
    /// <summary>
    /// The order of parameters differs among the present calls. getAccDaysChargePresents puts
    /// eventIdx first, while getAccChargePresents, getAccConsumePresents and
    /// getAccDailyLoginPresents put the amount or day count first. Check the argument positions for
    /// each method.
    /// </summary>
    void getAccDaysChargePresents(int eventIdx, int days, Action<object> callback);
    void gameCoinExchange(Action<object> callback);
    void buyLimitedSaleExchange(int eventIdx, int itemIdx, Action<object> callback);
    void getAccChargePresents(int charge, int eventIdx, Action<object> callback);
    void getChargeAmountPresents(int charge, int eventIdx, Action<object> callback);
    void getAccConsumePresents(int consume, int eventIdx, Action<object> callback);
    void acceptInviteCode(string inviteCode, Action<object> callback);
    void getInviteCodePresent(int idx, Action<object> callback);
    void getAccDailyLoginPresents(int days, int eventIdx, Action<object> callback);
    void getQuestClearReward(int stageTagID, Action<object> callback);
    void getQuestPerfectClearReward(int stageTagID, Action<object> callback);

    void requireRecommendSale(Action<object> callback);
    void getRecommendSale(Action<object> callback);
    void buyRecommendSale(int ServerIdx, Action<object> callback);
    /// <summary>
    /// bDouble is a separate flag sent next to the same ServerIdx that buyRecommendSale takes.
    /// </summary>
    void getExpRecommendSale(int ServerIdx, bool bDouble, Action<object> callback);

    void buyQuestRemainTimes(int stageIdx, Action<object> callback);
    void buyStoreItem(int shopInfoIdx, Action<object> callback);

    void getPVPRankList(Action<object> callback);
    void getPVPPlayerTeamInfo(string targetAccount, Action<object> callback);
    void getPVPPlayerTeamEquipments(string targetAccount, Action<object> callback);
    /// <summary>
    /// Both the target's account string and that target's rank are sent.
    /// </summary>
    void enterPVP(string targetAccount, int targetRank, Action<object> callback);
    /// <summary>
    /// The outcome is reported as a single bool, the same as exitBattle below.
    /// </summary>
    void exitPVP(bool win, Action<object> callback);

    void getPVPDailyScorePresents(int score, Action<object> callback);

    void getPVPLastFinalRankPresents(int index, Action<object> callback);
    void getPVPLastFinalRank(Action<object> callback);
    void getPVPRankPresents(int rank, Action<object> callback);

    void getPVPReportList(Action<object> callback);

    void itemUse (int itemSerial, Action<object> callback);
    void itemChestUse (int itemSerial, Action<object> callback);
    /// <summary>
    /// This overload adds keySerial. The shorter form sends only the chest's serial.
    /// </summary>
    void itemChestUse (int itemSerial, int keySerial, Action<object> callback);
    /// <summary>
    /// Items are sold as a List&lt;ItemGroup&gt;, while cardSell takes a plain int array of
    /// serials.
    /// </summary>
    void itemSell (List<ItemGroup> sellList, Action<object> callback);
    void itemDecompose (int[] list, Action<object> callback);
    void itemCombine (int id, Action<object> callback);

    void cardCombine (int id, Action<object> callback);

    void stageCombine (int id, Action<object> callback);

    void cardbookRequire(Action<object> callback);
    /// <summary>
    /// point is unsigned, unlike the int arguments of the other calls.
    /// </summary>
    void cardbookReward(uint point, Action<object> callback);

    void getInfiniteBattleRankingList(Action<object> callback);
    void getRankingListYesterday(Action<object> callback);
    void buyBuffEffect(int id, Action<object> callback);
    void enterBattle(int difficulity, Action<object> callback);
    void exitBattle(bool win, Action<object> callback);
	
	void getExtraReward(	Action<object> callback	);
	void getMyRank( Action<object> callback);

    void getTransferSetting(Action<object> callback);
    void setTransferSetting(string password, Action<object> callback);
    void getTransferAccInfo(string transferCode, string transferPWD, Action<object> callback);
    /// <summary>
    /// Takes the login token and rawId together with the transfer code and password that
    /// getTransferAccInfo also takes.
    /// </summary>
    void setTransferAccInfo(string token, string rawId, string transferCode, string transferPWD, Action<object> callback);

    void clearQuestInstantly(int stageID, Action<object> callback);
    void eatChicken(Action<object> callback);

    void getGiftCodePrecents(string giftCode, Action<object> callback);

    void buySP(Action<object> callback);
    void buyPVPTimes(Action<object> callback);
    void buyExploreTimes(Action<object> callback);

    void accountBinding(LoginType type, string token, string rawId, Action<object> callback);

    void getStoreInfo (Action<object> callback);

    /// <summary>
    /// The verification data goes as string-to-string pairs, with mute as a separate flag.
    /// </summary>
    void verifyPurchase(Dictionary<string, string> verificationData, bool mute, Action<object> callback);

    void requestShipUpdateItem (Action<object> callback);
}
