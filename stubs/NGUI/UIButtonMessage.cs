// Stand-in for NGUI's UIButtonMessage: a layout's wiring of a click to a method by name, which gets the clicked object
// (SendMessage(functionName, gameObject) to target), for handlers that take the button (e.g. OnBoardBtnClicked(GameObject)).
using UnityEngine;

public class UIButtonMessage : MonoBehaviour {
	public GameObject target;
	public string functionName;

	void OnClick() {
		if (enabled) target.SendMessage(functionName, gameObject, SendMessageOptions.RequireReceiver);
	}
}
