/*
 * Wraps each game server call in a static method. The method shows a loading icon, forwards the
 * request to the pluggable provider, and turns the raw dictionary reply into a Result plus typed
 * values for the caller's callback. Replies go through onApiResponse, which turns session, version
 * and maintenance errors into a dialog and ERR_HANDLED. On OK it passes the reply's "data" field
 * to dispatchServerData, which walks nested lists of typed records and routes each to a handler.
 * Those handlers replace, update, append to or remove from the player state kept in DataStore.
 * Login is a chain: login stores the session id, selectGameServer switches the provider to the
 * chosen server, and onGameServerLoggedIn loads the home data before the caller is told the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ServerProxy
{
    /// <summary>
    /// Handler shape for one server data record: mode says how to apply it, and obj is the record's
    /// raw "data" value, usually a dictionary or a list of dictionaries.
    /// </summary>
    private delegate void DataProcessor(DataMode mode, object obj);

    /// <summary>
    /// Maps each record type to its handler. It is filled once by the static constructor and read
    /// by processServerData, where a type with no entry makes the whole record count as ERROR and
    /// leaves it unapplied.
    /// </summary>
    private static Dictionary<DataType, DataProcessor> dataProcessors;       

    /// <summary>
    /// Registers the five record handlers before any member of the class is used, so the first
    /// reply that carries data records already finds them. Dictionary.Add throws on a repeated key,
    /// so each DataType can be registered only once here.
    /// </summary>
    static ServerProxy()
    {
        dataProcessors = new Dictionary<DataType, DataProcessor>();
        dataProcessors.Add(DataType.PLAYER_INFO, processPlayerInfo);
        dataProcessors.Add(DataType.CARD_LIST, processCardList);
        dataProcessors.Add(DataType.ITEM_LIST, processItemList);
        dataProcessors.Add(DataType.QUEST_LIST, processQuestList);
        dataProcessors.Add(DataType.SHIP_LIST, processShipList);
    }

    #region public fields and properties

    /// <summary>
    /// Transport behind every request method. It must be assigned before the first call, because
    /// each method dereferences it directly. login and selectGameServer also switch which server it
    /// talks to.
    /// </summary>
    public static IServerProvider provider
    {
        get;
        set;
    }
    #endregion

    #region methods

    /// <summary>
    /// First login step. The callback receives the result and, on OK, the list of game servers the
    /// reply offers. The list stays null on any failure or when the reply has no "serverList".
    /// </summary>
    public static void login(LoginType type, string token, string rawId, Action<Result, List<GameServerInfo>> callback)
    {
        // Clears the previous session id before logging in, so a failed login leaves no session id
        // stored.
        DataStore.session.setSid(null);
        // Points the provider at the login server. selectGameServer later moves it to the game
        // server the player picks.
        provider.ChangeLoginServer();

        Debug.Log("login to " + ServerProxy.provider.identity + " with token: " + token);
        LoadingTransition.ShowLoadingIcon(true);
        provider.login(type, token, rawId, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            // canRelogin is false here, so a session, version or maintenance error shows a dialog
            // with an Ok button that does not jump back to the login screen. The callback still
            // fires afterwards with ERR_HANDLED.
            Result result = onApiResponse(data, false);
            List<GameServerInfo> serverList = null;
            if (result == Result.OK)
            {
                object value;
                // Each key is read only if present, so an OK reply without "sessionID" leaves the
                // session id cleared from the first step.
                var ds = (data as Dictionary<string, object>);
                if (ds.TryGetValue("sessionID", out value))
                {
                    DataStore.session.setSid(value as string);
                    Debug.Log("sid = " + DataStore.session.sid);
                }
                if (ds.TryGetValue("serverList", out value))
                {
                    // Util.toObjectArray converts each element of the raw list into a
                    // GameServerInfo for the callback.
                    serverList = Util.toObjectArray<List<GameServerInfo>>((value as List<object>));
                }
            }
            // The loading icon has already been hidden above, so it is cleared even when no
            // callback was passed.
            if (callback != null)
            {
                callback(result, serverList);
            }
        }
            );
    }

    /// <summary>
    /// Raised by logout through Util.trigger. This class only raises it and never subscribes to it.
    /// </summary>
    public static event Action onLogout;

    /// <summary>
    /// Sends no request. Its only effect is to notify the onLogout subscribers.
    /// </summary>
    public static void logout()
    {
        Util.trigger(ServerProxy.onLogout);
    }

    /// <summary>
    /// Second login step: asks the server to enter game server serverId. On OK it points the
    /// provider at the returned URL and then loads the home data, so the callback receives the home
    /// request's result rather than this request's.
    /// </summary>
    public static void selectGameServer(int serverId, Action<Result> callback)
    {
        ServerProxy.provider.selectGameServer(serverId, delegate(object data)
        {
            // canRelogin false, as in every step of the login chain, so an error dialog here
            // offers no relogin button.
            Result result = onApiResponse(data, false);
            if (result == Result.OK)
            {
                object value;
                var ds = (data as Dictionary<string, object>);
                if (ds.TryGetValue("url", out value))
                {
                    var url = string.Format("http://" + value.ToString());
                    // Must happen before onGameServerLoggedIn below, because that request has to
                    // go to the new game server and not the login server.
                    ServerProxy.provider.ChangeGameServer(url);
                    Util.Log("url = " + url);
                }
                // The chain continues only on OK. The caller's callback is handed on and fires
                // once the home data has been applied.
                onGameServerLoggedIn(callback);
            }
            else if (callback != null)
            {
                // On failure the chain stops here and the caller sees this request's result. With
                // no callback the failure goes unreported.
                callback(result);
            }
        });
    }

    /// <summary>
    /// Final login step: requests the home data, copies each optional section into DataStore or the
    /// archive provider, and then reports the home result. Keys absent from the reply leave their
    /// stored values as they were.
    /// </summary>
    private static void onGameServerLoggedIn(Action<Result> callback)
    {
        provider.home(delegate(object data)
        {
            // canRelogin false again, so errors during the login chain do not send the player to
            // the login screen from the dialog.
            Result result = onApiResponse(data, false);
            if (result == Result.OK)
            {
                object value;
                var ds = (data as Dictionary<string, object>);
                if (ds.TryGetValue("content_server", out value))
                {
                    var url = (value as string);
                    ArchiveProvider ap = Singleton<ArchiveProvider>.instance;
                    // The content server URL goes to the ArchiveProvider singleton. It is kept
                    // separately from the game server URL that selectGameServer set on the
                    // provider.
                    ap.setContentServer(url);
                }
                if (ds.TryGetValue("server_time", out value))
                {
                    // The value is seconds since DataStore.unixEpoch and becomes both the current
                    // server time and the last login time. For example, 86400 is logged as one day
                    // after the epoch.
                    DataStore.lastLoginTime = DataStore.serverTime = Util.convertObject<long>(value);
                    var time = DataStore.unixEpoch.AddSeconds(DataStore.serverTime);
                    Debug.Log("server time: " + time.ToString());
                }
                if (ds.TryGetValue("time_offset", out value))
                {
                    // The offset is only stored here; nothing in this method applies it to the
                    // server time.
                    DataStore.serverTimeOffset = Util.convertObject<int>(value);
                    Debug.Log("server time offset: " + DataStore.serverTimeOffset);
                }
                if (ds.TryGetValue("server_config", out value))
                {
                    // Fills the existing serverConfig object in place and discards the return
                    // value, so code that already holds DataStore.serverConfig keeps seeing the
                    // same object.
                    Util.toObject<ServerConfig>(DataStore.serverConfig, value as Dictionary<string, object>);
                }
                if (ds.TryGetValue("events", out value))
                {
                    // The stored tabs are cleared only when conversion produced an array. Each
                    // entry is then added unless Contains already finds an equal one, so a reply
                    // of A, B, A leaves the list as A, B.
                    SaleEventTabData[] contents = Util.toObjectArray<SaleEventTabData[]>((value as List<object>));
                    if (contents != null)
                    {
                        DataStore.saleEventTab.Clear();
                        for (int i = 0; i < contents.Length; ++i)
                        {
                            if (!DataStore.saleEventTab.Contains(contents[i]))
                            {
                                DataStore.saleEventTab.Add(contents[i]);
                            }
                        }
                    }
                }
                if (ds.TryGetValue("ActivityDataTabs", out value))
                {
                    // Same in-place fill as serverConfig, applied to the stored activity tabs.
                    Util.toObject<ActivityDataTabs>(DataStore.activityTabs, value as Dictionary<string, object>);
                }
                if (ds.TryGetValue("announcements", out value))
                {
                    // Announcements replace the stored array whole, but only when conversion
                    // succeeded. A null conversion keeps the previous array; oldAnnouncements
                    // below follows the same rule.
                    AnnouncementInfo[] contents = Util.toObjectArray<AnnouncementInfo[]>((value as List<object>));
                    if (contents != null)
                    {
                        DataStore.announcements = contents;
                    }
                }
                if (ds.TryGetValue("oldAnnouncements", out value))
                {
                    AnnouncementInfo[] contents = Util.toObjectArray<AnnouncementInfo[]>((value as List<object>));
                    if (contents != null)
                    {
                        DataStore.oldAnnouncements = contents;
                    }
                }
            }
            // Reached on both success and failure, so the first two login steps end here exactly
            // once when the chain gets this far.
            if (callback != null)
            {
                callback(result);
            }
        });
    }

    /// <summary>
    /// Role, name and tutorial calls share one shape: the loading icon is on while the request is
    /// out, it is hidden when the reply arrives, and only the Result reaches the caller.
    /// </summary>
    public static void chooseRole(int gender, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.chooseRole(gender, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            // onApiResponse runs only inside this check. With a null callback, the reply's data
            // records are not dispatched and no error dialog appears. Every method that checks the
            // callback before calling onApiResponse behaves the same way.
            if (callback != null)
            {
                // Default canRelogin is true. An invalid session, bad version or maintenance reply
                // shows a dialog whose Relogin button returns to the login screen, and the
                // callback then receives ERR_HANDLED.
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }
    
    public static void chooseName(string name, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // name is sent as given; this method applies no length or character check of its own.
        provider.chooseName(name, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }
    
    public static void newbieFinishChapter(int chapter, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // chapter is passed through unchanged; progress changes reach the client only through the
        // records dispatched from the reply.
        provider.newbieFinishChapter(chapter, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }
    
    /// <summary>
    /// Fetches the mailbox. The callback gets a null list unless the result is OK and the reply has
    /// a "mail" entry.
    /// </summary>
    public static void mailbox(Action<Result, List<MailInfo>> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.mailbox(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            // Here onApiResponse runs before the callback check, so data records are dispatched
            // and dialogs shown even when no callback is passed.
            Result result = onApiResponse(data);
            if (callback != null)
            {
                List<MailInfo> list = null;
                var ds = (data as Dictionary<string, object>);
                object mail;
                // The result test comes first, so the mail key is only looked up on OK replies.
                if ((result == Result.OK) && (ds.TryGetValue("mail", out mail)))
                {
                    list = Util.toObjectArray<List<MailInfo>>((mail as List<object>));
                }
                callback(result, list);
            }
        }
            );
    }

    /// <summary>
    /// Claim, claim-all, read and delete return only the Result. Any player data the reply changes
    /// reaches DataStore through the records onApiResponse dispatches before the callback runs.
    /// </summary>
    public static void mailClaim(string mailID, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.mailClaim(mailID, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }

    public static void mailClaimAll(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Claims every mail in one request. The callback cannot tell which mails were claimed,
        // only whether the request succeeded.
        provider.mailClaimAll(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }

    public static void mailRead(string mailID, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.mailRead(mailID, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }

    public static void mailDelete(string mailID, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.mailDelete(mailID, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }

    /// <summary>
    /// Gift box calls give the callback no payload. Whatever the reply carries is seen only through
    /// the records onApiResponse dispatches.
    /// </summary>
    public static void giftboxDailyData(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.giftboxDailyData(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }

    /// <summary>
    /// level picks which level gift box to fetch and is passed through unchanged.
    /// </summary>
    public static void giftboxLevelData(int level, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.giftboxLevelData(level, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }

    /// <summary>
    /// Draws amount cards of the given kind. On OK the callback receives the card serials from
    /// "Cards"; otherwise it receives null.
    /// </summary>
    public static void drawCard(DrawCardKind kind, int amount, Action<Result, int[]> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.drawCard(kind, amount, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            Result result = onApiResponse(data);
            if (callback != null)
            {
                int[] serials = null;
                var ds = (data as Dictionary<string, object>);
                object value;
                if ((result == Result.OK) && ds.TryGetValue("Cards", out value))
                {
                    // onApiResponse has already applied any dispatched records at this point, so
                    // the player data reflects the reply by the time the callback receives the
                    // serials.
                    serials = Util.toObjectArray<int[]>((value as List<object>));
                }
                callback(result, serials);
            }
        }
            );
    }

    /// <summary>
    /// Ranks up a card and reports the gold spent. goldCost stays 0 on failure or when the reply
    /// has no "cost".
    /// </summary>
    public static void cardRankUp(int acceptorSerial, Action<Result, int> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.cardRankUp(acceptorSerial, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                int goldCost = 0;
                if (result == Result.OK)
                {
                    var ds = (data as Dictionary<string, object>);
                    object value;
                    if (ds.TryGetValue("cost", out value))
                    {
                        // Util.convertObject is used because the parsed number may not already be
                        // an int.
                        goldCost = Util.convertObject<int>(value);
                    }
                        
                }
                callback(result, goldCost);
            }
        }
            );
    }

    /// <summary>
    /// Refines the acceptor card using the material card and returns only the Result.
    /// </summary>
    public static void cardRefine(int acceptorSerial, int materialSerial, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.cardRefine(acceptorSerial, materialSerial, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }

    /// <summary>
    /// Sells the given cards and returns the item groups received. allItems stays null on failure,
    /// when "Items" is absent, or when it is an empty list.
    /// </summary>
    public static void cardSell(int[] cardSerialArray, Action<Result, ItemGroup[]> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.cardSell(cardSerialArray, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            Result result = onApiResponse(data);
            if (callback != null)
            {
                ItemGroup[] allItems = null;
                if (result == Result.OK)
                {
                    var ds = (data as Dictionary<string, object>);
                    object value;
                    if (ds.TryGetValue("Items", out value))
                    {
                        var list = value as List<object>;
                        // An empty list is turned into null rather than an empty array, so callers
                        // only need to test for null.
                        if (list.Count == 0)
                        {
                            allItems = null;
                        }
                        else
                        {
                            allItems = Util.toObjectArray<ItemGroup[]>(list);
                        }
                    }
                }
                callback(result, allItems);
            }
        }
            );
    }

    /// <summary>
    /// Raises the acceptor card's level using the material cards and returns only the Result.
    /// </summary>
    public static void upgradeCardLv(int acceptorSerial, int[] materialMaterials, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.upgradeCardLv(acceptorSerial, materialMaterials, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }

    // Item
    public static void refineItem(int acceptor, int material, Action<Result> callback)
    {
        // Refines the acceptor item with the material item. This is the item counterpart of
        // cardRefine.
        LoadingTransition.ShowLoadingIcon(true);
        provider.refineItem(acceptor, material, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }

    /// <summary>
    /// Item rank-up mirrors cardRankUp, except that onApiResponse runs here even when no callback
    /// is passed.
    /// </summary>
    public static void itemRankUp(int equipSerial, Action<Result, int> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.itemRankUp(equipSerial, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            Result result = onApiResponse(data);
            if (callback != null)
            {
                int goldCost = 0;
                if (result == Result.OK)
                {
                    var ds = (data as Dictionary<string, object>);
                    object value;
                    if (ds.TryGetValue("cost", out value))
                    {
                        goldCost = Util.convertObject<int>(value);
                    }
                }
                callback(result, goldCost);
            }
        }
            );
    }

    /// <summary>
    /// Equips equipSerial into slot position of card cardSerial. The local friendship update after
    /// the request is made as soon as the provider call returns, without waiting for the reply or
    /// its result.
    /// </summary>
    public static void equipItem(int cardSerial, int position, int equipSerial, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.equipItem(cardSerial, position, equipSerial, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
        //퀘스트 - 장착변경
        DataStore.player.ModifyCardFriendship(cardSerial);
    }

    /// <summary>
    /// Upgrades an equipment level, with auto passed through to the provider's upgradeEquipmentLv.
    /// On OK the callback gets the gold cost and the "step" values as ushorts; otherwise it gets 0
    /// and null.
    /// </summary>
    public static void upgradItemLv(int acceptorSerial, bool auto, Action<Result, int, ushort[]> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.upgradeEquipmentLv(acceptorSerial, auto, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            Result result = onApiResponse(data);
            if (callback != null)
            {
                int goldCost = 0;
                ushort[] steps = null;
                if (result == Result.OK)
                {
                    var ds = (data as Dictionary<string, object>);
                    object value;
                    if (ds.TryGetValue("cost", out value))
                    {
                        goldCost = Util.convertObject<int>(value);
                    }
                    if (ds.TryGetValue("step", out value))
                    {
                        // Each step value is converted to ushort, so values outside 0 to 65535
                        // cannot be carried through this array.
                        steps = Util.toObjectArray<ushort[]>((value as List<object>));
                    }
                }
                callback(result, goldCost, steps);
            }
        }
            );
    }

    // Card
    public static void editTeam(int index, int cardSerial, Action<Result> callback)
    {
        // Places cardSerial at team slot index and returns only the Result.
        LoadingTransition.ShowLoadingIcon(true);
        provider.editTeam(index, cardSerial, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
        // Called as soon as the request is handed to the provider, before any reply, so it runs
        // whatever the server answers.
        DataStore.player.ModifyCardFormatData();
    }

    /// <summary>
    /// Sends the whole job team array in one request and returns only the Result.
    /// </summary>
    public static void editTeamJob(int[] team, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.editTeamJob(team, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
        // Like editTeam, the local call runs right after the request and does not depend on the
        // result.
        DataStore.player.ModifyCardFormatData();
    }
    
    // Gift
    public static void sendGift(int cardSerial, int giftSerial, Action<int,byte,Result> callback)
    {
        // Sends gift giftSerial to card cardSerial. The callback takes the gift count and the
        // situation code ahead of the Result.
        LoadingTransition.ShowLoadingIcon(true);
        provider.sendGift(cardSerial, giftSerial, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            Result result = onApiResponse(data);
            if (callback != null)
            {
                var ds = (data as Dictionary<string, object>);
                object value;
                // giftCnt and situation stay 0 unless the result is OK and the matching keys are
                // present in the reply.
                int giftCnt = 0;
                byte situation = 0;
                if (result == Result.OK )
                {
                    if (ds.TryGetValue("launched", out value))
                    {
                        giftCnt = Util.convertObject<int>(value);
                    }
                    if (ds.TryGetValue("situation", out value))
                    {
                        // The situation value is narrowed to a byte, so it must fit in 0 to 255.
                        situation = Util.convertObject<byte>(value);
                    }
                }
                callback(giftCnt, situation, result);
            }
        }
            );
    }

    // Ship
    public static void buyShip(int shipIdx, Action<Result, ShipInfo> callback)
    {
        // Buys ship shipIdx. The callback gets the converted ShipInfo on OK and null otherwise;
        // failures are also logged.
        LoadingTransition.ShowLoadingIcon(true);
        provider.buyShip(shipIdx, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            Result result = onApiResponse(data);
            if (callback != null)
            {
                ShipInfo shipInfo = null;
                var ds = (data as Dictionary<string, object>);
                if (result == Result.OK)
                {
                    object value;
                    if (ds.TryGetValue("Ship", out value))
                    {
                        // The ShipInfo comes from the reply's "Ship" entry. The ship list itself
                        // is updated separately through any SHIP_LIST records dispatched by
                        // onApiResponse.
                        shipInfo = Util.convertObject<ShipInfo>(value);
                    }
                }
                else
                    Debug.Log("buyShip error=" + result);
                callback(result, shipInfo);
            }
        }
            );
    }

    public static void takeShip(int shipIdx, Action<Result> callback)
    {
        // Switches the active ship to shipIdx and returns only the Result, logging failures.
        LoadingTransition.ShowLoadingIcon(true);
        provider.takeShip(shipIdx, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                if (result != Result.OK)
                    Debug.Log("takeShip error=" + result);
                callback(result);
            }
        }
            );
    }

    /// <summary>
    /// Refits ship shipIdx and reports the refit outcome along with the Result.
    /// </summary>
    public static void refitShip(int shipIdx, Action<Result, eSHIP_UPDATE_RESULT> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.refitShip(shipIdx, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            Result result = onApiResponse(data);
            if (callback != null)
            {
                // Starts as SUCCESS and keeps that value on a failed request or a missing
                // "UpdateResult", so callers must check result before using it.
                eSHIP_UPDATE_RESULT resultState = eSHIP_UPDATE_RESULT.SUCCESS;

                var ds = (data as Dictionary<string, object>);
                if (result == Result.OK)
                {
                    object value;
                    if (ds.TryGetValue("UpdateResult", out value))
                    {
                        resultState = Util.convertObject<eSHIP_UPDATE_RESULT>(value);
                    }
                }
                else
                    Debug.Log("refitShip error=" + result);
                callback(result, resultState);
            }
        }
            );
    }

    // Quest
    public static void enterStage(int stageID, string mercenaryAccount, Action<Result, EnterStageData> callback)
    {
        // Enters stage stageID, optionally with the mercenary account passed through. On OK the
        // callback gets the converted EnterStageData; otherwise it gets null.
        LoadingTransition.ShowLoadingIcon(true);
        provider.enterStage(stageID, mercenaryAccount, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                EnterStageData d = null;
                var ds = (data as Dictionary<string, object>);
                if (result == Result.OK)
                {
                    object value;
                    if (ds.TryGetValue("EnterStageData", out value))
                    {
                        d = Util.convertObject<EnterStageData>(value);
                    }
                }
                else
                    Debug.Log("enterStage error=" + result);
                callback(result, d);
            }
        }
            );
    }

    /// <summary>
    /// Sends the stage results and returns the server's ExitStageAckData on OK. The reply parameter
    /// is named ackData because data is already taken by the request argument.
    /// </summary>
    public static void exitStage(ExitStageReqData data, Action<Result, ExitStageAckData> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.exitStage(data, delegate(object ackData)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(ackData);
                ExitStageAckData d = null;
                var ds = (ackData as Dictionary<string, object>);
                if (result == Result.OK)
                {
                    object value;
                    if (ds.TryGetValue("exitStageAckData", out value))
                    {
                        // The key is lower-camel "exitStageAckData", unlike enterStage's
                        // "EnterStageData"; each lookup must match the reply exactly.
                        d = Util.convertObject<ExitStageAckData>(value);
                    }
                }
                else
                    Debug.Log("exitStage error=" + result);
                callback(result, d);
            }
        }
            );
    }

    public static void giveUpStage(List<int> enemies, Action<Result> callback)     // enemies보급기지 mapplayscene에서 구함.
    {
        LoadingTransition.ShowLoadingIcon(true);
        // The enemy list is sent as given and only the Result comes back, with failures logged.
        provider.giveUpStage(enemies, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                if (result != Result.OK)
                    Debug.Log("giveUpStage error=" + result);
                callback(result);
            }
        }
            );
    }

    public static void rebornAll(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Revives the whole party in one request; any changed data arrives only through dispatched
        // records.
        provider.rebornAll(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                if (result != Result.OK)
                    Debug.Log("rebornAll error=" + result);
                callback(result);
            }
        }
            );
    }


    // Items Update
    public static void updateItems(List<UpdatedItemData> addItems, List<UpdatedItemData> delItems, Action<Result> callback)
    {
        // Sends the added and deleted item lists together in a single request. Only the Result
        // comes back, with failures logged.
        LoadingTransition.ShowLoadingIcon(true);
        provider.updateItems(addItems, delItems, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                if (result != Result.OK)
                    Debug.Log("updateItems error=" + result);
                callback(result);
            }
        }
            );
    }

    #region 상점
    /// <summary>
    /// Shop calls hand the raw reply dictionary back with the Result, so callers read their own
    /// keys. Any data records in the reply have already been applied by then.
    /// </summary>
    public static void tavern(Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.tavern(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }

    public static void recruit(CharacterClassKind kind, int index, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // kind and index pick the character to recruit from the tavern and are passed through
        // unchanged.
        provider.recruit(kind, index, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }

    public static void tavernResetItem(bool useItem, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Calls the provider's tavernResetCharacter. useItem is forwarded as given.
        provider.tavernResetCharacter(useItem, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }

    public static void smith(Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.smith(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }

    public static void smithBuy(int index, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // index selects the smith entry to buy. The raw reply goes back for the caller to read.
        provider.smithBuy(index, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }

    public static void smithResetItem(bool useItem, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.smithResetItem(useItem, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }
    #endregion
    #region 탐사

    /// <summary>
    /// Unlike the neighbouring calls it shows no loading icon, so the screen is not blocked while
    /// the request is out.
    /// </summary>
    public static void explore(Action<Result, object> callback)
    {
        provider.explore(delegate(object data)
        {
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }

    public static void exploreCharge(int type, int item, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // type and item are passed through to the provider, and the raw reply goes back to the
        // caller.
        provider.exploreCharge(type, item, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }
    #endregion

    #region 친구
    /// <summary>
    /// Loads the mercenary candidates shown in map play, friends first and then allies, into
    /// MapPlayCommonDefine.StaticDatas.mercenaryDatas.
    /// </summary>
    public static void getAllies(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getAllies(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);

            // The list is emptied as soon as any reply arrives, even on failure or with no
            // callback, so after a failed request it stays empty.
            MapPlayCommonDefine.StaticDatas.mercenaryDatas.Clear();

            if (callback != null)
            {
                Result result = onApiResponse(data);
                if (result == Result.OK)
                {
                    Dictionary<string, object> ds = (data as Dictionary<string, object>);
                    List<MercenaryData> mercenaryDatas = null;
                    object value;
                    if (ds.TryGetValue("friends", out value))
                    {
                        // Entries are appended in reply order and are not de-duplicated, so an
                        // account listed under both keys appears twice.
                        mercenaryDatas = Util.toObjectArray<List<MercenaryData>>((value as List<object>));
                        foreach (MercenaryData mercenaryData in mercenaryDatas)
                        {
                            MapPlayCommonDefine.StaticDatas.mercenaryDatas.Add(mercenaryData);
                        }
                    }
                    if (ds.TryGetValue("allies", out value))
                    {
                        mercenaryDatas = Util.toObjectArray<List<MercenaryData>>((value as List<object>));
                        foreach (MercenaryData mercenaryData in mercenaryDatas)
                        {
                            MapPlayCommonDefine.StaticDatas.mercenaryDatas.Add(mercenaryData);
                        }
                    }
                }
                else
                    Debug.Log("getAllies error=" + result);
                callback(result);
            }
        });
    }

    /// <summary>
    /// Invites accountID. The callback gets the Result and the server's reason code.
    /// </summary>
    public static void inviteFriend(string accountID, Action<Result, eFRIEND> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.inviteFriend(accountID, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                var ds = (data as Dictionary<string, object>);
                eFRIEND invitedResult = eFRIEND.INVITE_SUCCESS;
                object value;
                // "reason" is read whatever the result and defaults to INVITE_SUCCESS when absent,
                // so callers should check the Result as well.
                if (ds.TryGetValue("reason", out value))
                {
                    invitedResult = Util.convertObject<eFRIEND>(value);
                }
                callback(result, invitedResult);
            }
        }
            );
    }

    /// <summary>
    /// Loads one friend list page. The kind requested decides which player list the reply fills.
    /// </summary>
    public static void friendPage(eFriendListStatus kind, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.friendPage(kind, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);

            // The player object is read before onApiResponse applies the reply's records.
            PlayerInfo playerInfo = DataStore.player;

            if (callback != null)
            {
                Result result = onApiResponse(data);
                if (result == Result.OK)
                {
                    var ds = (data as Dictionary<string, object>);
                    object value;
                    if (ds.TryGetValue("list", out value))
                    {
                        // FRIEND_ACCEPTED fills FriendDatas; every other kind fills BeInvitedList,
                        // replacing that list with the converted one.
                        if (kind == eFriendListStatus.FRIEND_ACCEPTED)
                            playerInfo.FriendDatas = Util.toObjectArray<List<MercenaryData>>((value as List<object>));
                        else
                            playerInfo.BeInvitedList = Util.toObjectArray<List<MercenaryData>>((value as List<object>));
                    }
                }
                else
                    Debug.Log("friendPage error=" + result);
                callback(result);
            }
        }
            );
    }

    public static void removeFriend(string friendAccount, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Removes friendAccount from the friend list and returns only the Result, logging
        // failures.
        provider.removeFriend(friendAccount, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                if (result != Result.OK)
                    Debug.Log("removeFriend error=" + result);
                callback(result);
            }
        }
            );
    }

    /// <summary>
    /// Answers an invitation from friendAccount. accept chooses acceptance or refusal, and the
    /// reason code is read like in inviteFriend.
    /// </summary>
    public static void replyInvitation(string friendAccount, bool accept, Action<Result, eFRIEND> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.replyInvitation(friendAccount, accept, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                var ds = (data as Dictionary<string, object>);
                eFRIEND invitedResult = eFRIEND.INVITE_SUCCESS;
                object value;
                if (ds.TryGetValue("reason", out value))
                {
                    invitedResult = Util.convertObject<eFRIEND>(value);
                }
                if (result != Result.OK)
                    Debug.Log("replyInvitation error=" + result);
                callback(result, invitedResult);
            }
        }
            );
    }
#endregion

    /// <summary>
    /// Always returns false.
    /// </summary>
    public static bool needRelogin()
    {
        return false;
    }


    #region Billing
    /// <summary>
    /// Buys store entry idx. The callback gets the Result and a reason code, and a first purchase
    /// also shows a reward hint.
    /// </summary>
    public static void storePurchase(int idx, Action<Result, int> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.storePurchase(idx, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            // Captured before onApiResponse applies the reply, so it is the total charge before
            // this purchase; zero marks the player's first purchase.
            int prevCharge = DataStore.player.TotalCharge;
            if (callback != null)
            {
                Result result = onApiResponse(data);
                int reason = 0;
                // reason is read only for failures that were not already handled by a dialog; OK
                // and ERR_HANDLED leave it at 0.
                if (result != Result.OK && result != Result.ERR_HANDLED)
                {
                    var ds = (data as Dictionary<string, object>);
                    object value;
                    if (ds.TryGetValue("reason", out value))
                    {
                        reason = Util.convertObject<int>(value);
                    }
                }
                // The first-purchase reward hint below is built after the callback returns, and
                // only when a callback was given.
                callback(result, reason);
                //첫결제
                if (prevCharge == 0 && result == Result.OK)
                {
                    List<ItemGroup> additionalRewardItemList = new List<ItemGroup>();
                    // Three consecutive constant kinds starting at FIRST_CHARGE_REWARD_ITEM_01
                    // each hold one reward item ID. An ID of zero means no item, so IDs 7, 0 and 9
                    // produce two groups of one item each.
                    for (int i = 0; i < 3; i++)
                    {
                        int itemID = DataStore.GetConstantTabData((byte)(ConstantKind.FIRST_CHARGE_REWARD_ITEM_01 + i));
                        if (itemID != 0)
                        {
                            ItemGroup itemGroup = new ItemGroup();
                            itemGroup.ID = itemID;
                            itemGroup.Num = 1;
                            additionalRewardItemList.Add(itemGroup);
                        }
                    }
                    // Hands the reward list to RewardHintUI, even if all three IDs were zero and
                    // the list is empty.
                    RewardHintUI.CreateShowData(additionalRewardItemList);
                }
            }
        }
            );
    }

    /// <summary>
    /// Calls the provider's getMonthCardBonus for month card kind, with the same reason rule as
    /// storePurchase.
    /// </summary>
    public static void getMonthCardGift(int kind, Action<Result, int> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getMonthCardBonus(kind, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                int reason = 0;
                if (result != Result.OK && result != Result.ERR_HANDLED)
                {
                    var ds = (data as Dictionary<string, object>);
                    object value;
                    if (ds.TryGetValue("reason", out value))
                    {
                        reason = Util.convertObject<int>(value);
                    }
                }
                callback(result, reason);
            }
        }
            );        
    }

    /// <summary>
    /// Claims the cumulative-days charge present for the given event and day count; only the Result
    /// returns.
    /// </summary>
    public static void getAccDaysChargePresents(int eventIdx, int days, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getAccDaysChargePresents(eventIdx, days, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );        
    }

    public static void gameCoinExchange(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Exchange request with no arguments; any currency change reaches the client through
        // dispatched records.
        provider.gameCoinExchange(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }

    public static void buyLimitedSaleExchange(int eventIdx, int itemIdx, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Buys item itemIdx from limited sale event eventIdx and returns only the Result.
        provider.buyLimitedSaleExchange(eventIdx, itemIdx, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }

    /// <summary>
    /// Charge and consume present claims send the threshold amount with the event index and return
    /// only the Result.
    /// </summary>
    public static void getAccChargePresents(int charge, int eventIdx, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getAccChargePresents(charge, eventIdx, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }
    public static void getChargeAmountPresents(int charge, int eventIdx, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getChargeAmountPresents(charge, eventIdx, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }

    public static void getAccConsumePresents(int consume, int eventIdx, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getAccConsumePresents(consume, eventIdx, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }

    public static void acceptInviteCode(string inviteCode, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Sends the invite code as given and returns only the Result.
        provider.acceptInviteCode(inviteCode, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }

    public static void getInviteCodePresent(int idx, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // idx selects which invite-code present to claim.
        provider.getInviteCodePresent(idx, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
        );
    }

    public static void getAccDailyLoginPresents(int days, int eventIdx, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Claims the login present for the given day count of the event.
        provider.getAccDailyLoginPresents(days, eventIdx, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }
#endregion

    #region 퀘스트
    /// <summary>
    /// Quest reward claims return the raw reply so the caller can read the granted rewards from it.
    /// </summary>
    public static void getQuestClearReward(int stageTagID, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getQuestClearReward(stageTagID, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }
    
    public static void getQuestPerfectClearReward(int stageTagID, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Same flow as the normal clear reward, but it asks for the perfect-clear reward of
        // stageTagID.
        provider.getQuestPerfectClearReward(stageTagID, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }
    #endregion


    #region 구매 팝업
    public static void requireRecommendSale(Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Recommend-sale calls return the raw reply so the caller can read the offer it contains.
        provider.requireRecommendSale(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }

    public static void getRecommendSale(Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getRecommendSale(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }

    public static void buyRecommendSale(int ServerIdx, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Buys the recommended sale identified by ServerIdx and returns only the Result.
        provider.buyRecommendSale(ServerIdx, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }

    public static void getExpRecommendSale(int ServerIdx, bool bDouble, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // bDouble is passed through with ServerIdx; the caller reads the experience outcome from
        // the raw reply.
        provider.getExpRecommendSale(ServerIdx, bDouble, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }

    public static void buyQuestRemainTimes(int stageIdx, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Buys extra remaining attempts for stage stageIdx.
        provider.buyQuestRemainTimes(stageIdx, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }

    public static void buyStoreItem(int shopInfoIdx, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Buys the store entry at shopInfoIdx and returns only the Result.
        provider.buyStoreItem(shopInfoIdx, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }
    #endregion

    #region PVP
    /// <summary>
    /// PVP queries return the raw reply so the caller reads rankings, teams or reports directly
    /// from it.
    /// </summary>
    public static void getPVPRankList(Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getPVPRankList(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }

    public static void getPVPPlayerTeamInfo(string targetAccount, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getPVPPlayerTeamInfo(targetAccount, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }

    public static void exitPVP(bool win, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // win reports the match outcome to the server, and the raw reply goes back with the
        // Result.
        provider.exitPVP(win, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }

    public static void getPVPDailyScorePresents(int score, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Claims the daily PVP present for the given score threshold.
        provider.getPVPDailyScorePresents(score, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }

    public static void getPVPLastFinalRank(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getPVPLastFinalRank(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }

    public static void getPVPLastFinalRankPresents(int index, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // index selects which final-rank present to claim.
        provider.getPVPLastFinalRankPresents(index, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }

    public static void getPVPRankPresents(int rank, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getPVPRankPresents(rank, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }

    public static void getPVPReportList(Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getPVPReportList(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }

    public static void getPVPPlayerTeamEquipments(string account, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getPVPPlayerTeamEquipments(account, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }

    public static void enterPVP(string targetAccount, int targetRank, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Starts a PVP match against targetAccount, sending its rank as seen by the client.
        provider.enterPVP(targetAccount, targetRank, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }
    #endregion
    #region 보유중인 아이템 기능
    public static void itemUse(int itemSerial, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Uses the owned item itemSerial; only the Result returns.
        provider.itemUse(itemSerial, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }
    #region 보물상자
    public static void itemChestUse(int itemSerial, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Opens a chest without a key. The overload below also sends a key item serial.
        provider.itemChestUse(itemSerial, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
        );
    }

    public static void itemChestUse(int itemSerial, int keySerial, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Opens a chest with the given key, through the provider overload that takes both serials.
        provider.itemChestUse(itemSerial, keySerial, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
        );
    }
    #endregion
    public static void itemSell(List<ItemGroup> sellList, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Sells the listed item groups in one request; the raw reply goes back for the caller to
        // read.
        provider.itemSell(sellList, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }

    public static void itemDecompose(int[] list, Action<Result,object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Sends the int array as given for decomposition and returns the raw reply.
        provider.itemDecompose(list, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }

    public static void itemCombine(int id, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Item, card and stage combine calls send one id and return only the Result.
        provider.itemCombine(id, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }
    #endregion

    #region 보유중인 용병 기능
    public static void cardCombine(int id, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.cardCombine(id, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }
    #endregion

    #region 스테이지 보상 기능
    public static void stageCombine(int id, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.stageCombine(id, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }
    #endregion

    #region CardBook
    public static void cardbookRequire(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Requests the card book data; the content arrives only through dispatched records.
        provider.cardbookRequire(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }

    public static void cardbookReward(uint point, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // point picks which card book reward tier to claim; the raw reply carries the outcome.
        provider.cardbookReward(point, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }
    #endregion
    #region 무한 대전 모드
    public static void getInfiniteBattleRankingList(Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Infinite battle calls return the raw reply with the Result for the caller to read.
        provider.getInfiniteBattleRankingList(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }

    public static void getRankingListYesterday(Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getRankingListYesterday(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }
    public static void buyBuffEffect(int id, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.buyBuffEffect(id, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }
    public static void enterBattle(int difficulity, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // The difficulty value is passed through unchanged.
        provider.enterBattle(difficulity, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }
    public static void exitBattle(bool win, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // win reports the battle outcome. The raw reply goes back for reward display.
        provider.exitBattle(win, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }
    public static void getExtraReward(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Claims the extra reward with no arguments and returns only the Result.
        provider.getExtraReward(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }
    public static void getMyRank(Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getMyRank(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }
    #endregion

    #region 계정 이전
    public static void getTransferSetting(Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Account transfer calls return the raw reply, leaving the transfer code and status fields
        // for the caller to read.
        provider.getTransferSetting(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }
    public static void setTransferSetting(string password, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Sends the chosen transfer password as given; this method does not check it.
        provider.setTransferSetting(password, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }
    public static void getTransferAccInfo(string transferCode, string transferPWD, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Looks up the account behind a transfer code and password.
        provider.getTransferAccInfo(transferCode, transferPWD, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    }
    public static void setTransferAccInfo(string token, string rawId,string transferCode, string transferPWD, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Binds the transfer to the current login, sending the login token and raw id along with
        // the code and password.
        provider.setTransferAccInfo(token, rawId, transferCode, transferPWD, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if ( callback != null )
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }
            );
    #endregion
    }
    #region 탐험 즉시 완료
    public static void clearQuestInstantly(int stageID, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Wraps the handler in an explicit Action<object>; it behaves the same as the anonymous
        // delegates passed elsewhere.
        provider.clearQuestInstantly(stageID, new Action<object>(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result, data);
			}
		}));
    }
	#endregion

	#region 이벤트

	public static void eatChicken(Action<Result> callback)
	{
		LoadingTransition.ShowLoadingIcon(true);
		// Event request with no arguments and only a Result back, using the same explicit
		// Action<object> wrapper.
		provider.eatChicken(new Action<object>(delegate (object data)
		{
			LoadingTransition.ShowLoadingIcon(false);
			if (callback != null)
			{
				Result result = onApiResponse(data);
				callback(result);
			}
		}));
    }

    #endregion

    #region giftcode
    public static void getGiftCodePresents(string giftCode, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Sends the gift code to the provider's getGiftCodePrecents and returns the raw reply for
        // the caller to read.
        provider.getGiftCodePrecents(giftCode, new Action<object>(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result, data);
            }
        }));
    }
    #endregion
    public static void buySP(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Stamina, PVP and explore purchase calls take no arguments and return only the Result.
        provider.buySP(new Action<object>(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }));
    }
    public static void buyPVPTimes(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.buyPVPTimes(new Action<object>(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }));
    }
    public static void buyExploreTimes(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.buyExploreTimes(new Action<object>(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }));
    }

    #region 계정 연동
    /// <summary>
    /// Links the current account to an external login of the given type.
    /// </summary>
    public static void accountBinding(LoginType type, string token, string rawId, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.accountBinding(type, token, rawId, delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            // onApiResponse runs before and apart from the callback, so the reply is dispatched
            // even with no callback. Util.trigger then invokes the callback with the result.
            Result result = onApiResponse(data);
            Util.trigger(callback, result);
        }
        );
    }
    #endregion

    #region 구매 검증
    /// <summary>
    /// Fetches the store catalogue without a loading icon and builds one PurchaseProductInfo per
    /// entry under "products".
    /// </summary>
    public static void getStoreInfo(Action<Result, List<PurchaseProductInfo>> callback)
    {
        provider.getStoreInfo(delegate(object data)
        {
            Result result = onApiResponse(data);
            if ( callback != null )
            {
                // The list is never null. It stays empty when "products" is missing or is not a
                // dictionary, and it is filled without checking result.
                List<PurchaseProductInfo> products = new List<PurchaseProductInfo>();
                var ds = (data as Dictionary<string, object>);
                object value;
                if ( ds.TryGetValue("products", out value) )
                {
                    Dictionary<string, object> categoryDict = value as Dictionary<string, object>;
                    if ( categoryDict != null )
                    {
                        foreach( KeyValuePair<string, object> item in categoryDict )
                        {
                            PurchaseProductInfo product = new PurchaseProductInfo();
                            // Each entry is filled from its dictionary, and entries whose
                            // conversion returns null are skipped.
                            product = Util.toObject<PurchaseProductInfo>(product, item.Value as Dictionary<string, object>);
                            if ( product == null )
                                continue;

                            // The key is set after conversion, so the dictionary key becomes
                            // productId whatever the value itself contains.
                            product.productId = item.Key;
                            products.Add(product);
                        }
                    }
                }
                callback(result, products);
            }
        }
            );
    }

    /// <summary>
    /// Verifies a store receipt with no loading icon, passing mute through, and reports one of four
    /// verify outcomes.
    /// </summary>
    public static void verifyPurchase(Dictionary<string, string> verificationData, bool mute, Action<ReceiptVerifyResult> callback)
    {
        provider.verifyPurchase(verificationData, mute, delegate (object data)
        {
            Result result = onApiResponse(data);
            // Every code not matched below keeps Error. That includes ERR_HANDLED, so a
            // maintenance reply maps to Error after its dialog.
            ReceiptVerifyResult vResult = ReceiptVerifyResult.Error;
            switch (result)
            {
                case Result.OK:
                    vResult = ReceiptVerifyResult.Valid;
                    break;
                case Result.ERR_INVALID_RECEIPT:
                    vResult = ReceiptVerifyResult.Invalid;
                    break;
                case Result.ERR_RECEIPT_PAID:
                    vResult = ReceiptVerifyResult.Paid;
                    break;
            }
            Util.trigger(callback, vResult);
        });
    }

    #endregion

    

    public static void requestShipUpdateItem(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Requests the ship update item with no arguments and returns only the Result.
        provider.requestShipUpdateItem(delegate(object data)
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Result result = onApiResponse(data);
                callback(result);
            }
        }
            );
    }

    #endregion

    #region private methods
    /// <summary>
    /// Flattens nested lists of records into one list of the types applied, in reply order. The
    /// same list is passed down the recursion so every level appends to it. For example, [{A},
    /// [{B}, {bad}]] yields [A, B, ERROR].
    /// </summary>
    private static List<DataType> dispatchServerData(object data, List<DataType> list = null)
    {
        if (list == null)
            list = new List<DataType>();

        // A list is handled by recursing into each element, which may itself be a list or a
        // record.
        if (data is List<object>)
        {
            var dlist = data as List<object>;
            foreach (var item in dlist)
            {
                dispatchServerData(item, list);
            }
            return list;
        }
        else if (data is Dictionary<string, object>)
        {
            // A dictionary is one record; its type, or ERROR if it was not applied, is appended.
            list.Add(processServerData(data as Dictionary<string, object>));
            return list;
        }
        // Anything else, including null, only logs and adds nothing to the list.
        Util.LogError("[dispatchServerData] data is empty");
        return list;
    }

    /// <summary>
    /// Applies one record. It needs a "type" with a registered handler, then a "mode", then a
    /// "data" value; the first missing piece returns ERROR and the handler is never called.
    /// </summary>
    private static DataType processServerData(Dictionary<string, object> data)
    {
        object value;
        DataType dataType;

        if (data.TryGetValue("type", out value))
        {
            dataType = Util.convertObject<DataType>(value);
        }
        else
        {
            return DataType.ERROR;
        }

        DataProcessor procData;
        if (!dataProcessors.TryGetValue(dataType, out procData))
        {
            return DataType.ERROR;
        }

        DataMode mode;
        if (data.TryGetValue("mode", out value))
        {
            mode = Util.convertObject<DataMode>(value);
        }
        else
        {
            return DataType.ERROR;
        }

        if (!data.TryGetValue("data", out value))
        {
            return DataType.ERROR;
        }
        // The handler runs only after all four checks pass, and it gets the raw "data" value
        // without any conversion.
        procData(mode, value);
        return dataType;
    }

    /// <summary>
    /// Applies a PLAYER_INFO record. Modes other than REPLACE and UPDATE are ignored.
    /// </summary>
    private static void processPlayerInfo(DataMode mode, object obj)
    {
        var pd = (obj as Dictionary<string, object>);
        switch (mode)
        {
            case DataMode.REPLACE:
                // REPLACE builds a fresh PlayerInfo and swaps it into DataStore. Any code still
                // holding the previous object keeps the old one, which no longer receives updates.
                PlayerInfo playerInfo = new PlayerInfo();
                Util.toObject<PlayerInfo>(playerInfo, pd);
                DataStore.player = playerInfo;
                DataStore.player.notifyChanged();
                break;
            case DataMode.UPDATE:
                // UPDATE merges into the current player in place. The level and VIP values are
                // read first so changes can be detected after the merge.
                PlayerInfo curPlayerInfo = DataStore.player;
                uint prevLev = curPlayerInfo.Level;
                int prevVip = curPlayerInfo.VIPLv;

                Util.toObject<PlayerInfo>(curPlayerInfo, pd);
				uint nowLev = curPlayerInfo.Level;
				// An event is sent only when the level actually changed to 5 or 10. A merge that
				// leaves the level at 5 sends nothing, and a jump to 6 sends nothing either.
				if (nowLev != prevLev)
				{
					switch (nowLev)
					{
						case 5:
							Partytrack.sendEvent(27896);
							break;
						case 10:
							Partytrack.sendEvent(27897);
							break;
					}
				}
				int nowVip = curPlayerInfo.VIPLv;
				// Same rule for VIP level, firing only on a change to 6 or 10.
				if (nowVip != prevVip)
				{
					switch (nowVip)
					{
						case 6:
							Partytrack.sendEvent(27898);
							break;
						case 10:
							Partytrack.sendEvent(27899);
							break;
					}
				}

                // Listeners are notified once, after all the fields have been merged.
                DataStore.player.notifyChanged();
                break;
        }
    }

    /// <summary>
    /// Applies a CARD_LIST record. REPLACE takes a dictionary keyed by serial, UPDATE a list or a
    /// single card, APPEND a list of cards, and REMOVE a list of serials.
    /// </summary>
    private static void processCardList(DataMode mode, object obj)
    {
        switch (mode)
        {
            case DataMode.REPLACE:
                Dictionary<int, CardInfo> cards = new Dictionary<int, CardInfo>();
                var ds = obj as Dictionary<string, object>;
                foreach (var item in ds)
                {
                    CardInfo card = new CardInfo();
                    Util.toObject<CardInfo>(card, item.Value as Dictionary<string, object>);
                    // Each key is parsed as the card's serial, and every owned card is also marked
                    // as owned in the card book.
                    cards.Add( int.Parse(item.Key), card);
                    DataStore.player.UpdateCardBook(card.ID, IllustrationKind.Own);
                }
                // The new dictionary replaces the old one whole, so cards absent from the record
                // are dropped.
                DataStore.player.Cards = cards;
                DataStore.player.notifyChanged();
                break;
            case DataMode.UPDATE:
                // Accepts either a list of card dictionaries or, when that conversion returns
                // null, one dictionary wrapped into a one-element array.
                Dictionary<string, object>[] o = Util.toObjectArray<Dictionary<string, object>[]>(obj as List<object>);
                if (o == null)
                {
                    Dictionary<string, object> o2 = obj as Dictionary<string, object>;
                    if (o2 != null)
                        o = new Dictionary<string, object>[] { o2 };
                }
                if (o != null)
                {
                    foreach (var od in o)
                    {
                        // obj is reused as the out variable; its input has already been converted
                        // above, so overwriting it is harmless.
                        if (od.TryGetValue("Serial", out obj))
                        {
                            // Cards are matched by "Serial". A serial the player does not have is
                            // skipped without a log, unlike items.
                            var ci = DataStore.player.GetRealCardInfo(Util.convertObject<int>(obj));
                            if (ci != null)
                            {
                                var c = Util.toObject<CardInfo>(ci, od);
                                DataStore.player.UpdateCardBook(ci.ID, IllustrationKind.Own);
                            }
                        }
                    }
                    DataStore.player.notifyChanged();
                }
                break;
            // Each appended card is added through AddCard and recorded in the card book.
            case DataMode.APPEND:
                CardInfo[] cs = Util.toObjectArray<CardInfo[]>(obj as List<object>);
                if (cs != null)
                {
                    foreach (var c in cs)
                    {
                        DataStore.player.AddCard(c);
                        DataStore.player.UpdateCardBook(c.ID, IllustrationKind.Own);
                    }
                    DataStore.player.notifyChanged();
                }
                break;
            case DataMode.REMOVE:
                // REMOVE carries only serials. Each is deleted, and listeners are notified once at
                // the end.
                int[] serials = Util.toObjectArray<int[]>(obj as List<object>);
                if (serials != null)
                {
                    foreach (var serial in serials)
                    {
                        DataStore.player.DelCard(serial);
                    }
                    DataStore.player.notifyChanged();
                }
                break;
        }

    }

    /// <summary>
    /// Applies an ITEM_LIST record. The modes match the card list, except that UPDATE accepts only
    /// a list.
    /// </summary>
    private static void processItemList(DataMode mode, object obj)
    {
        switch (mode)
        {
            case DataMode.REPLACE:
                Dictionary<int, ItemInfo> items = new Dictionary<int, ItemInfo>();
                var ds = obj as Dictionary<string, object>;
                foreach (var item in ds)
                {
                    ItemInfo it = new ItemInfo();
                    Util.toObject<ItemInfo>(it, item.Value as Dictionary<string, object>);
                    // Item keys are parsed as serials, just like card keys.
                    items.Add(int.Parse(item.Key), it);
                }
                DataStore.player.Items = items;
                DataStore.player.notifyChanged();
                break;
            case DataMode.UPDATE:
                // There is no single-dictionary fallback here, so an UPDATE whose data is one
                // object changes nothing.
                Dictionary<string, object>[] o = Util.toObjectArray<Dictionary<string, object>[]>(obj as List<object>);
                if (o != null)
                {
                    foreach (var od in o)
                    {
                        if (od.TryGetValue("Serial", out obj))
                        {
                            int serial = Util.convertObject<int>(obj);
                            ItemInfo info = DataStore.player.GetRealItemInfo(serial);
                            if (info != null)
                                Util.toObject<ItemInfo>(info, od);
                            else
                                Util.LogError("could not get item of " + serial);
                        }
                    }
                    DataStore.player.notifyChanged();
                }
                break;
            case DataMode.APPEND:
                ItemInfo[] ss = Util.toObjectArray<ItemInfo[]>(obj as List<object>);
                if (ss != null)
                {
                    foreach (var s in ss)
                    {
                        DataStore.player.AddItem(s);
                    }
                    DataStore.player.notifyChanged();
                }
                break;
            case DataMode.REMOVE:
                int[] serials = Util.toObjectArray<int[]>(obj as List<object>);
                if (serials != null)
                {
                    foreach (var serial in serials)
                    {
                        // Deletes each removed serial, passing -1 as the second argument to
                        // DelItem.
                        DataStore.player.DelItem(serial, -1);
                    }
                    DataStore.player.notifyChanged();
                }
                break;
        }

    }


    /// <summary>
    /// Applies a QUEST_LIST record keyed by quest ID. Its modes mirror the card list, and UPDATE
    /// can also trigger the quest-clear logic.
    /// </summary>
    private static void processQuestList(DataMode mode, object obj)
    {
        switch (mode)
        {
            case DataMode.REPLACE:
                Dictionary<int, QuestInfo> quests = new Dictionary<int, QuestInfo>();
                var ds = obj as Dictionary<string, object>;
                foreach (var item in ds)
                {
                    QuestInfo q = new QuestInfo();
                    Util.toObject<QuestInfo>(q, item.Value as Dictionary<string, object>);
                    quests.Add( int.Parse(item.Key), q);
                }
                DataStore.player.questHistory = quests;
                DataStore.player.notifyChanged();
                break;
            case DataMode.UPDATE:
                Dictionary<string, object>[] q1 = Util.toObjectArray<Dictionary<string, object>[]>(obj as List<object>);
                if (q1 == null)
                {
                    Dictionary<string, object> o2 = obj as Dictionary<string, object>;
                    if (o2 != null)
                        q1 = new Dictionary<string, object>[] { o2 };
                }
                if (q1 != null)
                {
                    foreach (var od in q1)
                    {
                        // Quests are matched by "ID" rather than "Serial".
                        if (od.TryGetValue("ID", out obj))
                        {
                            int questID = Util.convertObject<int>(obj);
							QuestInfo curInfo = DataStore.player.GetQuestInfo(questID);
							if (curInfo != null)
							{
								// The state is captured before the merge, so QuestClear runs only
								// on a PLAYED to CLEARED change. A quest that is already CLEARED
								// and updated again does not clear a second time.
								eQUEST_STATE state = curInfo.state;
								curInfo = Util.toObject<QuestInfo>(curInfo, od);
								if (state == eQUEST_STATE.PLAYED && curInfo.state == eQUEST_STATE.CLEARED)
								{
									DataStore.player.QuestClear(questID);
								}
							}
							else
                                Util.LogError("could not get quest of " + questID);
                        }
                    }
                    DataStore.player.notifyChanged();
                }
                break;
            case DataMode.APPEND:
                QuestInfo[] qs = Util.toObjectArray<QuestInfo[]>(obj as List<object>);
                if (qs != null)
                {
                    foreach (var q in qs)
                    {
                        DataStore.player.AddQuestInfo(q);
                    }
                    DataStore.player.notifyChanged();
                }
                break;
            case DataMode.REMOVE:
                int[] serials = Util.toObjectArray<int[]>(obj as List<object>);
                if (serials != null)
                {
                    foreach (var serial in serials)
                    {
                        // REMOVE passes each value in the list to DelQuestInfo as a quest key.
                        DataStore.player.DelQuestInfo(serial);
                    }
                    DataStore.player.notifyChanged();
                }
                break;
        }

    }

    /// <summary>
    /// Applies a SHIP_LIST record. The modes mirror the card list, and ships are matched by
    /// "Index".
    /// </summary>
    private static void processShipList(DataMode mode, object obj)
    {
        switch (mode)
        {
            case DataMode.REPLACE:
                Dictionary<int, ShipInfo> ships = new Dictionary<int, ShipInfo>();
                var ds = obj as Dictionary<string, object>;
                foreach (var item in ds)
                {
                    ShipInfo ship = new ShipInfo();
                    Util.toObject<ShipInfo>(ship, item.Value as Dictionary<string, object>);
                    ships.Add(int.Parse(item.Key), ship);
                }
                DataStore.player.Ships = ships;
                DataStore.player.notifyChanged();
                break;
            case DataMode.UPDATE:
                Dictionary<string, object>[] s1 = Util.toObjectArray<Dictionary<string, object>[]>(obj as List<object>);
                if (s1 == null)
                {
                    Dictionary<string, object> o2 = obj as Dictionary<string, object>;
                    if (o2 != null)
                        s1 = new Dictionary<string, object>[] { o2 };
                }
                if (s1 != null)
                {
                    foreach (var od in s1)
                    {
                        if (od.TryGetValue("Index", out obj))
                        {
                            ShipInfo s = DataStore.player.GetShip(Util.convertObject<int>(obj));
                            if (s != null)
                            {
                                // The merge changes the stored ship in place; its return value is
                                // not used.
                                ShipInfo ss = Util.toObject<ShipInfo>(s, od);
                            }
                        }
                    }
                    DataStore.player.notifyChanged();
                }
                break;
            case DataMode.APPEND:
                ShipInfo[] ss0 = Util.toObjectArray<ShipInfo[]>(obj as List<object>);
                if (ss0 != null)
                {
                    foreach (var s in ss0)
                    {
                        DataStore.player.AddShip(s);
                    }
                    DataStore.player.notifyChanged();
                }
                break;
            case DataMode.REMOVE:
                int[] serials = Util.toObjectArray<int[]>(obj as List<object>);
                if (serials != null)
                {
                    foreach (var serial in serials)
                    {
                        DataStore.player.DelShip(serial);
                    }
                    DataStore.player.notifyChanged();
                }
                break;
        }
    }

    /// <summary>
    /// Reads the "res" code. A null reply or a missing code gives ERR_UNKNOWN, so callers always
    /// receive a value.
    /// </summary>
    private static Result getResult(Dictionary<string, object> json)
    {
        Result result = Result.ERR_UNKNOWN;
        object value;
        if (json != null && json.TryGetValue("res", out value))
        {
            result = Util.convertObject<Result>(value);
        }
        return result;
    }

    /// <summary>
    /// Returns the server's "msg", or an empty string when it is missing or not a string, so the
    /// maintenance message can always be formatted.
    /// </summary>
    private static string getResponseMessage(Dictionary<string, object> json)
    {
        string result = null;
        object value;
        if (json != null && json.TryGetValue("msg", out value))
        {
            result = value as string;
        }
        return result ?? string.Empty;
    }

    /// <summary>
    /// Turns a reply into a Result. Session, version and maintenance errors show a dialog and
    /// become ERR_HANDLED, OK dispatches the reply's "data", and any other code is returned
    /// unchanged with no dialog.
    /// </summary>
    private static Result onApiResponse(object data, bool canRelogin = true)
    {
        var dict = (data as Dictionary<string, object>);
        object value;
        Result result = getResult(dict);
        switch (result)
        {
            case Result.ERR_INVALID_SESSION:
                {
                    showErrorDialog(StaticString.InvalidSessionMessage, canRelogin);
                    result = Result.ERR_HANDLED;
                }
                break;
            case Result.ERR_INVALID_VERSION:
                {
					showErrorDialog(StaticString.InvalidVersionMessage, canRelogin);
					result = Result.ERR_HANDLED;
                }
                break;
            case Result.ERR_MAINTENANCE:
                {
                    // The maintenance message has the server's "msg" text formatted into it.
                    showErrorDialog(string.Format(StaticString.InMaintainanceMessage, getResponseMessage(dict)), canRelogin);
                    result = Result.ERR_HANDLED;
                }
                break;
            case Result.OK:
                {
                    // A reply that is OK but has no "data" key simply applies nothing. The list
                    // returned by dispatchServerData is not used.
                    if (dict.TryGetValue("data", out value))
                    {
                        dispatchServerData(value);
                    }
                }
                break;
        }

        return result;
    }

    /// <summary>
    /// Shows a one-button message box. With canRelogin the button reads Relogin and returns to the
    /// login screen; otherwise it reads Ok and only closes the box.
    /// </summary>
    private static void showErrorDialog(string message, bool canRelogin)
    {
        SimpleMsgBox.ShowMsg(message,
            delegate ()
            {
                if (canRelogin)
                {
                    App.returnToLogin();
                }
            },
            null, SimpleMsgBox.eMsgStyle.MS_OK, string.Empty,
            canRelogin ? StaticString.Relogin : StaticString.Ok, false);
    }
    #endregion
}
