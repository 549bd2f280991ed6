/*
 * Builds sorted lists of the player's items and cards for each purpose: props, materials, sellable
 * items and cards, and equipment. It also wraps the server calls for refine, rank-up, level-up and
 * card sale, and each of these runs the caller's callback only on a success result. Equipment
 * choices for a card part come from IsChangeEquipment, which collects what the card already wears,
 * and then from CheckEquipShow, which hides duplicates. After a battle, the friend stages that
 * cards launched are announced through a story, then a message box, then a stage detail view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PropsRepository : IPropsRepository
{
	public PropsRepository()
	{

	}

	/// <summary>
	/// Ascending ID order. It is the tie-break within a category and the whole ordering for the
	/// fragment and sell lists.
	/// </summary>
	private int SortPropsListByID(ItemInfo a, ItemInfo b)
	{
		if (a.ID > b.ID) return 1;
		else if (a.ID < b.ID) return -1;
		else return 0;
	}

	/// <summary>
	/// Groups categories in the order 2, 7, 0, 5, then sorts by ID. Example: if a is in category 7
	/// and b in category 0, the result is -1 and a comes first. Swapped, case 0 sees that b is not
	/// 5 and returns 1. Any other category returns 0 against a different category.
	/// </summary>
	private int SortPropsDataList(ItemInfo a, ItemInfo b)
	{
		if (a.itemData.Category == b.itemData.Category)
		{
			return this.SortPropsListByID(a, b);
		}
		else
		{
			switch (a.itemData.Category)
			{
				case 2:
					return -1;
				case 7:
					if (b.itemData.Category == 2) return 1;
					else return -1;
				case 0:
					if (b.itemData.Category == 5) return -1;
					else return 1;
				case 5:
					return 1;
				default:
					return 0;
			}
		}
	}

	public List<ItemInfo> GetPropDataList()
	{
		List<ItemInfo> list = new List<ItemInfo>();

		foreach (KeyValuePair<int, ItemInfo> pair in DataStore.player.Items)
		{
			ItemInfo item = pair.Value;
			if (item.itemData == null) continue;
			if (item.itemData.Category == ItemData.CATEGORY_USE
				|| item.itemData.Category == ItemData.CATEGORY_BOX
				|| item.itemData.Category == ItemData.CATEGORY_MISC
				|| item.itemData.Category == ItemData.CATEGORY_ENEGY
				|| item.itemData.Category == ItemData.CATEGORY_ACTIVE_BALL) list.Add(item);
		}

		list.Sort(SortPropsDataList);
		return list;
	}

	/// <summary>
	/// Keeps fragments whose FragmentKind is 2 or 3. A fragment without FragmentData is skipped.
	/// </summary>
	public List<ItemInfo> GetMaterialDataList()
	{
		List<ItemInfo> list = new List<ItemInfo>();

		foreach (KeyValuePair<int, ItemInfo> pair in DataStore.player.Items)
		{
			ItemInfo item = pair.Value;
			if (item.itemData == null || item.itemData.Category != ItemData.CATEGORY_FRAGMENT) continue;

			FragmentData fragmentData = DataStore.GetFragmentData(item.ID);
			if (fragmentData == null) continue;

			if (fragmentData.FragmentKind == 2
				|| fragmentData.FragmentKind == 3) list.Add(item);
		}

		list.Sort(SortPropsListByID);
		return list;
	}

	public List<ItemInfo> GetSellDataList()
	{
		List<ItemInfo> list = new List<ItemInfo>();

		foreach (KeyValuePair<int, ItemInfo> pair in DataStore.player.Items)
		{
			ItemInfo item = pair.Value;
			if (item.itemData.Category == ItemData.CATEGORY_USE
				|| item.itemData.Category == ItemData.CATEGORY_FRAGMENT
				|| item.itemData.Category == ItemData.CATEGORY_MISC
				|| item.itemData.Category == ItemData.CATEGORY_ENEGY
				|| item.itemData.Category == ItemData.CATEGORY_ACTIVE_BALL)
			{
				// Items priced 0 or below are never listed for sale.
				if (item.itemData.Price > 0) list.Add(item);
			}
		}

		list.Sort(SortPropsListByID);
		return list;
	}

	/// <summary>
	/// Sorts cloned cards best-first. While newbie is 22 or 23, the card with ID 1013001 is held
	/// out of the sort and then inserted at index 0, so it leads the list. If the player lacks that
	/// card, the list is only sorted.
	/// </summary>
	public List<CardInfo> GetCardList()
	{
		List<CardInfo> cardList = new List<CardInfo>();
		CardInfo cliffCardInfo = null;

		foreach (KeyValuePair<int, CardInfo> pair in DataStore.player.Cards)
		{
			if (DataStore.player.newbie == 22 || DataStore.player.newbie == 23)
			{
				if (pair.Value.ID == 1013001) cliffCardInfo = pair.Value.clone();
				else cardList.Add(pair.Value.clone());
			}
			else cardList.Add(pair.Value.clone());
		}

		cardList.Sort(CardDataController.SortCardBest);

		if (DataStore.player.newbie == 22 || DataStore.player.newbie == 23)
		{
			if (cliffCardInfo != null) cardList.Insert(0, cliffCardInfo);
		}

		return cardList;
	}

	public List<ItemInfo> GetCardMaterialList()
	{
		List<ItemInfo> list = new List<ItemInfo>();

		foreach (KeyValuePair<int, ItemInfo> pair in DataStore.player.Items)
		{
			ItemInfo item = pair.Value;
			if (item.itemData == null || item.itemData.Category != ItemData.CATEGORY_FRAGMENT) continue;

			FragmentData fragmentData = DataStore.GetFragmentData(item.ID);
			if (fragmentData == null) continue;

			// Card materials are the fragments with FragmentKind 0.
			if (fragmentData.FragmentKind == 0) list.Add(item);
		}

		list.Sort(SortPropsListByID);
		return list;
	}

	/// <summary>
	/// Leaves out team members, cards that fail CanBeMaterialOrSell, and job-9 cards. The rest are
	/// sorted worst-first.
	/// </summary>
	public List<CardInfo> GetCardSellList()
	{
		List<CardInfo> cardlist = new List<CardInfo>();

		foreach (KeyValuePair<int, CardInfo> pair in DataStore.player.Cards)
		{
			CardInfo cardInfo = pair.Value.clone();
			if (DataStore.player.IsTeamMember(cardInfo.Serial)) continue;
			if (cardInfo.CanBeMaterialOrSell() == false) continue;

			//目前職業9不在販賣清單內
			if (cardInfo.data.Job == 9) continue;

			cardlist.Add(cardInfo.clone());
		}

		cardlist.Sort(CardDataController.SortCardWorst);

		return cardlist;
	}

	public List<ItemInfo> GetEquipList()
	{
		List<ItemInfo> list = new List<ItemInfo>();

		foreach (KeyValuePair<int, ItemInfo> pair in DataStore.player.Items)
		{
			if (pair.Value.itemData == ItemData.Null || pair.Value.itemData.Category != 1) continue;
			if (pair.Value.equipmentData != null) list.Add(pair.Value);
		}

		list.Sort(CardDataController.SortBagEquipList);
		return list;
	}

	public List<ItemInfo> GetEquipMaterialList()
	{
		List<ItemInfo> list = new List<ItemInfo>();

		foreach (KeyValuePair<int, ItemInfo> pair in DataStore.player.Items)
		{
			ItemInfo item = pair.Value;
			if (item.itemData == null)
			{
				Util.Log("itemData Data is Null! ID = {0}", item.ID);
				continue;
			}
			if (item.itemData.Category != ItemData.CATEGORY_FRAGMENT) continue;

			// Keeps fragments with FragmentKind 1. An item with no item data or no fragment data
			// is logged with its ID and skipped.
			FragmentData fragmentData = DataStore.GetFragmentData(item.ID);
			if (fragmentData == null)
			{
				Util.Log("Fragment Data is Null! ID = {0}", item.ID);
				continue;
			}

			if (fragmentData.FragmentKind == 1) list.Add(item);
		}

		list.Sort(SortPropsListByID);
		return list;
	}

	public List<ItemInfo> GetEquipSellList()
	{
		List<ItemInfo> list = new List<ItemInfo>();

		foreach (KeyValuePair<int, ItemInfo> pair in DataStore.player.Items)
		{
			ItemInfo item = pair.Value;
			if (item.itemData == null)
			{
				Util.Log("itemData Data is Null! ID = {0}", item.ID);
				continue;
			}
			if (item.itemData.Category != 1) continue;
			// Equipment with a Holder above 0 stays off the sell list.
			if (item.SubData.Holder > 0) continue;

			list.Add(item);
		}

		list.Sort(CardDataController.SortEquipmentWorst);
		return list;
	}

	/// <summary>
	/// Returns clones of the category-1 items whose Kind matches the part and which CheckEquipShow
	/// allows. If the item store is empty, it returns the empty list before scanning.
	/// </summary>
	public List<ItemInfo> GetEquipListData(CardInfo info, int partIdx)
	{
		ItemInfo selfInfo;
		ItemInfo[] curList;
		bool b = this.IsChangeEquipment(info, partIdx, out curList, out selfInfo);

		int subPartIdxt = partIdx;
		// Parts 0 to 2 match their own Kind. Every part from 3 up maps to Kind 3, so parts 3, 4
		// and 5 all list the same kind.
		if (subPartIdxt >= 3) subPartIdxt = 3;

		List<ItemInfo> itemData = new List<ItemInfo>();
		if (DataStore.player.Items.Count == 0)
			return itemData;

		foreach (KeyValuePair<int, ItemInfo> pair in DataStore.player.Items)
		{
			ItemInfo item = pair.Value;
			if (item.itemData == null || item.itemData.Category != 1) continue;
			if (item.equipmentData == null)
			{
				Util.Log("EquipmentData ID = {0} is null", item.ID);
				continue;
			}
			if (item.equipmentData.Kind != subPartIdxt) continue;
			if (!this.CheckEquipShow(partIdx, curList, item)) continue;

			itemData.Add(item.clone());
		}

		itemData.Sort(CardDataController.SortCardEquipList);
		return itemData;
	}

	/// <summary>
	/// Returns false to hide target. For Kind 3, a same-ID item in another of slots 3 to 5 hides it
	/// outright. In the slot being edited, a same-ID item hides it only when both share the same
	/// positive Holder. Example: editing part 4 with ID 500 holder 7 in slot 3 hides every ID 500.
	/// If that item sits in slot 4 instead, ID 500 holder 9 stays visible. For other kinds, a
	/// same-ID item with the same nonzero Holder hides the target.
	/// </summary>
	private bool CheckEquipShow(int partIdx, ItemInfo[] cur, ItemInfo target)
	{
		if (cur == null || target == null) return false;

		for (int i = 0; i < cur.Length; i++)
		{
			if (cur[i] == null) continue;

			if (target.equipmentData.Kind == 3) //飾品
			{
				if (cur[i].ID == target.ID)
				{
					// cur[i] holds slot i + 3, as filled by IsChangeEquipment.
					if (partIdx == i + 3) //同樣飾品同位子,檢查是否為同卡紋
					{
						if (cur[i].SubData.Holder > 0 && cur[i].SubData.Holder == target.SubData.Holder) return false;
					}
					else //不同位子, 不判斷卡紋
					{
						return false;
					}
				}
			}
			else
			{
				if (cur[i].ID == target.ID && cur[i].SubData.Holder != 0 && cur[i].SubData.Holder == target.SubData.Holder) return false;
			}
		}
		return true;
	}

	#region equipment refine
	/// <summary>
	/// Always allocates three entries, even for a null card. Returns whether partIdx holds an item
	/// with a non-negative ID. For parts above 2, indexes 0 to 2 take slots 3 to 5, skipping empty
	/// or ID 0 entries. For parts 0 to 2, only index 0 is filled, with that part's own item.
	/// </summary>
	private bool IsChangeEquipment(CardInfo info, int partIdx, out ItemInfo[] baseIDAy, out ItemInfo selfinfo)
	{
		baseIDAy = new ItemInfo[3];
		for (int i = 0; i < baseIDAy.Length; i++)
		{
			baseIDAy[i] = null;
		}
		if (info == null)
		{
			selfinfo = null;
			return false;
		}

		selfinfo = info.GetEquipItem(partIdx);
		bool flag = false;
		if (selfinfo == null || selfinfo.ID < 0)
		{
			flag = false;
		}
		else
		{
			flag = true;
		}
		if (partIdx > 2)
		{
			for (int i = 0; i < 3; i++)
			{
				ItemInfo card = info.GetEquipItem(i + 3);
				if (card == null || card.ID == 0) continue;
				baseIDAy[i] = card;
			}
		}
		else
		{
			if (selfinfo != null) baseIDAy[0] = selfinfo;
		}

		return flag;
	}

	/// <summary>
	/// Checks the coin cost first, using the base rank and the current rank value, and shows a
	/// message if the player cannot pay. Only after that does it stop without a message when no
	/// material was chosen (-1) or the rank value is at its limit.
	/// </summary>
	public void SetEquipmentRefine(int serial, int materialserial, Action act)
	{
		ItemInfo info = DataStore.player.GetItemInfo(serial);
		int cost = DataStore.GetEquipRefineCost((int)info.equipmentData.BaseRank, info.SubData.RankValue);
		if (DataStore.player.GameCoin < cost)
		{
			CentralMsg.ShowMsg(GlobalString.GameCoinNotEnough);
			return;
		}

		if (materialserial == -1 || info.SubData.RankValue == CardDataController.RankValueLimit(info.equipmentData)) return;

		ServerProxy.refineItem(serial, materialserial, delegate (Result result)
		{
			if (result == Result.SUCCESS)
			{
				if (act != null) act();
			}
		});
	}

	public void SetEquipmentRefineSp(int serial, Action act)
	{
		// The cost returned with the reply is ignored, and act runs only on success.
		ServerProxy.itemRankUp(serial, delegate (Result result, int cost)
		{
			if (result == Result.SUCCESS)
			{
				if (act != null) act();
			}
		});
	}
	#endregion

	#region equipment enhance
	public void SetEquipmentLvUp(int serial, bool auto, Action<int, ushort[]> act)
	{
		// On success, the level-up reply's cost and step array go to act. The auto flag is passed
		// to the server unchanged.
		ServerProxy.upgradItemLv(serial, auto, delegate (Result result, int cost, ushort[] step)
		{
			if (result == Result.SUCCESS && act != null)
			{
				act(cost, step);
			}
		});
	}
	#endregion

	#region Card Sell
	public void SetCardSellServerProxy(int[] cardSerialAy, Action<ItemGroup[]> act)
	{
		ServerProxy.cardSell(cardSerialAy, delegate (Result result, ItemGroup[] items)
		{
			// A null item array ends the callback before the result is checked, so act never
			// receives null.
			if (items == null)
			{
				Debug.Log("item == null");
				return;
			}

			if (result == Result.SUCCESS && act != null)
			{
				act(items);
			}
		});
	}
	#endregion

	#region friendship card launch stage
	/// <summary>
	/// With one launched card, its stage flow opens directly. With several, they are shown one
	/// after another from index 0. A card that cannot be found ends the single case.
	/// </summary>
	public void ShowBattleEndFriendStageInfo()
	{
		if (DataStore.launchFStageCards == null || DataStore.launchFStageCards.Length == 0) return;

		if (DataStore.launchFStageCards.Length == 1)
		{
			CardInfo cardinfo = DataStore.player.GetCardInfo(DataStore.launchFStageCards[0].card);
			if (cardinfo == null) return;

			OpenStage(cardinfo, DataStore.launchFStageCards[0].stage, null);
		}
		else
		{
			SetMultiFriendStageMsg(0);
		}
	}

	/// <summary>
	/// The message box's confirm callback runs goToStageAct and then opens the stage detail view.
	/// When newbie is not 99, the view is created on the next frame, after
	/// NewbieView.RenewChapterStep.
	/// </summary>
	public void OpenStage(CardInfo cardinfo, int launched, Action goToStageAct)
	{
		SetFriendStageMsg(cardinfo, launched, delegate
				{
					if (goToStageAct != null) goToStageAct();

					if (DataStore.player.newbie != 99)
					{
						App.runAtNextFrame(delegate
						{
							NewbieView.RenewChapterStep();
							CreateStageDetailView(cardinfo);
						});
					}
					else
					{
						CreateStageDetailView(cardinfo);
					}
				});
	}

	private void SetFriendStageMsg(CardInfo cardinfo, int launched, Action goToStageAct)
	{
		// A launched value of 0 shows nothing, so the detail view never opens.
		if (launched == 0) return;
		int giftStoryIdx = DataStore.GetGiftStoryIdx(cardinfo.data.ChatIdx, cardinfo.FriendshipPoint, (int)FriendshipChatTileType.FriendStageDone);
		StoryView.PlayStory(giftStoryIdx, delegate
			{
				string ok = GlobalString.Ok;
				string nohint = GlobalString.Button_GoNow;
				QuestStageTag tag = DataStore.GetQuestStageTag(launched);
				// Without a stage tag, the box gets no callback, so goToStageAct and the detail
				// view are skipped.
				if (tag == null)
				{
					if (DataStore.player.newbie != 99) SimpleMsgBox.ShowMsg(string.Format(GlobalString.Msg_FriendStage, string.Empty), null, null, SimpleMsgBox.eMsgStyle.MS_OK, string.Empty, ok, true);
					else
					{
						ok = GlobalString.Ok;
						SimpleMsgBox.ShowMsg(string.Format(GlobalString.Msg_FriendStage, string.Empty), null, null, SimpleMsgBox.eMsgStyle.MS_OK, string.Empty, ok, false);
					}
					return;
				}

				// When newbie is not 99, it shows a single-button box using the go-now text. At
				// 99, it shows an OK/cancel box with both texts.
				if (DataStore.player.newbie != 99) SimpleMsgBox.ShowMsg(string.Format(GlobalString.Msg_FriendStage, tag.Name), goToStageAct, null, SimpleMsgBox.eMsgStyle.MS_OK, string.Empty, nohint, true);
				else
				{
					SimpleMsgBox.ShowMsg(string.Format(GlobalString.Msg_FriendStage, tag.Name), goToStageAct, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, ok, nohint, false);
				}
			}, false);
	}

	/// <summary>
	/// The confirm callback captures idx, increments it and recurses, so the next card appears only
	/// after the current box is confirmed. A card that cannot be found ends the chain there.
	/// </summary>
	private void SetMultiFriendStageMsg(int idx)
	{

		if (DataStore.launchFStageCards == null || idx >= DataStore.launchFStageCards.Length) return;

		CardInfo cardinfo = DataStore.player.GetCardInfo(DataStore.launchFStageCards[idx].card);
		if (cardinfo == null) return;

		int giftStoryIdx = DataStore.GetGiftStoryIdx(cardinfo.data.ChatIdx, cardinfo.FriendshipPoint, (int)FriendshipChatTileType.FriendStageDone);
		StoryView.PlayStory(giftStoryIdx, delegate
			{
				QuestStageTag tag = DataStore.GetQuestStageTag(DataStore.launchFStageCards[idx].stage);

				Action next = new Action(() =>
				{
					idx++;
					if (idx >= DataStore.launchFStageCards.Length) return;
					SetMultiFriendStageMsg(idx);
				});

				if (tag == null)
				{
					SimpleMsgBox.ShowMsg(string.Format(GlobalString.Msg_FriendStage, string.Empty), next, null, SimpleMsgBox.eMsgStyle.MS_OK, GlobalString.Ok, string.Empty, false);
					return;
				}

				SimpleMsgBox.ShowMsg(string.Format(GlobalString.Msg_FriendStage, tag.Name), next, null, SimpleMsgBox.eMsgStyle.MS_OK, GlobalString.Ok, string.Empty, false);
			}, false);
	}

	/// <summary>
	/// Opens the story-page detail view for the first quest stage, in dictionary order, whose TagID
	/// equals the card's FriendStage. If no stage matches, nothing opens.
	/// </summary>
	public void CreateStageDetailView(CardInfo cardinfo)
	{
		int storyCode = cardinfo.data.FriendStage;
		foreach (KeyValuePair<int, QuestStageData> pair in DataStore.questStageData)
		{
			if (pair.Value.TagID == storyCode)
			{
				QuestStageDetailView.Create(pair.Key, QuestPageType.Story);

				break;
			}
		}
	}
	#endregion
}
