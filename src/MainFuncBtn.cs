/*
 * A main-menu function button. A click plays the button sound and passes its Kind to OnFunc, and
 * SetBtnEnable toggles it through Util.enableButton.
 */
using System;
using UnityEngine;

public class MainFuncBtn : MonoBehaviour
{
	public MainFuncKind Kind;

	public Action<MainFuncKind> OnFunc;

	public GameObject Outline;

	void Awake ()
	{
		UIEventListener.Get(this.gameObject).onClick = OnClickBtn;
	}

	private void OnClickBtn(GameObject g)
	{
		App.playSound(AudioBox.instance.MainBtnSound);

		if (OnFunc != null)
		{
			OnFunc(Kind);
		}
	}

	public void SetBtnEnable(bool isEnable)
	{
		Util.enableButton(this.gameObject, isEnable);
	}
}
