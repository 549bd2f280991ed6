/*
 * Applies a boat skill to its targets while the skill animation plays. Init picks the target side
 * from the skill and fetches the targets from the battle controller. ShowSkillAttackEffect records
 * how many hits will follow, clears the ship's AP and calculates damage on every target up front.
 * Each SkillHit animation event then plays the hit on every target and, on the last hit, writes
 * battle log messages. SkillAtkCompleted tells the boat that the skill is over.
 */
using UnityEngine;

using System;

public class ShipSkillEffectController : MonoBehaviour
{
    /// <summary>
    /// Counts the hits still expected. SkillHit counts it down, so the value set in
    /// ShowSkillAttackEffect decides which event is treated as the last hit.
    /// </summary>
    private int m_TotalHit;
    private GameObject[] m_currentTargets;
    private SkillTableData m_CurrentSkillData;          // 当前施放的技能数据
    private ShipInfo m_ShipInfo;

    private BoatRootController myBoatRootController;

    public void Init(BoatRootController controller,ShipInfo shipData,SkillTableData skillData , bool isPlayer)
    {
        myBoatRootController = controller;
        m_ShipInfo = shipData;
        m_CurrentSkillData = skillData;

        // Any target type other than STT_TO_ENEMY falls back to partners.
        BattlePlayCommonDefine.eActionTargetType type = BattlePlayCommonDefine.eActionTargetType.AT_PARTNER;
        if (m_CurrentSkillData.Target == SkillTargetType.STT_TO_ENEMY)
        {
            type = BattlePlayCommonDefine.eActionTargetType.AT_ENEMY;
        }

        m_currentTargets = myBoatRootController.myBattleController.GetMyAllTargets(isPlayer, type, m_CurrentSkillData);
       
    }

    private void ShowSkillAttackEffect(int totalHit)
    {
        m_TotalHit = totalHit;

        // Damage is calculated for every target here, using the ship's INT, before the first
        // SkillHit event.
        PlayDataMgr.Instance.CurrentShipAP = 0;
        foreach (GameObject go in m_currentTargets)
        {
            RoleSettings roleSettings = go.GetComponent<RoleSettings>();
            RoleController  r = roleSettings.myRoleController;
            r.CalculateSkillAttackHurt(null, m_CurrentSkillData, m_ShipInfo.ShipINT);
        }



    }


    private void SkillHit(AnimationEvent animEvent)
    {

        // Example with 3 hits: the events leave 2, 1 and 0, so the third is the last hit. A fourth
        // event leaves -1, is logged and is ignored.
        m_TotalHit--;
        if (m_TotalHit < 0)
        {
            Debug.LogError("SkillHit too much");
            return;
        }

        bool isLastHitted = false;
        float floatParam = 0f;

        if (0 == m_TotalHit)
        {
            isLastHitted = true;
        }

        // A value of zero or below is logged but is still passed on to the targets.
        floatParam = animEvent.floatParameter;
        if (floatParam <= 0f)
        {
            Debug.LogError("SkillHit's Float parameter <= 0.0");
        }

        int seriesNum = animEvent.intParameter + 1;
        // 触发技能的被攻击效果
        foreach (GameObject go in m_currentTargets)
        {
            bool bAttackedTextAble = false;     // 是否需要显示字体展示
            RoleSettings roleSettings = go.GetComponent<RoleSettings>();
            RoleController roleController = roleSettings.myRoleController;

            // Because && binds tighter than ||, text is shown when the skill recovers (flat or by
            // rate) a living target below max HP, revives a target at 0 HP or below, or hurts a
            // living target.
            if (RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, BattlePlayCommonDefine.eEffectType.ET_RECOVER)
                && roleController.m_RoleData.HP > 0 && roleController.m_RoleData.HP < roleController.m_RoleData.MaxHP ||
                (RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, BattlePlayCommonDefine.eEffectType.ET_RECOVER_RATE)
                    && (roleController.m_RoleData.HP > 0 && roleController.m_RoleData.HP < roleController.m_RoleData.MaxHP) || 
                    (RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, BattlePlayCommonDefine.eEffectType.ET_REBORN) && roleController.m_RoleData.HP <= 0) ||
                        (RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, BattlePlayCommonDefine.eEffectType.ET_HURT) && roleController.m_RoleData.HP > 0)
                )
              )
                bAttackedTextAble = true;

            roleController.BeSkillAttacked(floatParam, isLastHitted,
               animEvent.objectReferenceParameter as GameObject,
               bAttackedTextAble,
               false,
               seriesNum);

            // Per-target log lines are written only for friendly skills, on the last hit, when
            // text was shown and the hit did not miss.
            if (isLastHitted && bAttackedTextAble && m_CurrentSkillData.Target == SkillTargetType.STT_TO_FRIEND)
            {
                int nBeAtkValue = roleController.m_BeAttackedValue;

                //  Show logs
                string logInfo = string.Empty;
                if (false == roleController.m_MissAtk)
                {
                    EffectMsgTabData tempMsg;
                    int msgValue = 0;

                    // Values of zero or more use message entry 11. Negative values use entry 9
                    // with the sign flipped, so the number shown is positive.
                    if (nBeAtkValue >= 0)
                    {
                        tempMsg = DataStore.GetEffectMsgTabData(11);
                        msgValue = nBeAtkValue;
                    }
                    else
                    {
                        tempMsg = DataStore.GetEffectMsgTabData(9);
                        msgValue = -nBeAtkValue;
                    }

                    // Formats the message once with 0 and once with the real value to see whether
                    // the number alone pushes it past 59 characters. For example, a length of 57
                    // with 0 and 61 with the value puts a line break before the number.
                    logInfo = string.Format(tempMsg.EffectToOneMsgFirst, m_ShipInfo.shipData.Name, m_CurrentSkillData.Name, roleController.m_RoleData.Name, 0);
                    int length1 = logInfo.Length;
                    logInfo = string.Format(tempMsg.EffectToOneMsgFirst, m_ShipInfo.shipData.Name, m_CurrentSkillData.Name, roleController.m_RoleData.Name, msgValue);
                    int length2 = logInfo.Length;
                    if (length2 > 59 && length1 < 59)
                    {
                        logInfo = string.Format(tempMsg.EffectToOneMsgFirst, m_ShipInfo.shipData.Name, m_CurrentSkillData.Name, roleController.m_RoleData.Name, "\n" + msgValue.ToString());
                    }

                    myBoatRootController.myBattleController.battleUIController.AddCurrentMessage(logInfo);
                }
            }
        }
        // Enemy skills get one summary message for all targets instead of per-target lines. Hurt
        // takes precedence over recovery, and a skill with neither adds no message.
        if (isLastHitted && m_CurrentSkillData.Target == SkillTargetType.STT_TO_ENEMY)
        {
            if (RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, BattlePlayCommonDefine.eEffectType.ET_HURT))
            {
                EffectMsgTabData tempMsg = DataStore.GetEffectMsgTabData(11);
                string logInfo = string.Format(tempMsg.EffectToAllMsgFirst, m_ShipInfo.shipData.Name, m_CurrentSkillData.Name);

                myBoatRootController.myBattleController.battleUIController.SetCurrentMessage(logInfo);
            }
            else if (RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, BattlePlayCommonDefine.eEffectType.ET_RECOVER) ||
                RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, BattlePlayCommonDefine.eEffectType.ET_RECOVER_RATE))
            {
                EffectMsgTabData tempMsg = DataStore.GetEffectMsgTabData(9);
                string logInfo = string.Format(tempMsg.EffectToAllMsgFirst, m_ShipInfo.shipData.Name, m_CurrentSkillData.Name);

                myBoatRootController.myBattleController.battleUIController.SetCurrentMessage(logInfo);
            }
        }

    }

    /// <summary>
    /// Hands control back to the boat once the attack animation finishes.
    /// </summary>
    private void SkillAtkCompleted()
    {
        myBoatRootController.BoatSkillEnd();
    }

    #region Animation Events
    private void PlaySound(UnityEngine.Object sound)
    {
        if (null == sound)
        {
            return;
        }

        App.playSound(sound as AudioClip);
    }

    /// <summary>
    /// Passes the value straight through to the boat's own ShakeCamera.
    /// </summary>
    private void ShakeCamera(float shakeTime)
    {
        myBoatRootController.ShakeCamera(shakeTime);
    }
    #endregion
}
