/*
 * One entry in an opponent's team list. SetData stores the slot, account and card and fills the
 * level label; when card data exists for the card's ID, it also fills the name, icon and rank
 * frame. Clicking the entry passes the slot and account to OnInfo.
 */
using UnityEngine;

public class PvpMemberInfo : MonoBehaviour {

	public UITexture icon;
	public UISprite FrameSp;
	public UILabel LvLabel;
	public UILabel NameLabel;

	public System.Action<int, string> OnInfo;

	private int teamIndex;
	private string accountID;
	private CardInfo card;

	void Awake() {
		UIEventListener.Get(gameObject).onClick += ClickInfo;
	}

	void ClickInfo(GameObject g) {
		if (OnInfo != null) {
			OnInfo(teamIndex, accountID);
		}
	}

	public void SetData(int teamIndex, string accountID, CardInfo card, string playerName) {
		this.teamIndex = teamIndex;
		this.accountID = accountID;
		this.card = card;

		// The level is written before the lookup, so it shows even when no card data is found.
		LvLabel.text = card.Lv.ToString ();

		CardData cardData = DataStore.GetCardData (card.ID);
		if (cardData != null) {
			NameLabel.text = CardDataController.GetCardNameReplace (card.ID, cardData.Name, playerName);
			ResourceMgr.SetIconTexture (ResourceMgr.IconKind.IK_CHARACTER, cardData.RoleTextureName, icon);
			CardDataController.SetFrame (eFrameSpKind.card, cardData.Rank, FrameSp);
		}
	}
}
