/*
 * Reads and updates the player's team for card detail screens, working directly on the shared
 * DataStore.player. Team slots hold card serials, with 0 treated as an empty slot by
 * GetHintAllCardInfo, and card lookups go through player.GetCardInfo. SetCardListData builds the
 * candidate list for one slot, filtering through CheckAddList. Send_ChangeTeam writes a slot only
 * once the server confirms it.
 */
using System.Collections.Generic;
using System;

public class CardDetailRepository : ICardDetailRepository
{
	public CardDetailRepository(){
	}

	/// <summary>
	/// Returns one entry per team slot, in slot order, with null where the slot serial is 0, so the
	/// list index still matches the slot index.
	/// </summary>
	public List<CardInfo> GetHintAllCardInfo(){
		List<CardInfo> cardList = new List<CardInfo>();

		for(int i=0;i<DataStore.player.Team.Length;i++)
		{
			if(DataStore.player.Team[i] == 0){
				cardList.Add(null);
				continue;
			}

			CardInfo cardInfo = DataStore.player.GetCardInfo(DataStore.player.Team[i]);
			cardList.Add(cardInfo);
		}
		return cardList;
	}
	
	/// <summary>
	/// Builds the cards that may go into slot posIdx: every owned card except common materials,
	/// evolve_core job cards and those CheckAddList rejects, sorted with SortCardBest. A null Team
	/// gives an empty list.
	/// </summary>
	public List<CardInfo> SetCardListData(int posIdx)
	{
		List<CardInfo> cardList = new List<CardInfo>();

		if(DataStore.player.Team == null){
			return cardList;
		}

		foreach(var kv in DataStore.player.Cards){
			CardInfo cloneInfo = kv.Value.clone();
			if( cloneInfo == null  ) continue;

			if(cloneInfo.IsCommonMaterial)
				continue;

			//쓰지 않음
			if(cloneInfo.data != null && cloneInfo.data.Job == JobInfo.evolve_core)
			{
				continue;
			}

			if(!CheckAddList(posIdx, cloneInfo.clone()))
				continue;
			
			cardList.Add(cloneInfo.clone());
		}
		
		cardList.Sort(CardDataController.SortCardBest);
		
		return cardList;
	}
	
	/// <summary>
	/// Checks only the other slots, skipping posIdx and slots whose lookup is null, and returns on
	/// the first match in slot order. A card already on the team elsewhere is accepted at once,
	/// while a different card sharing its RankDownIdx blocks it. Example: slot 1 holds a card with
	/// RankDownIdx 7, so a new card with RankDownIdx 7 offered for slot 0 returns false.
	/// </summary>
	private bool CheckAddList(int posIdx, CardInfo info)
	{
		if(DataStore.player.Team == null)
		{	return false; }
		
		for(int i = 0; i < DataStore.player.Team.Length; i++)
		{
			if(i == posIdx)  continue;
			
			CardInfo temp = DataStore.player.GetCardInfo(DataStore.player.Team[i]);
			
			if(temp == null)  continue;
			
			// Same Card
			if(temp.Serial == info.Serial)
			{	return true; }
			
			if(temp.data.RankDownIdx == info.data.RankDownIdx)
			{	return false; }
		}
		return true;
	}
		
	// Data Setting ,주의)명시제공 (*serial는 아이템 고유의 unique한 ID임)
	public void Send_ChangeTeam(int pos, int serial, System.Action act){
		// Team is changed locally only after the server answers SUCCESS; on any other result the
		// slot and act are left alone.
		ServerProxy.editTeam(pos,serial, delegate(Result result) {
			if(result == Result.SUCCESS)
			{
				DataStore.player.Team[pos] = serial;

				if(act != null)
				{
					act();
				}
			}
		});
	}
	
	public List<CardInfo> GetCardsInfo(){
		List<CardInfo> cardList = new List<CardInfo>();

		for(int i=0;i<DataStore.player.Team.Length;i++)
		{
			CardInfo cardInfo = DataStore.player.GetCardInfo(DataStore.player.Team[i]);
			cardList.Add(cardInfo);
		}
		return cardList;
	}
	
	/// <summary>
	/// Callers must pass an index inside Team; only a null Team is handled, and it returns null.
	/// </summary>
	public CardInfo GetCardInfo(int index){
		if(DataStore.player.Team == null){
			return null;
		}

		return ( DataStore.player.GetCardInfo(DataStore.player.Team[index]) );
	}
	
	/// <summary>
	/// Returns an array parallel to card.Equipment, filled slot by slot from GetEquipItem; a null
	/// card or null equipment gives null.
	/// </summary>
	public ItemInfo[] GetEquipsInfo(CardInfo card){
		if(card == null || card.Equipment == null){
			return null;
		}

		ItemInfo[] itemInfoList = new ItemInfo[card.Equipment.Length];
		for(int i = 0; i < card.Equipment.Length; i++)
		{			
			itemInfoList[i] = card.GetEquipItem(i);
		}
		return itemInfoList;
	}
	
	/// <summary>
	/// Both members below return fixed answers: no player name is supplied, and isPvpCardInfo
	/// reports false.
	/// </summary>
	public string GetPlayerName(){
		return null;
	}
	
	public bool isPvpCardInfo(){
		return false;
	}
}
