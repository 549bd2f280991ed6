/*
 * Starts services at launch. It posts a start call to the UI thread through AlmeRexUtil, then
 * initialises the Facebook SDK, whose callback activates the app only if initialisation succeeded.
 */
using UnityEngine;
using System.Collections;
using Facebook;

public class FadingLogo : MonoBehaviour {

    public TweenAlpha tweener;

	// Use this for initialization
	void Start () {
        AlmeRexUtil.runOnUiThread(() =>
        {
            Partytrack.start(0, "YOUR_PARTYTRACK_APP_KEY");
        });
        FB.Init(() =>
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            // This sits inside the init callback, so the Login scene loads only after FB.Init
            // reports back, whether or not it succeeded.
            App.changeScene("Login");
        });
	}
    IEnumerator ChangeToLogin()
    {
        yield return new WaitForSeconds(2);
        TweenAlpha.Begin(this.gameObject, 1.5f, 0);
        App.changeScene("Login");
    }
}
