using UnityEngine;

/// <summary>
/// The hint an empty UIInput on this object shows.
/// </summary>
public class UIInputPlaceHolder : MonoBehaviour
{
	public string placeHolder {
		get { return GetComponent<UIInput>().defaultText; }
		set { GetComponent<UIInput>().defaultText = value; }
	}
}
