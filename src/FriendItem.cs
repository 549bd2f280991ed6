using UnityEngine;

/// <summary>
/// One friend of the friend list: leader card, player name, level and last online time; the delete
/// button removes the friend.
/// </summary>
public class FriendItem : MonoBehaviour
{
	public UITexture characterIcon;
	public UISprite frameSp;
	public UILabel playerName;
	public UILabel lvLabel;
	public UILabel lastOnlineLabel;
	public GameObject deleteBtn;

	MercenaryData mercenaryData;

	void Awake()
	{
		UIEventListener.Get(deleteBtn).onClick = OnDelete;
	}

	public void SetData(MercenaryData data)
	{
		mercenaryData = data;
		ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, data.leaderInfo.data.RoleTextureName, characterIcon);
		CardDataController.SetFrame(eFrameSpKind.card, data.leaderInfo.data.Rank, frameSp);
		playerName.text = data.playerName;
		lvLabel.text = data.leaderInfo.Lv.ToString();
		lastOnlineLabel.text = data.lastOnlineTime.ToString("yyyy/MM/dd HH:mm");
	}

	/// <summary>
	/// The row goes before the player data drops the friend, as FriendPage's OnDelFriend expects.
	/// </summary>
	void OnDelete(GameObject obj)
	{
		App.playSound(AudioBox.instance.Btn04Sound);
		ServerProxy.removeFriend(mercenaryData.accountID, result => {
			if (result != Result.OK)
				return;
			NGUITools.Destroy(gameObject);
			DataStore.player.DelFriendData(mercenaryData);
		});
	}
}
