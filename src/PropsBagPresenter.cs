/*
 * Drives a three-tab item bag view (props, materials, sell) by pulling lists from the repository
 * and player state, sending use, combine and sell requests through ServerProxy, and redrawing the
 * current tab when a request succeeds. Init waits for the background texture, configures the view,
 * then runs OnShow on the next frame. Using an item branches on its category: props need a
 * recovery function and a daily use check, and lucky bags and keys look for their matching key or
 * chest among owned items. On the sell tab, SelectAct must run before AmountOkAct, because it
 * stores the row, list index and item that the amount dialog's callback acts on; chosen items and
 * running totals stay in step until ClearSellList resets them.
 */
using System;
using System.Collections;
using System.Collections.Generic;


using UnityEngine;


public class PropsBagPresenter
{
	private IPropsRepository repository;
	private IBagCommonView view;

	/// <summary>
	/// Starts at the enum's zero member until ChangeTab sets it.
	/// </summary>
	private PropsBagTabKind mCurTabKind;

	/// <summary>
	/// Running totals for the sell selection; SetTotalPriceAmount changes them by deltas, so they
	/// match mDisassemGroup only while every change goes through it.
	/// </summary>
	private int mTotalAmount;
	private int mTotalSellPrice;

	/// <summary>
	/// Set when a stage combine succeeds and read later by DoGoToStageAct from the confirm dialog's
	/// callback.
	/// </summary>
	private int mCombineStageID;

	/// <summary>
	/// Row object from the most recent SelectAct; SetDisassembleCheckBox updates this row, not one
	/// looked up by serial.
	/// </summary>
	private PropDisassembleObj target;

	private class SellData
	{
		public ItemInfo Info;
		public int Num;
		public SellData( ItemInfo info, int num )
		{
			Info = info;
			Num = num;
		}
	}
	/// <summary>
	/// Holds at most one entry per serial, because AddSellList updates an existing entry in place.
	/// </summary>
	List<SellData> mDisassemGroup = new List<SellData>();
	/// <summary>
	/// List index found during SelectAct; -1 means the item was not yet selected when the dialog
	/// opened.
	/// </summary>
	int mCurIdx = -1;
	ItemInfo mCurItemInfo = new ItemInfo();


	public PropsBagPresenter( IBagCommonView view ) : this( view, new PropsRepository() )
	{
	}

	public PropsBagPresenter( IBagCommonView view, IPropsRepository repository )
	{
		this.view = view;
		this.repository = repository;
	}

	/// <summary>
	/// Polls each frame until the loader callback sets the flag, then waits one more frame before
	/// setting up the view.
	/// </summary>
	public IEnumerator Init()
	{
		bool backgrooundLoaded = false;
		AssetLoader.loadUiBackground( "UI_bg_items", ( texture ) =>
		{
			backgrooundLoaded = true;
		} );
		while ( !backgrooundLoaded )
			yield return null;
		yield return null;
		this.view.SetTitle( GlobalString.Button_ItemBackpack );
		this.view.SetTabLbl( GlobalString.Props, GlobalString.Material, GlobalString.Sell );
		this.view.ChangeBackground( "UI_bg_items" );
		this.view.CreateAmountUI();
		this.view.SetSellSelectRankBtn( false );

		App.runAtNextFrame( this.OnShow );
	}

	public void OnShow()
	{
		OnNumInfoChange();
		ShowCurTab();
		view.SetTabRemind( false, RemindManager.instance.CheckAllPropsMaterialRemind() );
	}

	/// <summary>
	/// The int is turned into the enum through its string form; a number with no matching member
	/// matches no case in ShowCurTab, so nothing is redrawn.
	/// </summary>
	public void ChangeTab( int tabkind )
	{
		mCurTabKind = (PropsBagTabKind)Enum.Parse( typeof( PropsBagTabKind ), tabkind.ToString() );
		ShowCurTab();
	}

	public void ShowCurTab()
	{
		switch ( mCurTabKind )
		{
		case PropsBagTabKind.Prop:
			this.view.SetPropsListPage( repository.GetPropDataList() );
			break;
		case PropsBagTabKind.Material:
			this.view.SetPropsMaterialPage( repository.GetMaterialDataList() );
			break;
		case PropsBagTabKind.Sell:
			// Opening the sell tab always discards the current selection and zeroes the totals,
			// including the refresh after a successful sale.
			ClearSellList();
			this.view.SetPropsSellPage( repository.GetSellDataList() );
			break;
		}
	}

	public void DoHintAct( int serial )
	{
		ItemHintView.CreateShowData( serial );
	}

	public void DoFragmentHintAct( FragmentData data )
	{
		// Stage fragments (kind 3) show their own ID; other fragments show the item they combine
		// into.
		if ( data.FragmentKind == 3 )
		{
			ItemHintView.CreateShowDataByID( data.ID, 1 );
		}
		else
		{
			ItemHintView.CreateShowDataByID( data.CombinationID, 1 );
		}
	}

	public void OnNumInfoChange()
	{
		// Shows owned count over capacity, for example "12/200".
		this.view.SetPageNumInfo( string.Format( "{0}/{1}", DataStore.player.Items.Count, DataStore.GetItemMaxNum() ) );
	}

	public void DoUsePropsAct( int serial )
	{
		var data = DataStore.player.GetItemInfo( serial );
		UseItem( data );
	}

	/// <summary>
	/// Lucky bags and keys count as usable; props only when CheckCanUseProp passes; missing
	/// itemData or any other category gives false.
	/// </summary>
	public bool CheckCanUse( ItemInfo iteminfo )
	{
		if ( iteminfo.itemData == null )
			return false;
		switch ( iteminfo.itemData.Category )
		{
		case ( int )ItemKind.I_PROP:
			return CheckCanUseProp( iteminfo );
		case ( int )ItemKind.I_LUCKYBAG:
		case ( int )ItemKind.I_KEY:
			return true;
		}
		return false;
	}

	static bool CheckCanUseProp( ItemInfo iteminfo )
	{
		var proptabdate = DataStore.GetItemInfoTabData( iteminfo.ID );
		if ( proptabdate != null )
		{
			if ( proptabdate.Function == ( int )PropTabFunc.AP_Recovery
				|| proptabdate.Function == ( int )PropTabFunc.EP_Recovery
				|| proptabdate.Function == ( int )PropTabFunc.PvPEnergy_Recovery )
			{
				// Only recovery props with a BFAmount of 0 are usable from the bag.
				if ( proptabdate.BFAmount == 0 )
					return true;
			}
		}
		return false;
	}

	public void UseItem( ItemInfo iteminfo )
	{
		if ( iteminfo == null || iteminfo.itemData == null )
			return;

		switch ( iteminfo.itemData.Category )
		{
		case ( int )ItemKind.I_PROP:
			UseItem_Prop( iteminfo );
			break;
		case ( int )ItemKind.I_LUCKYBAG:
			UseItem_LuckyBag( iteminfo );
			break;
		case ( int )ItemKind.I_KEY:
			UseItem_Key( iteminfo );
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Compares only the day of the year, not the year itself.
	/// </summary>
	bool checkDayOfYear( int checkDay )
	{
		var t = Util.longToDateTime( DataStore.serverTime );
		return checkDay == t.DayOfYear;
	}

	public void UseItem_Prop( ItemInfo iteminfo )
	{
		var proptabdate = DataStore.GetItemInfoTabData( iteminfo.ID );

		RecoverInfo info = null;
		switch ( proptabdate.Function )
		{
		case ( int )PropTabFunc.AP_Recovery:
			info = DataStore.player.RecoverTimes.AP;
			break;
		case ( int )PropTabFunc.EP_Recovery:
			info = DataStore.player.RecoverTimes.EP;
			break;
		case ( int )PropTabFunc.PvPEnergy_Recovery:
			info = DataStore.player.RecoverTimes.PVP;
			break;
		default:
			break;
		}
		// Blocked only when the last use fell on today's day-of-year and no uses remain; props
		// with other functions leave info null and skip this check.
		if ( info != null )
		{
			if ( checkDayOfYear( info.LastUse ) && info.Times <= 0 )
			{
				CentralMsg.ShowMsg( GlobalString.OutOfItemUseCount );
				return;
			}
		}
		// On failure nothing is shown or refreshed.
		ServerProxy.itemUse( iteminfo.Serial, ( result ) =>
			{
				if ( result == Result.SUCCEED )
				{
					DataStore.player.notifyChanged();
					ShowCurTab();
				}
			} );
	}

	void UseChestResultCallBack( List<ItemGroup> itemgroup )
	{
		// The reward popup appears only for a non-empty list; the player is notified and the tab
		// refreshed either way.
		if ( itemgroup != null && itemgroup.Count > 0 )
		{
			RewardHintUI.CreateShowData( itemgroup );
		}

		DataStore.player.notifyChanged();
		ShowCurTab();
	}

	public void UseItem_LuckyBag( ItemInfo iteminfo )
	{
		System.Action<System.Object> UseResult = ( getdata ) =>
		{
			// A response without "newItems" produces an empty list, which still refreshes the tab.
			List<ItemGroup> itemdata = new List<ItemGroup>();
			Dictionary<string, object> resdata = getdata as Dictionary<string, object>;
			object newItems;
			if ( resdata.TryGetValue( "newItems", out newItems ) )
			{
				itemdata = Util.toList<ItemGroup>( newItems as List<object> );
			}
			UseChestResultCallBack( itemdata );
		};

		var chestdata = DataStore.GetChestData( iteminfo.ID );
		// The chest opens without a key when Open is 1 or LockLevel is 0 or less; otherwise
		// LockLevel is the item ID of the key it needs.
		if ( chestdata.Open == 1 || chestdata.LockLevel <= 0 )
		{
			ServerProxy.itemChestUse( iteminfo.Serial, ( result, reData ) =>
			{
				if ( result == Result.SUCCEED )
				{
					UseResult( reData );
				}
			} );
		}
		else
		{
			var keyserial = -1;
			// Uses the first owned key whose ID equals LockLevel; -1 marks that none was found.
			foreach ( KeyValuePair<int, ItemInfo> item in DataStore.player.Items )
			{
				if ( item.Value.itemData.Category == ( int )ItemKind.I_KEY
					&& chestdata.LockLevel == item.Value.ID )
				{
					keyserial = item.Value.Serial;
					break;
				}
			}
			if ( keyserial != -1 )
			{
				ServerProxy.itemChestUse( iteminfo.Serial, keyserial, ( result, reData ) =>
				{
					if ( result == Result.SUCCEED )
					{
						UseResult( reData );
					}
				} );
			}
			else
			{
				// Without a key, the message names the missing key, but only when its item data
				// exists.
				var keydata = DataStore.GetItemData( chestdata.LockLevel );
				if ( keydata != ItemData.Null )
				{
					CentralMsg.ShowMsg( string.Format( GlobalString.Text_NoItemMsg, keydata.Name ) );
				}
			}
		}
	}

	public void UseItem_Key( ItemInfo iteminfo )
	{
		var keydata = DataStore.GetKeyData( iteminfo.ID );
		var chestserial = -1;
		// Takes the first owned item whose ID is this key's chest and whose LockLevel is this
		// key's ID.
		foreach ( KeyValuePair<int, ItemInfo> item in DataStore.player.Items )
		{
			if ( item.Value.ID == keydata.Chest )
			{
				var chestdata = DataStore.GetChestData( item.Value.ID );
				if ( chestdata != null && chestdata.LockLevel == iteminfo.ID )
				{
					chestserial = item.Value.Serial;
					break;
				}
			}
		}
		if ( chestserial != -1 )
		{
			ServerProxy.itemChestUse( chestserial, iteminfo.Serial, ( result, reData ) =>
			{
				if ( result == Result.SUCCEED )
				{
					List<ItemGroup> itemdata = new List<ItemGroup>();
					Dictionary<string, object> resdata = reData as Dictionary<string, object>;
					object newItems;
					if ( resdata.TryGetValue( "newItems", out newItems ) )
					{
						itemdata = Util.toList<ItemGroup>( newItems as List<object> );
					}
					UseChestResultCallBack( itemdata );
				}
			} );
		}
		else
		{
			var chestdata = DataStore.GetItemData( keydata.Chest );
			if ( chestdata != ItemData.Null )
			{
				CentralMsg.ShowMsg( string.Format( GlobalString.Text_NoItemMsg, chestdata.Name ) );
			}
		}
	}

	public void SetMaterialCombineAct( int id, FragmentData data )
	{
		App.playSound( AudioBox.instance.Magic02Sound );
		// Kind 2 combines into an item and kind 3 unlocks a stage; any other kind only plays the
		// sound.
		if ( data.FragmentKind == 2 )
		{
			ServerProxy.itemCombine( id, ( result ) =>
				{
					if ( result == Result.SUCCEED )
					{
						// The new item is added locally at once; the combine animation then opens
						// the reward popup through its callback.
						DataStore.player.AddItem( data.CombinationID, 1 );
						var newGroup = new ItemGroup();
						newGroup.ID = data.CombinationID;
						newGroup.Num = 1;
						var rewardgroup = new List<ItemGroup>();
						rewardgroup.Add( newGroup );

						ItemData itemData = DataStore.GetItemData( data.CombinationID );
						EquipmentCommonAni.EffectKind effectKind = EquipmentCommonAni.EffectKind.Combine;
						Action cb =
							() => RewardHintUI.CreateShowData( rewardgroup );
						EquipmentCommonAni.CreateShowData( 0, global::ResourceMgr.IconKind.IK_PROP,
									itemData.Icon, GlobalString.Text_SuccessCombine, cb, effectKind );
						ShowCurTab();
					}
				} );
		}
		else if ( data.FragmentKind == 3 )
		{
			var specialinfo = DataStore.player.GetSpecialStage( data.CombinationID );
			// An existing special stage record means the stage is already unlocked, so no request
			// is sent.
			if ( specialinfo != null )
			{
				CentralMsg.ShowMsg( GlobalString.StageCombined );
			}
			else
			{
				ServerProxy.stageCombine( id, ( result ) =>
					{
						if ( result == Result.SUCCEED )
						{
							mCombineStageID = data.CombinationID;
							QuestStageTag st = DataStore.GetQuestStageTag( mCombineStageID );
							// Without a stage tag, the dialog shows an empty name and has no
							// confirm action.
							if ( st == null )
							{
								SimpleMsgBox.ShowMsg( string.Format( GlobalString.Msg_FragmentStage, string.Empty ), null, null,
									SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, GlobalString.Button_GoNow, string.Empty );
							}
							else
							{
								SimpleMsgBox.ShowMsg( string.Format( GlobalString.Msg_FragmentStage, st.Name ), null, () =>
								{
									DoGoToStageAct();
								}, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, GlobalString.Button_GoNow, string.Empty );
							}
							ShowCurTab();
						}
					} );
			}
		}
	}

	void DoGoToStageAct()
	{
		// -1 means no destination. A stage never played (curr 0) goes to SortIndex 1; otherwise
		// the first stage found with a higher SortIndex than curr, in dictionary enumeration
		// order, so with curr 2 and stages 3 and 4 present, whichever is enumerated first is
		// chosen.
		int toStageId = -1;
		var chaptest = DataStore.player.GetSpecialStage( mCombineStageID );
		if ( chaptest != null )
		{
			if ( chaptest.curr == 0 )//hasn't play, go chapter stage one.
			{
				foreach ( KeyValuePair<int, QuestStageData> p in DataStore.questStageData )
				{
					if ( p.Value.TagID == mCombineStageID
						&& p.Value.SortIndex == 1 )
					{
						toStageId = p.Value.ID;
						break;
					}
				}
			}
			else//go to next unfinish stage
			{
				foreach ( KeyValuePair<int, QuestStageData> p in DataStore.questStageData )
				{
					if ( p.Value.TagID == mCombineStageID
						&& p.Value.SortIndex > chaptest.curr )
					{
						toStageId = p.Value.ID;
						break;
					}
				}
			}
		}
		if ( toStageId != -1 )
		{
			QuestStageDetailView.Create( toStageId, QuestPageType.Special );
		}
		// The bag UI is hidden even when no stage was found to open.
		view.HideUIRoot();
	}

	/// <summary>
	/// Returns the selected count for a serial, or 0 when it is not selected.
	/// </summary>
	public int OnSetSellSelectNum( int serial )
	{
		int idx = mDisassemGroup.FindIndex( t => t.Info.Serial == serial );
		if ( idx > -1 )
		{
			return mDisassemGroup[ idx ].Num;
		}
		return 0;
	}

	public void SelectAct( ItemInfo info, PropDisassembleObj childObj )
	{
		this.target = childObj;

		int hasSelected = 0;
		int idx = mDisassemGroup.FindIndex( t => t.Info.Serial == info.Serial );
		view.SetSelectNumSubUIActive( true );
		// An unselected stack starts at its full count (a stack of 5 shows 5); a selected one
		// shows its stored count.
		if ( idx == -1 )
			hasSelected = info.Num;
		else
			hasSelected = mDisassemGroup[ idx ].Num;
		view.SetAmountInfo( GlobalString.Text_AmountSelection, info.Num, hasSelected, AmountOkAct, AmountCancelAct );
		mCurIdx = idx;
		mCurItemInfo = info.clone();
	}

	void AmountOkAct( int amount )
	{
		// A new item confirmed with 0 is still added with Num 0; DoSellAct skips it. An existing
		// entry set to 0 is removed.
		if ( mCurIdx == -1 )
		{
			AddSellList( mCurItemInfo, amount );
		}
		else
		{
			if ( amount == 0 )
				DelSellList( mCurItemInfo );
			else
				AddSellList( mCurItemInfo, amount );
		}
		view.SetSelectNumSubUIActive( false );
	}

	void AmountCancelAct()
	{
		view.SetSelectNumSubUIActive( false );
	}

	/// <summary>
	/// Totals change by the difference: an entry going from 3 to 5 adds 2 to the amount and 2 ×
	/// Price to the price.
	/// </summary>
	void AddSellList( ItemInfo info, int num )
	{
		int idx = mDisassemGroup.FindIndex( t => t.Info.Serial == info.Serial );
		if ( idx > -1 )
		{
			SetTotalPriceAmount( info, ( num - mDisassemGroup[ idx ].Num ) );
			mDisassemGroup[ idx ].Num = num;
		}
		else
		{
			SetTotalPriceAmount( info, num );
			mDisassemGroup.Add( new SellData( info, num ) );
		}
		SetDisassembleCheckBox( info, num );
	}

	void DelSellList( ItemInfo info )
	{
		int idx = mDisassemGroup.FindIndex( t => t.Info.Serial == info.Serial );
		if ( idx > -1 )
		{
			// Removes the entry's whole stored count from the totals.
			SetTotalPriceAmount( info, ( mDisassemGroup[ idx ].Num * -1 ) );
			mDisassemGroup.RemoveAt( idx );
			SetDisassembleCheckBox( info, 0 );
		}
	}

	void SetDisassembleCheckBox( ItemInfo info, int amount )
	{
		int idx = repository.GetSellDataList().FindIndex( t => info.Serial == t.Serial );

		// Applies the new count to the row stored by the last SelectAct.
		target.SetState( amount );
	}

	/// <summary>
	/// modifynum may be negative; with Price 10 and -3, the amount drops by 3 and the price by 30.
	/// </summary>
	void SetTotalPriceAmount( ItemInfo info, int modifynum )
	{
		mTotalAmount += modifynum;
		mTotalSellPrice += info.itemData.Price * modifynum;

		view.SetSelectNumInfo( string.Format( GlobalString.TotalSelect, mTotalAmount ),
		                      string.Format( GlobalString.Total_Sell, mTotalSellPrice ) );
	}

	void ClearSellList()
	{
		mDisassemGroup.Clear();
		mTotalAmount = 0;
		mTotalSellPrice = 0;
		view.SetSelectNumInfo( string.Format( GlobalString.TotalSelect, 0 ),
		                      string.Format( GlobalString.Total_Sell, 0 ) );

	}

	public void DoSellAct()
	{
		// An empty selection sends no request.
		if( mDisassemGroup.Count == 0 )
			return;
		
		var itemgroup = new List<ItemGroup>();

		for ( int i = 0; i < mDisassemGroup.Count; i++ )
		{
			ItemGroup newGroup = new ItemGroup();
			// ID carries the item's serial, not its item ID.
			newGroup.ID = mDisassemGroup[ i ].Info.Serial;
			newGroup.Num = mDisassemGroup[ i ].Num;

			// Entries with a count of 0 or less are left out of the request.
			if ( mDisassemGroup[ i ].Num <= 0 )
				continue;
				
			itemgroup.Add( newGroup );
		}

		ServerProxy.itemSell( itemgroup, ( result, data ) =>
			{
				if ( result == Result.SUCCEED )
				{
					var resdata = data as Dictionary<string, object>;
					object income;
					// The selection is cleared and the tab refreshed only when the response
					// contains "income", which is shown as the total.
					if ( resdata.TryGetValue( "income", out income ) )
					{
						CentralMsg.ShowMsg( string.Format( GlobalString.Total_Sell, income.convertObject<int>() ) );
						ClearSellList();
						DataStore.player.notifyChanged();
						ShowCurTab();
					}
				}
			} );
	}
}
