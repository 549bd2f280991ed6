/*
 * A catalog tab button that reports its Index on click and can be placed along an arc.
 */
using UnityEngine;

public class IllustrationTab : MonoBehaviour
{
	public UIButton BtnComp;
	public UILabel BtnLbl;
	public int Index;
	public System.Action<int> OnBtnAct;

	private Transform mTransform;
	public Transform cachedTransform { get { return mTransform; } }

	void Awake(){
		mTransform = transform;
	}

	public void OnBtn(){		
		App.playSound(AudioBox.instance.Btn03Sound);

		if (OnBtnAct != null) {
			OnBtnAct(Index);
		}
	}

	public void updateOffsetY(float radius, float radiusSquare, Vector3 center)
	{
		Vector3 pos = cachedTransform.localPosition;
		float offset = pos.x - center.x;
		float foo = offset * offset;
		float bar = radiusSquare - foo;
		if (bar > 0) {
			pos.y = center.y + Mathf.Sqrt (bar);
		} else {
			offset = Mathf.Abs (offset) - radius;
			pos.y = center.y - offset * 1.5f;
		}

		cachedTransform.localPosition = pos;
	}
}
