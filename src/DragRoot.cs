/*
 * Coordinates a set of DragGroup slots. Start records each slot's origin and wires up its
 * callbacks, and a release over a slot's area is reported through ExchangeAct.
 */
using UnityEngine;

public class DragRoot : MonoBehaviour {
	public DragGroup[] GroupAy;
	private Vector3[] GroupPosAy;

	public System.Action<int, int> ExchangeAct;	//0: target index, 1: source index
	public System.Action<int> DragStartAct;	

	public Vector2 ComponentRange = Vector2.one;

	void Start()
	{
		if (GroupAy == null)
			return;

		GroupPosAy = new Vector3[GroupAy.Length];

		for (int i = 0; i < GroupAy.Length; i++)
		{
			GroupPosAy[i] = GroupAy[i].OriginPos;
			GroupAy[i].Init(i, ReleaseAct, DraggingAct);
		}
	}

	public void SetActive(int idx, bool isShow)
	{
		GroupAy[idx].gameObject.SetActive(isShow);
	}

	private void ReleaseAct(Vector3 curPos, int curIdx)
	{
		for (int i = 0; i < GroupPosAy.Length; i++)
		{
			// A drop counts when it lies within ComponentRange of a slot origin on both axes. With
			// range (1,1) and a slot at (100,0), a drop at (100.5,-0.8) matches. The first match
			// wins, and that match can be the dragged slot itself.
			if (curPos.x < (GroupPosAy[i].x - ComponentRange.x) ||
				curPos.x > (GroupPosAy[i].x + ComponentRange.x) ||
				curPos.y < (GroupPosAy[i].y - ComponentRange.y) ||
				curPos.y > (GroupPosAy[i].y + ComponentRange.y))
				continue;

			if (ExchangeAct != null)
				ExchangeAct(i, curIdx);
			break;
		}
	}

	private void DraggingAct(int curIdx)
	{
		if (DragStartAct != null)
			DragStartAct(curIdx);
	}
}
