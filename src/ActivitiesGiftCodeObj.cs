/*
 * Gift-code input panel: Awake hooks the input's submit to raise CodeSubmitAct and adds a
 * placeholder component to the input.
 */
using UnityEngine;

public class ActivitiesGiftCodeObj : MonoBehaviour {

	public UIInput GiftCode;
	public UITexture BgTexture;
	public UILabel 	TitleLbl;
	public UITexture CharacterTexture;
	UIInputPlaceHolder GiftCodePlaceHolder;
	
	/// <summary>
	/// The event carries no arguments, so handlers must read the typed code from GiftCode.
	/// </summary>
	public event System.Action CodeSubmitAct;
	void Awake()
	{
		EventDelegate.Add(this.GiftCode.onSubmit, OnCodeSubmit);
		this.GiftCodePlaceHolder = this.GiftCode.gameObject.AddComponent<UIInputPlaceHolder>();
        this.GiftCodePlaceHolder.placeHolder = GlobalString.Text_PleaseInputGiftCode;
	}
	private void OnCodeSubmit()
	{
		if(CodeSubmitAct != null)
			CodeSubmitAct();
	}
}
