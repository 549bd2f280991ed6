/*
 * Binds one sale row's clicks to caller-set callbacks: the button reports the row's ID, the target
 * icon fires TargetIconAct, and each resource icon reports a zero-based index taken from its
 * object name.
 */
using System;
using UnityEngine;

public class ActivitiesSaleChildObj : MonoBehaviour {
	public int ID;
	public UILabel NameLbl;
	public UILabel NumInfoLbl;
	public UISprite BgFrameSp;
	public UILabel[] ResNameLbl;
	public UILabel[] ResNumLbl;
	public UITexture[] ResIconSp;
	public UISprite[] ResFrameSp;
	public GameObject[] ResIconObj;
	public GameObject TargetIconObj;
	public UILabel TargetNameLbl;
	public UILabel TargetNumLbl;
	public UITexture TargetIconSp;
	public UISprite TargetFrameSp;

	public UILabel BtnLbl;
	public UIButton BtnComp;

	public Action<int> BtnAct;
	public Action<int> ResIconAct;
	public Action TargetIconAct;

	void Start(){
		UIEventListener.Get(TargetIconObj).onClick = DoTargetHint;

		for(int i = 0; i < ResIconObj.Length; i++){
			UIEventListener.Get(ResIconObj[i]).onClick = DoResHint;
		}
	}

	private void DoTargetHint(GameObject obj) {
		if (TargetIconAct != null) {
			TargetIconAct();
		}
	}

	private void DoResHint(GameObject obj){
		if (ResIconAct != null) {
			int idx = 0;
			// Parses the object name after its first four characters and subtracts one, so a
			// suffix of 2 reports index 1; a non-numeric suffix reports nothing, and a name under
			// four characters throws.
			if(int.TryParse(obj.name.Substring(4),out idx)){
				ResIconAct(idx-1);
			}
		}
	}
	
	public void DoBtn(){
		if(BtnAct != null){
			BtnAct(ID);
		}
	}
}
