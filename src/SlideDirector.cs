/*
 * Animates the slide hint arrow. SetData turns the sprite toward the slide direction and loops a
 * width tween up to SlideDistance. Every tween update moves the finger from its base position by
 * the amount the sprite has grown beyond 123, so the finger tracks the arrow's tip. StopTweener
 * kills the tween, and the next SetData builds a new one.
 */
using UnityEngine;
using Holoville.HOTween;

public class SlideDirector : MonoBehaviour 
{
	public UISprite Sprite;
	public MapPlayCommonDefine.eMAP_DIR_DEFINE Direction;
	public GameObject finger;
	private Vector3 fingerPosition;
	private int spriteWidth = 123;

	public float SlideDistance = 300;
	public float SlideDuration = 1;
	
	private Tweener spriteTweener = null;
	private MapPlayCommonDefine.eMAP_DIR_DEFINE slideDir;

	void Start() {
	}
	
	public void SetData(MapPlayCommonDefine.eMAP_DIR_DEFINE slideDir, Vector3 fingerPos) {
		this.slideDir = slideDir;
		this.fingerPosition = fingerPos;

		// The widget on this object is reset to 123. MD_RIGHT and any other value fall to the
		// default and keep a rotation of 0.
		gameObject.GetComponent<UIWidget> ().width = spriteWidth;
		switch (slideDir) {
			case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_UP:
				Sprite.gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
			break;
			case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_DOWN:
				Sprite.gameObject.transform.localRotation = Quaternion.Euler(0, 0, -90);
			break;
			case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_LEFT:
				Sprite.gameObject.transform.localRotation = Quaternion.Euler(0, 0, 180);
			break;
			default:
				Sprite.gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
			break;
		}

		// Sprite.width grows linearly to (int)SlideDistance and loops forever. AutoKill(false)
		// keeps the tweener so later calls can reset it instead of creating a new one.
		TweenParms tweenParams = new TweenParms().Ease (EaseType.Linear).Loops(-1).AutoKill(false)
			.Prop ("width", (int)SlideDistance).OnUpdate(UpdateFingerPosition);
		if(spriteTweener == null) {
			spriteTweener = HOTween.To(Sprite, SlideDuration, tweenParams);
		} else {
			spriteTweener.ResetAndChangeParms(TweenType.To, SlideDuration, tweenParams);
		}
	}

	private void UpdateFingerPosition() {
		// For example, a width of 223 gives moveLength 100, which puts the finger at base y+100
		// for MD_UP and base x-100 for MD_LEFT. The finger's z is left unchanged.
		int moveLength = Sprite.width - spriteWidth;
		switch (slideDir) {
		case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_UP:
			finger.transform.localPosition = new Vector3(fingerPosition.x, fingerPosition.y + moveLength, finger.transform.localPosition.z);
			break;
		case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_DOWN:
			finger.transform.localPosition = new Vector3(fingerPosition.x, fingerPosition.y - moveLength, finger.transform.localPosition.z);
			break;
		case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_LEFT:
			finger.transform.localPosition = new Vector3(fingerPosition.x - moveLength, fingerPosition.y, finger.transform.localPosition.z);
			break;
		case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_RIGHT:
			finger.transform.localPosition = new Vector3(fingerPosition.x + moveLength, fingerPosition.y, finger.transform.localPosition.z);
			break;
		}
	}

	public void StopTweener() {
		// Clearing the field makes the next SetData create a fresh tweener instead of resetting a
		// killed one.
		HOTween.Kill(spriteTweener);
		spriteTweener = null;
	}
}
