/*
 * Shows one shared message box with OK and optional Cancel buttons. The static ShowMsg fills the
 * labels and callbacks on the instance, creating it from the MessageBox resource when none exists,
 * then activates it; a button click hides it and then runs that button's callback. Hiding
 * schedules destroyInstance, which removes the box five seconds later unless show cancels it
 * first, and OnDestroy clears the static reference so the next ShowMsg builds a fresh box.
 */
using UnityEngine;
using System.Collections;

public class SimpleMsgBox : MonoBehaviour 
{
    //-------------------------------------------------------------------------------
    public enum eMsgStyle{
        MS_OK_CANCEL,
        MS_OK,
        MS_MAX
    }

    //---------------------------------------------------------------------------------
    private static SimpleMsgBox m_Instance = null;
    /// <summary>
    /// Every Instance read in ShowMsg passes through here, so all of them reach the object created
    /// by the first read.
    /// </summary>
    private static SimpleMsgBox Instance{
        get{
            if (m_Instance == null)
            {           
                GameObject template = Resources.Load<GameObject>("UI/Common/MessageBox");
                GameObject go = LoadingTransition.createMessageBox(template);
                m_Instance = go.GetComponent<SimpleMsgBox>();
            }   
            return m_Instance;
        }
    }

    //---------------------------------------------------------------------------------
    public UILabel      mLeftBtnLbl;
    public UILabel      mRightBtnLbl;
    public UILabel      msgLabel;
    public GameObject   cancelBtn;
    public GameObject   okBtn;
    public UIGrid       msgGrid;



    public AudioClip    okAudioClip;
    public AudioClip    cancelAudioClip;

    public UISprite     BgMaskSp;
    
    private NewbieObject        _newbieObject;
    private System.Action       m_CancelCallback;
    private System.Action       m_OKCallback;
    private CancelableCoroutine delayDestroyRoutine;
    private bool                m_IsInNewbie = false;

    //---------------------------------------------------------------------------------
    private void Start( )
    {
        // Start runs once per instance, so the click handlers are bound only once however often
        // the box is shown.
        UIEventListener.Get( cancelBtn ).onClick = OnCancelClicked;
        UIEventListener.Get( okBtn ).onClick = OnOKClicked;
    }

    private void OnDestroy( )
    {
        m_Instance = null;
    }

    public static void ShowMsg(string msg, System.Action okCallBack, System.Action cancelCallBack = null,
                        eMsgStyle style = eMsgStyle.MS_OK_CANCEL, string cancelBtnLbl= "", 
                        string okBtnLbl="", bool isInNewbie = false) {
        // Empty or null button labels fall back to the localized Cancel and Ok strings.
        Instance.mLeftBtnLbl.text = string.IsNullOrEmpty( cancelBtnLbl ) ? StaticString.Cancel : cancelBtnLbl;
        Instance.mRightBtnLbl.text = string.IsNullOrEmpty( okBtnLbl ) ? StaticString.Ok : okBtnLbl;
        Instance.msgLabel.text = msg;
        Instance.m_OKCallback = okCallBack;
        Instance.m_CancelCallback = cancelCallBack;
        Instance.m_IsInNewbie = isInNewbie;

        Instance.SwitchStyle( style );

        // Newbie-guide boxes get a fully transparent background mask; others use alpha 0.56.
        if (isInNewbie)
        {
            Instance.BgMaskSp.alpha = 0;
        }
        else
        {
            Instance.BgMaskSp.alpha = 0.56f;
        }

        Instance.show();
    }

    /// <summary>
    /// Single-button form: shows obj's text with an OK button and no callbacks.
    /// </summary>
    public static void ShowMsg(object obj) {
        ShowMsg(obj.ToString(), null, null, eMsgStyle.MS_OK ,string.Empty, string.Empty);
    }

    public static IEnumerator destroyInstance() {
        yield return new WaitForSeconds(5.0f);

        // Skips the destroy when no instance exists any more.
        if (null != m_Instance ) {
            DestroyImmediate(m_Instance.gameObject);
            m_Instance = null;
        }
    }

    //---------------------------------------------------------------------------------
    private void SwitchStyle(eMsgStyle style){
        switch (style)
        {
            case eMsgStyle.MS_OK_CANCEL:
                okBtn.SetActive(true);
                cancelBtn.SetActive(true);            
                break;                                
            case eMsgStyle.MS_OK:
                okBtn.SetActive( true );
                cancelBtn.SetActive(false);
                break;
            // MS_MAX and any other value leave both buttons as the previous call set them.
            default:
                break;
        }

        // The handler clears itself on its first run, so the newbie report fires once per
        // SwitchStyle call, after the grid has laid out.
        msgGrid.onReposition = delegate () {
            msgGrid.onReposition = null;

            // 回報新手指導
            if (m_IsInNewbie)
            {
                if (!_newbieObject)
                {
                    _newbieObject = gameObject.GetComponent<NewbieObject>();
                }

                NewbieView.RunAndCheckNewbie(NewbieUIKind.SimpleMsgBox, _newbieObject, false, false);
            }
        };

        msgGrid.repositionNow = true;
    }


    /// <summary>
    /// The callback runs after hide, so it may call ShowMsg again; show then cancels the pending
    /// destroy.
    /// </summary>
    private void OnOKClicked(GameObject obj)
    {
        App.playSound(okAudioClip);

        hide();

        if (null != m_OKCallback)
        {
            m_OKCallback();
        }
    }


    private void OnCancelClicked(GameObject obj)
    {
        App.playSound(cancelAudioClip);

        hide();

        if (null != m_CancelCallback)
        {
            m_CancelCallback();
        }
    }


    private void show()
    {
        // Cancelling the pending destroy keeps a box reopened within five seconds of hiding alive.
        if (delayDestroyRoutine != null)
            delayDestroyRoutine.cancel();
        gameObject.SetActive( true );        
    }

    private void hide()
    {        
        // Any earlier destroy countdown is replaced, so the five seconds restart from the latest
        // hide.
        if (delayDestroyRoutine != null)
            delayDestroyRoutine.cancel();
        delayDestroyRoutine = App.startCancelableCoroutine(destroyInstance());
        gameObject.SetActive( false );        
    }
}
