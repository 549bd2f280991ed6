/*
 * Handles clicks on one list row: at Start it hooks the button and the icon to BtnAct and HintAct,
 * passing the row's ID to each; a button click also plays a sound.
 */
using UnityEngine;
using System;

public class PropsChildObj : MonoBehaviour 
{
	public UILabel NumLbl;
	public UILabel CategoryLbl;
	public UILabel NameLbl;
	public UILabel InfoLbl;
	public UILabel BtnLbl;
	public GameObject BtnObj;
	public GameObject IconObj;
	public UITexture IconSp;
	public UISprite FrameSp;
	public Action<int> BtnAct;
	public Action<int> HintAct;

	public int ID;

	void Start()
	{
		UIEventListener.Get(BtnObj).onClick += DoBtn;
		UIEventListener.Get(IconObj).onClick += DoHint;
	}

	public void DoBtn(GameObject obj)
	{
		App.playSound( AudioBox.instance.Put01Sound);
		// A click with no action assigned only plays the sound.
		if(BtnAct != null)
			BtnAct(ID);
	}
	
	public void DoHint( GameObject obj )
	{
		if(HintAct != null)
			HintAct(ID);
	}

}
