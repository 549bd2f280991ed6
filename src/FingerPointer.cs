/*
 * Animates the tutorial finger sprite for one guide step. A click step loops a bouncing press that
 * starts ClickDistance above the rest position, and a slide step swaps the sprite and pauses any
 * running press. The tweener is created on the first click step and reused afterwards by resetting
 * its parameters.
 */
using UnityEngine;
using Holoville.HOTween;

public class FingerPointer : MonoBehaviour 
{
	public GameObject FingerSprite;
	public GameObject HintSprite;

	private Tweener fingerTweener = null;
	public float SlideDistance = 300;
	public float SlideDuration = 1;

	public float ClickDistance = 100;
	public float ClickDuration = 1.5f;
	private TweenParms tweenParms = new TweenParms();
	
	void Start() {
	}

	public void SetData(GuideEventData data) {
		FingerSprite.transform.localScale = Vector3.one;
		FingerSprite.transform.localPosition = Vector3.zero;
		HintSprite.SetActive(data.Kind == GuideEventDataKind.ClickTarget ? true : false);
		
		switch (data.Kind) {
		case GuideEventDataKind.ClickTarget:
			FingerSprite.GetComponent<UISprite>().spriteName = "finger_press";

			// A From tween starts at the given value and eases back to the current one. Since the
			// position was just zeroed, with the default ClickDistance of 100 each loop drops from
			// y=100 to y=0. AutoKill(false) keeps the tweener alive so later calls can reset it.
			tweenParms = new TweenParms().Ease (EaseType.EaseOutBounce).Loops(-1).AutoKill(false)
				.Prop ("localPosition", new Vector3 (FingerSprite.transform.localPosition.x, FingerSprite.transform.localPosition.y + ClickDistance, FingerSprite.transform.localPosition.z));
			if(fingerTweener == null) {
				fingerTweener = HOTween.From(FingerSprite.transform, ClickDuration, tweenParms);
			} else {
				fingerTweener.ResetAndChangeParms(TweenType.From, ClickDuration, tweenParms);
				fingerTweener.Play();
			}
			break;
		case GuideEventDataKind.Slide:
			FingerSprite.GetComponent<UISprite>().spriteName = "finger_slide";
			if(fingerTweener != null) {
				fingerTweener.Pause();
			}
			break;
		}
	}

	void Update() {}
}
