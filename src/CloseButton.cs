/*
 * Destroys the GameObject assigned to Target when the object carrying this component is clicked,
 * using an NGUI click listener registered in Start.
 */
using UnityEngine;

/// <summary>
/// UIを閉じる
/// クリックイベントでDestroyを呼びます。
/// </summary>
public class CloseButton : MonoBehaviour
{
	#region インナークラス
	#endregion

	#region フィールド
	///<summary>破壊対象となるゲームオブジェクトを指定する</summary>
	public GameObject Target;
	#endregion

	#region Unity function

	// Use this for initialization
	void Start ()
    {
	    // Assigning onClick with = rather than += replaces any click handler already registered on
	    // this object.
	    UIEventListener.Get(this.gameObject).onClick = (GameObject g) =>
        {
            Object.Destroy(Target);
        };
	}
	#endregion

	#region Public functions
	#endregion

	#region Private functions
	#endregion
}
