/*
 * One team slot on the home screen. SetData loads the card's cutin sprite or clears it, and stores
 * the callback that a click invokes with this slot's data.
 */
using UnityEngine;

public class RoleItem : MonoBehaviour 
{
	public class RoleItemData {
		public CardInfo myCardInfo;
		public int myPos;
	}

	public UI2DSprite myUI2DSprite;
	
	private RoleItemData myData;
	private System.Action<RoleItemData> onClickRoleItemEvent;
	
	void Start () {
		UIEventListener.Get (gameObject).onClick = OnClickRoleItme;
	}

	public void SetData(RoleItemData data, System.Action<RoleItemData> onClickRoleItemCallBack) {
		myData = data;

		if (myData != null && myData.myCardInfo != null) {
			// The sprite key is the role texture name plus "_2". The load callback checks
			// myUI2DSprite because it may finish after the slot is destroyed.
			string key = myData.myCardInfo.data.RoleTextureName + "_2";
			AssetLoader.loadCutinSprite(myData.myCardInfo.data.RoleTextureName, key, delegate(Sprite sprite) {
				if (myUI2DSprite) {
					myUI2DSprite.sprite2D = sprite;
				}
			});
		} else {
			// Empty data clears the sprite, but the callback is still stored, so a click then
			// passes null data.
			myUI2DSprite.sprite2D = null;
		}

		onClickRoleItemEvent = onClickRoleItemCallBack;
	}

	private void OnClickRoleItme(GameObject obj) {
		if (onClickRoleItemEvent != null) {
			onClickRoleItemEvent(myData);
		}
	}
}
