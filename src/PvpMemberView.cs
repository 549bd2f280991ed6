/*
 * Popup listing another player's team cards. Create finds the UI root, loads and instantiates the
 * panel prefab, then sets the account, name and cards; AddCards spawns one PvpMemberInfo per card
 * in list order. Clicking an entry requests that account's team equipment from the server and
 * opens a PvP card detail with the slot index, the stored card list and the returned equipment.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvpMemberView : MonoBehaviour {

	public UILabel NameLabel;
	public GameObject CloseBtn;

	public GameObject MemberPrefab;
	public UIGrid grid;

	/// <summary>
	/// Must be set before AddCards, because each entry copies it in SetData.
	/// </summary>
	[HideInInspector]
	public string AccountID;

	private IView view;

	private List<CardInfo> cards;

	public static void Create(string accountID, string name, List<CardInfo> cards) {
		// A null list opens no panel.
		if (cards == null)
			return;
		
		GameObject UIRoot = GameObject.Find ("UI Root");
		if (UIRoot == null)
		{
			Util.LogError ("UI Root not found.");
			return;
		}
		
		GameObject prefab = Resources.Load ("UI/PVP/PvpMemberPanel") as GameObject;
		if (prefab == null)
		{
			Util.LogError ("could not load PvpMemberPanel prefab");
			return;
		}
		
		GameObject obj = NGUITools.AddChild(UIRoot, prefab);
		if(obj == null)	
		{
			Util.LogError ("could not instantiate PvpMemberPanel");
			return;
		}

		PvpMemberView memberPanel = obj.GetComponent<PvpMemberView> ();
		memberPanel.AccountID = accountID;
		memberPanel.NameLabel.text = name;
		memberPanel.AddCards (cards);
	}

	void Awake() {
		view = new View (gameObject);
		UIEventListener.Get (CloseBtn).onClick += ClickClose;
	}

	void ClickClose(GameObject g) {
		App.playSound (AudioBox.instance.Close01Sound);
		view.Close ();
	}

	public void AddCards(List<CardInfo> cards) {
		this.cards = cards;

		for (int i = 0; i < cards.Count; i++) {
			GameObject obj = NGUITools.AddChild (grid.gameObject, MemberPrefab);
			if((bool)obj)
			{
				PvpMemberInfo item = obj.GetComponent<PvpMemberInfo>();
				if((bool)item)
				{
					// The name label's text also serves as the player name for card names, so it
					// has to be set before this call, as Create does.
					item.SetData (i, AccountID, cards[i], NameLabel.text);
					item.OnInfo += OnInfo;
				}
			}
		}
	}

	/// <summary>
	/// teamIndex equals the card's position in cards, because AddCards passes its loop index.
	/// </summary>
	void OnInfo(int teamIndex, string account) {
		ServerProxy.getPVPPlayerTeamEquipments (account, (result, data) => {
			if (result == Result.SUCCESS) {
				Dictionary<string, object> dict = (data as Dictionary<string, object>);
				object obj;
				if (dict.TryGetValue ("TeamEquipments", out obj)) {
					List<ItemInfo> temp = Util.toList<ItemInfo> ((obj as List<object>));
					CardDetail.CreatePvpCardDetail(teamIndex, cards, temp, NameLabel.text);
				}
			} else if (result != Result.ERR_HANDLED) {
				// Reached for failures other than ERR_HANDLED; a success without a TeamEquipments
				// key opens nothing.
				SimpleMsgBox.ShowMsg (result);
			}
		});
	}
}
