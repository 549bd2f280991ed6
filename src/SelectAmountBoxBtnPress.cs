/*
 * While the button is held, it calls BtnAct at once and then every PressIntervalTime seconds,
 * until release stops the coroutine by name.
 */
using UnityEngine;
using System.Collections;

public class SelectAmountBoxBtnPress : MonoBehaviour {
	public System.Action BtnAct;
	public float PressIntervalTime = 0.2f;
	
	void OnPress(bool pressed)
	{
		if (pressed)
		{
			StartCoroutine("PressContinueTrigger");
		}
		else
		{
			StopCoroutine("PressContinueTrigger");
		}
	}

	IEnumerator PressContinueTrigger()
	{
		while(true)
		{
			if (BtnAct != null)
				BtnAct();
			
			yield return new WaitForSeconds(PressIntervalTime);
		}
	}
}
