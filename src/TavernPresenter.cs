/*
 * Connects a tavern view to its repository. View events for switching class, showing info, buying
 * and resetting are handled here, and repository events for a finished purchase or reset refresh
 * the shown list. characterClassKind holds the class whose list is shown, and it is the class
 * passed to purchases and refreshes. Construction wires every handler and then loads the Warrior
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tavern 功能模块在表示层的实现
/// </summary>
public class TavernPresenter
{
	private ITavernView mView;

	private ITavernRepository repository;
	
	private List<ExploreCharacterType> exploreCharacters;

	/// <summary>
	/// Starting at Thief lets Init's switch to Warrior pass the same-class guard and load the list.
	/// </summary>
	private CharacterClassKind characterClassKind = CharacterClassKind.Thief;

	public TavernPresenter(ITavernView view, ITavernRepository repository)
	{
		mView = view;
		mView.OnSwitchClass += OnSwitchClass;
		mView.OnCharacterInfo += OnCharacterInfo;
		mView.OnResetCharacter += UseItemResetCharacter;
		mView.OnBuyCharacter += BuyCharacter;
		mView.OnTimeResetCharacter += UpdateCharacter;

		this.repository = repository;
		this.repository.OnBuySuccess += BuySuccess;
		this.repository.OnResetCharacter += ResetCharacter;

		Init();
	}

	#region event process

	private void Init()
	{
		mView.SetResetItemCount(repository.GetResetItemCount());
        OnSwitchClass(CharacterClassKind.Warrior);
		mView.CanUpdateCharacter = true;
	}
	
	private void ResetCharacter()
	{
		mView.SetResetItemCount(repository.GetResetItemCount());
		// Refreshes the current class's list after a reset or purchase; the NPC message is left as
		// it is.
		exploreCharacters = repository.GetCharacters(characterClassKind);
		if (exploreCharacters != null)
		{
			mView.SetCharacters(exploreCharacters);
		}
	}

	private void BuySuccess()
	{
		mView.ShowMessage(GlobalString.Text_BuySuccess);
        ResetCharacter();
	}

	private void OnSwitchClass(CharacterClassKind kind)
	{
		// Picking the class already shown does nothing.
		if (characterClassKind == kind)
			return;
		
		characterClassKind = kind;
		// characterClassKind changes even when the repository returns null, while the view keeps
		// its old list, class and message.
		exploreCharacters = repository.GetCharacters(characterClassKind);
	    if (exploreCharacters != null)
	    {
            mView.SetCharacters(exploreCharacters);
			mView.SetCharacterClassKind(kind);
            mView.SetNpcMessage(RandomNpcMessage(characterClassKind));
	    }
	}

	/// <summary>
	/// 展示角色信息
	/// </summary>
	/// <param name="characterID"></param>
	private void OnCharacterInfo(int characterID)
	{
		CardDetailHint.CreateShowDataByID(characterID, 0, 1, null, null);
	}

	private void BuyCharacter(int index, int characterID)
	{
		if(characterID <= 0) return;
		// Finds the first offer with this ID and passes its list position i to the repository.
		for (int i = 0; i < exploreCharacters.Count; i++)
		{
			if (exploreCharacters[i].ID == characterID)
			{
				CurrencyKind currency = exploreCharacters[i].Currency;
				if (HaveEnoughMoney(currency, exploreCharacters[i].Price))
				{
					App.playSound(AudioBox.instance.Buy01Sound);
					repository.BuyCharacter(characterClassKind, i, characterID);
				}
				else
				{
					App.playSound(AudioBox.instance.Error01Sound);
					// A game-coin shortfall offers an exchange, a store-coin shortfall offers a
					// jump to the store page, and any other currency shows a message naming it.
					if (currency == CurrencyKind.Game)
					{
						AskExchangeMoney();
					}
					else if (currency == CurrencyKind.Store)
					{
						SimpleMsgBox.ShowMsg(GlobalString.Text_JumpToSavePoint, GoToSaveMoneyPan, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty, string.Empty, false);
					}
					else
					{
						string currencyName = GetCurrencyName(currency);
						mView.ShowMessage(string.Format(GlobalString.NoMoney, currencyName));
                    }
				}
				break;
			}
		}
	}

    // 跳转到储金界面
	private void GoToSaveMoneyPan()
    {
        MainUI.ChangePage(MainFuncKind.Store, true);
    }

    // Error process when money not enough
	private void AskExchangeMoney()
	{
        string jumpButton = GlobalString.Button_JumpTo;
        SimpleMsgBox.ShowMsg(GlobalString.Text_NoMoney, GoToExchangeMoney, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty, @jumpButton, false);
	}

    // Jump to Currency exchange panel
	private void GoToExchangeMoney()
	{
		MainUI.ChangePage(MainFuncKind.Activity, ActivitiesKind.GameCoinExchange);
	}

	private void UseItemResetCharacter()
	{
        // 道具数量为0则扣除10储金币
		if (repository.GetResetItemCount()>0)
		{
			repository.UseItemResetCharacters();
		}
		else if (HaveEnoughMoney(CurrencyKind.Store, 10))
		{
			repository.UseCoinResetCharacters();
		}
		else
		{
            string strGotoSaved = GlobalString.Text_JumpToSavePoint;
            SimpleMsgBox.ShowMsg(strGotoSaved, GoToSaveMoneyPan, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty, string.Empty, false);
		}
	}

	private void UpdateCharacter()
	{
		// Disabled before the time reset so the view can't request another; nothing in this class
		// sets it true again after Init.
		mView.CanUpdateCharacter = false;
		
		repository.TimeResetCharacters();
	}
	#endregion

	#region private functions
	private bool HaveEnoughMoney(CurrencyKind currency, int money)
	{
		// A price equal to the balance counts as enough: price 10 with balance 10 gives true.
		return money <= repository.GetMoney(currency);
	}

	private string GetCurrencyName(CurrencyKind currency)
	{
		switch (currency)
		{
			case CurrencyKind.Game:    //游戏币
				return GlobalString.GameCoin;
			case CurrencyKind.Store:   //储金币
				return GlobalString.StoreCoin;
			case CurrencyKind.Pirate:  //海盗币
				return GlobalString.PirateCoin;
		}
		// An unknown currency gives an empty name, so the message shows without one.
		return string.Empty;
	}

	private string RandomNpcMessage(CharacterClassKind kind)
	{
	    List<int> textIdList = repository.GetNpcMessageIDs(kind);
	    if (textIdList != null)
	    {
	        // Range's upper bound is exclusive for ints, so a list of 3 IDs gives index 0, 1 or 2.
	        int index = UnityEngine.Random.Range(0, textIdList.Count);
			return repository.GetNpcMessage(kind, textIdList[index]);
	    }

	    // A null ID list yields an empty message.
	    return string.Empty;
	}

	#endregion
}
