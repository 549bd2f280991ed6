/*
 * Shows a level-up popup: Create adds the LevelUp prefab under the given parent or the "UI Root"
 * object, the caller fills it with ShowLevelUp, and the OK button or an optional SetAutoEnd timer
 * closes it. Closing plays a sound, runs OnOk if set, then destroys the popup.
 */
#define ENABLE_LOG

using UnityEngine;
using System;


public class LevelUpUI : MonoBehaviour {
	public UILabel  myOldLv;
	public UILabel  myNewLv;
	public UILabel  myOldSp;
	public UILabel  myNewSp;
	public GameObject okBtn;

	/// <summary>
	/// Runs when the popup closes, before it is destroyed.
	/// </summary>
	public Action OnOk = null;

	public AudioClip OkSoundClip;
	public AudioClip LvUpClip;

	public UILabel apRecoverLabel;
	public UILabel epRecoverLabel;

	public static LevelUpUI Create ( GameObject inputParent = null )
	{
		GameObject parent = null;
		if (inputParent==null) {
			parent = GameObject.Find ("UI Root");
		} else {
			parent = inputParent;
		}
		if (parent == null) {
			Util.LogError (parent + " not found.");
			return null;
		}
		GameObject prefab = Resources.Load("UI/MapPlay/LevelUp") as GameObject;
		if (prefab == null) {
			Util.LogError ("could not load LevelUp prefab");
			return null;
		}
		
		GameObject gameObj = NGUITools.AddChild (parent, prefab);
		if (gameObj == null) {
			Util.LogError ("could not create LevelUpUI gameobject");
			return null;
		}
		return gameObj.GetComponent<LevelUpUI>();
	}

	// Use this for initialization
	void Start () {
		App.playSound (LvUpClip);
		UIEventListener.Get (okBtn).onClick = OnOKClicked;
	}

	public void ShowLevelUp(uint oldLv, uint newLv, uint oldSP, uint newSP)
	{
		myOldLv.text = oldLv.ToString();
		myNewLv.text = newLv.ToString();
		myOldSp.text = oldSP.ToString();
		myNewSp.text = newSP.ToString();

		// The recovery labels are filled only when data exists for the new level; otherwise they
		// keep their prefab text.
		PlayerBaseData playerData = DataStore.GetPlayerBaseData(newLv);
		if(playerData != null)
		{
			apRecoverLabel.text = string.Format(GlobalString.Text_LvUp_AP_Recover, playerData.SPRestorePercent);
			epRecoverLabel.text = string.Format(GlobalString.Text_LvUp_EP_Recover, playerData.EPRestorePercent);
		}
	}

	public LevelUpUI SetAutoEnd(float setTime) {
		// After setTime seconds this closes the popup the same way a click does; returning this
		// lets calls be chained after Create.
		StartCoroutine(Util.runAt(delegate{
			OnOKClicked(this.gameObject);
		},new WaitForSeconds(setTime)));
		return this;
	}

	void OnOKClicked (GameObject obj) {
		App.playSound (OkSoundClip);
		if (OnOk != null)
		{
			OnOk();
		}
		Destroy(this.gameObject);
	}
}
