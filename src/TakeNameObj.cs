/*
 * Relays naming-panel events: the left, right and OK handlers each play a button sound and then
 * invoke their callback when it is set, while OnChange invokes its callback without a sound. Only
 * the callbacks run; the referenced buttons and input field are not touched here.
 */
using UnityEngine;

public class TakeNameObj : MonoBehaviour {
    public UIButton TakeNameOkBtnComp;
    public GameObject TakeNameRandomBtnComp;
    public GameObject TakeNameRandomSpBtnObj;
    public UIInput TakeNameInput;

    public System.Action LeftAct = null;
    public System.Action RightAct = null;
    public System.Action OkAct = null;
    public System.Action OnChangeAct = null;

    public void DoLeftBtn() {
        App.playSound(AudioBox.instance.Btn03Sound);
        if (LeftAct != null)
            LeftAct();
    }

    public void DoRightBtn() {
        App.playSound(AudioBox.instance.Btn03Sound);
        if (RightAct != null)
            RightAct();
    }

    public void DoOkBtn() {
        App.playSound(AudioBox.instance.Sure01Sound);
        if (OkAct != null)
            OkAct();
    }

    public void OnChange() {
        if (OnChangeAct != null)
            OnChangeAct();
    }
}
