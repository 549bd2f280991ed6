/*
 * Sends each game-server request as a POST of a JSON body to whichever host is current, and hands
 * the response to the caller's callback as a dictionary. Each public request method builds its
 * body with JsonBuilder, or passes null for no body, and calls callApi. callApi adds the session,
 * version, agent and signature headers and encodes the body as UTF-8. post sends the request to
 * serverHost and either shows an error box and reports the failure code, or passes on the parsed
 * response with a guaranteed "res" entry. The only state shared between calls is serverHost, which
 * starts as the login host and is swapped by ChangeGameServer and ChangeLoginServer. A switch
 * affects only requests issued after it.
 */
#define ENABLE_LOG
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class RemoteServerProvider : IServerProvider
{
    /// <summary>
    /// Retry counts passed to HttpClient.post as numRetry: NEVER is 0, FOREVER is -1 and NORMAL is
    /// 3. What each count does is decided inside HttpClient.
    /// </summary>
    public const int NEVER = 0;
    public const int FOREVER = -1;
    public const int NORMAL = 3;
    /// <summary>
    /// Host that post targets on every request. It holds either loginServer or gameServer,
    /// depending on the last Change call.
    /// </summary>
    private string serverHost;
    
    /// <summary>
    /// Keeps the constructor's host so ChangeLoginServer can restore it after a switch to a game
    /// server.
    /// </summary>
    private string loginServer;
    private string gameServer;
    
    /// <summary>
    /// Both fields start with the same host, so any request made before ChangeGameServer goes to
    /// the login server.
    /// </summary>
    public RemoteServerProvider( string serverHost)
    {
        loginServer = serverHost;
        this.serverHost = serverHost;
    }
    
    
    /// <summary>
    /// gameServer keeps its last value here. It is not reused, though, because ChangeGameServer
    /// always supplies a new URL.
    /// </summary>
    public void ChangeLoginServer()
    {
        serverHost = loginServer;
    }
    
    /// <summary>
    /// post reads serverHost at the moment it starts each request. Requests already started keep
    /// their old host, and later ones go to url.
    /// </summary>
    public void ChangeGameServer( string url )
    {
        gameServer = url;
        serverHost = gameServer;
    }
    
    /// <summary>
    /// Reports the current target host, so its value changes with each Change call.
    /// </summary>
    public string identity { get { return serverHost; } }
 
    /// <summary>
    /// Builds the shared headers for one request and converts the body string to bytes before
    /// handing off to post. Each header is read fresh on every call rather than cached.
    /// </summary>
    private void callApi( string api, string data, int numRetry, Action<object> callback )
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-type", "application/json");
        headers.Add("AppVersion", App.appVersion);
        
        // The session id is read from DataStore at request time. After a new login, later requests
        // carry the new sid without any change here.
        headers.Add("Cookie", "sid=" + DataStore.session.sid );
        
        headers.Add("user-agent", App.userAgent );
        // The signature is computed from the same string that becomes the body. The body must
        // therefore stay exactly as signed through the encoding below.
        headers.Add("Signature", AlmeRexUtil.sign( data ) );
        
        byte[] postData = null;
        
        // A null data string leaves postData null. Requests such as home() or rebornAll()
        // therefore send no body at all.
        if( data != null ) postData = Encoding.UTF8.GetBytes( data );
        
        post( api, postData, headers, numRetry, callback );
    }
    
    /// <summary>
    /// Sends the request and handles completion in a delegate. Each callback receives a
    /// Dictionary&lt;string, object&gt; whose "res" entry holds either an error code or the
    /// server's own result.
    /// </summary>
    private void post( string api, byte[] data, Dictionary<string, string> headers, int numRetry, Action<object> callback )
    {
        // serverHost is passed by value at this point, so a later ChangeGameServer does not
        // redirect this request.
        HttpClient.post( serverHost, api, data, headers, delegate( HttpClient httpClient ){
            Result err = httpClient.getLastError();
            // Any result other than Result.Success takes the error path and skips JSON parsing
            // entirely.
            if( err != Result.Success )
            {
                Util.LogError("http error : " + httpClient.error );
                
                // The loading icon is hidden first so the message box is not covered while waiting
                // for the user.
                LoadingTransition.ShowLoadingIcon( false, false );
                // The callback runs only after the user presses OK. Until then the caller gets no
                // response, neither success nor failure.
                SimpleMsgBox.ShowMsg( "http error : " + httpClient.error,
                delegate
                {
                    if( callback != null )
                    {
                        // The error response holds only "res" with the numeric error code. Callers
                        // must check "res" before reading any other key.
                        var responseData = new Dictionary<string, object>();
                        responseData.Add( "res", (int)err );
                        callback( responseData );
                    }

                },
                null, SimpleMsgBox.eMsgStyle.MS_OK, string.Empty, string.Empty, false );
                
                
                // Returning here keeps the success branch from also invoking the callback for a
                // failed request.
                return;
            }
            
            // With a null callback the response is neither logged nor parsed.
            if( callback != null )
            {
                Debug.Log( "server response = \n" + httpClient.text );
            
                var responseJson = httpClient.json as Dictionary<string, object>;
                // A response that is not a JSON object, or that failed to parse, becomes an empty
                // dictionary. Callers therefore always receive a dictionary.
                if( responseJson == null ) responseJson = new Dictionary<string, object>();
                
                // Here err is Result.Success, so a missing "res" defaults to that code cast to
                // int. A "res" sent by the server is kept as is.
                if( !responseJson.ContainsKey( "res" ) ) responseJson.Add( "res", (int)err ); // json을 넘겨준다면 이 디폴트는 필요없을 듯
                
                callback( responseJson );
            }
        } );
    }
    
    /// <summary>
    /// Sends the login type as its int value together with the token, the raw id and the device
    /// info.
    /// </summary>
    public void login( LoginType type, string token, string rawId, Action<object> callback )
    {
        var requestData = new JsonBuilder().add( "loginType", (int)type ).add( "token", token ).add( "rawId", rawId ).add( "device", AlmeRexUtil.deviceInfo );
        // Login is normally issued while serverHost is still the login host, before
        // ChangeGameServer is called.
        callApi( "/login", requestData.ToString(), NORMAL, callback );
    }
    
    /// <summary>
    /// Only sends the chosen server id. Switching the target host is done separately through
    /// ChangeGameServer.
    /// </summary>
    public void selectGameServer (int serverId, Action<object> callback)
    {
        var requestData = new JsonBuilder ().add ("server", serverId);
        callApi ("/selectGameServer", requestData.ToString (), NORMAL, callback);
    }
    
    public void home( Action<object> callback )
    {
        callApi( "/home", null, NORMAL, callback );
    }

    public void chooseRole( int gender, Action<object> callback )
    {
        var requestData = new JsonBuilder().add( "gender", gender );
        // The gender is sent as a plain int under "gender".
        callApi( "/newBie/ChooseRole", requestData.ToString(), NORMAL, callback );
    }
    
    public void chooseName( string name, Action<object> callback )
    {
        var requestData = new JsonBuilder().add( "name", name );
        callApi( "/newBie/ChooseName", requestData.ToString(), NORMAL, callback );
    }
    
    public void newbieFinishChapter( int chapter, Action<object> callback )
    {
        // The chapter argument is sent under the key "step", not "chapter".
        var requestData = new JsonBuilder().add( "step", chapter );
        callApi( "/newBie/finish", requestData.ToString(), NORMAL, callback );
    }

    // Mail Box
    public void mailbox(Action<object> callback)
    {
        callApi("/mailbox", null, NORMAL, callback);
    }

    public void mailClaim(string mailID, Action<object> callback)
    {
        var requestData = new JsonBuilder().add("mailID", mailID);
        // Sends mailID as a string to /mailbox/get, the same path mailClaimAll uses.
        callApi("/mailbox/get", requestData.ToString(), NORMAL, callback);
    }

    public void mailClaimAll(Action<object> callback)
    {
        // Uses the same path as mailClaim but sends mailID as the number 0 instead of a specific
        // id.
        var requestData = new JsonBuilder().add("mailID", 0);
        callApi("/mailbox/get", requestData.ToString(), NORMAL, callback);
    }

    public void mailRead(string mailID, Action<object> callback)
    {
        var requestData = new JsonBuilder().add("mailID", mailID);
        callApi("/mailbox/read", requestData.ToString(), NORMAL, callback);
    }

    public void mailDelete(string mailID, Action<object> callback)
    {
        var requestData = new JsonBuilder().add("mailID", mailID);
        callApi("/mailbox/delete", requestData.ToString(), NORMAL, callback);
    }

    // Giftbox
    public void giftboxDailyData(Action<object> callback)
    {
        callApi("/achievement/daily", null, NORMAL, callback);
    }

    public void giftboxLevelData(int level, Action<object> callback)
    {
        var requestData = new JsonBuilder().add("level", level);
        // The level argument is sent as is under "level".
        callApi("/achievement/level", requestData.ToString(), NORMAL, callback);
    }


	// character
	public void drawCard( DrawCardKind kind, int amount, Action<object> callback)
	{
		// kind is cast to its int value, because the JSON carries the enum's number, not its name.
		var requestData = new JsonBuilder().add("kind", (int)kind ).add("amount", amount );
		callApi("/drawCard", requestData.ToString(), NORMAL, callback);
	}
	
	public void refineItem( int acceptorSerial, int materialSerial, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("acceptor", acceptorSerial ).add("material", materialSerial );
		// Shares the acceptor/material key pair with cardRefine but posts to the item path instead
		// of the card path.
		callApi("/item/refine", requestData.ToString(), NORMAL, callback);
	}

	public void upgradeEquipmentLv( int acceptorSerial, bool auto, Action<object> callback)
	{
        // The equipment serial is sent under "item", not "acceptor", along with the auto flag.
        var requestData = new JsonBuilder().add("item", acceptorSerial).add("auto", auto);
		callApi("/item/consolidate", requestData.ToString(), NORMAL, callback);
	}
	
	public void equipItem( int cardSerial, int position, int equipSerial, Action<object> callback )
	{
		// Sends three serials: the card, the slot position and the equipment to place there.
		var requestData = new JsonBuilder().add("card", cardSerial ).add("pos", position ).add("equipment", equipSerial );
		callApi("/card/equipment", requestData.ToString(), NORMAL, callback);
	}

    public void itemRankUp(int equipSerial, Action<object> callback)
    {
        var requestData = new JsonBuilder().add("item", equipSerial);
        callApi("/item/eqRankUp", requestData.ToString(), NORMAL, callback);
    }

	public void upgradeCardLv( int acceptorSerial, int[] materialSerials, Action<object> callback )
	{
		// Unlike refineItem, the materials go as one array under "materials", so several serials
		// are consumed in one request.
		var requestData = new JsonBuilder().add("acceptor", acceptorSerial ).add("materials", materialSerials );
		callApi("/card/consolidate", requestData.ToString(), NORMAL, callback);
	}
	
	public void cardRankUp( int acceptorSerial, Action<object> callback )
	{
		var requestData = new JsonBuilder().add("card", acceptorSerial );
		callApi("/card/rankUp", requestData.ToString(), NORMAL, callback);
	}
	
	public void cardRefine( int acceptorSerial, int materialSerial, Action<object> callback )
	{
		var requestData = new JsonBuilder().add("acceptor", acceptorSerial ).add("material", materialSerial );
		callApi("/card/refine", requestData.ToString(), NORMAL, callback);
	}

    public void cardSell(int[] cardSerialArray, Action<object> callback)
    {
        // The whole array of card serials is sent in one request under "cards".
        var requestData = new JsonBuilder().add("cards", cardSerialArray);
        callApi("/card/sell", requestData.ToString(), NORMAL, callback);
    }
    
    public void editTeam( int index, int cardSerial, Action<object> callback )
    {
        var requestData = new JsonBuilder().add("index", index ).add("card", cardSerial );
        // Sets one team slot per call: index picks the slot and cardSerial the card placed in it.
        callApi("/card/editTeam", requestData.ToString(), NORMAL, callback );
    }

    public void editTeamJob(int[] team, Action<object> callback)
	{
		// Replaces the team with the full array in one call, rather than one slot at a time as
		// editTeam does.
		var requestData = new JsonBuilder().add("team", team );
		callApi("/card/editTeamJob", requestData.ToString(), NORMAL, callback);
	}

    public void sendGift(int cardSerial, int giftSerial, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("card", cardSerial ).add("gift", giftSerial );
		callApi("/card/sendGift", requestData.ToString(), NORMAL, callback);
	}

	public void buyShip(int shipIdx, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("ship", shipIdx );
		callApi("/ship/buy", requestData.ToString(), NORMAL, callback);
	}

	public void takeShip(int shipIdx, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("ship", shipIdx );
		callApi("/ship/take", requestData.ToString(), NORMAL, callback);
	}

	public void refitShip(int shipIdx, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("ship", shipIdx );
		callApi("/ship/refit", requestData.ToString(), NORMAL, callback);
	}

	//Stage
	public void enterStage(int stageId, string mercenaryAccount, Action<object> callback )
	{
		// The mercenary account id is sent as a string next to the stage id.
		var requestData = new JsonBuilder().add("stageId", stageId).add("mercenaryAccount", mercenaryAccount );
		callApi("/mapPlay/enterStage", requestData.ToString(), NORMAL, callback);
	}	
	
	public void exitStage(ExitStageReqData data, Action<object> callback )
	{
		// Copies the fields of ExitStageReqData one to one, except deathCards, which is sent under
		// the shorter key "death".
		var requestData = new JsonBuilder()
            .add( "exp", data.exp )
            .add( "coins", data.coins )
            .add( "cards", data.cards )
            .add( "clearStageRank", data.clearStageRank )
            .add( "death", data.deathCards );
		callApi("/mapPlay/exitStage", requestData.ToString(), NORMAL, callback);
	}

	public void giveUpStage(List<int> enemies, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("enemies", enemies);
		callApi("/battlePlay/giveUp", requestData.ToString(), NORMAL, callback);
	}

	public void rebornAll(Action<object> callback)
	{
		callApi("/battlePlay/rebornAll", null, NORMAL, callback);
	}
	
	/// <summary>
	/// Builds the body by hand, with "addItems" and "delItems" lists of {item, amount} objects.
	/// Both lists must be non-null, because a foreach over a null list throws.
	/// </summary>
	public void updateItems(List<UpdatedItemData> addItems, List<UpdatedItemData> delItems, Action<object> callback )
	{
        JsonBuilder builder = new JsonBuilder();

        builder.startDictionary();

		builder.startList("addItems");
		foreach(UpdatedItemData data in addItems)
		{
            // For example, addItems holding amounts 2, 0 and a null entry yields a list with only
            // the amount-2 entry.
            if (data == null || data.amount == 0)    // reward item,  keyItem 등 amount가 0인 것이 있을 수 있다.
                continue;

            builder.startDictionary()
            .add("item", data.item )
            .add("amount", data.amount)
            .endDictionary();
		}
		builder.endList();

		builder.startList("delItems");
		foreach(UpdatedItemData data in delItems)
		{
            // Deletions follow the same skip rule, so a zero-amount deletion never reaches the
            // server.
            if (data == null || data.amount == 0)
                continue;

			builder.startDictionary()
				.add("item", data.item )
				.add("amount", data.amount)
					.endDictionary();
			}
		builder.endList();

		// The finished builder is serialized once here, after both lists are closed.
		callApi("/mapPlay/updateItems", builder.ToString(), NORMAL, callback);
	}
	
	// Tavern
	public void tavern( Action<object> callback )
	{
		// Sends no body, unlike tavernResetCharacter, which posts to the same path.
		callApi("/downtown/tavern", null, NORMAL, callback);
	}
	
	public void recruit( CharacterClassKind kind, int index, Action<object> callback )
	{
		var requestData = new JsonBuilder().add("kind", (int)kind).add("idx", index );
		// kind is sent as its int value, and the slot under the short key "idx".
		callApi("/downtown/tavern/recruit", requestData.ToString(), NORMAL, callback);
	}
	
	public void tavernResetCharacter( bool useItem, Action<object> callback )
	{
		var requestData = new JsonBuilder().add("useItem", useItem );
		// Shares /downtown/tavern with tavern(). The two calls differ only by this useItem body.
		callApi("/downtown/tavern", requestData.ToString(), NORMAL, callback);
	}
	
	// Smith
	public void smith( Action<object> callback )
	{
		callApi("/downtown/smith", null, NORMAL, callback);
	}

	public void smithBuy( int index, Action<object> callback )
	{
		var requestData = new JsonBuilder().add("idx", index);
		callApi("/downtown/smith/buy", requestData.ToString(), NORMAL, callback);
	}

	public void smithResetItem( bool useItem, Action<object> callback )
	{
		var requestData = new JsonBuilder().add("useItem", useItem);
		// Same pattern as the tavern: /downtown/smith with a useItem body resets, and without a
		// body it fetches.
		callApi("/downtown/smith", requestData.ToString(), NORMAL, callback);
	}
	
	// Explore
	public void explore( Action<object> callback )
	{
		callApi("/downtown/explore", null, NORMAL, callback);
	}

	public void exploreCharge( int type, int itemID, Action<object> callback )
	{
		var requestData = new JsonBuilder().add("type", type ).add("item", itemID );
		// Posts to the same path as explore(), adding a type and an item id.
		callApi("/downtown/explore", requestData.ToString(), NORMAL, callback);
	}

	// NPC
	public void getAllies(Action<object> callback)
	{
		callApi("/mapPlay/getAllies", null, NORMAL, callback);
	}

	public void inviteFriend(string accountID, Action<object> callback)
	{
		// The invited account id is sent under "guest".
		var requestData = new JsonBuilder().add("guest", accountID );
		callApi("/friend/inviteFriend", requestData.ToString(), NORMAL, callback);
	}

	public void friendPage(eFriendListStatus kind, Action<object> callback)
	{
		// The list kind is sent as the int value of eFriendListStatus.
		var requestData = new JsonBuilder().add("kind", (int)kind);
		callApi("/friend/friendPage", requestData.ToString(), NORMAL, callback);
	}

	public void removeFriend(string frinedAccount, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("friend", frinedAccount);
		callApi("/friend/removeFriend", requestData.ToString(), NORMAL, callback);
	}

	public void replyInvitation(string friendAccount, bool accept, Action<object> callback)
	{
		// The inviting account is sent under "host" together with the accept or decline flag.
		var requestData = new JsonBuilder().add("host", friendAccount).add("accept", accept);
		callApi("/friend/replyInvitation", requestData.ToString(), NORMAL, callback);
	}

	public void getMonthCardBonus(int kind, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("kind", kind);
		callApi("/activities/getMonthCardBonus", requestData.ToString(), NORMAL, callback);
	}

	public void storePurchase(int idx, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("Idx", idx);
		// The key is the capitalised "Idx", unlike the lowercase "idx" used by the other requests
		// here.
		callApi("/store/purchase", requestData.ToString(), NORMAL, callback);
	}

	public void getAccDaysChargePresents(int eventIdx, int days, Action<object> callback)
	{
		// The method takes eventIdx first but adds "days" first. The keys are named, so the
		// argument order is not tied to the key order.
		var requestData = new JsonBuilder().add("days", days).add("eventIdx", eventIdx);
		callApi("/activities/getAccDaysChargePresents", requestData.ToString(), NORMAL, callback);
	}
	
	public void gameCoinExchange(Action<object> callback)
	{
		callApi("/activities/gameCoinExchange", null, NORMAL, callback);
	}

	public void buyLimitedSaleExchange(int eventIdx, int itemIdx, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("eventIdx", eventIdx).add("itemIdx", itemIdx);
		callApi("/activities/itemExchange", requestData.ToString(), NORMAL, callback);
	}

	public void getAccChargePresents(int charge, int eventIdx, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("charge", charge).add("eventIdx", eventIdx);
		callApi("/activities/getAccChargePresents", requestData.ToString(), NORMAL, callback);
	}

	public void getChargeAmountPresents(int charge, int eventIdx, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("charge", charge).add("eventIdx", eventIdx);
		callApi("/activities/getChargeAmountPresents", requestData.ToString(), NORMAL, callback);
	}
	
	public void getAccConsumePresents(int consume, int eventIdx, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("consume", consume).add("eventIdx", eventIdx);
		callApi("/activities/getAccConsumePresents", requestData.ToString(), NORMAL, callback);
	}

	public void acceptInviteCode(string inviteCode, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("inviteCode", inviteCode);
		callApi("/activities/acceptInviteCode", requestData.ToString(), NORMAL, callback);
	}

	public void getInviteCodePresent(int idx, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("idx", idx);
		callApi("/activities/getInviteCodePresent", requestData.ToString(), NORMAL, callback);
	}

	public void getAccDailyLoginPresents(int days, int eventIdx, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("days", days).add("eventIdx", eventIdx);
		callApi("/activities/getAccDailyLoginPresents", requestData.ToString(), NORMAL, callback);
	}

	public void getQuestClearReward(int stageTagID, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("stageTagIdx", stageTagID);
		// The stage tag id is sent under "stageTagIdx", a name shared with
		// getQuestPerfectClearReward.
		callApi("/questList/getQuestClearPresents", requestData.ToString(), NORMAL, callback);
	}

	public void getQuestPerfectClearReward(int stageTagID, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("stageTagIdx", stageTagID);
		callApi("/questList/getPerfectQuestClearPresents", requestData.ToString(), NORMAL, callback);
	}

	public void requireRecommendSale(Action<object> callback)
	{
		callApi("/recommendation/require", null, NORMAL, callback);
	}

	public void getRecommendSale(Action<object> callback)
	{
		callApi("/recommendation", null, NORMAL, callback);
	}

	public void buyRecommendSale(int ServerIdx, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("idx", ServerIdx);
		// ServerIdx is sent under the lowercase key "idx".
		callApi("/recommendation/buy", requestData.ToString(), NORMAL, callback);
	}

	public void getExpRecommendSale(int ServerIdx, bool bDouble, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("idx", ServerIdx).add("double", bDouble);
		// bDouble is sent as "double" next to the same idx as buyRecommendSale.
		callApi("/recommendation/getExp", requestData.ToString(), NORMAL, callback);
	}
	
	public void buyQuestRemainTimes(int stageIdx, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("stageIdx", stageIdx);
		callApi("/questList/buyQuestRemainTimes", requestData.ToString(), NORMAL, callback);
	}

	public void buyStoreItem(int shopInfoIdx, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("shopInfoIdx", shopInfoIdx);
		callApi("/store/buyStoreItem", requestData.ToString(), NORMAL, callback);
	}

	// PVP
	public void getPVPRankList(Action<object> callback)
	{
		callApi("/PVP/getPVPRankList", null, NORMAL, callback);
	}
	
	public void getPVPPlayerTeamInfo(string targetAccount, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("targetAccount", targetAccount);
		callApi("/PVP/getPVPPlayerTeamInfo", requestData.ToString(), NORMAL, callback);
	}

	public void getPVPPlayerTeamEquipments(string targetAccount, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("targetAccount", targetAccount);
		callApi("/PVP/getPVPPlayerTeamEquipments", requestData.ToString(), NORMAL, callback);
	}

	public void enterPVP(string targetAccount, int targetRank, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("targetAccount", targetAccount).add("targetRank", targetRank);
		callApi("/PVP/enterPVP", requestData.ToString(), NORMAL, callback);
	}
	
	public void exitPVP(bool win, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("win", win);
		callApi("/PVP/exitPVP", requestData.ToString(), NORMAL, callback);
	}

	public void getPVPDailyScorePresents(int score, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("score", score);
		callApi("/PVP/getPVPDailyScorePresents", requestData.ToString(), NORMAL, callback);
	}

	public void getPVPLastFinalRankPresents(int index, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("idx", index);
		callApi("/PVP/getPVPLastFinalRankPresents", requestData.ToString(), NORMAL, callback);
	}

	public void getPVPLastFinalRank(Action<object> callback)
	{
		callApi("/PVP/getPVPLastFinalRank", null, NORMAL, callback);
	}

	public void getPVPRankPresents(int rank, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("rank", rank);
		callApi("/PVP/getPVPRankPresents", requestData.ToString(), NORMAL, callback);
	}
	
	public void getPVPReportList(Action<object> callback)
	{
		callApi("/PVP/getPVPReportList", null, NORMAL, callback);
	}

    // Item
    public void itemUse(int itemSerial, Action<object> callback)
    {
        var requestData = new JsonBuilder().add( "item", itemSerial );
        callApi("/item/commonUse", requestData.ToString(), NORMAL, callback);
    }
    
    public void itemChestUse(int itemSerial, Action<object> callback)
    {
        var requestData = new JsonBuilder().add( "chest", itemSerial );
        // Opens a chest without a key. The overload below adds "key" to the same path.
        callApi("/item/chestUse", requestData.ToString(), NORMAL, callback);
    }
    
    public void itemChestUse(int itemSerial, int keySerial, Action<object> callback)
    {
        // Same path as the one-argument overload, with the key serial added under "key".
        var requestData = new JsonBuilder().add("chest", itemSerial).add ("key", keySerial);
        callApi("/item/chestUse", requestData.ToString(), NORMAL, callback);
    }

    /// <summary>
    /// Builds a "sellList" of {serial, amount} objects taken from ItemGroup.ID and ItemGroup.Num.
    /// </summary>
    public void itemSell(List<ItemGroup> sellList, Action<object> callback)
    {
        JsonBuilder builder = new JsonBuilder();

        builder.startDictionary();

        builder.startList("sellList");
        // Unlike updateItems, no entry is filtered, so a null ItemGroup throws and an entry with
        // amount 0 is still sent.
        foreach (ItemGroup data in sellList)
        {

            builder.startDictionary()
                .add("serial", data.ID)
                .add("amount", data.Num)
            .endDictionary();
        }
        builder.endList();
        
        callApi("/item/sell", builder.ToString(), NORMAL, callback);
    }

    public void itemDecompose(int[] list, Action<object> callback)
    {
		// The whole array of item serials goes in one request under "list".
		var requestData = new JsonBuilder().add("list", list );
        callApi("/item/decompose", requestData.ToString(), NORMAL, callback);
    }

    public void itemCombine(int id, Action<object> callback)
    {
        var requestData = new JsonBuilder().add( "item", id );
        // itemCombine, cardCombine and stageCombine all send the id under "item" and differ only
        // in path.
        callApi("/combine/item", requestData.ToString(), NORMAL, callback);
    }

    public void cardCombine(int id, Action<object> callback)
    {
        var requestData = new JsonBuilder().add( "item", id );
        callApi("/combine/card", requestData.ToString(), NORMAL, callback);
    }
    
    public void stageCombine(int id, Action<object> callback)
    {
        var requestData = new JsonBuilder().add( "item", id );
        callApi("/combine/stage", requestData.ToString(), NORMAL, callback);
    }
    
    public void cardbookRequire(Action<object> callback)
    {
        callApi("/cardbook", null, NORMAL, callback);
    }
    
    public void cardbookReward(uint point, Action<object> callback)
    {
        // point is unsigned here, while every other numeric field in this file is int.
        var requestData = new JsonBuilder().add( "point", point );
        callApi( "/cardbook/reward", requestData.ToString(), NORMAL, callback );
    }

	public void getInfiniteBattleRankingList(Action<object> callback)
	{
		callApi("/InfiniteBattle/getRankingList", null, NORMAL, callback);
	}
	
	public void getRankingListYesterday(Action<object> callback)
	{
		callApi("/InfiniteBattle/getRankingListYesterday", null, NORMAL, callback);
	}

	public void buyBuffEffect(int id, Action<object> callback)
	{
		var requestData = new JsonBuilder().add( "id", id );
		callApi( "/InfiniteBattle/buyBuffEffect", requestData.ToString(), NORMAL, callback );
	}

	public void enterBattle(int difficulity, Action<object> callback)
	{
		var requestData = new JsonBuilder().add( "difficulity", difficulity );
		// The key is spelled "difficulity", taken from the parameter name. Changing the spelling
		// changes the key that is sent.
		callApi( "/InfiniteBattle/enterBattle", requestData.ToString(), NORMAL, callback );
	}

	public void exitBattle(bool win, Action<object> callback)
	{
		var requestData = new JsonBuilder().add( "win", win );
		callApi( "/InfiniteBattle/exitBattle", requestData.ToString(), NORMAL, callback );
	}

	public void getExtraReward(Action<object> callback)
	{
		callApi("/InfiniteBattle/getExtraReward", null, NORMAL, callback);
	}

	public void getMyRank(Action<object> callback)
	{
		callApi("/InfiniteBattle/getMyRank", null, NORMAL, callback);
	}

	public void getTransferSetting(Action<object> callback)
	{
		// Fetches with no body from the same path that setTransferSetting posts a password to.
		callApi ("/transfer/setting", null, NORMAL, callback);
	}

	public void setTransferSetting(string password, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("password", password);
		callApi ("/transfer/setting", requestData.ToString(), NORMAL, callback);
	}
	
	public void getTransferAccInfo(string transferCode, string transferPWD, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("transferCode", transferCode).add("transferPWD", transferPWD);
		callApi ("/transfer/getAccInfo", requestData.ToString (), NORMAL, callback);
	}

	public void setTransferAccInfo(string token, string rawId, string transferCode, string transferPWD, Action<object> callback)
	{
        // Carries the same token, rawId and device fields as login, plus the transfer code and
        // password.
        var requestData = new JsonBuilder().add( "token", token ).add("rawId", rawId).add("transferCode", transferCode).add("transferPWD", transferPWD).add( "device", AlmeRexUtil.deviceInfo );
		callApi ("/transfer", requestData.ToString (), NORMAL, callback);
	}

	public void clearQuestInstantly(int stageID, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("stageId", stageID);
		callApi("/questList/ClearQuestInstantly", requestData.ToString(), NORMAL, callback);
	}

	public void eatChicken(Action<object> callback)
	{
		callApi ("/activities/eatChickenToday", null, NORMAL, callback);
	}

	public void getGiftCodePrecents(string giftCode, Action<object> callback)
	{
		var requestData = new JsonBuilder().add("giftCode", giftCode);
		callApi ("/activities/getGiftCodePresents", requestData.ToString (), NORMAL, callback);
	}

	public void buySP(Action<object> callback)
	{
		callApi ("/store/buySP", null, NORMAL, callback);
	}
	
	public void buyPVPTimes(Action<object> callback)
	{
		callApi ("/store/buyPVPTimes", null, NORMAL, callback);
	}
	
	public void buyExploreTimes(Action<object> callback)
	{
		callApi ("/store/buyExploreTimes", null, NORMAL, callback);
	}
	
	public void accountBinding(LoginType type, string token, string rawId, Action<object> callback)
	{
		// Mirrors login's first three fields but sends no device info.
		var requestData = new JsonBuilder().add( "loginType", (int)type ).add( "token", token ).add( "rawId", rawId );
		callApi( "/binding", requestData.ToString(), NORMAL, callback );
	}
	
	public void getStoreInfo(Action<object> callback)
	{
		callApi ("/store/info", null, NORMAL, callback);
	}

	/// <summary>
	/// Copies each key/value pair of verificationData into the body as a top-level string field. An
	/// empty dictionary produces a body with no fields.
	/// </summary>
	public void verifyPurchase(Dictionary<string, string> verificationData, bool mute, Action<object> callback)
	{
		JsonBuilder requestData = new JsonBuilder ();

		foreach (KeyValuePair<string, string> entry in verificationData)
		 {
			requestData.add(entry.Key, entry.Value);
		}

		// mute chooses the retry count. For example, mute true sends NEVER (0) and mute false
		// sends NORMAL (3).
		callApi ("/store/verifyPurchase", requestData.ToString (), mute ? NEVER : NORMAL, callback);
	}

	public void requestShipUpdateItem(Action<object> callback)
	{
		// Sends no body. The result reaches the callback through the same post path as every other
		// request.
		callApi ("/ship/requestUpdateItem", null, NORMAL, callback);
	}
}
