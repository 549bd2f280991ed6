/*
 * Backs ICardRepository with DataStore: it filters refine materials, looks up refine costs and
 * wraps the server rank-up call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardRepository : ICardRepository
{
	public List<CardInfo> GetRefineMaterial(int serial, int materialSerial)
	{
		List<CardInfo> cardList = new List<CardInfo>();

		CardInfo originalInfo = DataStore.player.GetCardInfo(serial);
		// Returns an empty list when the card is missing or the player has no Team.
		if (originalInfo == null || DataStore.player.Team == null)
		{
			return cardList;
		}
		int newRoleID = DataStore.GetCardMaterialData(originalInfo.data.Rank);
		foreach (var card in DataStore.player.Cards)
		{
			CardInfo Info = card.Value;

			//和自身不同 或是自身那張 或是隊伍中 且不是素材卡片
			if((Info.ID != originalInfo.ID || Info.Serial == serial || DataStore.player.IsTeamMember(Info.Serial) == true) && Info.ID != newRoleID)
			{
				//不含的狀態 Pass
			}
			else
			{
				cardList.Add(Info.clone());
			}
		}

		// The presenter picks index 0 by default, so this sort order decides that default.
		cardList.Sort(new Comparison<CardInfo>(CardDataController.SortCardWorst));
		return cardList;
	}

	public int GetRefineCost(CardInfo info)
	{
		return DataStore.GetCardRefineCost(info.data.Rank, info.RankValue);
	}

	public void SetCardRefineServerProxy(int serial, System.Action<int> act)
	{
		ServerProxy.cardRankUp(serial, (result, cost) =>
		{
			// act runs only on Result.OK, and only when it is not null.
			if(result == Result.OK && act != null)
            {
                act(cost);
            }
        });
	}
}
