/*
 * Runs the system menu panel. Start binds each button to a handler, greys out the inherit button
 * for some login types, wraps the panel in a View and slides it in. Most buttons first slide the
 * panel out through ShowUI and open their target view only in the tween's completion callback, so
 * the next view appears after this one has left the screen. The inherit path also asks the server
 * for transfer settings, and it opens InheritSettingView only when both a code and a deadline come
 * back.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using System;

public class MenuUI : MonoBehaviour
{
  
    public GameObject announcementBtn;

    /// <summary>
    /// 배경 클로즈 버튼
    /// </summary>
    public GameObject boxCollider;   

    /// <summary>
    /// 세팅
    /// </summary>
    public GameObject SettingBtn;

    /// <summary>
    /// 계정 이전 기능
    /// </summary>
    public GameObject InheritBtn;

    /// <summary>
    /// 계정 연동 기능
    /// </summary>
    public GameObject accountBindingBtn;

    /// <summary>
    /// 감사의 말
    /// </summary>
    public GameObject thankListBtn;
    public GameObject returnToLoginBtn;
    
    IView myView;

    void Start()
    {
        UIEventListener.Get(announcementBtn).onClick = OnAnnouncementClicked;
        UIEventListener.Get(boxCollider).onClick = OnCloseBtnClicked;
        UIEventListener.Get(SettingBtn).onClick = OnSettingClicked;
        UIEventListener.Get(InheritBtn).onClick = OnInheritClicked;
        UIEventListener.Get(accountBindingBtn).onClick = onAccountBindingClicked;
        UIEventListener.Get(thankListBtn).onClick = onThankListClicked;
        UIEventListener.Get(returnToLoginBtn).onClick = onReturnToLoginClicked;

        // Any positive loginType disables the inherit button; zero or a negative value leaves it
        // enabled.
        if (Preferences.loginType > 0)
        {
            Util.enableButton(InheritBtn, false);
        }

        myView = new View(gameObject, GlobalString.Text_SystemMenu, null, null);
        myView.OnShow += OnShow;
        myView.OnBack += OnClose;
        // The small button stays hidden while this menu is up, and both close paths show it again.
        myView.ShowSmallBtn(false);
        
        // Show UI
        ShowUI(true);
    }



    /// <summary>
    /// Slides between rest (zero) and 1280 units above it. The start position is set directly, so
    /// each call animates the full distance wherever the panel currently is. The optional callback
    /// runs when the half-second tween ends.
    /// </summary>
    public void ShowUI(bool show, Action onCompletedCallBack = null)
    {
        Vector3 start;
        Vector3 end;

        if (show)
        {
            start = new Vector3(0, 1280, 0);
            end = Vector3.zero;
        }
        else
        {
            start = Vector3.zero;
            end = new Vector3(0, 1280, 0);
        }

        transform.localPosition = start;

        TweenParms parms = new TweenParms()
            .Prop("localPosition", end)
            .Ease(EaseType.EaseInOutBack)
            .OnComplete(delegate()
            {
                if(onCompletedCallBack != null)
                onCompletedCallBack();
            });        

        HOTween.To(transform, 0.5f, parms);
    }

    void OnShow()
    {
        ShowUI(true);
    }

    /// <summary>
    /// Going back restores the small button at once, then closes the view only after the slide-out
    /// has finished.
    /// </summary>
    void OnClose()
    {
        myView.ShowSmallBtn(true);

        ShowUI(false, delegate()
        {
            myView.Close();
        });

       
    }

    public static void CreateShowData()
    {
        GameObject uiRoot = GameObject.Find("UI Root");
        
        UnityEngine.Object obj = Resources.Load("UI/Menu/MenuUI");
        GameObject go = obj as GameObject; 
        if (go == null)
        {
            Util.LogError("could not load MenuUI prefab");
            return;
        }
        GameObject child = NGUITools.AddChild(uiRoot, go);
        
        if (child == null)
        {
            Util.LogError("could not instantiate MenuUI");
            return;
        }
    }

    void OnAnnouncementClicked(GameObject obj)
    {
        App.playSound(AudioBox.instance.Btn04Sound);

        ShowUI(false, delegate(){
            AnnouncementView.Create(); 
        });
        
    }

    void OnSettingClicked(GameObject obj)
    {
        App.playSound(AudioBox.instance.Btn04Sound);

        ShowUI(false, delegate()
        {
            SettingView.Create(); 
        });
        
    }

    void OnInheritClicked(GameObject g)
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        ShowUI(false, delegate()
        {
            // The transfer request is sent only after the menu has slid away.
            ServerProxy.getTransferSetting((result, data)=>{
                
                if (result == Result.Success)
                {
                    Dictionary<string,object> obj = data as Dictionary<string,object>;
                    object _data;
                    string TransferCode = string.Empty;
                    int deadline = 0;

                    

                    // Both keys are needed: a response with a code but no deadline, or with no
                    // code at all, opens nothing.
                    if (obj.TryGetValue("transferCode", out _data))
                    {
                        TransferCode = _data.ToString();

                        if (obj.TryGetValue("deadline", out _data))
                        {
                            // Convert.ToInt32 converts the boxed value from whatever IConvertible
                            // type the parsed data holds, and throws if it does not fit in an int.
                            deadline = Convert.ToInt32(_data);     
                            InheritSettingView.Create(TransferCode, deadline);
                        }
                    }
                    
         
                    
                }

            });
        });      
    }
    /// <summary>
    /// 계정연동 UI 생성
    /// </summary>
    /// <param name="obj"></param>
    void onAccountBindingClicked(GameObject obj)
    {
        App.playSound(AudioBox.instance.Btn04Sound);

        ShowUI(false, delegate()
        {
            AccountBindingView.Create();
        });
    }

    void onThankListClicked(GameObject obj)
    {
        App.playSound(AudioBox.instance.Btn04Sound);

        ShowUI(false, delegate()
        {
            ThankListView.Create();

        });
    }

    /// <summary>
    /// Goes straight back to login, with no sound and no slide-out.
    /// </summary>
    void onReturnToLoginClicked(GameObject obj)
    {
        App.returnToLogin();
    }

    /// <summary>
    /// The background collider closes the menu at once, without the slide-out tween that OnClose
    /// uses.
    /// </summary>
    void OnCloseBtnClicked(GameObject obj)
    {
        myView.ShowSmallBtn(true);
        myView.Close();        
    }

}
