using UnityEngine;

/// <summary>
/// One ally of the hire list: leader card, player name and level; the hire button hires it.
/// </summary>
public class MercenaryItem : MonoBehaviour
{
	public UITexture characterIcon;
	public UISprite frameSp;
	public UILabel playerName;
	public UILabel lvLabel;
	public GameObject hireBtn;

	public MercenaryData mercenaryData;
	public event DelegateDefine.DelegateMercenaryDataReturnVoid OnHireMercenary;

	void Awake()
	{
		UIEventListener.Get(hireBtn).onClick = obj => {
			if (OnHireMercenary != null)
				OnHireMercenary(mercenaryData);
		};
	}

	public void SetData(MercenaryData data)
	{
		mercenaryData = data;
		ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, data.leaderInfo.data.RoleTextureName, characterIcon);
		CardDataController.SetFrame(eFrameSpKind.card, data.leaderInfo.data.Rank, frameSp);
		playerName.text = data.playerName;
		lvLabel.text = data.leaderInfo.Lv.ToString();
	}
}
