/*
 * Shows one step of the in-map tutorial and routes input while it is up. Show first tears down
 * every guide element, listener and slide tween. For a visible step it moves input to the guide
 * camera and builds one of three variants: a plain click-to-continue, a highlighted treasure with
 * a finger pointer, or a directional slide where only drags in the expected direction reach the
 * map controller. Step completion is reported through OnSceneEvent. When hidden, the game UI
 * camera is re-enabled and a click on the view still raises OnSceneEvent.
 */
using UnityEngine;

public class GuideView : MonoBehaviour, IGuideView
{
	public event System.Action<System.Action> OnSceneEvent;

	public UITexture GuideIcon;
	public UITexture GuideMask;
	public GameObject GuideBg;
	public GameObject FingerPointer;
	public UILabel GuideDescription;

	public MapPlayController mapPlayController;
	public NpcEventView npcEventView;

	public GameObject AllScreenBoxCollider;
	public GameObject FocusCamera;
	public GameObject GuideCamera;
	public GameObject GameUICamera;
	public GameObject RoleCamera;

	public GameObject SlideDirector;
	public GameObject CircleAni;
	public float SlideDistance = 300;
	public float SlideDuration = 1;
	public float SliderPosUpOffsetY = -100;
	public float SliderPosDownOffsetY = -100;
	public float SliderPosLROffsetY = -55;

	public float FingerPosUp = 35;
	public float FingerPosDown = -138;
	public float FingerPosRight = 110;
	public float FingerPosLeft = -60;
	
	/// <summary>
	/// MD_MAX means no slide step is active; OnMapDrag drops every drag while it holds.
	/// </summary>
	private MapPlayCommonDefine.eMAP_DIR_DEFINE slideDir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_MAX;

	void Awake() {
	}
	
	void Start () {
	}

	/// <summary>
	/// Runs every frame, so once the treasure step enables the focus camera it keeps following the
	/// role camera as the map moves.
	/// </summary>
	void Update() {
		if (FocusCamera && RoleCamera) {
			FocusCamera.transform.localPosition = RoleCamera.transform.localPosition;
		}
	}
	
	public void Show(bool b, GuideEventData data) {
		// Handlers are removed before anything is added, so repeated Show calls never stack
		// duplicate listeners; each branch below adds only the ones it needs.
		UIEventListener.Get(gameObject).onClick -= OnClickView;
		UIEventListener.Get(gameObject).onPress -= OnMapPress;
		UIEventListener.Get(gameObject).onDrag -= OnMapDrag;
		
		AllScreenBoxCollider.SetActive(false);
		GuideMask.gameObject.SetActive(false);
		GuideIcon.gameObject.SetActive(false);
		GuideBg.gameObject.SetActive(false);
		GuideMask.gameObject.SetActive(false);
		GuideDescription.gameObject.SetActive(false);
		FocusCamera.SetActive(false);
		GuideCamera.SetActive(false);
		FingerPointer.SetActive(false);
		SlideDirector.SetActive(false);
		CircleAni.SetActive(false);

		// Stopping the slide tween and clearing slideDir here keeps a previous slide step from
		// animating or filtering drags into the new step.
		SlideDirector.GetComponent<SlideDirector>().StopTweener();
		slideDir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_MAX;

		// Hidden state: the full-screen collider is turned on, a click raises OnSceneEvent, and
		// input returns to the game UI camera.
		if (!b) {
			AllScreenBoxCollider.SetActive(true);

			UIEventListener.Get(gameObject).onClick += OnClickView;
			GameUICamera.GetComponent<UICamera>().enabled = true;
			return;
		}

		GuideCamera.SetActive(true);
		GuideCamera.GetComponent<UICamera>().enabled = true;
		GameUICamera.GetComponent<UICamera>().enabled = false;

		switch (data.Kind) {
		case GuideEventDataKind.None:
			UIEventListener.Get(gameObject).onClick+= OnClickView;
			CircleAni.gameObject.SetActive(true);
			break;
		case GuideEventDataKind.ClickTarget:
			GuideMask.gameObject.SetActive(true);

			FingerPointer.GetComponent<FingerPointer>().SetData(data);

			switch(data.ClickKind) {
				case GuideClickKind.Treasure:
					// The point maps to a cell on a 72-unit grid, using x and y modulo 10. For
					// example, Point (3,5) gives x = 3*72-360+45 = -99 and y = 5*72-360+260 = 260.
					float row = data.Point.x%10;
					float col = data.Point.y%10;
					FingerPointer.transform.localPosition = new Vector3(row * 72 - 360 + 45, col * 72 - 360 + 260, -0.1f);
					FingerPointer.SetActive(true);

					Treasure ts = npcEventView.GetTreasure((int)data.Point.x, (int)data.Point.y);
					if (ts) {
						// The treasure is moved to layer 14 for the step. Its open handler puts
						// the original layer back and completes the step through OnClickView.
						int oriLayer = ts.gameObject.layer;
						NGUITools.SetLayer(ts.gameObject, 14);
						ts.OnOpen += delegate(TreasureKind kind, int x, int y) {
							NGUITools.SetLayer(ts.gameObject, oriLayer);
							OnClickView(null);
						};
					}

					FocusCamera.transform.localPosition = RoleCamera.transform.localPosition;
					FocusCamera.SetActive(true);

					break;
				case GuideClickKind.NpcEvent:
					break;
			}
			break;
		case GuideEventDataKind.Slide:
			// Stores the expected direction that OnMapDrag compares against.
			slideDir = data.SlideToDir;
			
			UIEventListener.Get(gameObject).onPress += OnMapPress;
			UIEventListener.Get(gameObject).onDrag += OnMapDrag;

			GuideMask.gameObject.SetActive(false);
			
			FingerPointer fingerPointer = FingerPointer.GetComponent<FingerPointer>();
			fingerPointer.SlideDistance = SlideDistance;
			fingerPointer.SlideDuration = SlideDuration;
			SlideDirector slideDirector = SlideDirector.GetComponent<SlideDirector>();
			slideDirector.SlideDistance = SlideDistance;
			slideDirector.SlideDuration = SlideDuration;
			
			Vector3 fingerPosition = Vector3.zero;
			Vector3 sliderPosition = Vector3.zero;
			
			// The slider is centred half a SlideDistance behind its start. With the defaults for
			// MD_UP (SlideDistance 300, offset -100), the slider sits at y = -150-100 = -250 and
			// the finger at -250+35 = -215. For left and right, the finger sits 55 below the
			// slider.
			switch (data.SlideToDir) {
				case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_UP:
					fingerPosition = new Vector3 (25, -SlideDistance * 0.5f + FingerPosUp + SliderPosUpOffsetY, 0);
					sliderPosition = new Vector3 (0, -SlideDistance * 0.5f + SliderPosUpOffsetY, 0);
					break;
				case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_DOWN:
					fingerPosition = new Vector3 (25, SlideDistance * 0.5f + FingerPosDown + SliderPosDownOffsetY, 0);
					sliderPosition = new Vector3 (0, SlideDistance * 0.5f + SliderPosDownOffsetY, 0);
					break;
				case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_LEFT:
					fingerPosition = new Vector3 (SlideDistance * 0.5f + FingerPosLeft, SliderPosLROffsetY - 55, 0);
					sliderPosition = new Vector3 (SlideDistance * 0.5f, SliderPosLROffsetY, 0);
					break;
				case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_RIGHT:
					fingerPosition = new Vector3 (-SlideDistance * 0.5f + FingerPosRight, SliderPosLROffsetY - 55, 0);
					sliderPosition = new Vector3 (-SlideDistance * 0.5f, SliderPosLROffsetY, 0);
					break;
			}

			FingerPointer.transform.localPosition = fingerPosition;
			FingerPointer.SetActive(true);
			SlideDirector.transform.localPosition = sliderPosition;
			SlideDirector.SetActive(true);
			
			fingerPointer.SetData(data);
			// fingerPosition becomes the base from which SlideDirector moves the finger on every
			// tween update.
			slideDirector.SetData(data.SlideToDir, fingerPosition);
			
			break;
		}

		// These parts are shown for every visible step, whatever its kind.
		GuideBg.gameObject.SetActive(b);
		GuideDescription.gameObject.SetActive(b);
		GuideIcon.gameObject.SetActive(b);
		SetGuideIcon(data.Icon);
		SetGuideTalk(data.TalkID);
	}

	void OnMapDrag(GameObject obj, Vector2 movePos) {
		if (slideDir == MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_MAX) {
			return;
		}

		MapPlayCommonDefine.eMAP_DIR_DEFINE dir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_MAX;
		// The larger axis decides the direction. For example, movePos (12,-30) has |y| > |x| and y
		// < 0, so it counts as MD_DOWN. Equal magnitudes count as vertical.
		if (Mathf.Abs(movePos.x) > Mathf.Abs(movePos.y)) {
			if (movePos.x > 0) {
				dir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_RIGHT;
			} else {
				dir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_LEFT;
			}
		} else {
			if (movePos.y > 0) {
				dir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_UP;
			} else {
				dir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_DOWN;
			}
		}
		
		// Only drags in the expected direction reach the map controller. Presses are always
		// forwarded, so the controller still sees each press begin and end.
		if (dir == slideDir) {
			mapPlayController.OnMapDrag(obj, movePos);
		}
	}

	void OnMapPress(GameObject obj, bool state) {
		mapPlayController.OnMapPress(obj, state);
	}

	void OnClickView(GameObject g){		
		if (OnSceneEvent != null) {
			OnSceneEvent(null);
		}
	}

	void SetGuideIcon(int ID) {
		ResourceMgr.SetIconTexture (ResourceMgr.IconKind.IK_CHARACTER, ID, GuideIcon);
	}

	void SetGuideTalk(int ID) {
		NpcTalkData talkData = null;
		// An unknown talk ID leaves the previous description text in place.
		if (DataStore.npcTalkDatas.TryGetValue (ID, out talkData)) {
			GuideDescription.text = talkData.TalkData;
		}
	}

	/// <summary>
	/// Turns off both UI cameras, so neither delivers NGUI input until Show enables one again.
	/// </summary>
	public void LockView() {
		GuideCamera.GetComponent<UICamera>().enabled = false;
		GameUICamera.GetComponent<UICamera>().enabled = false;
	}
}
