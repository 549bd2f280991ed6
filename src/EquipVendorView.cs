/*
 * Shows the equipment vendor panel: a fixed list of item slots, a reset button, a tip and a
 * countdown to the next item refresh. Create first asks a repository to load from the server, and
 * only inside the load callback does it build the panel, the presenter and the static instance.
 * Clicking a slot asks for item info by ID, clicking a price asks to buy by slot index and ID, and
 * the reset button asks for a reset; the presenter handles all of these events.
 * SetEquipVendorItems redraws every slot, and LateUpdate rewrites the countdown text only when the
 * second count changes.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class EquipVendorView : MonoBehaviour, IEquipVendorView
{
	public UILabel TimeLabel;
	public UILabel TipLabel;
	public UILabel ItemInfoLabel;
	public GameObject ResetItemBtn;
	public List<GameObject> ItemBtns;

	public static EquipVendorView mInstance;

	public event Action<int> OnItemInfo;
	public event Action<int, int> OnBuyItem;
	public event Action OnUseResetItem;
	public event Action OnResetItemTime;

	public bool CanUpdateItem { get; set; }

	/// <summary>
	/// Starts at -1, so the first LateUpdate draws the label unless the remaining seconds are also
	/// -1.
	/// </summary>
	private int lastUpdateSeconds = -1;

	public static void Create()
	{
		EquipVendorRepository repository = null;
		// Every call starts a new load, and on success adds another panel; mInstance is not
		// checked for reuse here.
		repository = new EquipVendorRepository(() =>
		{
			GameObject uiRoot = GameObject.Find("UI Root");
			if (uiRoot == null)
			{
				Util.LogError(uiRoot + " not found.");
				return;
			}

			GameObject go = Resources.Load("UI/EquipVendor/EquipVendorPanel") as GameObject;
			if (go == null)
			{
				Util.LogError("could not load EquipVendorPanel prefab");
				return;
			}

			GameObject dialogObj = NGUITools.AddChild(uiRoot.gameObject, go);
			var view = dialogObj.GetComponent(typeof(IEquipVendorView)) as IEquipVendorView;
			var presenter = new EquipVendorPresenter(view, repository);
			EquipVendorView.mInstance = view as EquipVendorView;
		});
	}

	void Awake()
	{
		foreach (var button in ItemBtns)
		{
			// Each slot's price object has its own handler, so a click on the price buys and a
			// click elsewhere on the slot shows info.
			UIEventListener.Get(button).onClick = OnClickItemBtn;
			var data = button.GetComponent<EquipVendorItem>();
			if (data && data.PriceObject)
			{
				UIEventListener.Get(data.PriceObject).onClick = OnClickPriceBtn;
			}
		}
		UIEventListener.Get(ResetItemBtn).onClick = OnClickResetItemBtn;
		var view = new View(this.gameObject, GlobalString.EquipmentVendor);
	}

	void Start()
	{
		ItemData walletTicket = DataStore.GetItemData(10503001);
		// The 10 matches the store-coin cost the presenter charges for a reset without the item.
		TipLabel.text = string.Format(GlobalString.UseItemToGetNewEquip, walletTicket.Name, 10 , GlobalString.StoreCoin);
	}

	void OnDestroy()
	{
		EquipVendorView.mInstance = null;
	}

	private void OnClickItemBtn(GameObject g)
	{
		if (g != null && OnItemInfo != null)
		{
			var data = g.GetComponent<EquipVendorItem>();
			if (data)
			{
				OnItemInfo(data.Item.ID);
			}
		}
	}

	private void OnClickPriceBtn(GameObject g)
	{
		if (g != null && OnBuyItem != null)
		{
			var data = g.GetComponent<PriceComponent>();
			if (data)
			{
				OnBuyItem(data.Index, data.ItemID);
			}
		}
	}

	private void OnClickResetItemBtn(GameObject g)
	{
		App.playSound(AudioBox.instance.Btn04Sound);
		if (OnUseResetItem != null)
		{
			OnUseResetItem();
		}
	}

	/// <summary>
	/// Slots are matched to items by position. The slot index becomes the price component's Index,
	/// which is sent with the buy request.
	/// </summary>
	public void SetEquipVendorItems(IList<EquipVendorItemType> items)
	{
		for (int i = 0; i < ItemBtns.Count; i++)
		{
			var equipVendorItem = ItemBtns[i].GetComponent<EquipVendorItem>();
			equipVendorItem.ItemSprite.mainTexture = null;
			equipVendorItem.ItemSprite.color = Color.white;
			equipVendorItem.IconBackground.color = Color.white;
			equipVendorItem.ButtonBackground.color = Color.white;
			CardDataController.SetFrame(eFrameSpKind.item, 0, equipVendorItem.FrameSp);

			var priceComponent = equipVendorItem.PriceObject.GetComponent<PriceComponent>();
			priceComponent.CurrencySprite.spriteName = String.Empty;
			priceComponent.PriceLabel.text = String.Empty;
			priceComponent.PriceLabel.color = Color.yellow;
			priceComponent.collider.enabled = true;

			// Every slot is cleared first. Slots beyond the item count stay blank, and their
			// price collider is turned off.
			if (i < items.Count)
			{
				equipVendorItem.Item = items[i];
				ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, equipVendorItem.Item.ID, equipVendorItem.ItemSprite);

				eFrameSpKind frameKind;
				byte sphCategoryKind = CardDataController.GetFragmentCategoryKind(equipVendorItem.Item.ID, out frameKind);
				CardDataController.SetFrame(frameKind, sphCategoryKind, equipVendorItem.FrameSp);

				priceComponent.ItemID = items[i].ID;
				priceComponent.PriceLabel.text = items[i].Price.ToString();
				priceComponent.Currency = items[i].Currency;
				priceComponent.Index = i;

				// Bought items are greyed out and their price can't be clicked. Otherwise the
				// price turns red when the player cannot afford it.
				if (items[i].Bought)
				{
					equipVendorItem.ItemSprite.color = Color.gray;
					equipVendorItem.IconBackground.color = Color.gray;
					equipVendorItem.ButtonBackground.color = Color.gray;
					priceComponent.collider.enabled = false;
					priceComponent.PriceLabel.text = GlobalString.Text_AlreadyBought;
				}
				else if (DataStore.NotEnoughMoney(items[i].Currency, items[i].Price))
				{
					priceComponent.PriceLabel.color = Color.red;
				}
			}
			else
			{
				priceComponent.collider.enabled = false;
			}
		}
	}

	public void ShowMessage(string s)
	{
		CentralMsg.ShowMsg(s);
	}

	public void UpdateResetItemCount(int count)
	{
		ItemData walletTicket = DataStore.GetItemData(10503001);
		ItemInfoLabel.text = string.Format(GlobalString.ResetItemName, walletTicket.Name, count);
	}

	void LateUpdate()
	{
		var seconds = DataStore.player.EquipUpdateSeconds;
		if (lastUpdateSeconds != seconds)
		{
			lastUpdateSeconds = seconds;

			// A negative remaining time shows as all zeros.
			if (seconds < 0)
			{
				TimeLabel.text = string.Format(GlobalString.NextEquipVendorItem, 0, 0, 0);
			}
			else
			{
				var time = (long)seconds;   // 型態轉換，避免除完值不對
				// Splits the time into hours, minutes and seconds; for example, 3725 gives 1, 2
				// and 5.
				TimeLabel.text = string.Format(GlobalString.NextEquipVendorItem, time / 3600, time % 3600 / 60, time % 60);
			}
		}
	}
}
