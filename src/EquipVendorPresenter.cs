/*
 * Connects the equipment vendor view to its repository. View events for item info, purchase, reset
 * and timer expiry come to the handlers here. Repository success and reset events redraw the item
 * slots and the reset-item count through ResetItems. A purchase is checked against the player's
 * balance first, and a shortfall opens a prompt or a message chosen by currency. The constructor
 * subscribes to both sides before Init draws the current items.
 */
using UnityEngine;
using System;

public class EquipVendorPresenter
{
	private IEquipVendorView view;
	private IEquipVendorRepository repository;

	public EquipVendorPresenter(IEquipVendorView view, IEquipVendorRepository repository)
	{
		this.view = view;
		this.view.OnItemInfo += ItemInfo;
		this.view.OnBuyItem += BuyItem;
		this.view.OnUseResetItem += UseResetItem;
		this.view.OnResetItemTime += TimeResetItems;

		this.repository = repository;
		this.repository.OnBuyItemSuccess += BuyItemSuccess;
		this.repository.OnResetItems += ResetItems;

		Init();
	}

	private void BuyItemSuccess()
	{
		// Redrawing greys out the bought slot, because the repository has already set Bought.
		ResetItems();
		view.ShowMessage(GlobalString.Text_BuySuccess);
	}

	private void ResetItems()
	{
		view.CanUpdateItem = true;
		view.SetEquipVendorItems(repository.GetEquipVendorItems());
		view.UpdateResetItemCount(repository.GetResetItemCount());
	}

	private void Init()
	{
		ResetItems();
		view.UpdateResetItemCount(repository.GetResetItemCount());
		view.CanUpdateItem = true;
	}

	/// <summary>
	/// Does nothing if the index and ID no longer match a current item, for example after a refresh
	/// has replaced the list.
	/// </summary>
	private void BuyItem(int index, int itemID)
	{
		var item = repository.GetEquipVendorItem(index, itemID);
		if (item != null)
		{
			if (HaveEnoughMoney(item.Currency, item.Price))
			{
				App.playSound(AudioBox.instance.Buy01Sound);
				repository.BuyItem(index, itemID);
			}
			else
			{
				App.playSound(AudioBox.instance.Error01Sound);
				// A game-coin shortfall offers the exchange page, a store-coin shortfall offers
				// the store page, and any other currency shows a message with its name.
				if (item.Currency == CurrencyKind.Game)
				{
					AskExchangeMoney();
				}
				else if (item.Currency == CurrencyKind.Store)
				{
					SimpleMsgBox.ShowMsg(GlobalString.Text_JumpToSavePoint, () => { MainUI.ChangePage(MainFuncKind.Store, true); }, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty, string.Empty);
				}
				else
				{
					string currencyName = GetCurrencyName(item.Currency);
					view.ShowMessage(string.Format(GlobalString.NoMoney, currencyName));
				}
			}
		}
	}

	private void AskExchangeMoney()
	{
		string jumpToTxt = GlobalString.Button_JumpTo;
		SimpleMsgBox.ShowMsg(GlobalString.Text_NoMoney, GoToExchangeMoney, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty, jumpToTxt);
	}

	private void GoToExchangeMoney()
	{
		MainUI.ChangePage(MainFuncKind.Activity, ActivitiesKind.GameCoinExchange);
	}

	private void ItemInfo(int itemID)
	{
		ItemHintView.CreateShowDataByID(itemID, 1);
	}

	/// <summary>
	/// An equal balance counts as enough: a price of 10 with 10 coins passes.
	/// </summary>
	private bool HaveEnoughMoney(CurrencyKind currency, int price)
	{
		return (price <= repository.GetMoney(currency));
	}

	private string GetCurrencyName(CurrencyKind currency)
	{
		switch (currency)
		{
			case CurrencyKind.Game:
				return GlobalString.GameCoin;
			case CurrencyKind.Store:
				return GlobalString.StoreCoin;
			case CurrencyKind.Pirate:
				return GlobalString.PirateCoin;
		}
		return String.Empty;
	}

	/// <summary>
	/// 使用道具刷新，無配道具就用裸點
	/// </summary>
	private void UseResetItem()
	{
		// The store-coin fallback needs at least 10, the same amount the tip text in
		// EquipVendorView shows.
		if (repository.GetResetItemCount() > 0)
		{
			repository.UseResetItem();
		}
		else if (HaveEnoughMoney(CurrencyKind.Store, 10))
		{
			repository.UseCoinResetItem();
		}
		else
		{
			SimpleMsgBox.ShowMsg(GlobalString.Text_JumpToSavePoint, () => { MainUI.ChangePage(MainFuncKind.Store, true); }, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty, string.Empty);
		}
	}

	/// <summary>
	/// 倒數時候刷新
	/// </summary>
	private void TimeResetItems()
	{
		// Cleared here and set again by ResetItems once the repository reports that the reload is
		// done.
		view.CanUpdateItem = false;
		repository.ResetItems();
	}
}
