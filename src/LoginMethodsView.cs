/*
 * Shows the login buttons that fit the stored login type and passes their clicks on as the
 * onFastLogin and onFacebookLogin events that Login subscribes to.
 */
using UnityEngine;
using System;

public class LoginMethodsView : MonoBehaviour
{
    public UIGrid loginMethodsGrid;
    public GameObject fastLoginBtn;
	public GameObject facebookLoginBtn;
	
	public event Action onFastLogin;
	public event Action onFacebookLogin;
	
	void Awake () {
		UIEventListener.Get(fastLoginBtn).onClick = onFastLoginClick;
		UIEventListener.Get(facebookLoginBtn).onClick = onFacebookLoginClick;
	}

	void OnEnable()
	{
		// This runs on every enable, so a saved login type applies when the view comes back. 0
		// shows only fast login, 1 shows only Facebook, and any other value shows both.
		switch (Preferences.loginType) {
		case 0: // fast login
			fastLoginBtn.SetActive(true);
			facebookLoginBtn.SetActive(false);
			break;
		case 1: // facebook login
			fastLoginBtn.SetActive(false);
			facebookLoginBtn.SetActive(true);
			break;
		default: // new device
			fastLoginBtn.SetActive(true);
			facebookLoginBtn.SetActive(true);
			break;
		}

        // hideInactive lets the grid close the gap left by a hidden button when it repositions.
        loginMethodsGrid.hideInactive = true;
        loginMethodsGrid.repositionNow = true;
	}
	
	void onFastLoginClick(GameObject obj) {
		Util.trigger(onFastLogin);
	}
	
	void onFacebookLoginClick(GameObject obj) {
		Util.trigger(onFacebookLogin);
	}
}
