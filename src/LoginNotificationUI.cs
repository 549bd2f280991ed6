/*
 * A popup after login into Main that reports pending friend invitations and mercenary earnings.
 * Create adds the prefab under "UI Root" and starts LoadingData on it, which loads a card texture
 * into myTexture. Start builds the message from DataStore.player. The confirm button opens the
 * invitation page, and the OK button only closes the popup.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoginNotificationUI : MonoBehaviour
{
	public UILabel msgLabel;
    public GameObject confirmFriendInvitedBtn;
	public GameObject okBtn;	// ok button -- just to close the UI
	public UITexture myTexture;

	private void Start()
	{
		msgLabel.text = string.Empty;
        PlayerInfo playerInfo = DataStore.player;
		// The invitation count line and the confirm button appear only when there are invitations.
		if (playerInfo.BeInvitedList.Count > 0) {
			msgLabel.text += string.Format(GlobalString.LoginNotifyFriendInvited, playerInfo.BeInvitedList.Count);
            confirmFriendInvitedBtn.SetActive(true);
		}
        else
        {
            confirmFriendInvitedBtn.SetActive(false);
        }
        if (playerInfo.BeMercenaryCount > 0)
        {
            // The blank-line separator is added only when an invitation line already exists.
            if (msgLabel.text.Length > 0) msgLabel.text += "\n\n";
			msgLabel.text += string.Format(GlobalString.LoginNotifyMercenaryGotMoney, playerInfo.BeMercenaryCount, playerInfo.GotMercenaryPirateCoin, GlobalString.PirateCoin);
        }
	}

	private IEnumerator LoadingData(Action onLoadCompleted)
	{
		CallbackGroup group = new CallbackGroup();
		group.add<string, Texture2D>(AssetLoader.loadCardTexture, "StoryCharacter_03", (texture) => {
			Texture t = texture;
			myTexture.mainTexture = t;
			return t;
		});

		var wait = AssetLoader.waitGroupComplete(group);
		// The coroutine steps through the group wait, so it ends only when the texture group
		// completes. It then calls onLoadCompleted, which Create passes as null.
		while (wait.MoveNext())
		{
			yield return wait.Current;
		}

		if (onLoadCompleted != null)
			onLoadCompleted.Invoke();
	}

	private void Update()
	{

	}

	// creates a login notification UI
	public static void Create()
	{
		GameObject uiRoot = GameObject.Find("UI Root");
		GameObject prefab = Resources.Load("UI/Main/LoginNotificationUI") as GameObject;
		if (prefab == null) {
			Util.LogError("could not load LoginNotificationUI prefab");
			return;
		}
		
		GameObject obj = NGUITools.AddChild(uiRoot, prefab);
		if (obj == null) {
			Util.LogError("could not instantiate LoginNotificationUI");
			return;
		}

		LoginNotificationUI ui = obj.GetComponent<LoginNotificationUI>();
		// The coroutine runs on the new instance's component, because Create is static and has no
		// object of its own.
		ui.StartCoroutine(ui.LoadingData(null));
	}

	public void OnConfirmFriendInvitedClicked()
	{
        // The small buttons of MainUI are hidden before the invitation page opens, and this popup
        // is then removed.
        MainUI.ShowSmallBtn(false);
        BeInvitedPage.CreateShowData();
		Destroy(gameObject);
	}
	
	public void OnOKBtnClicked()
	{
		Destroy(gameObject);
	}
}
