// Stand-in for NGUI's input controls (UIButton, UIEventListener, UIToggle, UIProgressBar, UISlider, UIInput).
// A click is SendMessage("OnClick") on the object, a drag OnDrag, as NGUI's camera sends them; each control reacts here.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour {
	public List<EventDelegate> onClick = new List<EventDelegate>();

	// As in NGUI, the button's collider carries the enabled state; without one the component does.
	public bool isEnabled {
		get {
			Collider c = GetComponent<Collider>();
			return enabled && (c == null || c.enabled);
		}
		set {
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			else enabled = value;
		}
	}

	public string normalSprite {
		set {
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}

	void OnClick() {
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

public class UIEventListener : MonoBehaviour {
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick, onDragOut;
	public BoolDelegate onPress;
	public VectorDelegate onDrag;

	// A click is a press and a release on the object, then the click.
	void OnClick() {
		if (onPress != null) onPress(gameObject, true);
		if (onPress != null) onPress(gameObject, false);
		if (onClick != null) onClick(gameObject);
	}

	void OnPress(bool isPressed) {
		if (onPress != null) onPress(gameObject, isPressed);
	}

	void OnDrag(Vector2 delta) {
		if (onDrag != null) onDrag(gameObject, delta);
	}

	public static UIEventListener Get(GameObject go) {
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}
}

// Until Start, value is startsActive (what the layout sets); from then on a change runs onChange.
public class UIToggle : MonoBehaviour {
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mIsActive, mStarted;

	public bool value {
		get { return mStarted ? mIsActive : startsActive; }
		set {
			if (!mStarted) startsActive = value;
			else if (mIsActive != value) {
				mIsActive = value;
				EventDelegate.Execute(onChange);
			}
		}
	}

	void Start() {
		mIsActive = startsActive;
		mStarted = true;
	}

	void OnClick() {
		if (enabled) value = !value;
	}
}

public class UIProgressBar : MonoBehaviour {
	[SerializeField] float mValue = 1f;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public float value {
		get { return mValue; }
		set {
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			EventDelegate.Execute(onChange);
		}
	}
}

// A drag on the slider moves its value by the drag's share of the slider's width (its widget's), as NGUI's follows the touch.
public class UISlider : UIProgressBar {
	void OnDrag(Vector2 delta) {
		value += delta.x / GetComponent<UIWidget>().width;
	}
}

// The host types by setting value (a change raises onChange), then calls Submit, as NGUI does on the Enter key.
public class UIInput : MonoBehaviour {
	[SerializeField] string mValue = "";
	public string defaultText = "";
	public List<EventDelegate> onSubmit = new List<EventDelegate>(), onChange = new List<EventDelegate>();

	public string value {
		get { return mValue; }
		set {
			if (mValue == value) return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}

	public void Submit() {
		if (enabled && gameObject.activeInHierarchy) EventDelegate.Execute(onSubmit);
	}
}
