/*
 * Holds GameObject slots that newbie guidance targets; for a null array or an out-of-range index,
 * GetObj returns null and SetObj does nothing.
 */
using UnityEngine;

public class NewbieObject : MonoBehaviour {
	public enum UIChildObjKind { Btn0, Btn1, Btn2, Btn3 }

	public GameObject[] NewbieObjects;

	public GameObject GetObj(int idx)
	{
		if (NewbieObjects == null || idx < 0 || idx >= NewbieObjects.Length) {
			return null;
		}
		return NewbieObjects[idx];
	}

	public void SetObj(int idx, GameObject obj)
	{
		if (NewbieObjects == null || idx < 0 || idx >= NewbieObjects.Length) {
			return;
		}
		NewbieObjects [idx] = obj;
	}
}
