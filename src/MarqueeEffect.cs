/*
 * Scrolls the UILabel under this UIPanel leftwards as a marquee. SetData sets the text and the
 * timing, and Update moves the label once the wait has elapsed.
 */
using UnityEngine;

public class MarqueeEffect : MonoBehaviour {
    UILabel lbl;
    UIPanel panel;
    bool isStart;

    float Ori_Pos;
    float Cur_Pos;
    float End_Pos;


    float cur_Time;


    float mWaitTime;
    float mSpeed;
    bool mIsLoop;
    /// <summary>
    /// Components are looked up only while unset, so Ori_Pos is recorded just once.
    /// </summary>
    void Init()
    {
        if (!panel)
        {
            panel = gameObject.GetComponent<UIPanel>();
        }

        if (!lbl)
        {
            lbl = gameObject.GetComponentInChildren<UILabel>();
            if (lbl)
            {
                // Records the label's start x position once; ReSet returns the label to this point.
                Ori_Pos = lbl.transform.localPosition.x;
            }
        }
    }

    




    /// <summary>
    /// 強制結束
    /// </summary>
    public void Stop()
    {

        // Halts the motion and leaves the label where it is.
        isStart = false;

    }

    /// <summary>
    /// 重置
    /// </summary>
    public void ReSet()
    {
        // Clearing cur_Time makes each loop wait again before it moves.
        cur_Time = 0;
        Cur_Pos = Ori_Pos;
        if (lbl)
        {
            lbl.transform.localPosition = new Vector3(Ori_Pos, lbl.transform.localPosition.y, lbl.transform.localPosition.z);
        }
    }

    /// <summary>
    /// 初始化資料
    /// </summary>
    /// <param name="str">訊息</param>
    /// <param name="waittime">間隔時間</param>
    /// <param name="speed">速度</param>
    /// <param name="isLoop">是否為循环播放</param>
    /// <param name="isFitMove">沒跑玩不動</param>
    public void SetData(string str,float waittime,float speed,bool isLoop,bool isFitMove)
    {

        Init();

        // Without both a label and a panel, the text and state are left unchanged.
        if (!lbl || !panel)
        {
            return;
        }


        lbl.text = str;
        if (!isFitMove)
        {
            // Unless isFitMove is set, text narrower than the panel's clip width is parked at the
            // start position and does not scroll.
            if (lbl.width < panel.baseClipRegion.z)
            {
                ReSet();
                isStart = false;
                return;
            }
        }

        // The scroll ends once the label has moved its own width. For example, with Ori_Pos 0 and
        // width 300, End_Pos is -300.
        End_Pos = Ori_Pos - lbl.width;
        this.mSpeed = speed;
        this.mWaitTime = waittime;
        this.mIsLoop = isLoop;
        ReSet();
        isStart = true;
    }

    void Update()
    {
        if (!isStart)
        {
            return;
        }

        if (cur_Time < mWaitTime)
        {
            cur_Time += Time.deltaTime;
            return;
        }

        if (Cur_Pos > End_Pos)
        {
            // mSpeed is subtracted once per frame and is not scaled by Time.deltaTime.
            Cur_Pos -= mSpeed;
            lbl.transform.localPosition = new Vector3(Cur_Pos, lbl.transform.localPosition.y, lbl.transform.localPosition.z);
        }
        else
        {
            if (mIsLoop)
            {
                // Looping returns the label to Ori_Pos, and the wait restarts.
                ReSet();
            }
            else
            {
                isStart = false;
            }
        }
    }

}
