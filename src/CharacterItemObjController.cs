/*
 * Fills one character slot widget from a bare card or from a battle role, and reports clicks on it
 * through OnRoleSelected with the stored role. SetData is the full path: portrait, rank frame, an
 * optional HP or MP bar, the mercenary mark and a job icon. SetCardData sets only the portrait and
 * frame, and leaves the job icon and mercenary mark hidden. SetFlashActive toggles the frame
 * highlight tween separately from the data.
 */
using UnityEngine;

public class CharacterItemObjController : MonoBehaviour {

	public UITexture characterIcon;

	public UISprite characterFrameSp;

	public UISlider hpProcessBar;
	public UISprite hpForeground;
	public UILabel hpLabel;
	public GameObject mercenaryMark;
    public GameObject frameTween;
    public UISprite frame;
    public UISprite jobIcon;
	
	public enum eHPBarStyle
	{
		DO_NOT_SHOW,
		SHOW_HP,
		SHOW_MP
	};
	
	private RoleData myRoleData;
	private CardData mCardData;
	public event DelegateDefine.DelegateRoleDataAndGameObjReturnVoid OnRoleSelected;
	
	/// <summary>
	/// Sprite names swapped into hpForeground. HP picks one of the first three by its remaining
	/// fraction, and MP always uses MPSpriteName. They are static, so changing one affects every
	/// slot.
	/// </summary>
	public static string HPSpriteName = "bar_mag";
	public static string HPMiddleSpriteName = "bar_yellow";
	public static string HPLowSpriteName = "bar_red";
	public static string MPSpriteName = "bar_life";
	
	// Use this for initialization
	void Start () {
		// The whole widget is the click target, and the handler forwards the stored role and the
		// clicked object.
		UIEventListener.Get(gameObject).onClick = OnCharacterBtnClicked;
	}
	
	public RoleData GetMyRoleData()
	{
		return myRoleData;
	}
	
	public CardData GetMyCardData()
	{
		return mCardData;
	}

    public void SetCardData(CardData cardData)
    {
        mCardData = cardData;

        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, cardData.RoleTextureName, characterIcon);
        CardDataController.SetFrame(eFrameSpKind.card, cardData.Rank, characterFrameSp);

        jobIcon.gameObject.SetActive(true);
        jobIcon.spriteName = CardDataController.GetCardJobSp(cardData.Job);

        mercenaryMark.SetActive(false);
        jobIcon.gameObject.SetActive(false);
    }
	
	public void SetData (RoleData data, eHPBarStyle showStyle)
	{
		myRoleData = data;

        // The shown card always comes from the role's card info, so this replaces any card set
        // earlier by SetCardData.
        mCardData = data.m_CardInfo.data;
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, mCardData.RoleTextureName, characterIcon);
		CardDataController.SetFrame(eFrameSpKind.card, mCardData.Rank, characterFrameSp);
		
		bool bShowInfo = true;
		if(eHPBarStyle.DO_NOT_SHOW == showStyle)
		{
			bShowInfo = false;
		}
		
		hpProcessBar.gameObject.SetActive(bShowInfo);
		
		if(bShowInfo)
		{
			if(showStyle==eHPBarStyle.SHOW_HP)
			{
				// This is a fraction of the maximum: HP 30 of MaxHP 100 gives 0.3, which is not
				// above 0.5 but is above 0.25, so the branch below picks HPMiddleSpriteName.
				hpProcessBar.value = (float)data.HP/(float)data.MaxHP;
				hpLabel.text = data.HP.ToString();
				
				// The thresholds are strict, so exactly 0.5 gets the middle sprite and exactly
				// 0.25 the low one.
				if(hpProcessBar.value>0.5f)
				{
					hpForeground.spriteName = HPSpriteName;
				}
				else if(hpProcessBar.value>0.25f)
				{
					hpForeground.spriteName = HPMiddleSpriteName;
				}
				else
				{
					hpForeground.spriteName = HPLowSpriteName;
				}
			}
			else if(showStyle == eHPBarStyle.SHOW_MP)
			{
				hpForeground.spriteName = MPSpriteName;
				hpProcessBar.value = (float)data.MP/(float)data.MaxMP;
				hpLabel.text = data.MP.ToString();
			}
		}
		
		if(data.bIsMercenary)
		{
			mercenaryMark.SetActive(true);
		}
		else
		{
			mercenaryMark.SetActive(false);
		}

        // Player roles show no job icon, and every other role shows the icon for its card's job.
        if (!data.bIsPlayer)
        {
            jobIcon.gameObject.SetActive(true);
            jobIcon.spriteName = CardDataController.GetCardJobSp(mCardData.Job);
        }
        else
        {
            jobIcon.gameObject.SetActive(false);
        }
	}
	
	void OnCharacterBtnClicked(GameObject obj)
	{
		if(OnRoleSelected!=null)
		{
			OnRoleSelected(myRoleData, obj);
		}
	}

    public void SetFlashActive(bool isFlash)
    {
        frameTween.SetActive(isFlash);
        // Turning the flash off resets the frame to full alpha, so it is not left at whatever
        // value the stopped tween last set.
        if (!isFlash)
        {
            frame.alpha = 1f;
        }
    }
}
