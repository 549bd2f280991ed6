/*
 * Runs the ship screen, which shows either the player's ships or all ships depending on
 * m_showMyShips. CreateShowData makes one instance under "UI Root" and reuses it afterwards. Awake
 * gives View the preload coroutine, which loads the background, the effect prefabs and the
 * upgrade-item icon, then tells myShipRoot which list to load. Start wires myShipRoot callbacks
 * and the player-change handler, then runs the tutorial check. When the selected ship changes,
 * either the owned panel (level, exp, board button) or the unowned panel (unlock conditions, buy
 * button) is shown. The board, upgrade and buy buttons call the server and update labels and
 * effects from the reply.
 */
#define ENABLE_LOG
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public	class ShipUI : MonoBehaviour
{
	public UILabel shipName;
	public UITexture shipItemIcon;
	public UILabel shipItemNum;
	public UILabel lvLabel;
	public UISprite expBar;
	public UILabel expLabel;
	public GameObject boardBtn;
	public UIButton boardUIBtn;
	public UILabel borarBtnLabel;
	public GameObject updateBtn;
	public GameObject myShipInfo;
	public UILabel[] conditionLabels;
	
	public GameObject buyBtn;
	public UIButton buyUIBtn;
	public UILabel buyBtnLabel;
	public GameObject notMyShipInfo;

	public ShipRoot myShipRoot;
	
	private NewbieObject _newbieObject;

	private AnimFinishDestory myAnimFinishDestory;
	
	/// <summary>
	/// Total count of item 10503003 the player holds. It stays -1 until RecalculateShipItemNum
	/// first runs, and OnUpdateBtnClicked refuses to upgrade while it is 0 or less.
	/// </summary>
	private int totalShipItemNum = -1;
	
	private static readonly string UPDATE_SUCCESS_EFFECT_NAME = "UpdateSuccess";
	private static readonly string UPDATE_SUCCESS2_EFFECT_NAME = "UpdateSuccess2";
	private static readonly string UPDATE_SUCCESS3_EFFECT_NAME = "UpdateSuccess3";
	private static readonly string BUY_SHIP_SUCCESS_EFFECT_NAME = "BuyShipSuccess";
	
	private static readonly string FX_SUCCESS_01_EFFECT_NAME = "FX_Success_01";
	private static readonly string FX_SUCCESS_02_EFFECT_NAME = "FX_Success_02";
	private static readonly string FX_SUCCESS_03_EFFECT_NAME = "FX_Success_03";
	private static readonly string FX_BUY_BOAT_01_EFFECT_NAME = "FX_Buyboat_01";
	
	private UIButton updateUIBtn;
	View view;
	/// <summary>
	/// The single instance handed out by CreateShowData. Later calls reuse it instead of creating
	/// another screen.
	/// </summary>
	private static ShipUI m_controller;
	
	/// <summary>
	/// Set by CreateShowData and read once, at the end of preload, to pick which ship list
	/// myShipRoot loads.
	/// </summary>
	public bool m_showMyShips;
	
	GameObject updateSuccessEffectPrefab;
	GameObject updateSuccessEffect2Prefab;
	GameObject updateSuccessEffect3Prefab;
	GameObject buyShipSuccessEffectPrefab;
	
	GameObject fxSuccess01EffectPrefab;
	GameObject fxSuccess02EffectPrefab;
	GameObject fxSuccess03EffectPrefab;
	GameObject fxBuyBoat01EffectPrefab;
	
	// Use this for initialization
	void Awake ()
	{
		updateUIBtn = updateBtn.GetComponent<UIButton>();
		// Calling preload() here only builds the enumerator; no preload code runs until View
		// advances it.
		view = new View(gameObject,GlobalString.Button_Ship, null, preload());
		view.OnShow += OnShow;
		
		_newbieObject = this.gameObject.GetComponent<NewbieObject>();
	}
	
	void OnShow()
	{
		gameObject.SetActive(true);
	}

	IEnumerator preload()
	{
		CallbackGroup group = new CallbackGroup()
			.add(AssetLoader.loadUiBackground, "BG_for_UI", (Texture2D t)=>{return t;});
		
		LoadEffects(group);
		
		// This item ID is the same one RecalculateShipItemNum counts and DoInit shows as the
		// upgrade-item icon.
		ItemData data = DataStore.GetItemData(10503003);
		string path = ResourceMgr.GetIconTexturePath(ResourceMgr.IconKind.IK_PROP, data.Icon);
		group.add(AssetLoader.loadTexture, path, data.Icon, (Texture2D t)=>{return t;});
		IEnumerator wait = AssetLoader.waitGroupComplete(group);
		while(wait.MoveNext())
		{
			yield return wait.Current;
		}
		
		// Reads m_showMyShips from the component a frame later, so a value set by CreateShowData
		// after creation still picks the list even when every asset was cached.
		yield return null;
		ShipUI controller = Util.getComponent<ShipUI>(gameObject);
		if(controller != null)
		{
			if(controller.m_showMyShips)
			{
				controller.myShipRoot.LoadMyShipDatas();
			}else
			{ 
				controller.myShipRoot.LoadAllShipDatas();
			}
		} 
	}
	
	void LoadEffects(CallbackGroup group)
	{
		// Each callback stores its loaded prefab in a field and returns it. The upgrade and buy
		// reply handlers later pass these fields to EffectManager.CreateEffect.
		group.add(AssetLoader.loadEffect, UPDATE_SUCCESS_EFFECT_NAME, (GameObject obj)=>{return updateSuccessEffectPrefab = obj;});
		group.add(AssetLoader.loadEffect, UPDATE_SUCCESS2_EFFECT_NAME, (GameObject obj)=>{return updateSuccessEffect2Prefab = obj;});
		group.add(AssetLoader.loadEffect, UPDATE_SUCCESS3_EFFECT_NAME, (GameObject obj)=>{return updateSuccessEffect3Prefab = obj;});
		group.add(AssetLoader.loadEffect, BUY_SHIP_SUCCESS_EFFECT_NAME, (GameObject obj)=>{return buyShipSuccessEffectPrefab = obj;});
		group.add(AssetLoader.loadEffect, FX_SUCCESS_01_EFFECT_NAME, (GameObject obj)=>{return fxSuccess01EffectPrefab= obj;});
		group.add(AssetLoader.loadEffect, FX_SUCCESS_02_EFFECT_NAME, (GameObject obj)=>{return fxSuccess02EffectPrefab= obj;});
		group.add(AssetLoader.loadEffect, FX_SUCCESS_03_EFFECT_NAME, (GameObject obj)=>{return fxSuccess03EffectPrefab= obj;});
		group.add(AssetLoader.loadEffect, FX_BUY_BOAT_01_EFFECT_NAME, (GameObject obj)=>{return fxBuyBoat01EffectPrefab = obj;});
	}
	
	public IEnumerator Init()
	{
		CallbackGroup group = new CallbackGroup();
		ItemData data = DataStore.GetItemData(10503003);
		string path = ResourceMgr.GetIconTexturePath(ResourceMgr.IconKind.IK_PROP, data.Icon);
		group.add(AssetLoader.loadTexture, path, "empty_item", (Texture2D texture) => { return texture; });
		IEnumerator wait = AssetLoader.waitGroupComplete(group);
		while(wait.MoveNext())
		{
			yield return wait.Current;
		}
	}

	
	// Use this for initialization
	void Start()
	{
		// Only calendar dates are compared, so two times on the same day, such as 00:01 and 23:59,
		// skip the request. DoInit runs first on both paths, so the screen is wired at once. On
		// the request path, RunNewbie waits for the server reply, whatever its result.
		if(Util.longToDateTime(DataStore.serverTime).Date != DataStore.player.LastGotShipItemDateTime.Date)
		{
			DoInit();
			ServerProxy.requestShipUpdateItem((Result result) =>
			{
				RunNewbie();
			});
		}else
		{
			DoInit();
			RunNewbie();
		}
	}
	
	void DoInit()
	{
		myShipRoot.onShipClickedCallBack = OnShipClicked;
		myShipRoot.onChangeShipCallBack = OnChangeShip;
		myShipRoot.setBackground("BG_for_UI");
		RecalculateShipItemNum();
		
		ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, 10503003, shipItemIcon);
		
		// Paired with the removal in OnDestroy, so that this handler is not left on the player's
		// change event after the object is destroyed.
		DataStore.player.onChanged += OnPlayerInfoChged;
	}
	
	void RunNewbie()
	{
		NewbieView.RunAndCheckNewbie(NewbieUIKind.ShipSystemUI, _newbieObject, false, false);
	}
	
	void OnDestroy()
	{
		DataStore.player.onChanged -= OnPlayerInfoChged;
	}
	
	void OnPlayerInfoChged()
	{
		RecalculateShipItemNum();
		ResetCurrentShipLVAndExp();
	}
	
	/// <summary>
	/// When an instance already exists, only the flag changes. It affects which list is shown only
	/// if preload has not yet reached its last step. Returns null when the prefab cannot be loaded
	/// or instantiated.
	/// </summary>
	public static ShipUI CreateShowData(bool showMyShips)
	{
		if(m_controller != null)
		{
			m_controller.m_showMyShips = showMyShips;
			return m_controller;
		}
		GameObject root = GameObject.Find("UI Root");
		GameObject prefab = Resources.Load("UI/ShipUI/ShipUI") as GameObject;
		if(prefab == null)
		{
			Util.LogError("could not load ShipUI prefab");
			return null;
		}
		GameObject obj = NGUITools.AddChild(root, prefab);
		if(obj == null)
		{
			Util.LogError("could not instantiate ShipUI");
			return null;
		}
		m_controller = obj.GetComponent<ShipUI>();
		m_controller.m_showMyShips = showMyShips;
		return m_controller;
	}
	
	/// <summary>
	/// Sums Num over every inventory entry with ID 10503003, so stacks of 3 and 2 give 5.
	/// </summary>
	void RecalculateShipItemNum()
	{
		totalShipItemNum = 0;
		foreach (KeyValuePair<int, ItemInfo> kv in DataStore.player.Items)
		{
			ItemInfo item = kv.Value;
			if (item.ID == 10503003)
			{
				totalShipItemNum += item.Num;
			}
		}
		shipItemNum.text = totalShipItemNum.ToString();
	}
	
	void OnChangeShip(ShipData data)
	{
		if(DataStore.player.HasShip(data.ID))
		{
			ShowMyShipInfo(data);
		}else
		{
			ShowNotMyShipInfo(data);
		}
	}
	
	void ShowMyShipInfo(ShipData data)
	{
		notMyShipInfo.SetActive(false);
		myShipInfo.SetActive(true);
		
		PlayerInfo player = DataStore.player;
		ShipInfo shipInfo = player.GetShip(data.ID);

		ShowMyShipInfoBase(shipInfo, player);
	}
	
	void ShowMyShipInfo(ShipInfo shipInfo)
	{
		notMyShipInfo.SetActive(false);
		myShipInfo.SetActive(true);
		
		ShowMyShipInfoBase(shipInfo, DataStore.player);
	}
	
	void ShowMyShipInfoBase(ShipInfo shipInfo, PlayerInfo player)
	{
		ReSetLVAndExp(shipInfo);
		
		// The active ship cannot be boarded again, so its button is disabled and labelled as the
		// unboard text.
		if(shipInfo.Index == player.ActiveShip)
		{
			borarBtnLabel.text = GlobalString.TextUnBoard;
			boardUIBtn.isEnabled = false;
		}else
		{
			borarBtnLabel.text = GlobalString.TextBoard;
			boardUIBtn.isEnabled = true;
		}
	}
	
	/// <summary>
	/// Below level 10 the bar's maximum is the table entry for the current level; at level 3 with
	/// Exp 40 and Exp[2] = 100, the bar is 0.4 full and the label reads "40/100". At level 10 or
	/// above the maximum is the current Exp itself. Level must be at least 1, because it indexes
	/// Exp[Level-1].
	/// </summary>
	void ReSetLVAndExp(ShipInfo shipInfo)
	{
		shipName.text = shipInfo.shipData.Name;
		lvLabel.text = shipInfo.Level.ToString();
		ShipExpData shipExpData = DataStore.GetShipExpData(shipInfo.shipData.ExpId);
		int maxExpValue = shipInfo.Exp;
		if(shipInfo.Level < 10)
		{
			maxExpValue = shipExpData.Exp[shipInfo.Level-1];
		}
		
		expBar.fillAmount = (float)shipInfo.Exp/(float)maxExpValue;
		expLabel.text = string.Format("{0}/{1}", shipInfo.Exp, maxExpValue);
	}
	
	/// <summary>
	/// The selected ship may not be owned, and then GetShip gives null and the panel is left as it
	/// is.
	/// </summary>
	void ResetCurrentShipLVAndExp()
	{
		ShipData data = myShipRoot.GetCurrentShipData();
		ShipInfo shipInfo = DataStore.player.GetShip(data.ID);
		if(shipInfo != null)
		{
			ReSetLVAndExp(shipInfo);
		}
	}

	/// <summary>
	/// Condition labels beyond the ship's condition count are hidden. The buy button is enabled
	/// only when every shown condition passes, each shown in green when met and red when not.
	/// </summary>
	void ShowNotMyShipInfo(ShipData data)
	{
		myShipInfo.SetActive(false);
		notMyShipInfo.SetActive(true);
		
		shipName.text = data.Name;
		
		bool conditionPass = true;
		for(int i = 0 ; i < conditionLabels.Length ; i++)
		{
			if(i < data.unlockConditions.Length)
			{
				conditionLabels[i].gameObject.SetActive(true);
				ShipUnlockCondition unlockCondition = data.unlockConditions[i];
				conditionLabels[i].text = GetUnLockConditionString(unlockCondition.ConditionID, unlockCondition.ConditionVal);
				if(CheckUnLockCondition(unlockCondition.ConditionID, unlockCondition.ConditionVal))
				{
					conditionLabels[i].color = Color.green; 
				}else
				{
					conditionLabels[i].color = Color.red;
					conditionPass = false;
				}
			}else
			{
				conditionLabels[i].gameObject.SetActive(false);
			}
		}
		
		buyUIBtn.isEnabled = conditionPass;
		if(conditionPass)
		{
			buyBtnLabel.color = Color.white;
		}else
		{
			buyBtnLabel.color = Color.gray;
		}
	}
	
	/// <summary>
	/// Builds the label text for one unlock condition. Types not listed here give an empty string.
	/// </summary>
	string GetUnLockConditionString(eUnlockConditionType conditionID, int conditionValue)
	{
		string resultStr = string.Empty;
		switch(conditionID)
		{
		case eUnlockConditionType.UCT_PLAYER_LEVEL:
			App.playSound(AudioBox.instance.Error01Sound);
			resultStr = string.Format(GlobalString.Text_LevelNeedsToBe, conditionValue);
			break;
		case eUnlockConditionType.UCT_GAME_COIN:
			resultStr = string.Format(GlobalString.Text_ConsumeCoin, GlobalString.GameCoin, conditionValue);
			break;
		case eUnlockConditionType.UCT_PIRVATE_COIN:
			resultStr = string.Format(GlobalString.Text_ConsumeCoin, GlobalString.PirateCoin, conditionValue);
			break;
		case eUnlockConditionType.UCT_CONSUME_ITEM:
			ItemData itemData = DataStore.GetItemData(conditionValue);
			resultStr = string.Format(GlobalString.Text_ConsumeItem, itemData.Name);
			break;
		case eUnlockConditionType.UCT_CLEAR_STAGE:
			QuestStageData stageData = DataStore.GetQuestStageData(conditionValue);
			resultStr = string.Format(GlobalString.Text_ClearStage, stageData.Name);
			break;
		}
		return resultStr;
	}
	
	/// <summary>
	/// Reads only DataStore.player. An item condition passes as soon as any inventory entry has
	/// that item ID, whatever its Num. Unlisted condition types return false.
	/// </summary>
	public static bool CheckUnLockCondition(eUnlockConditionType conditionID, int conditionValue)
	{
		bool passedCondition = false;
		switch(conditionID)
		{
		case eUnlockConditionType.UCT_PLAYER_LEVEL:
			if(DataStore.player.Level >= conditionValue)
			{
				passedCondition = true;
			}
			break;
		case eUnlockConditionType.UCT_GAME_COIN:
			if(DataStore.player.GameCoin >= conditionValue)
			{
				passedCondition = true;
			}
			break;
		case eUnlockConditionType.UCT_PIRVATE_COIN:
			if(DataStore.player.PirateCoin >= conditionValue)
			{
				passedCondition = true;
			}
			break;
		case eUnlockConditionType.UCT_CONSUME_ITEM:
			Dictionary<int, ItemInfo>.Enumerator itemEnum = DataStore.player.Items.GetEnumerator();
			while(itemEnum.MoveNext())
			{
				ItemInfo data = itemEnum.Current.Value;
				if(data.ID == conditionValue)
				{
					passedCondition = true;
					break;
				}
			}
			break;
		case eUnlockConditionType.UCT_CLEAR_STAGE:
			passedCondition = DataStore.player.HadClearedStage(conditionValue);
			break;
		}
		return passedCondition;	
	}
	
	/// <summary>
	/// For a ship the player does not own, the detail page is shown at level 1.
	/// </summary>
	void OnShipClicked(ShipData data)
	{
		ShipDetailPage page = ShipDetailPage.CreateShowData();
		ShipInfo shipInfo = DataStore.player.GetShip(data.ID);
		if(shipInfo != null)
		{
			page.ShowDetail(data, shipInfo.Level);
		}else
		{
			page.ShowDetail(data, 1);
		}
	}
	
	/// <summary>
	/// Only an owned ship can be boarded. On success the button takes the already-boarded state,
	/// and in tutorial chapter 18 the tutorial moves to its next step.
	/// </summary>
	public void OnBoardBtnClicked(GameObject obj)
	{
		App.playSound(AudioBox.instance.Put01Sound);
		PlayerInfo player = DataStore.player;
		ShipData data = myShipRoot.GetCurrentShipData();
		if(!player.HasShip(data.ID))
		{
			return;
		}
		
		ServerProxy.takeShip(data.ID, (Result result) =>
		{
			if(result == Result.SUCCESS)
			{
				borarBtnLabel.text = GlobalString.TextUnBoard;
				boardUIBtn.isEnabled = false;
				if(NewbieView.Instance.Presenter.Chapter == 18)
				{
					NewbieView.RenewChapterStep();
					NewbieView.RunAndCheckNewbie(NewbieUIKind.ShipSystemUI, _newbieObject, false, true);
				}
			}else
			{
				Debug.Log("Error = " + result);
			}
		});
	}
	
	/// <summary>
	/// Hides this screen and opens the store on its store tab. It is used as the OK action of the
	/// not-enough-items message.
	/// </summary>
	void ShowStorePage()
	{
		gameObject.SetActive(false);
		StoreView.Create(false);
		StoreView.Instance.DoStoreTab();	
	}
	
	/// <summary>
	/// Upgrade flow: with no upgrade items, a message box offers the store; at level 10 the
	/// max-level message is shown. Otherwise the button is disabled until OnUpdateEffectEnd runs,
	/// which happens when the success effect reports it was killed, or at once on a failure other
	/// than ERR_HANDLED.
	/// </summary>
	public void OnUpdateBtnClicked(GameObject obj)
	{ 
	    if(totalShipItemNum <= 0)
		{
			App.playSound(AudioBox.instance.Error01Sound);
			SimpleMsgBox.ShowMsg(GlobalString.Msg_NotEnoughItems,
				ShowStorePage,
				null,
				SimpleMsgBox.eMsgStyle.MS_OK_CANCEL
				);
			return;
		}
		PlayerInfo player = DataStore.player;
		ShipData data = myShipRoot.GetCurrentShipData();
		ShipInfo shipInfo = player.GetShip(data.ID);
		if(shipInfo != null)
		{
		    if(shipInfo.Level == 10)
			{
				App.playSound(AudioBox.instance.Error01Sound);
				SimpleMsgBox.ShowMsg(GlobalString.Text_MaxLevel);
				return;
			}	

			if(updateUIBtn != null)
			{
				updateUIBtn.isEnabled = false;
			}
			
			App.playSound(AudioBox.instance.Magic01Sound);

			ServerProxy.refitShip(data.ID, (Result result, eSHIP_UPDATE_RESULT updateResult) =>
			{
				if(result == Result.SUCCESS)
				{
					myShipRoot.PlayCurrentShipStrengthenSuccess();
					
					GameObject effect = null;
					// The reply's result tier picks which pair of effects is played: one under the
					// owned-ship panel and one under this screen.
					switch(updateResult)
					{
					case eSHIP_UPDATE_RESULT.SUCCESS:
						effect = EffectManager.CreateEffect(updateSuccessEffectPrefab, myShipInfo);
						EffectManager.CreateEffect(fxSuccess01EffectPrefab, gameObject);
						break;
					case eSHIP_UPDATE_RESULT.BIG_SUCCESS:
						effect = EffectManager.CreateEffect(updateSuccessEffect2Prefab, myShipInfo);
						EffectManager.CreateEffect(fxSuccess02EffectPrefab, gameObject);
						break;
					case eSHIP_UPDATE_RESULT.SUPER_SUCCESS:
						effect = EffectManager.CreateEffect(updateSuccessEffect3Prefab, myShipInfo);
						EffectManager.CreateEffect(fxSuccess03EffectPrefab, gameObject);
						break;
					}
					
					if(effect != null)
					{
						// Kept in a field so that OnUpdateEffectEnd can remove its own handler
						// from this component.
						myAnimFinishDestory = effect.GetComponent<AnimFinishDestory>();
						myAnimFinishDestory.OnEffectKilled += OnUpdateEffectEnd;
					}
				}else if(result != Result.ERR_HANDLED)
				{
					OnUpdateEffectEnd();
				}
			});
		}
	}
	
	/// <summary>
	/// Removes itself from the effect's kill event so it is not called again, then re-enables the
	/// upgrade button.
	/// </summary>
	void OnUpdateEffectEnd()
	{
		if(myAnimFinishDestory != null)
		{
			myAnimFinishDestory.OnEffectKilled -= OnUpdateEffectEnd;
		}
			
		if(updateUIBtn != null)
		{
			updateUIBtn.isEnabled = true;
		}
	}

	/// <summary>
	/// Every unlock condition is checked on the client first, and the method returns without a
	/// message if any fails. Coins and items are then deducted locally before buyShip is sent. In
	/// tutorial chapter 12, a successful buy moves the tutorial to its next step.
	/// </summary>
	public void OnBuyBtnClicked()
	{
		App.playSound(AudioBox.instance.Buy01Sound);
		PlayerInfo player = DataStore.player;
		ShipData data = myShipRoot.GetCurrentShipData();
		foreach(ShipUnlockCondition unlockConditions in data.unlockConditions)
		{
			if(!CheckUnLockCondition(unlockConditions.ConditionID, unlockConditions.ConditionVal))
			{
				return;
			}
		}
		
		foreach(ShipUnlockCondition unlockConditions in data.unlockConditions)
		{
			ConsumeSomethingToBuyShip(unlockConditions.ConditionID, unlockConditions.ConditionVal);
		}
		
		ServerProxy.buyShip(data.ID, (Result result, ShipInfo resultValue) =>
		{
			if(result == Result.SUCCESS)
			{
				App.playSound(AudioBox.instance.Buy02Sound);
				if(resultValue != null)
				{
					ShowMyShipInfo(resultValue);
				}
				EffectManager.CreateEffect(buyShipSuccessEffectPrefab, myShipRoot.gameObject);
				EffectManager.CreateEffect(fxBuyBoat01EffectPrefab, gameObject);
				
				if(NewbieView.Instance.Presenter.Chapter == 12)
				{
					NewbieView.RenewChapterStep();
					NewbieView.RunAndCheckNewbie(NewbieUIKind.ShipSystemUI, _newbieObject, false, true);
				}
				
			}else if(result != Result.ERR_HANDLED)
			{
				CentralMsg.ShowMsg(GlobalString.Text_BuyFailed, null);
			}
		});
	}
	
	/// <summary>
	/// Level and stage conditions consume nothing. An item condition removes one of the item whose
	/// ID is the condition value, and coin conditions subtract the value cast to uint.
	/// </summary>
	void ConsumeSomethingToBuyShip(eUnlockConditionType conditionID, int conditionValue)
	{
		PlayerInfo player = DataStore.player;
		switch(conditionID)
		{
		case eUnlockConditionType.UCT_GAME_COIN:
			player.MinusGameCoin((uint)conditionValue);
			break;
		case eUnlockConditionType.UCT_PIRVATE_COIN:
			player.MinusPirateCoin((uint)conditionValue);
			break;
		case eUnlockConditionType.UCT_CONSUME_ITEM:
			player.DelItemByID(conditionValue, 1);
			break;
		}
	}
}
