using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 계정을 다른 디바이스로 이전하기 위한 설정
/// </summary>
public class InheritSettingView : MonoBehaviour {

    /// <summary>
    /// 패스워드 입력 관련
    /// </summary>
    private const int minPasswordCnt = 6;
    private const int maxPasswordCnt = 12;

    /// <summary>
    /// 패스워드 입력
    /// </summary>
    public UIInput PasswordInput;
    private UIInputPlaceHolder PasswordPlaceHolder;

    /// <summary>
    /// 패스워드 확인 입력
    /// </summary>
    public UIInput ConfirmPasswordInput;
    private UIInputPlaceHolder ConfirmPasswordPlaceHolder;

    /// <summary>
    /// 설정 버튼
    /// </summary>
    public GameObject BtnOk;

    /// <summary>
    /// 생성된 이전 코드
    /// </summary>
    public UILabel InheritCodeLbl;

    /// <summary>
    /// 이전 설정에 대한 메시지 표시
    /// </summary>
    public UILabel InheritSetupMsgLbl;

    /// <summary>
    /// 복사 버튼
    /// </summary>
    public GameObject copyButton;


    /// <summary>
    ///  UI 참조
    /// </summary>
    private IView view;


    /// <summary>
    /// View의 참조
    /// </summary>
    private static InheritSettingView Instance;

    /// <summary>
    /// 이전 설정 코드
    /// </summary>
    private string TransferCode = string.Empty;

    /// <summary>
    /// 이전 설정 코드의 사용기한 (유닉스 타임 스탬프)
    /// </summary>
    private int Deadline;

    /// <summary>
    /// Keeps one shared instance. Only the first call builds the prefab under "UI Root". Later
    /// calls just overwrite the transfer code and deadline. Returns null if the root, the prefab or
    /// the instantiated child is missing.
    /// </summary>
    public static InheritSettingView Create(string setTransferCode, int setDeadline)
    {

        if (Instance == null)
        {
            GameObject uiRoot = GameObject.Find("UI Root");
            if (uiRoot == null)
            {
                Util.LogError(uiRoot + " not found.");
                return null;
            }

            Object obj = Resources.Load("UI/Menu/InheritSettingView");
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Util.LogError("could not load InheritSettingView prefab");
                return null;
            }

            GameObject child = NGUITools.AddChild(uiRoot, go);
            if (child == null)
            {
                Util.LogError("could not instantiate InheritSettingView");
                return null;
            }

            Instance = child.GetComponent<InheritSettingView>();
        }

        // 이전 설정 코드 및 기한 설정
        Instance.TransferCode = setTransferCode;
        Instance.Deadline = setDeadline;

        return Instance;
    }


    void Awake()
    {
        EventDelegate.Add(PasswordInput.onSubmit, OnPasswordSumbit);
        EventDelegate.Add(ConfirmPasswordInput.onSubmit, OnCheckPasswordSumbit);

        UIEventListener.Get(BtnOk).onClick = OnOkClick;        
        UIEventListener.Get(copyButton).onClick = onCopyClick;

        view = new View(gameObject, GlobalString.Text_InheritSetting, null, null);

        // placeHolder 설정
        PasswordPlaceHolder = PasswordInput.gameObject.AddComponent<UIInputPlaceHolder>();
        PasswordPlaceHolder.placeHolder = string.Format(GlobalString.Text_InheritPasswordRule, minPasswordCnt, maxPasswordCnt);

        ConfirmPasswordPlaceHolder = ConfirmPasswordInput.gameObject.AddComponent<UIInputPlaceHolder>();
        ConfirmPasswordPlaceHolder.placeHolder = GlobalString.Text_ConfirmPasswordRule;        

    }

    void Start()
    {
        UpdateInheritCode();
    }

    /// <summary>
    /// 이전 설정 코드의 사용이 가능한지 기한 체크
    /// </summary>
    /// <returns></returns>
    private bool CheckDeadline()
    {
        // True once the server time has reached Deadline. A Deadline of 0, meaning no code has
        // been set, counts as reached for any non-negative server time. Example: Deadline 1000 and
        // serverTime 999 gives false.
        return DataStore.serverTime >= Instance.Deadline;
    }

    /// <summary>
    /// 이전 설정 코드 갱신
    /// </summary>
    private void UpdateInheritCode()
    {
        InheritCodeLbl.text = Instance.TransferCode;
        // A Deadline of 0 or less means no transfer setting exists yet. The message is cleared and
        // OK is left enabled.
        if (Instance.Deadline > 0)
        {
            if (CheckDeadline())
            {
                InheritSetupMsgLbl.text = string.Format(GlobalString.InheritSetupFailMessage);
            }
            else
            {
                // The deadline is still ahead, so the expiry time is shown and OK is disabled. A
                // new password cannot be set while the current code is live.
                InheritSetupMsgLbl.text = string.Format(GlobalString.InheritSetupSucceedMessage, Util.longToDateTime(Deadline).ToString());
                //OK버튼 Disable
                Util.enableButton(BtnOk, false);
            }
            
        }
        else
        {
            InheritSetupMsgLbl.text = string.Empty;
        }
    }

    /// <summary>
    /// 패스워드 입력시 체크
    /// </summary>
    /// <returns>규칙에 맞지 않으면 false 리턴</returns>
    private bool CheckPasswordInput()
    {
        string st = PasswordInput.value;

        // An empty field fails silently with no message, so OK on a blank field only plays the
        // error sound.
        if (string.IsNullOrEmpty(st))
        {
            return false;
        }
            
        
        // Both bounds are inclusive. Lengths 6 to 12 pass, while 5 or 13 are rejected with a
        // message.
        if (st.Length < minPasswordCnt || st.Length > maxPasswordCnt)
        {
            CentralMsg.ShowMsg(string.Format(GlobalString.InheritPasswordInvalidMessage, minPasswordCnt, maxPasswordCnt));
            return false;
        }

        return true;
    }

    private void OnPasswordSumbit()
    {
        CheckPasswordInput();
    }

    /// <summary>
    /// 확인차 한번 더 입력하는 패스워드 인풋 체크
    /// </summary>
    /// <returns>틀리면 false 리턴</returns>
    private bool CheckConfirmPassowrdInput()
    {
        string st = ConfirmPasswordInput.value;

        if (string.IsNullOrEmpty(st))
        {
            return false;
        }
        

        // Exact string comparison, so case and every character must match.
        if (!st.Equals(PasswordInput.value))
        {
            CentralMsg.ShowMsg(GlobalString.ConfirmPasswordIsDifference);
            return false;
        }

        return true;    
    }

    private void OnCheckPasswordSumbit()
    {
        CheckConfirmPassowrdInput();
    }

    void OnOkClick(GameObject g)
    {
        // Checks short-circuit in this order. Password messages appear only when a new setting is
        // allowed, and the confirm check runs only after the password passes.
        if (CheckDeadline() && CheckPasswordInput() && CheckConfirmPassowrdInput())
        {
            App.playSound(AudioBox.instance.Btn03Sound);
            // On success the server's new deadline replaces the local one, and UpdateInheritCode
            // then disables OK. TransferCode is not read from this response.
            ServerProxy.setTransferSetting(PasswordInput.value, (result, data) =>
            {
                if (result == Result.Success)
                {
                    Dictionary<string,object> _data = data as Dictionary<string,object>;
                    object obj;
                    // If the response has no "deadline" entry, the screen stays as it was.
                    if (_data.TryGetValue("deadline",out obj))
                    {
                        Deadline = System.Convert.ToInt32(obj);
                        UpdateInheritCode();
                    }
                }
            });
        }
        else
        {
            App.playSound(AudioBox.instance.Error01Sound);
        }    
       
    }

    /// <summary>
    /// 복사 버튼 클릭
    /// </summary>
    /// <param name="obj"></param>
    void onCopyClick(GameObject obj)
    {
        // Copies whatever the code label shows, which is the TransferCode set through Create.
        AlmeRexUtil.setClipboard(InheritCodeLbl.text);
    }
}
