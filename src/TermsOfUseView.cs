/*
 * A terms dialog that loads its text from Resources on Start and reports the choice through
 * callback: true for the agree button and false for cancel. Login sets the callback and hides the
 * view.
 */
using System;
using UnityEngine;

public class TermsOfUseView : MonoBehaviour
{
	public Action<bool> callback;
	public UILabel text;
	public UIScrollView scrollView;
	public GameObject agreeButton;
	public GameObject cancelButton;

	void Awake () {
		UIEventListener.Get(agreeButton).onClick = onButtonClick;
		UIEventListener.Get(cancelButton).onClick = onButtonClick;
	}

	void Start () {
		TextAsset asset = Resources.Load("Localization/TermsOfUse") as TextAsset;
		text.text = asset.text;
		scrollView.ResetPosition();
	}

	void onButtonClick(GameObject obj) {
		// Both buttons share one handler, and the comparison with agreeButton decides the result.
		Util.trigger(callback, agreeButton == obj);
	}
}
