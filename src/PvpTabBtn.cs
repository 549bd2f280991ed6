/*
 * Tab button for the rank and report views: a click passes its Kind to OnClick, and SetSelect
 * colours its child label cyan when selected and white otherwise.
 */
using UnityEngine;

public enum PvpViewKind {
	Rank = 0,
	Report
}

public class PvpTabBtn : MonoBehaviour
{
	public PvpViewKind Kind;
	public GameObject Content;

	public System.Action<PvpViewKind> OnClick;

	void Awake()
	{
		UIEventListener.Get (gameObject).onClick = (g) => {
			if (OnClick != null) {
				OnClick (Kind);
			}
		};
	}

	// Use this for initialization
	void Start ()
	{
	}

	public void SetSelect(bool b)
	{
		UILabel label = this.GetComponentInChildren<UILabel>();
		if (b)
		{
			label.color = Color.cyan;
		}
		else
		{
			label.color = Color.white;
		}
	}
}
