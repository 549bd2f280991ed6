/*
 * Holds the widgets of an energy activity panel and, from Awake on, forwards each click on OKBtn
 * to any OnOKBtnClick subscribers.
 */
using UnityEngine;


public class ActivitiesAddEnergyObj : MonoBehaviour {

    public GameObject OKBtn;
	public UILabel ExplainLbl; 
	public UITexture CharacterTexture;
	public UITexture BgTexture;
	
	public event System.Action OnOKBtnClick;

    void Awake ()
    {
        UIEventListener.Get(OKBtn).onClick = (GameObject go) =>
        {
            if (OnOKBtnClick != null)
            {
                OnOKBtnClick();
            }
        };
    }
}
