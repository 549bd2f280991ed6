/*
 * Holds the vendor's item list from the server's smith responses and forwards purchases and resets
 * to the server. Each successful load or reset response replaces the list. It also sets the
 * player's next update time to the response's StartTime plus the configured interval. The first
 * load signals completion through the callback given to the constructor; later ones signal through
 * OnResetItems or OnBuyItemSuccess.
 */
using System;
using System.Collections.Generic;

public class EquipVendorRepository : IEquipVendorRepository
{
	IList<EquipVendorItemType> equipVendorItems = new List<EquipVendorItemType>();
	private int startTime;

	public event Action OnBuyItemSuccess;
	public event Action OnResetItems;

	public EquipVendorRepository(Action callback)
	{
		LoadData(callback);
	}

	/// <summary>
	/// A failed request calls nothing, so the given callback does not run.
	/// </summary>
	private void LoadData(Action callback)
	{
		ServerProxy.smith((Result result, object data) =>
		{
			if (result == Result.SUCCESS)
			{
				UpdateItems(data, callback);
			}
		});
	}

	private void UpdateItems(object data, Action callback)
	{
		var dictionary = data as Dictionary<string, object>;
		object obj = null;
		// A response without a Smith entry leaves the list and the update time untouched and skips
		// the callback.
		if (dictionary.TryGetValue("Smith", out obj))
		{
			dictionary = obj as Dictionary<string, object>;
			if (dictionary.TryGetValue("Equipments", out obj))
			{
				equipVendorItems.Clear();
				EquipVendorItemType[] equips = Util.toObjectArray<EquipVendorItemType[]>(obj as List<object>);
				for (int i = 0; i < equips.Length; ++i)
				{
					equipVendorItems.Add(equips[i]);
				}
			}
			{
				// Runs whenever Smith is present. A missing StartTime leaves obj null, which
				// Convert.ToUInt32 turns into 0, so the update time becomes just the interval.
				obj = null;
				dictionary.TryGetValue("StartTime", out obj);
				DataStore.player.equipUpdateTime = System.Convert.ToUInt32(obj) + DataStore.serverConfig.EquipUpdateSeconds;
			}
			if (callback != null)
			{
				callback();
			}
		}
	}

	public IList<EquipVendorItemType> GetEquipVendorItems()
	{
		return equipVendorItems;
	}

	public void BuyItem(int index, int itemID)
	{
		ServerProxy.smithBuy(index, (Result result, object data) =>
		{
			if (result == Result.SUCCESS)
			{
				// The index is the slot position at request time. The flag is set locally so that
				// the next redraw greys out that slot.
				equipVendorItems[index].Bought = true;
				if (OnBuyItemSuccess != null)
				{
					OnBuyItemSuccess();
				}
			}
		});
	}

	public EquipVendorItemType GetEquipVendorItem(int index, int itemID)
	{
		// Checking the ID as well rejects a stale index whose slot now holds a different item.
		if (index < equipVendorItems.Count && equipVendorItems[index].ID == itemID)
		{
			return equipVendorItems[index];
		}
		else
		{
			return null;
		}
	}

	public int GetMoney(CurrencyKind currency)
	{
		switch (currency)
		{
			case CurrencyKind.Game:
				return (int)DataStore.player.GameCoin;
			case CurrencyKind.Pirate:
				return (int)DataStore.player.PirateCoin;
			case CurrencyKind.Store:
				return (int)DataStore.player.StoreCoin;
		}
		return 0;
	}

	public void ResetItems()
	{
		// Passes the event's current delegate value, so subscribers added after this call are not
		// notified for this load.
		LoadData(OnResetItems);
	}

	public int GetResetItemCount()
	{
		return DataStore.player.GetItemNum(10503001);
	}

	public void UseResetItem()
	{
		ServerProxy.smithResetItem(true, (result, data) =>
		{
			if (result == Result.SUCCESS)
			{
				UpdateItems(data, OnResetItems);
			}
		});
	}

	public void UseCoinResetItem()
	{
		ServerProxy.smithResetItem(false, (result, data) =>
		{
			if (result == Result.SUCCESS)
			{
				UpdateItems(data, OnResetItems);
			}
		});
	}
}
