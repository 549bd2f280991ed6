/*
 * Shows one catalog card icon according to how far the card has been discovered. Never-seen cards
 * get the unknown placeholder, a rank-0 frame and no click handler. Owned and met cards show their
 * art and rank frame, met ones under the black overlay, and a click opens the card's detail hint.
 */
using UnityEngine;

public class IllustrationIconChild : MonoBehaviour
{
	public GameObject BlackSpObj;
	public UITexture IconTexture;
	public UISprite IconFrame;

	public void SetData(IllustrationKind kind, CardData data){		
		switch(kind){
			case IllustrationKind.Never:
				BlackSpObj.SetActive(false);
				ResourceMgr.SetUnknowIcon(IconTexture);
				UIEventListener.Get (gameObject).onClick = null;
				CardDataController.SetFrame(eFrameSpKind.card, 0, IconFrame);
				return;
			case IllustrationKind.Own:
				BlackSpObj.SetActive(false);
				ResourceMgr.SetIconTexture (ResourceMgr.IconKind.IK_CHARACTER, data.RoleTextureName, IconTexture);
				CardDataController.SetFrame(eFrameSpKind.card, data.Rank, IconFrame);
				break;
			case IllustrationKind.Meet:
				BlackSpObj.SetActive(true);
				ResourceMgr.SetIconTexture (ResourceMgr.IconKind.IK_CHARACTER, data.RoleTextureName, IconTexture);
				CardDataController.SetFrame(eFrameSpKind.card, data.Rank, IconFrame);
				break;
			// Any other kind returns with the icon and click handler left as they were.
			default:
				return;
		}

		UIEventListener.Get (gameObject).onClick = delegate(GameObject obj) {
			CardDetailHint.CreateShowDataByID(data.ID, 0, 1);
		};
	}
}
