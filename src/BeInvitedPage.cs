/*
 * Works through DataStore.player.BeInvitedList from its front. Start wires the two buttons and
 * asks the server for the invited list. ShowFirst shows the first entry and the list's count, and
 * Reply answers that entry and calls ShowFirst again.
 */
using UnityEngine;

/// <summary>
/// The friend invitations the player received, one at a time: accept or refuse each; the page closes
/// when none is left.
/// </summary>
public class BeInvitedPage : MonoBehaviour
{
	public UITexture characterIcon;
	public UISprite frameSp;
	public UILabel playerName;
	public UILabel lvLabel;
	public UILabel countLabel;
	public GameObject acceptBtn;
	public GameObject refuseBtn;

	View myView;

	/// <summary>
	/// Only instantiates the prefab; Start fetches the invitations and shows them.
	/// </summary>
	public static void CreateShowData()
	{
		Util.createUI<BeInvitedPage>("UI/FriendUI/BeInvitedPage");
	}

	void Start()
	{
		UIEventListener.Get(acceptBtn).onClick = obj => Reply(true);
		UIEventListener.Get(refuseBtn).onClick = obj => Reply(false);
		myView = new View(gameObject, GlobalString.Text_Mercenary_Friend);
		// ShowFirst runs whatever the result, on whatever the list holds at that point.
		ServerProxy.friendPage(eFriendListStatus.FRIEND_INVITED, result => ShowFirst());
	}

	void ShowFirst()
	{
		if (DataStore.player.BeInvitedList.Count == 0)
		{
			myView.Close();
			return;
		}
		MercenaryData data = DataStore.player.BeInvitedList[0];
		ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, data.leaderInfo.data.RoleTextureName, characterIcon);
		CardDataController.SetFrame(eFrameSpKind.card, data.leaderInfo.data.Rank, frameSp);
		playerName.text = data.playerName;
		lvLabel.text = data.leaderInfo.Lv.ToString();
		countLabel.text = DataStore.player.BeInvitedList.Count.ToString();
	}

	void Reply(bool accept)
	{
		App.playSound(AudioBox.instance.Btn04Sound);
		// This is always the entry ShowFirst is showing, the first in the list.
		MercenaryData data = DataStore.player.BeInvitedList[0];
		ServerProxy.replyInvitation(data.accountID, accept, (result, reason) => {
			if (result == Result.OK)
			{
				DataStore.player.DelInvitedData(data);
				if (accept)
					DataStore.player.AddFriendData(data);
			}
			else if (reason == eFRIEND.SELF_FRIEND_FULL)
				SimpleMsgBox.ShowMsg(GlobalString.Msg_PlayerFriendListIsFull);
			else if (reason == eFRIEND.TARGET_FRIEND_FULL)
				SimpleMsgBox.ShowMsg(GlobalString.Msg_AllyFriendListIsFull);
			// Runs on every outcome. After OK, the entry has already been passed to DelInvitedData
			// before this refresh; otherwise the list is left as it was and the same invitation is
			// shown again.
			ShowFirst();
		});
	}
}
