/*
 * Runs the account-transfer dialog. The player types a transfer code of exactly 10 characters and
 * a password of 6 to 12. While they type, the OK button is enabled or disabled every frame.
 * Pressing OK revalidates the input and asks the server for the account's name and level. A valid
 * reply swaps the input panel for a confirmation panel. Confirming opens an OK/Cancel box whose OK
 * sends the code, the password and this device's token and id to setTransferAccInfo. Both panels
 * start hidden, and InheritBtn opens the input panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InheritView : MonoBehaviour 
{
    #region Constant
    /// <summary>
    /// These limits drive both the per-frame button state and the messages shown on submit. They
    /// are also formatted into the placeholder hints.
    /// </summary>
    private const int InheritCodeCnt        = 10;
    private const int minPasswordCnt        = 6;
    private const int maxPasswordCnt        = 12;
    #endregion

    #region Component
    public GameObject InheritBtn;

    public UIPanel InputUI;
    public GameObject InputCloseBtn;
    public GameObject InputOkBtn;
    public UIInput InheritCode;
    public UIInput InheritPassword;

    public UIPanel AccountCheckUI;
    public GameObject AccountCloseBtn;
    public GameObject AccountOkBtn;
    public UILabel InheritAccLbl;
    #endregion

    #region Input
    public AudioClip InheritBtnClip;
    public AudioClip OKBtnClip;
    public AudioClip CloseBtnClip;
    public AudioClip ErrorClip;
    #endregion

    #region Variable
    private UIInputPlaceHolder InheritCodePlaceHolder;
    private UIInputPlaceHolder InheritPasswordPlaceHolder;
    #endregion

    void Awake()
    {
        UIEventListener.Get(InheritBtn).onClick = OnInheritBtnClick;

        UIEventListener.Get(InputCloseBtn).onClick = OnInputCloseBtnClick;
        UIEventListener.Get(InputOkBtn).onClick = OnInputOkBtnClick;
        EventDelegate.Add(InheritCode.onSubmit, OnCodeSubmit);
        // The placeholder component is added at runtime, so the prefab does not need it.
        InheritCodePlaceHolder = InheritCode.gameObject.AddComponent<UIInputPlaceHolder>();
        InheritCodePlaceHolder.placeHolder = string.Format(StaticString.InheritCodeRule, InheritCodeCnt);

        EventDelegate.Add(InheritPassword.onSubmit, OnPasswordSubmit);
        InheritPasswordPlaceHolder = InheritPassword.gameObject.AddComponent<UIInputPlaceHolder>();
        InheritPasswordPlaceHolder.placeHolder = string.Format(StaticString.InheritPasswordRule, minPasswordCnt, maxPasswordCnt);

        UIEventListener.Get(AccountCloseBtn).onClick = OnAccountCloseBtnClick;
        UIEventListener.Get(AccountOkBtn).onClick = OnAccountOkBtnClick;

        NGUITools.SetActive(InputUI.cachedGameObject, false);
        NGUITools.SetActive(AccountCheckUI.cachedGameObject, false);
    }

    /// <summary>
    /// A code of "ABCDE12345" (10 characters) with "abc123" (6 characters) enables OK. A code of 9
    /// or 11 characters, or a 13-character password, disables it.
    /// </summary>
    void Update()
    {
        string inheritCode = InheritCode.value;
        string password = InheritPassword.value;

        bool isEnablebtn = true;

        if (inheritCode == null || inheritCode.Length != InheritCodeCnt)
        {
            isEnablebtn = false;
        }

        if (password == null || password.Length < minPasswordCnt || password.Length > maxPasswordCnt)
        {
            isEnablebtn = false;
        }

        Util.enableButton(InputOkBtn, isEnablebtn);
    }

    #region Check Input
    /// <summary>
    /// Empty input fails silently. A message appears only when the length is wrong, so a blank
    /// field shows no error.
    /// </summary>
    private bool CheckInheritCode()
    {
        string code = InheritCode.value;
        if (string.IsNullOrEmpty(code))
        {
            return false;
        }

        if (code.Length != InheritCodeCnt)
        {
            CentralMsg.ShowMsg(string.Format(StaticString.InheritInvalidMessage, InheritCodeCnt));
            return false;
        }

        return true;
    }

    private bool CheckInheritPassword()
    {
        string password = InheritPassword.value;
        if (string.IsNullOrEmpty(password))
        {
            return false;
        }

        if (password.Length < minPasswordCnt || password.Length > maxPasswordCnt)
        {
            CentralMsg.ShowMsg(string.Format(StaticString.InheritPasswordInvalidMessage, minPasswordCnt, maxPasswordCnt));
            return false;
        }

        return true;
    }

    /// <summary>
    /// The result is discarded. Submitting only shows a length message, and the OK button is still
    /// governed by Update.
    /// </summary>
    private void OnCodeSubmit()
    {
        CheckInheritCode();
    }

    private void OnPasswordSubmit()
    {
        CheckInheritPassword();
    }
    #endregion

    #region Btn Action
    private void OnInheritBtnClick(GameObject g)
    {
        App.playSound(InheritBtnClip);
        NGUITools.SetActive(InputUI.cachedGameObject, true);
    }

    /// <summary>
    /// Only the password is cleared, so the code stays filled if the panel is reopened.
    /// </summary>
    private void OnInputCloseBtnClick(GameObject g)
    {
        App.playSound(CloseBtnClip);
        NGUITools.SetActive(InputUI.cachedGameObject, false);
        InheritPassword.value = string.Empty;
    }

    private void OnInputOkBtnClick(GameObject g)
    {
        // && short-circuits, so when the code is invalid the password is not checked and only one
        // message appears.
        if (CheckInheritCode() && CheckInheritPassword())
        {
            App.playSound(OKBtnClip);
            ServerProxy.getTransferAccInfo(InheritCode.value, InheritPassword.value, delegate(Result result, object data)
            {
                switch (result)
                {
                    case Result.OK:
                        {
                            Dictionary<string, object> info = data as Dictionary<string, object>;

                            object val;
                            string name = string.Empty;
                            int lv = 0;

                            // A missing "name" leaves the empty default, and a missing "level"
                            // leaves 0. Either one sends the flow to the failure message below.
                            if (info.TryGetValue("name", out val))
                            {
                                name = val.ToString();
                            }

                            if (info.TryGetValue("level", out val))
                            {
                                // Convert.ToInt32 accepts boxed numeric types or numeric strings,
                                // so the level may arrive as either.
                                lv = Convert.ToInt32(val);
                            }

                            if (!string.IsNullOrEmpty(name) && lv != 0)
                            {
                                // For example, name "Taro" with level 12 displays "Taro LV-12".
                                InheritAccLbl.text = string.Format("{0} LV-{1}", name, lv);
                                NGUITools.SetActive(InputUI.cachedGameObject, false);
                                NGUITools.SetActive(AccountCheckUI.cachedGameObject, true);
                            }
                            else
                            {
                                CentralMsg.ShowMsg(string.Format(StaticString.InheritFailMessage));
                            }
                        }
                        break;
                    // ERR_INCORRECT_DATA is reported as a password error. Every other non-OK
                    // result shows the generic failure message.
                    case Result.ERR_INCORRECT_DATA:
                        {
                            CentralMsg.ShowMsg(string.Format(StaticString.InheritPasswordErrorMessage));
                        }
                        break;
                    default:
                        {
                            CentralMsg.ShowMsg(string.Format(StaticString.InheritFailMessage));
                        }
                        break;
                }
            });
        }
        else
        {
            App.playSound(ErrorClip);
        }
    }

    private void OnAccountCloseBtnClick(GameObject g)
    {
        App.playSound(CloseBtnClip);
        NGUITools.SetActive(AccountCheckUI.cachedGameObject, false);
        InheritPassword.value = string.Empty;
    }

    /// <summary>
    /// The server call runs only from the message box's OK action. Cancel is passed null, so
    /// cancelling sends nothing.
    /// </summary>
    private void OnAccountOkBtnClick(GameObject g)
    {
        App.playSound(OKBtnClip);
        SimpleMsgBox.ShowMsg(StaticString.Static_InheritAccMsg, delegate()
        { 
            // The code and password are read again from the inputs when the box is confirmed, not
            // captured at lookup time.
            ServerProxy.setTransferAccInfo(Login.deviceToken, Login.deviceId, InheritCode.value, InheritPassword.value,
            delegate(Result result, object data)
            {
                switch (result)
                {
                    case Result.OK:
                        {
                            CentralMsg.ShowMsg(string.Format(StaticString.InheritAccountSucceedMessage));
                            NGUITools.SetActive(InputUI.cachedGameObject, false);
                        }
                        break;
                    case Result.ERR_INCORRECT_DATA:
                        {
                            CentralMsg.ShowMsg(string.Format(StaticString.InheritPasswordErrorMessage));
                        }
                        break;
                    default:
                        {
                            CentralMsg.ShowMsg(string.Format(StaticString.InheritFailMessage));
                        }
                        break;
                }
            });
	    }, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty, string.Empty, false);
    }
    #endregion
}
