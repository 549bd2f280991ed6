/*
 * Runs the card refine screen: it keeps the serial of the card being refined, the chosen material
 * card's serial and the current cost. It fetches materials and costs from an ICardRepository and
 * pushes the results into an ICardRefineView. Init loads the backgrounds, then fills the data and
 * starts the newbie guide on later frames. A normal refine checks the material and GameCoin,
 * confirms material cards with RankValue above zero, and sends the request before playing the
 * result animation. A special refine opens RefineSp, checks coin and props, and after a successful
 * server reply plays CardRefineSpAniView, whose end callback plays a story.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardRefinePresenter
{
	ICardRepository repository;
	ICardRefineView view;

	/// <summary>
	/// Builds the presenter with a default CardRepository.
	/// </summary>
	public CardRefinePresenter(ICardRefineView view, int serial)
		: this(view, new CardRepository(), serial) { }

	/// <summary>
	/// -1 means no card or no material; OnRefine returns early on an mSerial of -1 and reports a
	/// missing material when mMaterialSerial is -1.
	/// </summary>
	int mSerial=-1;
	int mMaterialSerial=-1;
	/// <summary>
	/// Set by SetData and read by OnRefine; it stays 0 until SetData finds the card.
	/// </summary>
	int mCost;
	List<CardInfo> mMaterialList = new List<CardInfo>();

	public CardRefinePresenter(ICardRefineView view, ICardRepository repository, int serial)
	{
		this.view = view;
		this.repository = repository;
		this.mSerial = serial;
	}

	public IEnumerator Init()
	{
		var group = new CallbackGroup()
			.add(AssetLoader.loadUiBackground, "UI_bg_player", (t) => (bool)t)
			.add(AssetLoader.loadUiBackground, "BG_for_UI", (t) => (bool)t)
		;

		// The wait enumerator is drained by hand so each of its yields passes up through this
		// coroutine.
		var wait = AssetLoader.waitGroupComplete(group);
		while (wait.MoveNext())
			yield return wait.Current;

		yield return null;

		this.view.SetTitle(GlobalString.Title_CardRefine);
		this.view.ChangeBackground("UI_bg_player");

		// SetData runs one frame later and SetNewbie one frame after that, so the guide starts
		// only once the view holds data.
		App.runAtNextFrame(() =>
		{
			SetData();
			App.runAtNextFrame(() => 
			{
				view.SetNewbie();
			});
		});
		
	}

	//画面显示更新
	public void OnShow()
	{
		SetData();
	}

	public void SetData()
	{
		// The chosen material is kept while the list is not empty, the first entry is taken when
		// none is chosen, and the choice is cleared when the list is empty. For example, with a
		// list of serials [7, 3] and no choice, 7 is picked.
		mMaterialList = repository.GetRefineMaterial(mSerial, mMaterialSerial);

		if(mMaterialList.Count > 0)
		{
			if(mMaterialSerial == -1)
			{
				mMaterialSerial = mMaterialList[0].Serial;
			}
			view.SetMaterialEnable(true);
		}
		else
		{
			mMaterialSerial = -1;
			view.SetMaterialEnable(false);
		}

		// A missing card leaves the view unchanged and mCost at its previous value.
		CardInfo info = DataStore.player.GetCardInfo(mSerial);
		if(info == null)
		{
			return;
		}
		mCost = repository.GetRefineCost(info);
		view.SetData(info, mMaterialSerial);
	}

	//狼魔聖石不足跳轉兌換遊戲幣
	private void GoToExchangeMoney()
	{
		MainUI.ChangePage(MainFuncKind.Activity, ActivitiesKind.GameCoinExchange);
	}

	//一般取材料升級
	public void OnRefine()
	{
		if (mSerial == -1) { return; }
		if (mMaterialSerial == -1) 
		{
			App.playSound(AudioBox.instance.Error01Sound);
			CentralMsg.ShowMsg(GlobalString.Text_NoMaterial, null);
			return; 
		}

		//狼魔聖石不足
		if(DataStore.player.GameCoin < mCost)
		{
			App.playSound(AudioBox.instance.Error01Sound);
			string msg = GlobalString.Button_JumpTo;
			SimpleMsgBox.ShowMsg(GlobalString.Text_NoMoney, GoToExchangeMoney, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty,
				msg, false);
			return;
		}
		App.playSound(AudioBox.instance.Magic02Sound);
		//進化
		CardInfo cardInfo = DataStore.player.GetCardInfo(mMaterialSerial);
		//進化過的 要確認
		if(cardInfo.RankValue > 0)
		{
			SimpleMsgBox.ShowMsg(GlobalString.Text_CheckCardRefineMaterialMsg, SendRefineOK, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty,
				string.Empty, false);
		}
		else
		{
			SendRefineOK();
		}
	}

	//Server送升星
	private void SendRefineOK()
	{
		// These reads happen before the request, and the card is read again after OK, which gives
		// the animation its before and after pair.
		CardInfo Material = DataStore.player.GetCardInfo(mMaterialSerial);
		CardInfo BefInfo = DataStore.player.GetCardInfo(mSerial);
		// The newbie state is read before the call; the value 16 marks this guide step.
		bool isInNewbie = DataStore.player.newbie == 16;

		ServerProxy.cardRefine(mSerial, mMaterialSerial, (result) =>
		{
			if(result == Result.OK)
			{
				CardInfo AftInfo = DataStore.player.GetCardInfo(mSerial);
				// Clearing the material makes the next SetData pick a default again, and the view
				// stays hidden while the animation plays.
				mMaterialSerial = -1;
				view.SetUIActive(false);
				//顯示動畫
				CardRefineAniView.CreateShowData(new CardInfo[]{BefInfo, AftInfo}, Material, null, isInNewbie);
			}
		});
	}

	//特殊升級
	public void OnRefineSp()
	{
		view.PopView();

		// The last bool tells RefineSp whether the props are sufficient, and RefineSpAct is called
		// with the chosen serial.
		RefineSp.CreateShowData(mSerial, true, CheckRefineSpEnable(mSerial), RefineSpAct, null);
	}

	//特殊升級動畫顯示
	private void RefineSpAct(int serial)
	{
		CardInfo info = DataStore.player.GetCardInfo(serial);
		if(info == null)
		{
			App.playSound(AudioBox.instance.Error01Sound);
			return;
		}

		// The coin check uses the cost at rank value 9 for the card's rank, not the card's own
		// rank value.
		bool costEnough = (DataStore.player.GameCoin >= DataStore.GetCardRefineCost(info.data.Rank, 9) );
		if (!costEnough)
		{
			App.playSound(AudioBox.instance.Error01Sound);
			//聖石不足
			string msg = GlobalString.Button_JumpTo;
			SimpleMsgBox.ShowMsg(GlobalString.Text_NoMoney, GoToExchangeMoney, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty,
				msg, false);
			return;
		}
		CardRefinePropData data = DataStore.GetCardReinfeProp(info.data.RankUpItem);
		//資料有問題
		if(data == null) { App.playSound(AudioBox.instance.Error01Sound); return; }
		bool propEnough = DataStore.CheckPropEnough(data);
		//音效
		if (!propEnough) { App.playSound(AudioBox.instance.Error01Sound); return; }
		else { App.playSound(AudioBox.instance.Magic01Sound); }
		
		
		// The value 17 marks the special refine guide step.
		bool isInNewbie = DataStore.player.newbie == 17;
		//發送
		repository.SetCardRefineServerProxy(serial, (cost) => 
		{
			CardInfo newInfo = DataStore.player.GetCardInfo(serial);
			view.PopView();
			CardRefineSpAniView.CreateShowData(new CardInfo[]{info.clone(), newInfo},EndRefineSpAniAct, isInNewbie);
		});
	}

	private void EndRefineSpAniAct(CardInfo cardinfo, System.Action act)
	{
		// The story is chosen by the refined card's RankUpStoryIdx, and act runs only after the
		// story ends.
		int timelineIdx = cardinfo.data.RankUpStoryIdx;
		
		StoryView.PlayStory(timelineIdx, () => 
		{
			if(act != null)
			{
				act();
			}
		}, false);
	}

	//是否進化素材是否足夠
	private bool CheckRefineSpEnable(int serial)
	{
		// Returns false when the card or its prop data is missing, so RefineSp gets false in those
		// cases.
		CardInfo info = DataStore.player.GetCardInfo(serial);
		if(info == null) { return false; }
		CardRefinePropData data = DataStore.GetCardReinfeProp(info.data.RankUpItem);
		if(data == null) { return false; }
		return DataStore.CheckPropEnough(data);
	}

	//選擇素材
	public void OnSelectMaterial()
	{
		// The view is hidden while the list is open. A choice sets mMaterialSerial, and that
		// choice appears at the next SetData through OnShow.
		view.SetUIActive(false);
		CardList.CreateShowData(repository.GetRefineMaterial(mSerial, mMaterialSerial), 
			(serial) => { mMaterialSerial = serial; }, 
			() => { view.PopView(); }, 
			false, -1, (serial) => false, GlobalString.SelectBtnChoose, GlobalString.SelectBtnChoose);
	}


	public void OnHint()
	{
		CardDetailHint.CreateShowData(mSerial);
	}
}
