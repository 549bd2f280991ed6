using UnityEngine;

/// <summary>
/// 脚本里发出的动画事件触发  
/// </summary>
public class CardRefineSpAniCtrl : MonoBehaviour
{
    //LvUP -- 
    public int IconActiveNum; // 图标出现消失事件增加数量  
    public System.Action EndTrigger;
    public System.Action TriggerAct1;
    public System.Action<int> TriggerTargetAct;//进化动画 -配置目标动画片
    public System.Action<int> TriggerTalkAct;
    // Play SE Audio Method

    /// <summary>
    /// 播放 catch Audio
    /// </summary>
    public System.Action TriggerPlayCatch;
    /// <summary>
    /// 播放Cheer Audio
    /// </summary>
    public System.Action<int> TriggerPlayCheer;
    /// <summary>
    /// 播放Get Audio
    /// </summary>
    public System.Action<int> TriggerPlayGet;

    /// <summary>
    /// 动画事件回调
    /// </summary>
    /// <param name="id"></param>
    public void CallBack(int id)
    {
        // Ids below IconActiveNum are icon events; only a later id fires EndTrigger.
        if (id < (IconActiveNum))
        {
            return;
        }  
        if (null != EndTrigger)
        {
            EndTrigger();
        }
    }
    /// <summary>
    /// 事件触发1
    /// </summary>
    public void Trigger1()
    {
        if (null != TriggerAct1)
        {
            TriggerAct1();
        }
    }
    /// <summary>
    /// 触发-对话
    /// </summary>
    /// <param name="id"></param>
    public void TriggerTalk(int id)
    {
        if (null != TriggerTalkAct )
        {
            TriggerTalkAct(id);
        }
    }
    /// <summary>
    /// 触发-进化目标动画
    /// </summary>
    /// <param name="id"></param>
    public void TriggerTarget(int id)
    {
        if (null != TriggerTargetAct)
        {
            TriggerTargetAct(id);
        }         
    }

    #region trigger method - 播放音效

    public void PlayAudioCatch()
    {
        if (null != TriggerPlayCatch)
        {
            TriggerPlayCatch();
        } 
    }

    public void PlayAudioCheer(int ED)
    {
        if (null != TriggerPlayCheer)
        {
            TriggerPlayCheer(ED);
        }
    }

    public void PlayAudioGet(int ED)
    {
        if (null != TriggerPlayGet)
        {
            TriggerPlayGet(ED);
        }
    }

    #endregion
     
}
