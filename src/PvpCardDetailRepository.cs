using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Read-only card source for viewing another player's team. Changing the team does nothing here,
/// because the data belongs to the opponent.
/// </summary>
public class PvpCardDetailRepository : ICardDetailRepository {
	private List<CardInfo> cards = (new List<CardInfo>());
	private List<ItemInfo> equips = (new List<ItemInfo>());
	private string playerName = string.Empty;

	public PvpCardDetailRepository(List<CardInfo> cards, List<ItemInfo> equips, string playerName) {
		this.cards = cards;
		this.equips = equips;
		this.playerName = playerName;
	}

	#region ICardDetailRepository implementation

	/// <summary>
	/// 加载卡片信息数据
	/// </summary>
	/// <returns>The card list data.</returns>
	public List<CardInfo> SetCardListData(int posIdx) {
		// posIdx is ignored; every position gets the same opponent card list.
		return cards;
	}

    /// <summary>
	/// 得到所有的card
	/// </summary>
	/// <returns></returns>
	public List<CardInfo> GetHintAllCardInfo(){
		return cards;
	}

	/// <summary>
	/// 队伍更换命令
	/// </summary>
	/// <param name="pos">Position.</param>
	/// <param name="serial">Serial.</param>
	public void Send_ChangeTeam(int pos, int serial, System.Action act) {

	}

	/// <summary>
	/// Gets the cards info.
	/// </summary>
	/// <returns>The cards info.</returns>
	public List<CardInfo> GetCardsInfo() {
		return cards;
	}

	/// <summary>
	/// Gets the card info.显示一个卡片的细节信息
	/// </summary>
	/// <returns>The card info.</returns>
	/// <param name="index">Index.</param>
	public CardInfo GetCardInfo(int index) {
		// Returns null for an empty list or an out-of-range index instead of throwing.
		if (cards.Count>0 && index>=0 && index<cards.Count)
		{
			return cards[index];
		}
		return null;
	}

	/// <summary>
	/// The result has one slot per equipment slot of the card. A slot stays null when its serial is
	/// 0 or less, or when no equip has that serial. If two equips share a serial, the first match
	/// is used.
	/// </summary>
	public ItemInfo[] GetEquipsInfo(CardInfo card) {
		ItemInfo[] temp = new ItemInfo[card.Equipment.Length];
		for(int i = 0; i < temp.Length;i++){
			if(card.Equipment[i] > 0){
				int index = equips.FindIndex( t=> { return t.Serial == card.Equipment[i]; });
				if(index>-1){
					temp[i] = equips[index];
				}
			}
		}
		return temp;
	}

	public string GetPlayerName() {
		return playerName;
	}

	public bool isPvpCardInfo() {
		return true;
	}

	#endregion
}
