/*
 * Shows one centered message at a time and fades it out with a HOTween alpha tween on the sprite.
 * The static ShowMsg creates the prefab under "UI Root" on first use, keeps that single instance
 * and hands each message to SetLbl. A new message replaces the one on screen, and the replaced
 * message's callback runs straight away.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class CentralMsg : MonoBehaviour
{
    #region member
    public UILabel mMsgLbl;
    public GameObject mMsgObj;
    public UISprite mMsgSp;

    public float AlphaTime = 0.35f;
    public float EndTime = 3f;
    public float KillTime = 4f;
    #endregion

    private Tweener mTweener;
    private MsgData mMsgData;

    private static CentralMsg m_Instance = null;
    public static void ShowMsg(string msg, Action act = null)
    {
        if (m_Instance == null)
        {
            GameObject CentralMsgObj = Resources.Load<GameObject>("UI/Common/CentralMsg");
            GameObject UIRoot = GameObject.Find("UI Root");
            GameObject obj = NGUITools.AddChild(UIRoot, CentralMsgObj);
            m_Instance = obj.GetComponent<CentralMsg>();
        }

        m_Instance.SetLbl(msg, act);
    }

    #region private
    private void SetLbl(string msg, Action act)
    {
        MsgData data = new MsgData();
        data.MsgStr = msg;
        data.Act = act;

        // A message still showing is cut short: its tween is killed and its callback is invoked
        // now.
        if (mMsgData != null)
        {
            mTweener.Kill();

            if (mMsgData.Act != null)
            {
                mMsgData.Act();
            }
            mMsgData = null;
        }

        mMsgData = data;

        mMsgSp.alpha = 1f;
        // The sprite stays fully visible for EndTime seconds, then fades to 0 over AlphaTime. With
        // the defaults that is 3 s, then a 0.35 s fade.
        TweenParms t = new TweenParms().Delay(EndTime).Prop("alpha", 0f).
            OnComplete(()=>{
                if (data.Act != null)
                {
                    data.Act();
                }
                // Cleared only if no newer message has taken over, so this completion leaves a
                // newer message's state alone.
                if (mMsgData == data)
                {
                    mMsgData = null;
                }
                mMsgObj.SetActive(false);
            });
        mTweener = HOTween.To(mMsgSp, AlphaTime, t);

        mMsgLbl.text = data.MsgStr;
        mMsgObj.SetActive(true);
    }
    #endregion

    #region inner class

    public class MsgData
    {
        public string MsgStr = string.Empty;
        public Action Act;
    }
    #endregion
}
