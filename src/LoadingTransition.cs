/*
 * Owns the full-screen transition overlay and keeps it across scene loads. It exposes static entry
 * points that forward to the single live instance, so the object must have woken before any static
 * call. StartTransition plays the circle fade-in and then clears the camera to solid black.
 * EndTransition switches the camera to depth-only clearing, plays the fade-out and hides the
 * effect. Both run the caller's callback last. The loading icon and its hint, and message boxes
 * parented to the overlay root, are also handled here.
 */
using UnityEngine;
using System;

public class LoadingTransition : MonoBehaviour {
	
	public enum eLoadingAudioType
	{
		AUDIO_ENEMY_MEET,
		AUDIO_BOSS_MEET
	}

	public CircleFadeInEffect circleFadeIn;
	public GameObject loadingIcon;
	public GameObject connectingIcon;

	public Camera cachedCamera;
	public UIRoot root;

    public UILabel LoadingHintLbl;

	private static LoadingTransition instance = null;

    void Awake()
    {
		GameObject.DontDestroyOnLoad(gameObject);
		circleFadeIn.gameObject.SetActive(false);
        loadingIcon.SetActive(false);

        instance = this;
    }

    void OnDestroy() 
    {
        instance = null;
    }

    public static void StartTransition(Action callback = null)
    {
        instance.fadeInTransition(callback);
    }

    public static void EndTransition(Action callback = null)
    {
        instance.fadeOutTransition(callback);
    }

    public static void ShowLoadingIcon(bool show = true, bool showHint = false)
    {
		if( App.ChangingUI )
			return;

        // show hint
        if (show && showHint)
        {
            // A new hint is fetched only when the icon is not already showing, so repeated calls
            // keep the current hint. Hiding the icon, or showing it without a hint, clears the
            // text.
            if (!instance.loadingIcon.activeInHierarchy)
            {
                LoadingHintData hint = DataStore.GetLoadingHintData();
                if (hint != null)
                {
                    instance.LoadingHintLbl.text = hint.Text;
                }
            }
        }
        else
        {
            instance.LoadingHintLbl.text = string.Empty;
        }

        instance.loadingIcon.SetActive(show);
    }

    public static GameObject createMessageBox(GameObject prefab)
    {
        GameObject go = NGUITools.AddChild(instance.root.gameObject, prefab);
        // The box is set to the root's layer so the overlay's camera renders it.
        NGUITools.SetLayer(go, instance.root.gameObject.layer);
        return go;
    }

	private void fadeInTransition(Action callback)
	{
		CircleFadin (callback);
	}

	private void fadeOutTransition(Action callback)
	{
		CircleFadOut (callback);
	}

	#region circleFade
	void CircleFadin(Action callback)
	{
		
		circleFadeIn.OnCircleFadeInFinished = delegate() {
			onFaded(true, callback);
		};
		// The texture's anchors are refreshed before it is activated, so it is laid out against
		// the current screen.
		circleFadeIn.gameObject.GetComponent<UITexture> ().UpdateAnchors ();
		circleFadeIn.gameObject.SetActive(true);
		circleFadeIn.ShowFadeIn();
	}

	void CircleFadOut(Action callback)
	{
		circleFadeIn.OnCircleFadeInFinished = delegate() {
			onFaded(false, callback);
		};
		
		// Depth-only clearing lets the scene behind show through as the overlay opens.
		cachedCamera.clearFlags = CameraClearFlags.Depth;
		circleFadeIn.gameObject.SetActive(true);
		circleFadeIn.ShowFadeOut();
	}
	
	private void onFaded(bool isFadeIn, Action callback)
	{
		// The handler is cleared before the callback runs, so a callback that starts another
		// transition keeps the handler it installs.
		circleFadeIn.OnCircleFadeInFinished = null;

		if (isFadeIn)
        {
            cachedCamera.clearFlags = CameraClearFlags.SolidColor;
            cachedCamera.backgroundColor = Color.black;
		}
		else
        {
            // After a fade-out the effect object is deactivated. After a fade-in it stays visible
            // over a black background.
            circleFadeIn.gameObject.SetActive(false);
		}

		if (callback != null)
		{
			callback();
		}
	}
	#endregion

}
