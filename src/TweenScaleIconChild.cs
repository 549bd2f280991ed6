/*
 * A selectable icon tile that reports its ID through SelectAct when clicked. SetFlashActive shows
 * or hides InfoObj, and restores full frame alpha when hiding it. The reminder object starts
 * hidden.
 */
using UnityEngine;

public class TweenScaleIconChild : MonoBehaviour
{
    public GameObject InfoObj;
    public UITexture IconSp;
    public UISprite FrameSp;
    public UILabel IconLbl;
    public UISprite TweenFrame;
    public TweenAlpha AlphaTween;
    public UIDragScrollView DragScrollView;
    public GameObject RemindObj;
    public System.Action<int> SelectAct;
    public int ID;

    void Awake()
    {
        NGUITools.SetActive(RemindObj, false);

        // The += adds to any existing click handler instead of replacing it.
        UIEventListener.Get(this.gameObject).onClick += DoSelect;
    }

    public void SetFlashActive(bool isActive)
    {
        InfoObj.SetActive(isActive);
        if (!isActive)
        {
            TweenFrame.alpha = 1f;
        }
    }

    void DoSelect(GameObject obj)
    {
        if (SelectAct != null)
        {
            SelectAct(ID);
        }
    }



}
