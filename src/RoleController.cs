/*
 * Drives one on-field character in two modes: a battle, set up by SetRoleData, or a map-play
 * scene, set up by SetRoleDataForMapPlay. Nearly every method branches on whether
 * myBattleController is set, and in map play the object that is shown, hidden and hit is one
 * transform higher. A command reaches DoCmdAction, directly or through StartAI, and becomes an
 * attack, defence, skill or item. The actor tweens toward its target with HOTween and plays an
 * Animator state. Step methods such as ShowNearAttackEffect, ShowSkillAttackEffect, SkillHit and
 * NearAttackHit then make each target compute its result and apply it hit by hit. The target holds
 * the computed value, miss flag and critical flag in its own fields between those calls, and
 * reports back through TargetCompleted or Die, while the actor closes its turn in
 * OnActionCompleted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;



/// <summary>
/// Its host object is a child of m_ParentTransform, and that parent is what the class moves,
/// mirrors and positions, and what it hands to event listeners. In map play, the object shown and
/// hidden is the parent's own parent. Only the boss enlargement in SetRoleData scales this object
/// itself.
/// </summary>
public class RoleController : MonoBehaviour
{
    private static readonly string deathEffectName = "S3_Death01";
    private static readonly string runDustEffectName = "RunDust2";
    private static readonly string shieldEffectName = "Shield";
    /// <summary>
    /// Public static array holding the five EffectManager effect names and the three private effect
    /// names above, so the whole list can be read without an instance.
    /// </summary>
    public static readonly string[] requiredEffects = { EffectManager.jumpRewardEffectName, EffectManager.hitMsgEffectName, EffectManager.gotEffectMsgEffectName, EffectManager.soundWordEffectName, EffectManager.lastHitSoundWordEffectName, deathEffectName, runDustEffectName, shieldEffectName };
    /// <summary>
    /// Set only by SetRoleData. When it is non-null the role is in battle mode, and most methods
    /// test it to choose between battle and map-play behaviour.
    /// </summary>
    private BattleController myBattleController;
    /// <summary>
    /// Source of role textures, cut-in sprites and sounds in battle mode. When it is null, the
    /// sound helpers fall back to AssetLoader's cached clips.
    /// </summary>
    private IBattleDataProvider battleDataProvider;
    /// <summary>
    /// Set only by SetRoleDataForMapPlay, and used on every branch where myBattleController is
    /// null.
    /// </summary>
    private MapPlayController myMapPlayController;
    public  RoleData m_RoleData;
    /// <summary>
    /// Skill picked by DoCmdAction and read by every later step of the skill sequence: moving,
    /// cut-in, hits, messages and the return. It must stay unchanged until SkillAtkCompleted.
    /// </summary>
    private SkillTableData m_CurrentSkillData;
    /// <summary>
    /// Item picked by DoCmdAction for the RAC_USE_ITEM command and read by UseItem.
    /// </summary>
    private BattlePlayCommonDefine.UseItemData m_CurrentUseItemData;
    private RoleCameraController m_RoleCameraController;
    private Animator m_Animator;
    /// <summary>
    /// Gap kept in x from the target when running in for a near attack or a moving skill. It is
    /// subtracted when the player side runs right and added when the enemy side runs left.
    /// </summary>
    public float nearAttackDistance = 80.0f;
    /// <summary>
    /// x offset given to the hit shake tween in HurtCommonBehavior. It points away from the
    /// attacker's side: left for players, right for enemies.
    /// </summary>
    public float beAttackedShakeDistance = 30.0f;
    /// <summary>
    /// Forward step taken before a non-moving skill in MoveToSkillPosition. DoCmdAction raises it
    /// to 720 for mercenary skills, and the field keeps that value afterwards.
    /// </summary>
    public float useSkillDistance = 100.0f;
    /// <summary>
    /// Targets of the current action. NearAttack, UseItem and UseSkill clear and refill it, and the
    /// hit, effect and camera steps then read it. Near attacks and items always leave exactly one
    /// entry.
    /// </summary>
    private List<GameObject> m_currentTargets = new List<GameObject>();
    /// <summary>
    /// Shield sprite created on first need by EnableShieldEffect and afterwards only toggled active
    /// or inactive.
    /// </summary>
    private GameObject m_ShieldEffect;
    /// <summary>
    /// Set by Dodge, cleared by ResetCalculateResults, and set by a skill whose effects were all
    /// resisted. It is public because the attacker reads the target's flag in SkillHit to decide
    /// whether to write a value message.
    /// </summary>
    public  bool m_MissAtk = false;
    /// <summary>
    /// True once the role stands at its ready position, set by OnRunToReadyPosCompleted or by a
    /// cut-in skill and cleared by ResetRole. It decides whether a skill must move first, and it
    /// picks 0.3 s instead of 0.2 s for the walk back.
    /// </summary>
    private bool hadMovedToReadyPos = false;
    /// <summary>
    /// Hits still to come in the current attack animation. ShowSkillAttackEffect or
    /// ShowNearAttackEffect sets it, SkillHit or NearAttackHit counts it down, and reaching zero
    /// marks the final hit.
    /// </summary>
    private int m_TotalHit = 0;
    /// <summary>
    /// Count of hits this role has taken. It is used modulo 2 or 3 to spread hit numbers, sound
    /// words and hit effects over alternating positions.
    /// </summary>
    private int m_TotalBeHitted = 0;
    /// <summary>
    /// Percent of m_BeAttackedValue already applied across the hits of one attack. HurtBase keeps
    /// the sum at or below 100 and zeroes it on the final hit.
    /// </summary>
    private float m_TotalHitPercentage = 0.0f;
    /// <summary>
    /// Critical flag rolled by CriChance for the attack now being received. It doubles
    /// m_BeAttackedValue and is returned to the attacker, which then plays CriticalHurtEffect.
    /// </summary>
    private bool m_IsExplosiveAtk = false;
    private StatusMgr m_StatusMgr;
    /// <summary>
    /// Chooses the next command for StartAI. It is initialised in SetRoleData, and outside PvP it
    /// is told each time an enemy turn ends.
    /// </summary>
    private RoleAIManager m_RoleAIMgr = new RoleAIManager();

    /// <summary>
    /// x offset used when the camera follows the player side to its ready position or zooms in
    /// during a skill.
    /// </summary>
    private float cameraTracePlayerShiftPos = 75f;
    /// <summary>
    /// Attacker of the hit now being received. The Calculate methods store it so that BeAttacked
    /// can name it in the damage message.
    /// </summary>
    private RoleData m_attackerData;
    /// <summary>
    /// Cached in Awake. Every move tween, flip and raised event uses this parent rather than the
    /// object that carries the component.
    /// </summary>
    private Transform m_ParentTransform;

    /// <summary>
    /// Result of the last Calculate call on this role as target. Positive values are damage and
    /// negative values are healing, and HurtBase spreads the value over the hits by percentage.
    /// </summary>
    public int m_BeAttackedValue { get; private set; }

    private CutinEffectBehavior cutinEffect;

    /// <summary>
    /// Sound word style for the current attack, rerolled in ResetCalculateResults between
    /// SoundWordEffect's minimum and maximum kind numbers, both included.
    /// </summary>
    private int currentSoundWordKind = 1;

    private void Start()
    {
        // Registers RoleClicked as this object's click handler. Listeners of OnRoleClicked receive
        // the parent object, not this one.
        UIEventListener.Get(this.gameObject).onClick = RoleClicked;
    }

    /// <summary>
    /// These events are static, so one subscriber hears every role, and each event passes the
    /// role's parent GameObject.
    /// </summary>
    public static event DelegateDefine.DelegatGameObjReturnVoid OnRoleRunToBattlePosCompleted;
    public static event DelegateDefine.DelegatGameObjReturnVoid OnRoleClicked;
    public static event DelegateDefine.DelegatGameObjReturnVoid OnRoleRunToReadyPosCompleted;

    private void Awake()
    {
        // SetRoleData reads m_ParentTransform right away, so Awake must have run before any setup
        // call.
        m_Animator = GetComponent<Animator>();
        m_ParentTransform = transform.parent;
    }

    void RoleClicked(GameObject obj)
    {
        if (OnRoleClicked != null)
        {
            OnRoleClicked(m_ParentTransform.gameObject);
        }
    }

    public void Flip()
    {
        // Negates the parent's x scale, so two calls restore the original facing. The status
        // display is mirrored in step.
        Vector3 scale = m_ParentTransform.localScale;
        scale.x *= -1;
        m_ParentTransform.localScale = scale;

        if (m_StatusMgr != null)
        {
            m_StatusMgr.Flip();
        }
    }

    public void ShowStatus()
    {
        if (m_StatusMgr != null)
        {
            m_StatusMgr.Show();
        }
    }

    public void HideStatus()
    {
        if (m_StatusMgr != null)
        {
            m_StatusMgr.Hide();
        }
    }

    public void AttachArrow(GameObject arrow)
    {
        // Places the arrow at the role's local position plus 60 in x and 140 in y, with z fixed at
        // -1. Only local positions are copied, so the arrow lines up only if it sits in the same
        // parent space as the role's parent.
        Vector3 localPos = m_ParentTransform.localPosition;
        localPos.x += 60f;
        localPos.y += 140f;
        localPos.z = -1f;
        arrow.transform.localPosition = localPos;
    }

    public void SetRoleData(RoleData data, BattleController controller, IBattleDataProvider provider, StatusMgr mgr)
    {
        // Battle-mode setup. It must run before any battle action, because the camera, cut-in, AI
        // and every myBattleController branch rely on the references stored here.
        m_RoleData = data;
        myBattleController = controller;
        battleDataProvider = provider;
        m_StatusMgr = mgr;

        if (m_StatusMgr != null)
        {
            // Status effects are attached at once, while the redraw is deferred with
            // App.runAtNextFrame.
            m_StatusMgr.AttachEffects(m_RoleData.m_MyEffects);

            App.runAtNextFrame(() =>
            {
                m_StatusMgr.ReDrawCurrentStatus();
            });
        }

        if (data.isBoss)
        {
            // Enlarges this object rather than the parent, so the 1.35 factor is untouched by
            // Flip, which changes only the parent.
            transform.localScale *= 1.35f;
        }

        CardData cd = data.m_CardInfo.data;
        if (cd == null)
        {
            // With no card data the texture step is skipped, but the rest of the setup still runs.
            Util.LogError("no card data of role " + data.m_CardInfo.ID);
        }
        else
        {
            string roleInstanceName = cd.RoleInstanceName;
            Texture2D target = provider.getRoleTexture(roleInstanceName, cd.RoleTextureName);
            if (null == target)
            {
                Util.LogError("could not found role texture " + roleInstanceName + " / " + cd.RoleTextureName);
            }

            // Only skinned meshes whose name contains the role instance name, compared in lower
            // case, get the texture. For an instance name RoleA, a renderer named rolea_Body
            // matches and one named Shadow does not.
            SkinnedMeshRenderer[] bodyRenders = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            int count = 0;
            foreach (SkinnedMeshRenderer i in bodyRenders)
            {
                if (!i.name.ToLower().Contains(roleInstanceName.ToLower()))
                {
                    // The error is logged only while no renderer has matched yet, so a
                    // non-matching renderer found after a match is skipped without a log.
                    if (count == 0)
                    {
                        Util.LogError("Can not find correct role name=" + roleInstanceName);
                    }
                    continue;
                }

                // Reading Renderer.material gives this renderer its own material instance, so the
                // texture change does not reach other objects that share the material asset.
                Material mtl = i.material;
                mtl.mainTexture = target;
                count += 1;
            }
        }

        m_RoleCameraController = myBattleController.roleCamera;
        cutinEffect = myBattleController.cutInEffect;

        // Players are placed straight on their battle position. Enemies are mirrored and placed
        // 400 units to the right of theirs, so a battle x of 250 starts at 650;
        // RunToBattlePosition tweens them onto the battle spot.
        if (m_RoleData.bIsPlayer)
        {
            Vector3 localPos = m_RoleData.m_BattlePosition;
            m_ParentTransform.localPosition = localPos;
        }
        else
        {
            Flip();
            Vector3 localPos = m_RoleData.m_BattlePosition;
            localPos.x += 400f;
            m_ParentTransform.localPosition = localPos;
        }
        // AI setup comes last, after the role data and the battle controller are stored.
        m_RoleAIMgr.Init(myBattleController, m_RoleData);
    }

    public void SetRoleDataForMapPlay(RoleData data, MapPlayController controller, StatusMgr mgr)
    {
        // Map-play setup. It leaves myBattleController and battleDataProvider null, which routes
        // all later calls to the map-play branches and to AssetLoader sounds.
        m_RoleData = data;
        myMapPlayController = controller;
        m_RoleCameraController = myMapPlayController.roleCameraController;
        cutinEffect = myMapPlayController.cutInEffect;
        m_StatusMgr = mgr;

        if (m_StatusMgr != null)
        {
            m_StatusMgr.AttachEffects(m_RoleData.m_MyEffects);

            App.runAtNextFrame(() =>
            {
                m_StatusMgr.ReDrawCurrentStatus();
            });
        }
    }

    void UpdateShieldIcon()
    {
        // Counts the two protections, defence and back line. None hides the shield, one shows it
        // white, and both show it yellow.
        int backupCount = 0;
        if (m_RoleData.m_InDefence)
        {
            backupCount += 1;
        }
        if (m_RoleData.m_IsBackLine)
        {
            backupCount += 1;
        }
        if (backupCount > 0)
        {
            GameObject shield = EnableShieldEffect();
            SpriteRenderer spriteR = shield.GetComponent<SpriteRenderer>();
            if (backupCount == 1)
            {
                spriteR.color = Color.white;
            }
            else
            {
                spriteR.color = Color.yellow;
            }
        }
        else
        {
            DisableShieldEffect();
        }
    }

    GameObject EnableShieldEffect()
    {
        if (m_ShieldEffect == null)
        {
            // Spawned under the battle role root, 80 units above the role and flipped for enemies.
            // This path reads myBattleController, so it needs battle mode.
            m_ShieldEffect = EffectManager.CreateEffectShiftPosition(shieldEffectName, myBattleController.roleRoot, m_ParentTransform.gameObject, new Vector3(0f, 80f, -0.05f), !m_RoleData.bIsPlayer);
        }
        m_ShieldEffect.SetActive(true);
        return m_ShieldEffect;
    }

    public void DisableShieldEffect()
    {
        if (m_ShieldEffect != null)
        {
            m_ShieldEffect.SetActive(false);
        }
    }

    public void UpdateBackLine()
    {
        if (m_RoleData != null)
        {
            // Only roles in back-line slots are updated. They get the flag while HasTank, asked
            // with the role's own side flag, returns true. A role outside the back line keeps
            // whatever flag it had, and the shield icon is refreshed either way.
            if (myBattleController.InBackLine(m_RoleData.m_RolePos))
            {
                if (myBattleController.HasTank(m_RoleData.bIsPlayer))
                {
                    m_RoleData.m_IsBackLine = true;
                }
                else
                {
                    m_RoleData.m_IsBackLine = false;
                }
            }
            UpdateShieldIcon();
        }
    }

    public void ResetRole()
    {
        // Clears per-round position and protection state and hides the shield. DieCompleted also
        // calls it.
        hadMovedToReadyPos = false;
        if (m_RoleData != null)
        {
            m_RoleData.m_InDefence = false;
            m_RoleData.m_IsBackLine = false;
        }
        DisableShieldEffect();
    }

    public void StartAI()
    {
        // Sends the AI's chosen command through the same DoCmdAction path as a player command.
        // With no command it only logs, and no action completion is signalled.
        BattlePlayCommonDefine.RoleActCmdData cmdData = m_RoleAIMgr.GetCurrentAction();
        if (cmdData == null)
        {
            Debug.LogError("AI Can't do anything!");
            return;
        }

        DoCmdAction(cmdData);
    }

    public bool EffectProcess()
    {
        bool isCharacterDead = false;
        // Applies one tick of poison, if present, then lets the role data drop expired effects.
        // Returns true when the poison killed the role.
        EffectInfo effectInfo = m_RoleData.GetEffectInfo(BattlePlayCommonDefine.eEffectType.ET_POISON);

        if (effectInfo != null)
        {
            if (myBattleController != null)
            {
                GameObject hitMsg = EffectManager.CreateHitMsgEffect(myBattleController.roleRoot, m_ParentTransform.gameObject, -1);
                HitMsgController hitMsgController = hitMsg.GetComponent<HitMsgController>();
                hitMsgController.ShowPosionHurt(-effectInfo.hurtValue);

                // Damage is rounded away from zero, so a poison value of 12.5 costs 13 HP.
                int resultHurt = (int)Math.Round((float)effectInfo.hurtValue, System.MidpointRounding.AwayFromZero);
                string msg = String.Format(GlobalString.Msg_PoisonHurt, m_RoleData.Name, resultHurt);
                myBattleController.battleUIController.SetCurrentMessage(msg);

                // In battle, HP changes go through the battle controller, and the HP it returns
                // decides death.
                int remainHP = myBattleController.AddHP(m_RoleData.bIsPlayer, m_RoleData.m_RolePos, -(int)Math.Round((float)effectInfo.hurtValue, System.MidpointRounding.AwayFromZero));
                
                if (remainHP <= 0.0f)
                {
                    msg = String.Format(GlobalString.Msg_PoisonDie, m_RoleData.Name);
                    myBattleController.battleUIController.AddCurrentMessage(msg);
                    // Die(false) does not call TargetCompleted, so the ROLE_ACTION target count is
                    // left untouched by a poison death.
                    Die(false);
                    isCharacterDead = true;
                }
            }
            else
            {
                GameObject hitMsg = EffectManager.CreateHitMsgEffect(myMapPlayController.characterRoot, m_ParentTransform.parent.gameObject, -1);
                HitMsgController hitMsgController = hitMsg.GetComponent<HitMsgController>();
                hitMsgController.ShowPosionHurt(-effectInfo.hurtValue);

                int resultHurt = (int)Math.Round((float)effectInfo.hurtValue, System.MidpointRounding.AwayFromZero);
                // In map play, HP is written on the role data directly and clamped to 0 on death.
                m_RoleData.HP -= resultHurt;
                string msg = String.Format(GlobalString.Msg_PoisonHurt, m_RoleData.Name, resultHurt);
                myMapPlayController.myMapPlayUIController.SetCurrentMessage(msg);
                
                if (m_RoleData.HP <= 0)
                {
                    msg = String.Format(GlobalString.Msg_PoisonDie, m_RoleData.Name);
                    myMapPlayController.myMapPlayUIController.AddCurrentMessage(msg);
                    m_RoleData.HP = 0;
                    Die(false);
                    isCharacterDead = true;
                }
            }
        }
        // Runs on every call, with or without poison, so effect durations are checked each time
        // this method is invoked.
        m_RoleData.CheckNeedToRemoveEffects();
        if (m_StatusMgr != null)
        {
            m_StatusMgr.ReDrawCurrentStatus();
        }

        return isCharacterDead;
    }

    public void DoCmdAction(BattlePlayCommonDefine.RoleActCmdData cmdData)
    {
        if (myBattleController != null)
        {
            // Clears the message line before the command writes its own.
            myBattleController.battleUIController.ClearCurrentMessage();
        }
        else
        {
            myMapPlayController.myMapPlayUIController.ClearCurrentMessage();
        }

        switch (cmdData.eActionCmd)
        {
            case BattlePlayCommonDefine.eRoleActionCommands.RAC_ATTACK:
                // The attack target comes only from myBattleController, so this command needs
                // battle mode.
                GameObject target = myBattleController.GetMyTarget(m_RoleData.bIsPlayer, cmdData.eTargetType, cmdData.iTargetPos);
                NearAttack(target);
                break;

            case BattlePlayCommonDefine.eRoleActionCommands.RAC_DEFENCE:
                {
                    // Defence is set on this role's own data, whatever side the role is on.
                    m_RoleData.m_InDefence = true;
                    // Defence targets no one, so no TargetCompleted call will follow. The
                    // ROLE_ACTION state's TotalNeedTargets is lowered here instead, before the
                    // role walks back and OnActionCompleted ends the turn.
                    myBattleController.allBattleStates[(int)BattleStateMgr.BattleState.ROLE_ACTION].GetComponent<BattleRoleActionState>().TotalNeedTargets--;
                    GoBackAndDefence();
                    string msg = String.Format(GlobalString.Msg_Defence, m_RoleData.Name);
                    myBattleController.battleUIController.SetCurrentMessage(msg);
                    break;
                }
            
            case BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_SKILL:
            case BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_MERCENARY_SKILL:
                {
                    // iActinoID indexes the role's skill table. A null entry is only logged, and
                    // the code below still reads from it.
                    m_CurrentSkillData = m_RoleData.roleSkillDatas[cmdData.iActinoID];
                    
                    if (m_CurrentSkillData == null)
                    {
                        Debug.Log("cmdData.iActinoID=" + cmdData.iActinoID);
                    }

                    GameObject[] targets = null;

                    // A target position of -1 picks every target allowed by the skill's target
                    // type and writes the skill's all-target messages once. Any other value names
                    // a single slot.
                    if (cmdData.iTargetPos == -1)
                    {
                        if (myBattleController != null)
                        {
                            targets = myBattleController.GetMyAllTargets(m_RoleData.bIsPlayer, cmdData.eTargetType, m_CurrentSkillData);
                        }
                        else
                        {
                            targets = myMapPlayController.GetMyAllTargets(m_RoleData.bIsPlayer, cmdData.eTargetType, m_CurrentSkillData);
                        }

                        ShowSkillMsgForAllRoles();
                    }
                    else
                    {
                        targets = new GameObject[1];
                        if (myBattleController != null)
                        {
                            targets[0] = myBattleController.GetMyTarget(m_RoleData.bIsPlayer, cmdData.eTargetType, cmdData.iTargetPos);
                        }
                        else
                        {
                            targets[0] = myMapPlayController.GetMyTarget(m_RoleData.bIsPlayer, cmdData.eTargetType, cmdData.iTargetPos);
                        }
                    }

                    if (targets == null)
                    {
                        Debug.Log("allTargets is null, Use Skill skill id=" + m_CurrentSkillData.ID);
                    }

                    if (cmdData.eActionCmd == BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_MERCENARY_SKILL)
                    {
                        // Mercenary skills step 720 units instead of the default 100 before
                        // casting. The field keeps the new value for this role's later skills.
                        useSkillDistance = 720f;
                    }
                    UseSkill(targets);

                    break;
                }
            case BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_ITEM:
                {
                    GameObject useItemTarget = null;
                    if (myBattleController != null)
                    {
                        useItemTarget = myBattleController.GetMyTarget(m_RoleData.bIsPlayer, cmdData.eTargetType, cmdData.iTargetPos);
                    }
                    else
                    {
                        useItemTarget = myMapPlayController.GetMyTarget(m_RoleData.bIsPlayer, cmdData.eTargetType, cmdData.iTargetPos);
                    }
                    // Item data is looked up by the same iActinoID field that indexes skills.
                    m_CurrentUseItemData = PlayDataMgr.Instance.GetUseItemDataByID(cmdData.iActinoID);
                    UseItem(useItemTarget);
                    break;
                }
            default:
                break;
        }
    }

    public void RunToBattlePosition()
    {
        // Tweens the parent from its spawn point to m_BattlePosition in 0.5 s, then raises
        // OnRoleRunToBattlePosCompleted.
        m_Animator.Play("RUN");
        TweenParms tweenParms = new TweenParms()
            .OnComplete(OnRunToBattleBattlePositionCompleted)
            .Prop("localPosition", m_RoleData.m_BattlePosition);

        HOTween.To(m_ParentTransform, 0.5f, tweenParms);
    }

    void OnRunToBattleBattlePositionCompleted()
    {
        m_Animator.Play("IDLE");
        if (OnRoleRunToBattlePosCompleted != null)
        {
            OnRoleRunToBattlePosCompleted(m_ParentTransform.gameObject);
        }
    }

    public void RunToReadyPosition()
    {
        m_Animator.Play("RUN");
        // Only x changes: the player side goes to -80 and the enemy side to 80, keeping y and z.
        // The camera follows only for the player side.
        Vector3 targetPos = m_ParentTransform.localPosition;
        
        if (m_RoleData.bIsPlayer)
        {
            targetPos.x = -80f;

            // camera trace player
            Vector3 targetShiftPos = new Vector3(cameraTracePlayerShiftPos, 0f, 0f);
            m_RoleCameraController.MoveToPosition(targetShiftPos, EaseType.EaseOutBack, 0.3f);
        }
        else
        {
            targetPos.x = 80f;
        }
        
        TweenParms tweenParms = new TweenParms()
            .OnComplete(OnRunToReadyPosCompleted)
            .Prop("localPosition", targetPos);
        
        HOTween.To(m_ParentTransform, 0.3f, tweenParms);
    }

    void OnRunToReadyPosCompleted()
    {
        // Marks the role as standing ready. This lets UseSkill cast without moving and selects the
        // 0.3 s walk back.
        hadMovedToReadyPos = true;
        m_Animator.Play("IDLE");
        if (OnRoleRunToReadyPosCompleted != null)
        {
            OnRoleRunToReadyPosCompleted(m_ParentTransform.gameObject);
        }
    }

    void CriChance(RoleData attackerData)
    {
        // A null attacker has no crit value, so only resistance counts. The clamped value is the
        // crit threshold, and a roll of 1 to 100 crits only when below it. A value of 30 crits on
        // rolls 1 to 29, and values of 0 or 1 never crit.
        int attackerCriValue = 0;
        if (attackerData != null)
        {
            attackerCriValue = attackerData.m_CardInfo.TotalValues.iCri;
        }
        int resultValue = attackerCriValue - m_RoleData.m_CardInfo.TotalValues.iCirResistance;
        // result value range 0-100
        if (resultValue < 0)
        {
            resultValue = 0;
        }
        else if (resultValue > 100)
        {
            resultValue = 100;
        }
        int rndNum = UnityEngine.Random.Range(1, 101);
        if (rndNum < resultValue)
        {
            // Explosive attack
            m_IsExplosiveAtk = true;
        }
        else
        {
            m_IsExplosiveAtk = false;
        }
    }

    void ResetCalculateResults()
    {
        m_TotalHitPercentage = 0.0f;
        m_IsExplosiveAtk = false;
        m_MissAtk = false;
        m_TotalBeHitted = 0;
        // Clears the flags and the hit percentage left from the previous attack. Random.Range with
        // ints excludes its upper bound, hence the +1 that includes maxKindNo.
        int minNo = SoundWordEffect.minKindNo;
        int maxNo = SoundWordEffect.maxKindNo + 1;
        currentSoundWordKind = UnityEngine.Random.Range(minNo, maxNo);
    }

    void CheckRemoveSleepEffect()
    {
        // Any hit that gets through wakes a sleeping role. The status display is redrawn only when
        // a sleep effect was actually removed.
        if (m_RoleData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_SLEEP))
        {
            m_RoleData.RemoveEffect((int)BattlePlayCommonDefine.eEffectType.ET_SLEEP);
            if (m_StatusMgr != null)
            {
                m_StatusMgr.ReDrawCurrentStatus();
            }
        }
    }

    public void CalculateNearAttackHurt(RoleData attackerData)
    {
        // Near-attack order: reset, dodge roll, then, if hit, wake, crit roll, base damage,
        // back-line halving, level difference and crit doubling. A miss leaves damage at 0.
        ResetCalculateResults();
        m_attackerData = attackerData;
        Dodge(attackerData);

        if (m_MissAtk)
        {
            m_BeAttackedValue = 0;
        }
        else
        {
            // if Sleep => remove Effect
            CheckRemoveSleepEffect();

            // Cri chance
            CriChance(attackerData);

            // Base damage is STR scaled by ArmorBreak minus AC as a percentage, times the
            // restraint intensity. For STR 100, ArmorBreak 20, AC 50 and intensity 1, dValue is
            // -30 and the damage is 70.
            float attackerSTR = attackerData.m_CardInfo.TotalValues.Str + attackerData.TotalEffectValues.Str;
            float attackerArmorBreak = attackerData.m_CardInfo.TotalValues.ArmorBreak + attackerData.TotalEffectValues.ArmorBreak;
            float defencerAC = m_RoleData.m_CardInfo.TotalValues.AC + m_RoleData.TotalEffectValues.AC;
            float dValue = attackerArmorBreak - defencerAC;

            float intensity = RoleSkillEffectMgr.Instance.GetRestraintIntensity(attackerData, m_RoleData);

            m_BeAttackedValue = (int)Math.Round((attackerSTR * (1f + dValue / 100f)) * intensity, System.MidpointRounding.AwayFromZero);
            // result at least 1 point
            if (m_BeAttackedValue < 0)
            {
                m_BeAttackedValue = 1;
            }

            // if this player is BackLine, damage multiple 50%
            if (m_BeAttackedValue > 0 && m_RoleData.m_IsBackLine)
            {
                // Math.Round with no mode rounds halves to even. A value of 5 halves to 2.5 and
                // becomes 2, while 7 halves to 3.5 and becomes 4.
                m_BeAttackedValue = (int)Math.Round(m_BeAttackedValue * 0.5f);
            }

            // Level scaling runs after back-line halving and before crit doubling, so a crit
            // doubles the level-adjusted value.
            ComputeLevelDifference(attackerData);

            // for example, rounded result 9.3 => 9, rouned result -9.3 => -9

            // if ExplosiveAttack => Hurt Value x2
            if (m_IsExplosiveAtk)
            {
                m_BeAttackedValue *= 2;
            }
        }
    }

    public void CalculateSkillAttackHurt(RoleData attackerData, SkillTableData attackerSkillData, float inputAtkValue = 0)
    {
        // Skill order: reset, a dodge roll only for skills harmful to the target, a crit roll only
        // for skills with a hurt effect, body or magic damage and effects, back-line halving,
        // level difference and crit doubling.
        ResetCalculateResults();

        m_attackerData = attackerData;

        // Helpful skills skip the dodge roll, so m_MissAtk stays false from the reset unless the
        // effect step below sets it.
        if (RoleSkillEffectMgr.Instance.SkillIsBadToTarget(attackerSkillData))
        {
            Dodge(attackerData);
        }    

        if (m_MissAtk)
        {
            m_BeAttackedValue = 0;
        }
        else
        {
            // if is bad to target
            if (RoleSkillEffectMgr.Instance.SkillHasSomeEffect(attackerSkillData, BattlePlayCommonDefine.eEffectType.ET_HURT))
            {
                // Cri chance
                CriChance(attackerData);
            }

            // BodySkill and MagicSkill may apply status effects and set m_MissAtk themselves.
            // Other skill kinds do neither.
            switch (attackerSkillData.SkillKind)
            {
                case SkillKindType.SKT_BODY_SKILL:
                    BodySkill(attackerData, attackerSkillData, inputAtkValue);
                    break;

                case SkillKindType.SKT_MAGIC_SKILL:
                    MagicSkill(attackerData, attackerSkillData, inputAtkValue);
                    break;

                default:
                    break;
            }

            // if this player is BackLine, damage multiple 50%
            if (m_BeAttackedValue > 0 && m_RoleData.m_IsBackLine)
            {
                m_BeAttackedValue = (int)Math.Round(m_BeAttackedValue * 0.5f);
            }

            ComputeLevelDifference(attackerData);

            // for example, rounded result 9.3 => 9, rouned result -9.3 => -9

            // if ExplosiveAttack => Hurt Value x2
            if (m_IsExplosiveAtk)
            {
                m_BeAttackedValue *= 2;
            }
        }
    }

    void ComputeLevelDifference(RoleData attackerData)
    {
        // No level scaling is applied in PvP, to healing values, or when there is no attacker.
        if (PvpBattleDataProvider.IsInPvP)
        {
            return;
        }

        if (m_BeAttackedValue < 0f)
        {
            return;
        }

        if (attackerData == null)
        {
            return;
        }

        float hurt = m_BeAttackedValue;
        int attackerLevel = attackerData.m_CardInfo.Lv;
        int ownerLevel = m_RoleData.m_CardInfo.Lv;

        // percent per level
        float percentPerLevel = DataStore.GetConstantTabData(66) / 100.0f;
        // The level gap is clamped to -10..10 and multiplied by the table rate. With a table value
        // of 4 and attacker level 15 against 10, damage 35 becomes 35 × 1.2 = 42. A gap of 15
        // counts as 10. Halves round to even.
        int resultHurt = (int)Math.Round(hurt * (1.0f + Math.Min(Math.Max(attackerLevel - ownerLevel, -10), 10) * percentPerLevel));

        m_BeAttackedValue = resultHurt;
    }

    bool CommonEffect(EffectData effectData, RoleData attackerData, SkillTableData attackerSkillData, int addIdx)
    {
        // Applies one non-damage effect of a skill to this role. Returns true only when a harmful
        // status was resisted while the summed damage is 0 or below; BodySkill and MagicSkill
        // count such results toward a full miss.
        bool shouldNormalizeCK = false;

        // An EffectID of 0 applies nothing and does not count as a miss.
        if (effectData.EffectID == 0)
        {
            return shouldNormalizeCK;
        }

        // if speed has changed
        if (effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_CHG_MOVE_SPEED_RATE
            || effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_HOLD 
            || effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_CHG_MOVE_SPEED_RATE_TO_CONTROL_BY_DIFF
            || effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_CHG_MOVE_SPEED_RATE_TO_ENEMY_BY_DIFF
            || effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_REMOVE_BLIND
            || effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_REMOVE_ALL_BAD_EFFECT
            )
        {
            // In battle mode, speed changes and the removal effects listed here mark the turn
            // order for recalculation.
            if (myBattleController != null)
            {
                myBattleController.needToRecalculateActionOrder = true;
            }
        }

        if (effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_RECOVER_RATE)
        {
            // max HP % recover
            float damageByCurrentHP = (m_RoleData.MaxHP * effectData.EffectValues[0]) / 100.0f;
            m_BeAttackedValue = -(int)Math.Round(damageByCurrentHP, System.MidpointRounding.AwayFromZero);
        }
        else if (effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_REBORN)
        {
            ShowSkillMsgForOneRole(effectData, attackerData, attackerSkillData);

            // Reborn heals only a role at 0 HP or below. On a living role it only shows the
            // message.
            if (m_RoleData.HP <= 0)
            {
                // max HP % recover
                float damageByCurrentHP = (m_RoleData.MaxHP * effectData.EffectValues[0]) / 100.0f;
                m_BeAttackedValue = -(int)Math.Round(damageByCurrentHP, System.MidpointRounding.AwayFromZero);
            }
        }
        else if (effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_REMOVE_POISON
            || effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_REMOVE_PALSY
            || effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_REMOVE_SLEEP
            || effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_REMOVE_CHAOS
            || effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_REMOVE_HOLD
            || effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_REMOVE_BLIND
            || effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_REMOVE_STUN)
        {
            ShowSkillMsgForOneRole(effectData, attackerData, attackerSkillData);
            // Removes the single effect whose id equals this removal effect's id.
            m_RoleData.RemoveEffect(effectData.EffectID);
        }
        else if (effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_REMOVE_ALL_BAD_EFFECT)
        {
            ShowSkillMsgForOneRole(effectData, attackerData, attackerSkillData);
            m_RoleData.RemoveAllBadEffects();
        }
        else if (RoleSkillEffectMgr.Instance.IsBadStatusEffect(effectData))
        {
            // A resisted harmful status adds nothing and shows no message.
            bool resist = RoleSkillEffectMgr.Instance.ResistBadStatus(m_RoleData.m_CardInfo, effectData);
            if (!resist)
            {
                ShowSkillMsgForOneRole(effectData, attackerData, attackerSkillData);
                m_RoleData.AddEffect(effectData, attackerData, attackerSkillData);

                // "This character was stunned."
                EffectMsgTabData effectMsgData = DataStore.GetEffectMsgTabData(effectData.EffectID);
                // The popup appears only when a non-empty message exists. For stat-change effects,
                // the template's placeholder gets the upgrade or downgrade word, chosen by the
                // sign of the first effect value.
                if (effectMsgData != null && effectMsgData.GotEffectMsg != null && effectMsgData.GotEffectMsg.Length > 0)
                {
                    string gotMsg = effectMsgData.GotEffectMsg;
                    if (RoleSkillEffectMgr.Instance.IsChgCharacterBaseValueEffect(effectData))
                    {
                        string ch = string.Empty;
                        if (effectData.EffectValues[0] >= 0)
                        {
                            ch = GlobalString.Text_Upgrade;
                        }
                        else
                        {
                            ch = GlobalString.Text_Downgrade;
                        }
                        gotMsg = String.Format(effectMsgData.GotEffectMsg, ch);
                    }

                    if (myBattleController != null)
                    {
                        // addIdx is this effect's index within the skill's effect list.
                        EffectManager.CreateGotEffectMsgEffect(myBattleController.roleRoot, m_ParentTransform.gameObject, gotMsg, addIdx);
                    }
                    else
                    {
                        EffectManager.CreateGotEffectMsgEffect(myMapPlayController.characterRoot, m_ParentTransform.parent.gameObject, gotMsg, addIdx);
                    }
                }
            }
            else
            {
                // A resisted status counts toward a miss only when m_BeAttackedValue is 0 or below
                // at that point, so the order of effects within the skill matters.
                if (m_BeAttackedValue <= 0.0f)
                {
                    shouldNormalizeCK = true;
                }
            }
        }
        else
        {
            // Effects that are not removals, recover-rate, reborn or harmful statuses are added
            // without a resist roll.
            ShowSkillMsgForOneRole(effectData, attackerData, attackerSkillData);
            m_RoleData.AddEffect(effectData, attackerData, attackerSkillData);

            // "This character was stunned."
            EffectMsgTabData effectMsgData = DataStore.GetEffectMsgTabData(effectData.EffectID);
            if (effectMsgData != null && effectMsgData.GotEffectMsg != null && effectMsgData.GotEffectMsg.Length > 0)
            {
                string gotMsg = effectMsgData.GotEffectMsg;
                if (RoleSkillEffectMgr.Instance.IsChgCharacterBaseValueEffect(effectData))
                {
                    string ch = string.Empty;
                    if (effectData.EffectValues[0] >= 0)
                    {
                        ch = GlobalString.Text_Upgrade;
                    }
                    else
                    {
                        ch = GlobalString.Text_Downgrade;
                    }
                    gotMsg = String.Format(effectMsgData.GotEffectMsg, ch);
                }

                if (myBattleController != null)
                {
                    EffectManager.CreateGotEffectMsgEffect(myBattleController.roleRoot, m_ParentTransform.gameObject, gotMsg, addIdx);
                }
                else
                {
                    EffectManager.CreateGotEffectMsgEffect(myMapPlayController.characterRoot, m_ParentTransform.parent.gameObject, gotMsg, addIdx);
                }
            }
        }

        return shouldNormalizeCK;
    }

    void ShowSkillMsgForAllRoles()
    {
        // Writes one message per effect of the current skill for all-target use. The first or
        // follow-on template is chosen for each effect by whether the message line is empty at
        // that moment, so once one message is written every later one uses the follow-on form.
        string msg = string.Empty;
        string characterName = m_RoleData.Name;
        bool isFirstMsg = false;
        for (int j = 0; j < m_CurrentSkillData.effectDatas.Length; j++)
        {
            // if first effect message
            if (myBattleController != null)
            {
                isFirstMsg = myBattleController.battleUIController.IsCurrentMsgEmpty();
            }
            else
            {
                isFirstMsg = myMapPlayController.myMapPlayUIController.IsCurrentMsgEmpty();
            }

            EffectData effectData = m_CurrentSkillData.effectDatas[j];
            EffectMsgTabData effectMsgData = DataStore.GetEffectMsgTabData(effectData.EffectID);
            
            // Effects with no message table entry add nothing.
            if (effectMsgData == null)
            {
                continue;
            }

            if (RoleSkillEffectMgr.Instance.IsChgCharacterBaseValueEffect(effectData))
            {
                string ch = string.Empty;
                if (effectData.EffectValues[0] >= 0)
                {
                    ch = GlobalString.Text_Upgrade;
                }
                else
                {
                    ch = GlobalString.Text_Downgrade;
                }

                if (isFirstMsg)
                {
                    msg = String.Format(effectMsgData.EffectToAllMsgFirst, characterName, m_CurrentSkillData.Name, ch);
                }
                else
                {
                    msg = String.Format(effectMsgData.EffectToAllMsgNonFirst, ch);
                }
            }
            else
            {
                // For effects flagged by IsShowAffectValueMsgEffect, no new text is built here.
                if (!RoleSkillEffectMgr.Instance.IsShowAffectValueMsgEffect(effectData))
                {
                    if (isFirstMsg)
                    {
                        msg = String.Format(effectMsgData.EffectToAllMsgFirst, characterName, m_CurrentSkillData.Name);
                    }
                    else
                    {
                        msg = String.Format(effectMsgData.EffectToAllMsgNonFirst);
                    }
                }
            }

            if (myBattleController != null)
            {
                myBattleController.battleUIController.AddCurrentMessage(msg);
            }
            else
            {
                myMapPlayController.myMapPlayUIController.AddCurrentMessage(msg);
            }
        }         
    }

    void ShowSkillMsgForOneRole(EffectData effectData, RoleData attackerData, SkillTableData attackerSkillData)
    {
        // Per-target messages are skipped for skills of amount type SAT_TARGET_TO_ALL.
        if (attackerSkillData.Amount == SkillAmountType.SAT_TARGET_TO_ALL)
        {
            return;
        }

        string characterName = string.Empty;
        if (attackerData != null)
        {
            characterName = attackerData.Name;
        }
        else
        {
            // Without an attacker role, the current ship's name is used as the source.
            characterName = DataStore.player.GetCurrentShip().shipData.Name;
        }

        // if first effect message
        bool isFirstMsg = false;
        if (myBattleController != null)
        {
            isFirstMsg = myBattleController.battleUIController.IsCurrentMsgEmpty();
        }
        else
        {
            isFirstMsg = myMapPlayController.myMapPlayUIController.IsCurrentMsgEmpty();
        }

        EffectMsgTabData effectMsgData = DataStore.GetEffectMsgTabData(effectData.EffectID);
        if (effectMsgData == null)
        {
            return;
        }

        string msg = string.Empty;
        if (RoleSkillEffectMgr.Instance.IsChgCharacterBaseValueEffect(effectData))
        {
            string ch = string.Empty;
            if (effectData.EffectValues[0] >= 0)
            {
                ch = GlobalString.Text_Upgrade;
            }
            else
            {
                ch = GlobalString.Text_Downgrade;
            }

            if (isFirstMsg)
            {
                // The first-message template names the caster, the skill, this target and the
                // upgrade or downgrade word. The follow-on template takes only the word.
                msg = String.Format(effectMsgData.EffectToOneMsgFirst, characterName, attackerSkillData.Name, m_RoleData.Name, ch);
            }
            else
            {
                msg = String.Format(effectMsgData.EffectToOneMsgNonFirst, ch);
            }
        }
        else
        {
            if (!RoleSkillEffectMgr.Instance.IsShowAffectValueMsgEffect(effectData))
            {
                if (isFirstMsg)
                {
                    msg = String.Format(effectMsgData.EffectToOneMsgFirst, characterName, attackerSkillData.Name, m_RoleData.Name);
                }
                else
                {
                    msg = String.Format(effectMsgData.EffectToOneMsgNonFirst);
                }
            }
        }

        if (myBattleController != null)
        {
            myBattleController.battleUIController.AddCurrentMessage(msg);
        }
        else
        {
            myMapPlayController.myMapPlayUIController.AddCurrentMessage(msg);
        }
    }

    void BodySkill(RoleData attackerData, SkillTableData attackerSkillData, float inputSTR = 0.0f)
    {
        // Sums damage and healing over the skill's effects into m_BeAttackedValue and applies
        // every other effect through CommonEffect.
        m_BeAttackedValue = 0;

        // baseCK comes from GetBodySkillBaseCK with an extra input of 0.
        float baseCK = RoleSkillEffectMgr.Instance.GetBodySkillBaseCK(attackerData, attackerSkillData, m_RoleData, 0.0f);

        // result
        int missCount = 0;
        for (int i = 0; i < attackerSkillData.effectDatas.Length; i++)
        {
            EffectData skillEffectData = attackerSkillData.effectDatas[i];

            if (skillEffectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_HURT)
            {
                // baseCK * hurt
                float tmpHurt = skillEffectData.EffectValues[0];
                // baseCK is multiplied in place, so factors compound across effects. A base of 100
                // with hurt factors 1.5 then 2 adds 150 and then 300, for 450 in total.
                baseCK *= tmpHurt;
                m_BeAttackedValue += (int)Math.Round(baseCK, System.MidpointRounding.AwayFromZero);
                CheckRemoveSleepEffect();
            }
            else if (skillEffectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_RECOVER)
            {
                float tmpAmend = skillEffectData.EffectValues[0];
                baseCK *= tmpAmend;
                // Recovery lowers the value, turning it into negative healing when it outweighs
                // the damage.
                m_BeAttackedValue -= (int)Math.Round(baseCK, System.MidpointRounding.AwayFromZero);
            }
            else
            {
                if (CommonEffect(skillEffectData, attackerData, attackerSkillData, i))
                {
                    missCount += 1;
                }
            }
        }

        // The skill counts as missed only when every effect was a resisted status. A single hurt
        // or recover effect prevents that, and an empty effect list counts as missed, since 0 >=
        // 0.
        if (missCount >= attackerSkillData.effectDatas.Length)
        {
            m_MissAtk = true;
        }
    }

    void MagicSkill(RoleData attackerData, SkillTableData attackerSkillData, float inputINT = 0.0f)
    {
        m_BeAttackedValue = 0;

        // Same structure as BodySkill, with the base taken from GetMagicSkillBaseMK, which
        // receives inputINT.
        float attackerMK = RoleSkillEffectMgr.Instance.GetMagicSkillBaseMK(attackerData, attackerSkillData, m_RoleData, inputINT);

        // result
        int missCount = 0;
        for (int i = 0; i < attackerSkillData.effectDatas.Length; i++)
        {
            EffectData skillEffectData = attackerSkillData.effectDatas[i];

            if (skillEffectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_HURT)
            {
                // attackerMK * hurt
                float tmpHurt = skillEffectData.EffectValues[0];
                // attackerMK compounds across effects in the same way baseCK does in BodySkill.
                attackerMK *= tmpHurt;
                m_BeAttackedValue += (int)Math.Round(attackerMK, System.MidpointRounding.AwayFromZero);
                CheckRemoveSleepEffect();
            }
            else if (skillEffectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_RECOVER)
            {
                float tmpAmend = skillEffectData.EffectValues[0];
                attackerMK *= tmpAmend;
                m_BeAttackedValue -= (int)Math.Round(attackerMK, System.MidpointRounding.AwayFromZero);
            }
            else
            {
                if (CommonEffect(skillEffectData, attackerData, attackerSkillData, i))
                {
                    missCount += 1;
                }
            }
        }

        if (missCount >= attackerSkillData.effectDatas.Length)
        {
            m_MissAtk = true;
        }
    }

    void Dodge(RoleData attackerData)
    {
        // Dodge chance is the defender's dodge minus the attacker's hit rate, clamped to 0..100.
        // With 25 dodge, 5 effect dodge and 10 hit rate it is 20, so rolls 1 to 20 miss. A null
        // attacker contributes no hit rate.
        int attackerHitRate = 0;
        if (attackerData != null)
        {
            attackerHitRate = attackerData.m_CardInfo.TotalValues.iHitRate + attackerData.TotalEffectValues.iHitRate;
        }
        int resultValue = m_RoleData.m_CardInfo.TotalValues.iDodge + m_RoleData.TotalEffectValues.iDodge - attackerHitRate;
        // result value range 0-100
        if (resultValue < 0)
        {
            resultValue = 0;
        }
        else if (resultValue > 100)
        {
            resultValue = 100;
        }
        int rndNum = UnityEngine.Random.Range(1, 101);
        if (rndNum <= resultValue)
        {
            // miss
            m_MissAtk = true;
        }
        else
        {
            m_MissAtk = false;
        }
    }

    /// <summary>
    /// Applies one near-attack hit using the values the last CalculateNearAttackHurt stored on this
    /// role. Returns the crit flag, which the attacker uses for its camera effect.
    /// </summary>
    public bool BeAttacked(float hitPercentage, bool isFinalHit, GameObject hitEffect, bool hitMySelf, int showHitMsgNum)
    {
        if (m_MissAtk)
        {
            Miss(isFinalHit, hitMySelf);
        }
        else
        {
            Hurt(hitEffect, hitPercentage, isFinalHit, true, hitMySelf, false, showHitMsgNum);
        }

        // Only a final hit that landed writes the damage summary, and it reads m_attackerData,
        // which the Calculate call must have set.
        if (isFinalHit && !m_MissAtk)
        {
            string msg = string.Empty;
            string srcMsg = string.Empty;

            // Picks the message by the full damage as a share of MaxHP. With MaxHP 1000, 750 is
            // very big, 550 big, 320 normal, 150 small and 80 very small.
            if (m_BeAttackedValue >= 0.7 * m_RoleData.MaxHP)
            {
                srcMsg = GlobalString.Msg_VeryBigHurt;
            }
            else if (m_BeAttackedValue >= 0.5 * m_RoleData.MaxHP)
            {
                srcMsg = GlobalString.Msg_BigHurt;
            }
            else if (m_BeAttackedValue >= 0.3 * m_RoleData.MaxHP)
            {
                srcMsg = GlobalString.Msg_NormalHurt;
            }
            else if (m_BeAttackedValue >= 0.1 * m_RoleData.MaxHP)
            {
                srcMsg = GlobalString.Msg_SmallHurt;
            }
            else
            {
                srcMsg = GlobalString.Msg_VerySmallHurt;
            }
            // The message is built once with 0 and once with the real value. When only the real
            // number pushes it past 59 characters, the number is moved onto a new line.
            msg = String.Format(srcMsg, m_attackerData.Name, m_RoleData.Name, 0);
            int msgLengthS = msg.Length;
            msg = String.Format(srcMsg, m_attackerData.Name, m_RoleData.Name, m_BeAttackedValue);
            int msgLengthE = msg.Length;
            if (msgLengthE > 59 && msgLengthS < 59)
            {
                msg = String.Format(srcMsg, m_attackerData.Name, m_RoleData.Name, "\n" + m_BeAttackedValue);
            }

            if (myBattleController != null)
            {
                myBattleController.battleUIController.SetCurrentMessage(msg);
            }
            else
            {
                myMapPlayController.myMapPlayUIController.SetCurrentMessage(msg);
            }
        }

        // return result
        return m_IsExplosiveAtk;
    }

    /// <summary>
    /// Skill counterpart of BeAttacked. With needShowJumpValue false, HP does not change and the
    /// hit only completes. No summary message is written here, because SkillHit writes it.
    /// </summary>
    public bool BeSkillAttacked(float hitPercentage, bool isFinalHit, GameObject hitEffect, bool needShowJumpValue, bool hitMySelf, int hitMsgNum)
    {
        if (m_MissAtk)
        {
            Miss(isFinalHit, hitMySelf);
        }
        else
        {
            // RECOVER or HURT
            Hurt(hitEffect, hitPercentage, isFinalHit, needShowJumpValue, hitMySelf, true, hitMsgNum);
        }

        return m_IsExplosiveAtk;
    }

    void Die(bool nofifyTargetCompleted = true)
    {
        // Player deaths lower the stage rank and record the card serial before the role leaves the
        // turn order.
        if (m_RoleData.bIsPlayer)
        {
            PlayDataMgr.Instance.ReduceCurrentStageRank();
            PlayDataMgr.Instance.AddDeathCard(m_RoleData.m_CardInfo.Serial);
        }

        if (myBattleController != null)
        {
            myBattleController.RemoveRoleFromOrderList(m_RoleData);
        }
        else
        {
            // Map play has no order list; it sets needToResetMasterAndFollowers on the map
            // controller instead.
            myMapPlayController.needToResetMasterAndFollowers = true;
        }
        
        // All effects are removed before the death effect spawns, so a later revive starts with
        // none.
        m_RoleData.RemoveAllEffects();

        if (myBattleController != null)
        {
            EffectManager.CreateEffectShiftPosition(deathEffectName, myBattleController.roleRoot, m_ParentTransform.gameObject, new Vector3(0.0f, 150.0f, -1.1f), false);
        }
        else
        {
            EffectManager.CreateEffectShiftPosition(deathEffectName, myMapPlayController.characterRoot, m_ParentTransform.gameObject, new Vector3(0.0f, 150.0f, -1.1f), false);
        }

        // The rest of the death runs after 0.5 s in DieCompleted.
        StartCoroutine(DieCompleted(0.5f, nofifyTargetCompleted));
    }

    IEnumerator DieCompleted(float delaySec, bool nofifyTargetCompleted)
    {
        // WaitForSeconds follows Time.timeScale, so during slow motion the 0.5 s delay lasts
        // longer in real time.
        yield return new WaitForSeconds(delaySec);
        // Hiding the role, marking it dead in the UI and spawning enemy rewards are handed to
        // Util.runAtEndOfFrame.
        StartCoroutine(Util.runAtEndOfFrame(() => {
            if (myBattleController != null)
            {
                if (m_RoleData.bIsPlayer)
                {
                    myBattleController.battleUIController.SetPlayerDead(m_RoleData.m_RolePos);
                }
                else
                {
                    myBattleController.battleUIController.SetEnemyDead(m_RoleData.m_RolePos);
                }

                if (!m_RoleData.bIsPlayer)
                {
                    // Money, experience and an optional card fly out 0.0, 0.2 and 0.4 s apart.
                    AddJumpReward(BattlePlayCommonDefine.eJumpRewardType.JRT_MONEY, m_RoleData.giveMoney, 0.0f);
                    AddJumpReward(BattlePlayCommonDefine.eJumpRewardType.JRT_EXP, m_RoleData.giveExp, 0.2f);
                    if (m_RoleData.giveCard)
                    {
                        AddJumpReward(BattlePlayCommonDefine.eJumpRewardType.JRT_CARD, 1, 0.4f);
                    }
                }

                m_ParentTransform.gameObject.SetActive(false);
            }
            else
            {
                m_ParentTransform.parent.gameObject.SetActive(false);
            }
        }));

        // Per-round flags are cleared, and the ROLE_ACTION target count is lowered unless Die was
        // called with false, as EffectProcess does.
        ResetRole();
        if (nofifyTargetCompleted)
        {
            TargetCompleted();
        }
    }

    void AddJumpReward(BattlePlayCommonDefine.eJumpRewardType type, int value, float delayTime)
    {
        if (myBattleController != null)
        {
            Vector3 beginPos = Vector3.zero;

            // The reward starts at the enemy spawn slot for this role's position, so only enemy
            // roles have a matching start point. DieCompleted calls this only for enemies.
            beginPos = myBattleController.enemySwapnPos[m_RoleData.m_RolePos].localPosition;

            Vector3 endPos = Vector3.zero;
            switch (type)
            {
                case BattlePlayCommonDefine.eJumpRewardType.JRT_MONEY:
                    {
                        endPos = myBattleController.jumpRewardPosMoney.localPosition;
                        break;
                    }
                case BattlePlayCommonDefine.eJumpRewardType.JRT_EXP:
                    {
                        endPos = myBattleController.jumpRewardPosExp.localPosition;
                        break;
                    }
                case BattlePlayCommonDefine.eJumpRewardType.JRT_CARD:
                    {
                        endPos = myBattleController.jumpRewardPosPartnerNumber.localPosition;
                        break;
                    }
                default:
                    break;
            }

            // When the flying reward lands, the reward sound plays and the amount is added to the
            // battle UI.
            EffectManager.CreateJumpRewardEffect(type, myBattleController.uiRoot, beginPos, endPos, () =>
            {
                App.playSound(myBattleController.battleUIController.JumpRewardClip);
                myBattleController.battleUIController.AddGotReward(type, value);
            }, delayTime);
        }
    }

    void TargetCompleted()
    {
        if (myBattleController != null)
        {
            // Each finished target lowers the count the action waits on, in battle or in map play,
            // and refreshes the status display.
            myBattleController.allBattleStates[(int)BattleStateMgr.BattleState.ROLE_ACTION].GetComponent<BattleRoleActionState>().TotalNeedTargets--;
        }
        else
        {
            myMapPlayController.TotalNeedTargets--;
        }

        if (m_StatusMgr != null)
        {
            m_StatusMgr.ReDrawCurrentStatus();
        }
    }

    void BeUsedItem(ItemInfoTabData itemInfoTabData)
    {
        // Runs on the item's target. It spawns the item's effect, plays its sound, applies its
        // function and then reports the target as completed.
        EffectManager.CreateEffect(itemInfoTabData.Effect, m_ParentTransform.gameObject);
        AudioClip useItemSound = null;
        if (battleDataProvider != null)
        {
            useItemSound = battleDataProvider.getUseItemSound(itemInfoTabData.Sound);
        }
        else
        {
            useItemSound = AssetLoader.getCachedSound(itemInfoTabData.Sound);
        }
    
        if (useItemSound != null)
        {
            App.playSound(useItemSound);
        }

        // if the effect is about CHG_MOVE_SPEED
        if (itemInfoTabData.Function == (int)BattlePlayCommonDefine.eItemEffectType.IET_RECOVER_SP 
            || itemInfoTabData.Function == (int)BattlePlayCommonDefine.eItemEffectType.IET_ADD_SP)
        {
            // In battle, SP items mark the turn order for recalculation.
            if (myBattleController != null)
            {
                myBattleController.needToRecalculateActionOrder = true;
            }
        }

        switch ((BattlePlayCommonDefine.eItemEffectType)itemInfoTabData.Function)
        {
            case BattlePlayCommonDefine.eItemEffectType.IET_RECOVER_HP_RATE:
                {
                    // Heals a percentage of MaxHP: MaxHP 800 and value 30 heal 240. The HP change
                    // is rounded away from zero, while the popup value is cut toward zero.
                    float recoverHPByRate = (m_RoleData.MaxHP * itemInfoTabData.Values[0]) / 100.0f;
                    GameObject hitMsg = null;
                    if (myBattleController != null)
                    {
                        myBattleController.AddHP(m_RoleData.bIsPlayer, m_RoleData.m_RolePos, (int)Math.Round(recoverHPByRate, System.MidpointRounding.AwayFromZero));
                        hitMsg = EffectManager.CreateHitMsgEffect(myBattleController.roleRoot, m_ParentTransform.gameObject, -1);
                    }
                    else
                    {
                        m_RoleData.HP += (int)Math.Round(recoverHPByRate, System.MidpointRounding.AwayFromZero);
                        hitMsg = EffectManager.CreateHitMsgEffect(myMapPlayController.characterRoot, m_ParentTransform.parent.gameObject, -1);
                    }
                    HitMsgController hitMsgController = hitMsg.GetComponent<HitMsgController>();
                    hitMsgController.ShowRecoverHP((int)(recoverHPByRate));
                    break;
                }

            case BattlePlayCommonDefine.eItemEffectType.IET_RECOVER_MP_RATE:
                {
                    float recoverMPByRate = (m_RoleData.MaxMP * itemInfoTabData.Values[0]) / 100.0f;
                    GameObject hitMsg = null;
                    if (myBattleController != null)
                    {
                        myBattleController.AddMP(m_RoleData.bIsPlayer, m_RoleData.m_RolePos, (int)Math.Round(recoverMPByRate, System.MidpointRounding.AwayFromZero));
                        hitMsg = EffectManager.CreateHitMsgEffect(myBattleController.roleRoot, m_ParentTransform.gameObject, -1);
                    }
                    else
                    {
                        m_RoleData.MP += (int)Math.Round(recoverMPByRate, System.MidpointRounding.AwayFromZero);
                        hitMsg = EffectManager.CreateHitMsgEffect(myMapPlayController.characterRoot, m_ParentTransform.parent.gameObject, -1);
                    }
                    HitMsgController hitMsgController = hitMsg.GetComponent<HitMsgController>();
                    hitMsgController.ShowRecoverMP((int)(recoverMPByRate));
                    break;
                }

            case BattlePlayCommonDefine.eItemEffectType.IET_REBORN:
                {
                    float recoverHPByRate = (m_RoleData.MaxHP * itemInfoTabData.Values[0]) / 100.0f;
                    GameObject hitMsg = null;
                    if (myBattleController != null)
                    {
                        myBattleController.AddHP(m_RoleData.bIsPlayer, m_RoleData.m_RolePos, (int)Math.Round(recoverHPByRate, System.MidpointRounding.AwayFromZero));
                        hitMsg = EffectManager.CreateHitMsgEffect(myBattleController.roleRoot, m_ParentTransform.gameObject, -1);
                    }
                    else
                    {
                        m_RoleData.HP += (int)Math.Round(recoverHPByRate, System.MidpointRounding.AwayFromZero);
                        hitMsg = EffectManager.CreateHitMsgEffect(myMapPlayController.characterRoot, m_ParentTransform.parent.gameObject, -1);
                    }
                    HitMsgController hitMsgController = hitMsg.GetComponent<HitMsgController>();
                    hitMsgController.ShowRecoverHP((int)(recoverHPByRate));

                    // Reborn heals first, then calls Live to reactivate the role and put it back
                    // into the turn order.
                    Live();
                    break;
                }

            case BattlePlayCommonDefine.eItemEffectType.IET_REMOVE_POISON:
                {
                    m_RoleData.RemoveEffect((int)BattlePlayCommonDefine.eEffectType.ET_POISON);
                    break;
                }

            case BattlePlayCommonDefine.eItemEffectType.IET_REMOVE_PALSY:
                {
                    m_RoleData.RemoveEffect((int)BattlePlayCommonDefine.eEffectType.ET_PALSY);
                    break;
                }

            case BattlePlayCommonDefine.eItemEffectType.IET_REMOVE_SLEEP:
                {
                    m_RoleData.RemoveEffect((int)BattlePlayCommonDefine.eEffectType.ET_SLEEP);
                    break;
                }

            case BattlePlayCommonDefine.eItemEffectType.IET_REMOVE_CHAOS:
                {
                    m_RoleData.RemoveEffect((int)BattlePlayCommonDefine.eEffectType.ET_CHAOS);
                    break;
                }

            case BattlePlayCommonDefine.eItemEffectType.IET_GET_MONEY:
                // Functions that do not apply here only log, but the target still completes below.
                Debug.LogError("This item can't be used here, id=" + itemInfoTabData.ID + " Function=" + itemInfoTabData.Function);
                break;

            case BattlePlayCommonDefine.eItemEffectType.IET_ADD_SP:
                Debug.LogError("This item can't be used here, id=" + itemInfoTabData.ID + " Function=" + itemInfoTabData.Function);
                break;

            case BattlePlayCommonDefine.eItemEffectType.IET_ADD_ROLE:
                Debug.LogError("This item can't be used here, id=" + itemInfoTabData.ID + " Function=" + itemInfoTabData.Function);
                break;

            case BattlePlayCommonDefine.eItemEffectType.IET_REMOVE_ALL_NEGATIVE_STATUS:
                {
                    m_RoleData.RemoveAllBadEffects();
                    break;
                }

            case BattlePlayCommonDefine.eItemEffectType.IET_ADD_CONTEST_PT:
                Debug.LogError("This item can't be used here, id=" + itemInfoTabData.ID + " Function=" + itemInfoTabData.Function);
                break;

            case BattlePlayCommonDefine.eItemEffectType.IET_ADD_EXPLORE_PT:
                Debug.LogError("This item can't be used here, id=" + itemInfoTabData.ID + " Function=" + itemInfoTabData.Function);
                break;

            default:
                {
                    Debug.LogError("Unknown item function, id=" + itemInfoTabData.ID + " Function=" + itemInfoTabData.Function);
                    break;
                }
        }

        // Reached on every path, so each item use lowers the target count exactly once.
        TargetCompleted();
    }

    void UseItem(GameObject target)
    {
        // A missing target returns before anything happens, so no completion is signalled.
        if (target == null)
        {
            Debug.Log("Can't find target to use item");
            return;
        }

        m_currentTargets.Clear();
        m_currentTargets.Add(target);

        m_RoleCameraController.ResetRoleCamera(0.5f, EaseType.EaseOutBack);
        RoleSettings roleSettings = target.GetComponent<RoleSettings>();

        RoleController rc = roleSettings.myRoleController;
        // The item takes effect on the target immediately, with no approach move.
        rc.BeUsedItem(m_CurrentUseItemData.itemInfoTabData);

        ItemData itemData = DataStore.GetItemData(m_CurrentUseItemData.itemInfoTabData.ID);
        // Without item data, the method returns before the message, the walk back and the item
        // deletion.
        if (itemData == null)
        {
            Debug.LogError("Can't find item id=" + m_CurrentUseItemData.itemInfoTabData.ID);
            return;
        }
        string msg = String.Format(GlobalString.Msg_UseItemToSomeone, m_RoleData.Name, rc.m_RoleData.Name, itemData.Name);
        if (myBattleController != null)
        {
            myBattleController.battleUIController.SetCurrentMessage(msg);
            // Waits 1 s, then walks back over 0.3 s from the ready position or 0.2 s otherwise.
            // Map play ends the action at once.
            if (hadMovedToReadyPos)
            {
                StartCoroutine(WaitAndGoBack(0.3f, 1f));
            }
            else
            {
                StartCoroutine(WaitAndGoBack(0.2f, 1f));
            }
        }
        else
        {
            myMapPlayController.myMapPlayUIController.SetCurrentMessage(msg);
            OnActionCompleted();
        }
        // Removes the used item from the play data after the effect and the message.
        PlayDataMgr.Instance.DelUseItemByID(m_CurrentUseItemData.itemInfoTabData.ID);
    }

    IEnumerator WaitAndGoBack(float goBackTime, float waitTime)
    {
        // Waits first, then calls GoBack, which ends the action.
        yield return new WaitForSeconds(waitTime);
        GoBack(goBackTime);
    }

    void NearAttack(GameObject target)
    {
        if (target == null)
        {
            Debug.Log("Can't find target to attack");
            return;
        }

        m_currentTargets.Clear();
        m_currentTargets.Add(target);

        // Attacking oneself skips the run, plays the attack animation in place and marks the
        // action complete right away.
        if (target == m_ParentTransform.gameObject)
        {
            PlayNearAttckAnimation();
            OnActionCompleted();
        }
        else
        {
            Vector3 targetPos = target.transform.localPosition;
            targetPos.z -= 0.1f;
            m_Animator.Play("RUN");

            if (m_RoleData.bIsPlayer)
            {
                // RunRight
                targetPos.x -= nearAttackDistance;
                // The player stops nearAttackDistance to the left of its target and the enemy
                // stops to the right; a target at x 200 gives a player stop at 120. The dust
                // effect is mirrored for the enemy side.
                EffectManager.CreateEffectShiftPosition(runDustEffectName, myBattleController.roleRoot, m_ParentTransform.gameObject, new Vector3(-80f, 0f), false);
            }
            else
            {
                // RunLeft
                targetPos.x += nearAttackDistance;
                EffectManager.CreateEffectShiftPosition(runDustEffectName, myBattleController.roleRoot, m_ParentTransform.gameObject, new Vector3(-80f, 0f), true);
            }

            TweenParms tweenParms = new TweenParms().OnComplete(PlayNearAttckAnimation)
                .Prop("localPosition", targetPos);
            
            // After 0.5 s, the tween's completion only starts the attack animation. Nothing else
            // in this method computes damage or walks back.
            HOTween.To(m_ParentTransform, 0.5f, tweenParms);
        }
    }

    void PlaySpecialSkillSound()
    {
        AudioClip specialSkillSound = null;
        if (battleDataProvider != null)
        {
            // Special and ready sounds come from the battle data provider, or from AssetLoader's
            // cache in map play. A null clip is skipped.
            specialSkillSound = battleDataProvider.getSpecialSkillSound(m_RoleData.m_CardInfo.data.RoleTextureName);
        }
        else
        {
            specialSkillSound = AssetLoader.getCatchedRoleSpecialSkillSound(m_RoleData.m_CardInfo.data.RoleTextureName);
        }
        if (specialSkillSound != null)
        {
            App.playSound(specialSkillSound);
        }
    }

    void PlaySkillRdySound()
    {
        AudioClip skillRdySound = null;
        // Random.Range(1, 4) picks one of three ready voices, numbered 1 to 3.
        int randomValue = UnityEngine.Random.Range(1, 4);
        if (battleDataProvider != null)
        {
            skillRdySound = battleDataProvider.getSkillRdySound(m_RoleData.m_CardInfo.data.RoleInstanceName, randomValue);
        }
        else
        {
            skillRdySound = AssetLoader.getCatchedRoleSkillRdySound(m_RoleData.m_CardInfo.data.RoleInstanceName, randomValue);
        }
        if (skillRdySound != null)
        {
            App.playSound(skillRdySound);
        }
    }

    void PlayNearAttckAnimation()
    {
        // play attack animation
        m_Animator.Play("ATT");
    }

    public void GoBack(float goBackTime)
    {
        // Unity's Vector3 comparison is approximate. A role already at its spot completes at once;
        // otherwise it walks back over goBackTime and completes in the tween callback. The camera
        // is reset in both cases.
        if (m_ParentTransform.localPosition != m_RoleData.m_BattlePosition)
        {
            m_Animator.Play("BACK");
            Vector3 targetPos = m_RoleData.m_BattlePosition;
            TweenParms tweenParms = new TweenParms().OnComplete(OnActionCompleted)
                    .Prop("localPosition", targetPos);
            HOTween.To(m_ParentTransform, goBackTime, tweenParms);
        }
        else
        {
            OnActionCompleted();
        }
        m_RoleCameraController.ResetRoleCamera(0.5f, EaseType.EaseOutBack);
    }

    // go back and defence
    void GoBackAndDefence()
    {
        // Always tweens back over 0.3 s, even when the role already stands on its battle spot, and
        // then ends the action.
        m_Animator.Play("BACK");
        Vector3 targetPos = m_RoleData.m_BattlePosition;
        TweenParms tweenParms = new TweenParms().OnComplete(DefenceAndComplete)
                .Prop("localPosition", targetPos);
        HOTween.To(m_ParentTransform, 0.3f, tweenParms);
        m_RoleCameraController.ResetRoleCamera(0.5f, EaseType.EaseOutBack);
    }

    void DefenceAndComplete()
    {
        OnActionCompleted();
    }

    void OnActionCompleted()
    {
        // End of the actor's turn: the role returns to idle, and the action state or the map
        // controller is told the role action is done.
        m_Animator.Play("IDLE");

        if (myBattleController != null)
        {
            myBattleController.allBattleStates[(int)BattleStateMgr.BattleState.ROLE_ACTION].GetComponent<BattleRoleActionState>().m_IsRoleActionCompleted = true;

            // if is enemy's action => count how many rounds have passed
            if (!m_RoleData.bIsPlayer && !PvpBattleDataProvider.IsInPvP)
            {
                // Only enemy turns outside PvP advance the AI's round count.
                m_RoleAIMgr.OnNextRound();
            }
        }
        else
        {
            myMapPlayController.m_IsRoleActionCompleted = true;
        }
    }

    void UseSkill(GameObject[] targets)
    {
        m_currentTargets.Clear();
        foreach (GameObject t in targets)
        {
            m_currentTargets.Add(t);
        }

        if (myBattleController != null)
        {
            // In battle, the caster moves first unless it already stands ready; moving skills
            // always move.
            if (!hadMovedToReadyPos || m_CurrentSkillData.MoveType == (int)BattlePlayCommonDefine.eSkillMoveType.SMT_MOVE)
            {
                MoveToSkillPosition();
            }
            else
            {
                ShowSkill();
            }
        }
        else
        {
            // Map play casts in place and records the current spot as the battle position, so
            // SkillAtkCompleted snaps back to it.
            m_RoleData.m_BattlePosition = m_ParentTransform.parent.localPosition;
            ShowSkill();
        }
    }

    void MoveToSkillPosition()
    {
        // Moving skills run to nearAttackDistance in front of the first target over 0.5 s. Other
        // skills step useSkillDistance forward over 0.2 s, so a player at x -300 stepping 100
        // reaches -200. Enemies mirror both directions. This path reads myBattleController, so it
        // needs battle mode.
        m_Animator.Play("RUN");
        Vector3 targetPos = m_ParentTransform.localPosition;

        if (m_RoleData.bIsPlayer)
        {
            if (m_CurrentSkillData.MoveType == (int)BattlePlayCommonDefine.eSkillMoveType.SMT_MOVE)
            {
                GameObject target = m_currentTargets[0];
                targetPos = target.transform.localPosition;
                targetPos.x -= nearAttackDistance;
            }
            else
            {
                targetPos.x += useSkillDistance;
            }
            EffectManager.CreateEffectShiftPosition(runDustEffectName, myBattleController.roleRoot, m_ParentTransform.gameObject, new Vector3(-80f, 0f), false);
        }
        else
        {
            if (m_CurrentSkillData.MoveType == (int)BattlePlayCommonDefine.eSkillMoveType.SMT_MOVE)
            {
                GameObject target = m_currentTargets[0];
                targetPos = target.transform.localPosition;
                targetPos.x += nearAttackDistance;
            }
            else
            {
                targetPos.x -= useSkillDistance;
            }
            EffectManager.CreateEffectShiftPosition(runDustEffectName, myBattleController.roleRoot, m_ParentTransform.gameObject, new Vector3(-80f, 0f), true);
        }

        TweenParms tweenParms = new TweenParms().Prop("localPosition", targetPos)
                .OnComplete(ShowSkill);
        
        // Both durations end in ShowSkill.
        if (m_CurrentSkillData.MoveType == (int)BattlePlayCommonDefine.eSkillMoveType.SMT_MOVE)
        {
            HOTween.To(m_ParentTransform, 0.5f, tweenParms);
        }
        else
        {
            HOTween.To(m_ParentTransform, 0.2f, tweenParms);
        }
    }

    void ShowSkill()
    {
        // Cut-in skills hook the cut-in completion events, dim the scene with the black mask and
        // set the caster's z 0.2 below the mask's. The skill animation starts only when the cut-in
        // reports completion.
        if (m_CurrentSkillData.Cutin)
        {
            cutinEffect.OnShowCutinEffectCompleted += OnShowCutInEffectCompleted;
            cutinEffect.OnMoveInCompleted += OnCutInMoveInCompleted;
            cutinEffect.CurrentSetting = DataStore.GetCutinEffectSetting(m_CurrentSkillData.ID);

            if (myBattleController != null)
            {
                m_RoleCameraController.MoveToTargetAndZoomIn(m_ParentTransform, 0.8f);
                Vector3 scl1 = m_ParentTransform.localPosition;
                scl1.z = myBattleController.blackMask.transform.localPosition.z - 0.2f;
                m_ParentTransform.localPosition = scl1;
                myBattleController.HideAllRolesStatus();
                myBattleController.blackMask.SetActive(true);
            }
            else
            {
                // In map play, the mask moves to the caster's parent position at z -1 and the
                // parent moves to z -1.2. The camera zooms to 0.8 of its original size.
                m_RoleCameraController.MoveToTargetAndZoomIn(m_ParentTransform.parent, m_RoleCameraController.m_originalSize * 0.8f);
                Vector3 scl1 = m_ParentTransform.parent.localPosition;
                scl1.z = -1f;
                myMapPlayController.blackMask.transform.localPosition = scl1;
                scl1.z = scl1.z - 0.2f;
                m_ParentTransform.parent.localPosition = scl1;
                myMapPlayController.HideAllRolesStatus();
                myMapPlayController.blackMask.SetActive(true);
            }

            if (battleDataProvider != null)
            {
                Sprite roleCutinSprite = battleDataProvider.getRoleCutinSprite(m_RoleData.m_CardInfo.data.RoleTextureName);

                // In battle, the cut-in also receives the caster's side, slot, targets and
                // controller through CulledCharacterStart; CulledCharacterEnd in SkillAtkCompleted
                // closes it.
                cutinEffect.CulledCharacterStart(m_RoleData.bIsPlayer, m_RoleData.bIsMercenary, m_RoleData.m_RolePos, m_currentTargets, myBattleController,
                    battleDataProvider.isTestScene);
                cutinEffect.ShowCutinEffect(m_RoleData.bIsPlayer, roleCutinSprite, m_CurrentSkillData, battleDataProvider.isTestScene);
            }
            else if (myMapPlayController != null)
            {
                IMapPlayDataProvider provider = myMapPlayController.getMapPlayDataProvider();
                if (provider != null)
                {
                    Sprite roleCutinSprite = provider.getRoleCutinSprite(m_RoleData.m_CardInfo.data.RoleTextureName);

                    cutinEffect.ShowCutinEffect(m_RoleData.bIsPlayer, roleCutinSprite, m_CurrentSkillData, provider.isTestScene);
                }
            }
        }
        else
        {
            // Without a cut-in, battle starts the ready animation at once. Map play first centres
            // the camera on the caster and starts the animation in MoveToSkillUserCompleted.
            if (myBattleController != null)
            {
                UseSkillAnimation();
            }
            else
            {
                m_RoleCameraController.MoveToPosition(m_ParentTransform.parent.localPosition, EaseType.EaseInOutBack, 0.5f);
                m_RoleCameraController.OnMoveToPositionCompleted += MoveToSkillUserCompleted;
            }
        }
    }

    void MoveToSkillUserCompleted()
    {
        // Each of these handlers unsubscribes itself, so it runs once per skill and the next
        // skill's subscription does not pile up.
        m_RoleCameraController.OnMoveToPositionCompleted -= MoveToSkillUserCompleted;
        UseSkillAnimation();
    }

    void OnCutInMoveInCompleted()
    {
        cutinEffect.OnMoveInCompleted -= OnCutInMoveInCompleted;
        // The special skill sound plays once the cut-in has moved in.
        PlaySpecialSkillSound();
    }

    void OnShowCutInEffectCompleted()
    {
        cutinEffect.OnShowCutinEffectCompleted -= OnShowCutInEffectCompleted;
        UseSkillAnimation();
    }

    void UseSkillAnimation()
    {
        // Plays the skill's ready state, from which the rest of the skill sequence follows.
        m_Animator.Play(m_CurrentSkillData.SkillRdyAction);
    }

    void OnDestroy()
    {
    }

    void Miss(bool isFinalHit, bool hitMySelf)
    {
        GameObject hitMsg = null;
        if (myBattleController != null)
        {
            hitMsg = EffectManager.CreateHitMsgEffect(myBattleController.roleRoot, m_ParentTransform.gameObject, -1);
        }
        else
        {
            hitMsg = EffectManager.CreateHitMsgEffect(myMapPlayController.characterRoot, m_ParentTransform.parent.gameObject, -1);
        }
        HitMsgController hitMsgController = hitMsg.GetComponent<HitMsgController>();
        hitMsgController.ShowMiss();

        DoBeAttackedCompleted(isFinalHit, hitMySelf);
    }

    void Hurt(GameObject hitEffect, float hurtPercentage, bool isFinalHit, bool needShowJumpValue = true, bool hitMySelf = false, bool isSkill = false, int showHitMsgNum = 1)
    {
        // Counts the hit before anything else, so the position groups advance even for hits that
        // change no HP.
        m_TotalBeHitted += 1;

        if (needShowJumpValue)
        {
            // Only hits that change HP go through HurtBase, which also completes the hit. Without
            // a jump value, the hit completes at once.
            HurtBase(hurtPercentage, isFinalHit, hitMySelf, showHitMsgNum);

            // show SoundWord
            if (isSkill && m_BeAttackedValue >= 0)
            {
                // Sound words alternate between two positions as the hit count changes.
                int hitMsgPosGroup = m_TotalBeHitted % 2;
                if (myBattleController != null)
                {
                    EffectManager.CreateSoundWordEffect(currentSoundWordKind, myBattleController.roleRoot, m_ParentTransform.gameObject, hitMsgPosGroup, isFinalHit);
                }
                else
                {
                    EffectManager.CreateSoundWordEffect(currentSoundWordKind, myMapPlayController.characterRoot, m_ParentTransform.parent.gameObject, hitMsgPosGroup, isFinalHit);
                }
            }
        }
        else
        {
            DoBeAttackedCompleted(isFinalHit, hitMySelf);
        }

        // The hit effect always spawns, cycling through three positions.
        int posGroup = m_TotalBeHitted % 3;
        EffectManager.CreateHitEffect(hitEffect, m_ParentTransform.gameObject, posGroup);
    }

    void HurtBase(float hurtPercentage, bool isFinalHit, bool hitMySelf, int showHitMsgNum)
    {
        // Turns this hit's percent into HP. The final hit takes whatever remains, so hits of 30,
        // 30 and a final 30 apply 30, 30 and 40. A non-final hit that would pass 100 is cut to the
        // remainder, so 30 at a running total of 80 becomes 20.
        float totalHitPercentage = m_TotalHitPercentage + hurtPercentage;
        if (isFinalHit)
        {
            if (totalHitPercentage != 100f)
            {
                hurtPercentage = 100f - m_TotalHitPercentage;
            }
            m_TotalHitPercentage = 0f;
        }
        else if(totalHitPercentage > 100f)
        {
            hurtPercentage = 100f - m_TotalHitPercentage;
            m_TotalHitPercentage = 100f;
        }
        else
        {
            m_TotalHitPercentage = totalHitPercentage;
        }

        float resultHurtValue = m_BeAttackedValue;
        resultHurtValue = resultHurtValue * hurtPercentage / 100f;

        // Defence halves damage only; healing is not halved.
        if (resultHurtValue >= 0 && m_RoleData.m_InDefence)
        {
            resultHurtValue *= 0.5f;
        }
        // Rounded away from zero, then the sign is kept equal to the sign of the unrounded value.
        int resultHurt = (int)Math.Round(resultHurtValue, System.MidpointRounding.AwayFromZero);
        if (resultHurtValue < 0 && resultHurt > 0)
        {
            resultHurt = -resultHurt;
        }
        else if (resultHurtValue >= 0 && resultHurt < 0)
        {
            resultHurt = -resultHurt;
        }

        if (myBattleController != null)
        {
            // Positive hurt lowers HP through the battle controller, and negative hurt heals.
            myBattleController.AddHP(m_RoleData.bIsPlayer, m_RoleData.m_RolePos, -resultHurt);
            if (resultHurt >= 0)
            {
                // show hit message
                float fHurtPerMsg = resultHurtValue = resultHurtValue / showHitMsgNum;
                int resultHurtPerMsg = (int)Math.Round(fHurtPerMsg, System.MidpointRounding.AwayFromZero);
                for (int i = 0; i < showHitMsgNum; i++)
                {
                    StartCoroutine(SeparateHitMsgEffect(resultHurtPerMsg, i));
                }

                // if target not HitMySelf
                HurtCommonBehavior(hitMySelf, isFinalHit);
            }
            else
            {
                // Healing shows one recover popup and completes at once, with no hurt animation or
                // shake.
                GameObject hitMsg = EffectManager.CreateHitMsgEffect(myBattleController.roleRoot, m_ParentTransform.gameObject, -1);
                HitMsgController hitMsgController = hitMsg.GetComponent<HitMsgController>();
                hitMsgController.ShowRecoverHP(-resultHurt);

                DoBeAttackedCompleted(isFinalHit, hitMySelf);
            }
        }
        else
        {
            // Map play writes HP directly and shows one popup, in crit style when the hit was
            // explosive.
            m_RoleData.HP += -resultHurt;
            GameObject hitMsg = EffectManager.CreateHitMsgEffect(myMapPlayController.characterRoot, m_ParentTransform.parent.gameObject, -1);
            HitMsgController hitMsgController = hitMsg.GetComponent<HitMsgController>();
            if (resultHurt >= 0)
            {
                if (m_IsExplosiveAtk)
                {
                    hitMsgController.ShowExplosiveHurt(-resultHurt);
                }
                else
                {
                    hitMsgController.ShowHurt(-resultHurt);
                }

                // if target not HitMySelf
                HurtCommonBehavior(hitMySelf, isFinalHit);
            }
            else
            {
                hitMsgController.ShowRecoverHP(-resultHurt);

                DoBeAttackedCompleted(isFinalHit, hitMySelf);
            }
        }


    }

    IEnumerator SeparateHitMsgEffect(int resultHurtValue, int separateIdx)
    {
        // Popup i waits 0.05 × i s. The hit count is read after the wait and raised at the end, so
        // each popup moves to the next of three slots.
        yield return new WaitForSeconds(0.05f * separateIdx);

        int hitMsgPosGroup = m_TotalBeHitted % 3;
        GameObject hitMsg = EffectManager.CreateHitMsgEffect(myBattleController.roleRoot, m_ParentTransform.gameObject, hitMsgPosGroup);
        if (null != hitMsg)
        {
            HitMsgController hitMsgCtrl = hitMsg.GetComponent<HitMsgController>();
            if (resultHurtValue >= 0)
            {
                if (m_IsExplosiveAtk)
                {
                    hitMsgCtrl.ShowExplosiveHurt(-resultHurtValue);
                }
                else
                {
                    hitMsgCtrl.ShowHurt(-resultHurtValue);
                }
            }
        }
        m_TotalBeHitted += 1;
    }

    void HurtCommonBehavior(bool hitMySelf, bool isFinalHit)
    {
        // Self hits skip the hurt animation, so the role's own attack state is not replaced; the
        // shake still runs.
        if (!hitMySelf)
        {
            AnimatorStateInfo currentState = m_Animator.GetCurrentAnimatorStateInfo(0);
            // If HURT is already playing, the second state HURT 0 is played instead, so
            // back-to-back hits start a fresh hurt animation rather than calling Play on the state
            // that is already running.
            if (currentState.nameHash == Animator.StringToHash("Base Layer.HURT"))
            {
                m_Animator.Play("HURT 0");
            }
            else
            {
                m_Animator.Play("HURT");
            }
        }

        // shark
        Vector3 targetPos = m_ParentTransform.localPosition;
        if (m_RoleData.bIsPlayer)
        {
            targetPos.x -= beAttackedShakeDistance; ;
        }
        else
        {
            targetPos.x += beAttackedShakeDistance; ;
        }

        TweenParms tweenParms = new TweenParms().Prop("localPosition", targetPos)
            .OnComplete(BeAttackedCompleted, isFinalHit, hitMySelf);
        // The shake lasts 0.5 s. Its completion carries isFinalHit and hitMySelf as tween
        // parameters, which BeAttackedCompleted reads back in that order.
        HOTween.Shake(m_ParentTransform, 0.5f, tweenParms, 0.1f, 0.12f);
    }

    void BeAttackedCompleted(TweenEvent tweenEvent)
    {
        bool isFinalHit = (bool)tweenEvent.parms[0];
        bool hitMySelf = (bool)tweenEvent.parms[1];
        DoBeAttackedCompleted(isFinalHit, hitMySelf);
    }

    public void Live()
    {
        // if not alive
        if (myBattleController != null)
        {
            // Brings a dead role back. In battle, it returns to the turn order and is marked alive
            // in the UI; in map play, it is reactivated and the party reset flag is set. It
            // changes no HP.
            m_ParentTransform.gameObject.SetActive(true);

            myBattleController.AddRoleToOrderList(m_RoleData);

            if (m_RoleData.bIsPlayer)
            {
                myBattleController.battleUIController.SetPlayerAlive(m_RoleData.m_RolePos);
            }
            else
            {
                myBattleController.battleUIController.SetEnemyAlive(m_RoleData.m_RolePos);
            }
        }
        else
        {
            m_ParentTransform.parent.gameObject.SetActive(true);
            myMapPlayController.needToResetMasterAndFollowers = true;
        }
    }

    void DoBeAttackedCompleted(bool isFinalHit, bool hitMySelf)
    {
        // Only the final hit decides the outcome. At 0 HP or below the role dies, and Die reports
        // completion itself after its delay. Otherwise an inactive role is revived and the target
        // completes now. Non-final hits complete nothing.
        if (isFinalHit)
        {
            if (m_RoleData.HP <= 0)
            {
                Die();
            }
            else
            {
                // if not alive
                if (myBattleController != null)
                {
                    if (!m_ParentTransform.gameObject.activeInHierarchy)
                    {
                        Live();
                    }
                }
                else
                {
                    if (!m_ParentTransform.parent.gameObject.activeInHierarchy)
                    {
                        Live();
                    }
                }
                TargetCompleted();
            }
        }

        // if target not HitMySelf, when HitMySelf => don't do set Idle
        if (!hitMySelf)
        {
            // Returns to idle after each hit unless the role hit itself, in which case its own
            // animation keeps running.
            m_Animator.Play("IDLE");
        }
    }

    void SkillReadyBegin()
    {
        // Only plays a random ready voice.
        PlaySkillRdySound();
    }

    void SkillReadyCompleted()
    {
        // Handles the camera once the ready animation ends, then plays the attack animation. In
        // battle, a cut-in counts as standing ready. A ready caster resets the camera for Target 0
        // and zooms in otherwise, while a caster that is not ready resets it. Map play restores
        // statuses and hides the mask after a cut-in.
        if (myBattleController != null)
        {
            if (m_CurrentSkillData.Cutin)
            {
                hadMovedToReadyPos = true;
            }

            if (hadMovedToReadyPos)
            {
                if (m_CurrentSkillData.Target == 0)
                {
                    m_RoleCameraController.ResetRoleCamera(0.5f, EaseType.EaseOutBack);
                }
                else
                {
                    Vector3 targetShiftPos = new Vector3(cameraTracePlayerShiftPos, 0f, 0f);
                    //camera zoom in
                    if (m_CurrentSkillData.Cutin && m_CurrentSkillData.MoveType == (int)BattlePlayCommonDefine.eSkillMoveType.SMT_MOVE)
                    {
                        // Moving cut-in skills zoom on a point 60 above and 100 ahead of the
                        // caster, mirrored for enemies, at the mask's depth minus 0.2.
                        Vector3 scl1 = m_ParentTransform.localPosition;
                        scl1.z = myBattleController.blackMask.transform.localPosition.z - 0.2f;
                        scl1.y += 60;

                        if (m_RoleData.bIsPlayer)
                        {
                            scl1.x += 100;
                        }
                        else
                        {
                            scl1.x -= 100;
                        }
                        m_RoleCameraController.MoveToPositionAndZoomIn(scl1, 0.6f);
                    }
                    else
                    {
                        m_RoleCameraController.MoveToPositionAndZoomIn(targetShiftPos, 1f);
                    }
                }
            }
            else
            {
                m_RoleCameraController.ResetRoleCamera(0.5f, EaseType.EaseOutBack);
            }
        }
        else
        {
            if (m_CurrentSkillData.Cutin)
            {
                myMapPlayController.ShowAllRolesStatus();
                myMapPlayController.blackMask.SetActive(false);
            }
            m_RoleCameraController.ResetRoleCamera(0.5f, EaseType.EaseOutBack);
        }

        // SkillAtkAciton names the attack state that follows the ready state.
        m_Animator.Play(m_CurrentSkillData.SkillAtkAciton);
    }

    void ShowSkillAttackEffect(int totalHit)
    {
        // Stores the number of hits the attack will deliver, pays the MP and has every target
        // compute its result now, before any SkillHit reads those results. Mercenaries pay no MP
        // in battle, and map play clamps MP at 0.
        m_TotalHit = totalHit;
        if (myBattleController != null)
        {
            if(!m_RoleData.bIsMercenary)
            {
                myBattleController.AddMP(m_RoleData.bIsPlayer, m_RoleData.m_RolePos, -1 * m_CurrentSkillData.MPCost);
            }
        }
        else
        {
            m_RoleData.MP -= m_CurrentSkillData.MPCost;
            if (m_RoleData.MP < 0)
            {
                m_RoleData.MP = 0;
            }
        }

        foreach (GameObject t in m_currentTargets)
        {
            RoleSettings roleSettings = t.GetComponent<RoleSettings>();
            RoleController rc = roleSettings.myRoleController;
            rc.CalculateSkillAttackHurt(m_RoleData, m_CurrentSkillData, 0.0f);
        }
    }

    void SkillHit(AnimationEvent animEvent)
    {
        // Counts down the hits set by ShowSkillAttackEffect. With 3 hits, the third call is final
        // and a fourth only logs.
        m_TotalHit -= 1;
        if (m_TotalHit < 0)
        {
            Debug.LogError("SkillHit too much");
            return;
        }

        bool isFinalHit = false;
        float hitPercent = 0.0f;
        if (m_TotalHit == 0)
        {
            isFinalHit = true;
        }
        hitPercent = animEvent.floatParameter;
        if (hitPercent <= 0.0f)
        {
            Debug.LogError("SkillHit's Float parameter <= 0.0");
        }

        // One popup per hit plus intParameter extra ones, so an intParameter of 2 gives three
        // popups.
        int showHitMsgNum = 1 + animEvent.intParameter;

        bool isCurrMsgEmpty = false;
        if (myBattleController != null)
        {
            // Read once before any target is hit, so every target's message uses the same first or
            // follow-on template.
            isCurrMsgEmpty = myBattleController.battleUIController.IsCurrentMsgEmpty();
        }
        else
        {
            isCurrMsgEmpty = myMapPlayController.myMapPlayUIController.IsCurrentMsgEmpty();
        }

        for (int i = 0; i < m_currentTargets.Count; i++)
        {
            GameObject t = m_currentTargets[i];
            bool hitMySelf = false;

            // The self-hit test compares against the parent in battle and against the parent's
            // parent in map play.
            if (myBattleController != null)
            {
                if (t == m_ParentTransform.gameObject)
                {
                    hitMySelf = true;
                }
            }
            else
            {
                if (t == m_ParentTransform.parent.gameObject)
                {
                    hitMySelf = true;
                }
            }

            RoleSettings roleSettings = t.GetComponent<RoleSettings>();
            RoleController rc = roleSettings.myRoleController;
            bool needShowJumpValue = false;

            // A hit shows a value only if it can change HP: healing on a living, wounded target,
            // reborn on a dead one, or any damaging skill. Otherwise the target skips HurtBase and
            // keeps its HP.
            if ((RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, BattlePlayCommonDefine.eEffectType.ET_RECOVER)
                    && rc.m_RoleData.HP > 0 && rc.m_RoleData.HP < rc.m_RoleData.MaxHP)
                || (RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, BattlePlayCommonDefine.eEffectType.ET_RECOVER_RATE)
                    && rc.m_RoleData.HP > 0 && rc.m_RoleData.HP < rc.m_RoleData.MaxHP)
                || (RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, BattlePlayCommonDefine.eEffectType.ET_REBORN) && rc.m_RoleData.HP <= 0)
                || RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, BattlePlayCommonDefine.eEffectType.ET_HURT))
            {
                needShowJumpValue = true;
            }

            // The target applies this hit; a critical result shakes the camera and slows time.
            bool isExplosive = rc.BeSkillAttacked(hitPercent, isFinalHit, animEvent.objectReferenceParameter as GameObject, needShowJumpValue, hitMySelf, showHitMsgNum);
            if (isExplosive)
            {
                CriticalHurtEffect();
            }

            // A single target's final hit gets a message with the total value: damage as is,
            // healing negated into a positive number. It uses the same 59-character line-break
            // test as BeAttacked. Damage takes precedence over healing when a skill has both.
            if (isFinalHit && needShowJumpValue && m_currentTargets.Count == 1)
            {
                int resultHurt = rc.m_BeAttackedValue;

                string msg = string.Empty;
                bool isSet = false;
                if (!rc.m_MissAtk)
                {
                    EffectMsgTabData effectMsgData = null;
                    if (RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, BattlePlayCommonDefine.eEffectType.ET_HURT))
                    {
                        effectMsgData = DataStore.GetEffectMsgTabData((int)BattlePlayCommonDefine.eEffectType.ET_HURT);
                        if (isCurrMsgEmpty)
                        {
                            msg = String.Format(effectMsgData.EffectToOneMsgFirst, m_RoleData.Name, m_CurrentSkillData.Name, rc.m_RoleData.Name, 0);
                            int msgLengthS = msg.Length;
                            msg = String.Format(effectMsgData.EffectToOneMsgFirst, m_RoleData.Name, m_CurrentSkillData.Name, rc.m_RoleData.Name, resultHurt);
                            int msgLengthE = msg.Length;
                            if (msgLengthE > 59 && msgLengthS < 59)
                            {
                                msg = String.Format(effectMsgData.EffectToOneMsgFirst, m_RoleData.Name, m_CurrentSkillData.Name, rc.m_RoleData.Name, "\n" + resultHurt);
                            }
                        }
                        else
                        {
                            msg = String.Format(effectMsgData.EffectToOneMsgNonFirst, 0);
                            int msgLengthS = msg.Length;
                            msg = String.Format(effectMsgData.EffectToOneMsgNonFirst, resultHurt);
                            int msgLengthE = msg.Length;
                            if (msgLengthE > 59 && msgLengthS < 59)
                            {
                                msg = String.Format(effectMsgData.EffectToOneMsgNonFirst, "\n" + resultHurt);
                            }
                        }
                        isSet = true;
                    }
                    else if (RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, BattlePlayCommonDefine.eEffectType.ET_RECOVER ))
                    {
                        effectMsgData = DataStore.GetEffectMsgTabData((int)BattlePlayCommonDefine.eEffectType.ET_RECOVER);
                        if (isCurrMsgEmpty)
                        {
                            msg = String.Format(effectMsgData.EffectToOneMsgFirst, m_RoleData.Name, m_CurrentSkillData.Name, rc.m_RoleData.Name, 0);
                            int msgLengthS = msg.Length;
                            msg = String.Format(effectMsgData.EffectToOneMsgFirst, m_RoleData.Name, m_CurrentSkillData.Name, rc.m_RoleData.Name, (-resultHurt));
                            int msgLengthE = msg.Length;
                            if (msgLengthE > 59 && msgLengthS < 59)
                            {
                                msg = String.Format(effectMsgData.EffectToOneMsgFirst, m_RoleData.Name, m_CurrentSkillData.Name, rc.m_RoleData.Name, "\n" + (-resultHurt));
                            }
                        }
                        else
                        {
                            msg = String.Format(effectMsgData.EffectToOneMsgNonFirst, 0);
                            int msgLengthS = msg.Length;
                            msg = String.Format(effectMsgData.EffectToOneMsgNonFirst, (-resultHurt));
                            int msgLengthE = msg.Length;
                            if (msgLengthE > 59 && msgLengthS < 59)
                            {
                                msg = String.Format(effectMsgData.EffectToOneMsgNonFirst, "\n" + (-resultHurt));
                            }
                        }
                        isSet = true;
                    }
                    else if (RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, BattlePlayCommonDefine.eEffectType.ET_RECOVER_RATE))
                    {
                        effectMsgData = DataStore.GetEffectMsgTabData((int)BattlePlayCommonDefine.eEffectType.ET_RECOVER_RATE);
                        if (isCurrMsgEmpty)
                        {
                            msg = String.Format(effectMsgData.EffectToOneMsgFirst, m_RoleData.Name, m_CurrentSkillData.Name, rc.m_RoleData.Name, 0);
                            int msgLengthS = msg.Length;
                            msg = String.Format(effectMsgData.EffectToOneMsgFirst, m_RoleData.Name, m_CurrentSkillData.Name, rc.m_RoleData.Name, (-resultHurt));
                            int msgLengthE = msg.Length;
                            if (msgLengthE > 59 && msgLengthS < 59)
                            {
                                msg = String.Format(effectMsgData.EffectToOneMsgFirst, m_RoleData.Name, m_CurrentSkillData.Name, rc.m_RoleData.Name, "\n" + (-resultHurt));
                            }
                        }
                        else
                        {
                            msg = String.Format(effectMsgData.EffectToOneMsgNonFirst, 0);
                            int msgLengthS = msg.Length;
                            msg = String.Format(effectMsgData.EffectToOneMsgNonFirst, (-resultHurt));
                            int msgLengthE = msg.Length;
                            if (msgLengthE > 59 && msgLengthS < 59)
                            {
                                msg = String.Format(effectMsgData.EffectToOneMsgNonFirst, "\n" + (-resultHurt));
                            }
                        }
                        isSet = true;
                    }

                    if (isSet)
                    {
                        if (myBattleController != null)
                        {
                            myBattleController.battleUIController.AddCurrentMessage(msg);
                        }
                        else
                        {
                            myMapPlayController.myMapPlayUIController.AddCurrentMessage(msg);
                        }
                    }
                }
            }
        }

        // when AOE
        if (isFinalHit && m_currentTargets.Count > 1)
        {
            // With several targets, the final hit writes one summary without numbers, choosing the
            // hurt, recover or recover-rate template in that order of priority.
            bool isSet = false;
            string msgAll = string.Empty;
            EffectMsgTabData effectMsgData = null;
            if (RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, BattlePlayCommonDefine.eEffectType.ET_HURT))
            {
                effectMsgData = DataStore.GetEffectMsgTabData((int)BattlePlayCommonDefine.eEffectType.ET_HURT);
                if (isCurrMsgEmpty)
                {
                    msgAll = String.Format(effectMsgData.EffectToAllMsgFirst, m_RoleData.Name, m_CurrentSkillData.Name);
                }
                else
                {
                    msgAll = effectMsgData.EffectToAllMsgNonFirst;
                }
                isSet = true;
            }
            else if (RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, BattlePlayCommonDefine.eEffectType.ET_RECOVER))
            {
                effectMsgData = DataStore.GetEffectMsgTabData((int)BattlePlayCommonDefine.eEffectType.ET_RECOVER);
                if (isCurrMsgEmpty)
                {
                    msgAll = String.Format(effectMsgData.EffectToAllMsgFirst, m_RoleData.Name, m_CurrentSkillData.Name);
                }
                else
                {
                    msgAll = effectMsgData.EffectToAllMsgNonFirst;
                }
                isSet = true;
            }
            else if (RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, BattlePlayCommonDefine.eEffectType.ET_RECOVER_RATE))
            {
                effectMsgData = DataStore.GetEffectMsgTabData((int)BattlePlayCommonDefine.eEffectType.ET_RECOVER_RATE);
                if (isCurrMsgEmpty)
                {
                    msgAll = String.Format(effectMsgData.EffectToAllMsgFirst, m_RoleData.Name, m_CurrentSkillData.Name);
                }
                else
                {
                    msgAll = effectMsgData.EffectToAllMsgNonFirst;
                }
            }

            if (isSet)
            {
                if (myBattleController != null)
                {
                    myBattleController.battleUIController.AddCurrentMessage(msgAll);
                }
                else
                {
                    myMapPlayController.myMapPlayUIController.AddCurrentMessage(msgAll);
                }
            }
        }
    }

    void SkillAtkCompleted()
    {
        if (myBattleController != null)
        {
            // The walk back takes 0.5 s after moving skills, 0.3 s from the ready spot and 0.2 s
            // otherwise, and GoBack ends the action.
            if (m_CurrentSkillData.MoveType == (int)BattlePlayCommonDefine.eSkillMoveType.SMT_MOVE)
            {
                GoBack(0.5f);
            }
            else if (hadMovedToReadyPos)
            {
                GoBack(0.3f);
            }
            else
            {
                GoBack(0.2f);
            }

            // Cut-in skills restore statuses, hide the mask and end the culling started in
            // ShowSkill.
            if (m_CurrentSkillData.Cutin)
            {
                myBattleController.ShowAllRolesStatus();
                myBattleController.blackMask.SetActive(false);
                cutinEffect.CulledCharacterEnd(myBattleController.battleUIController);
            }
        }
        else
        {
            // Map play snaps the caster back to the spot UseSkill recorded and ends the action.
            m_ParentTransform.parent.localPosition = m_RoleData.m_BattlePosition;
            OnActionCompleted();
        }
    }

    void ShowNearAttackEffect(AnimationEvent animEvent)
    {
        // Start of a near attack's hits. intParameter sets how many hits follow, and the single
        // target computes the whole attack's result on itself now.
        if (m_currentTargets.Count <= 0)
        {
            Debug.LogError("NearAttackHit no target");
            return;
        }
        m_TotalHit = animEvent.intParameter;
        GameObject target = m_currentTargets[0];
        RoleSettings roleSettings = target.GetComponent<RoleSettings>();
        RoleController rc = roleSettings.myRoleController;
        rc.CalculateNearAttackHurt(m_RoleData);
    }

    void NearAttackHit(AnimationEvent animEvent)
    {
        if (m_currentTargets.Count <= 0)
        {
            Debug.LogError("NearAttackHit no target");
            return;
        }

        // Counts down to the final hit as SkillHit does, then the single target applies this hit
        // through BeAttacked.
        m_TotalHit -= 1;
        if (m_TotalHit < 0)
        {
            Debug.LogError("NearAttackHit too much");
            return;
        }

        bool isFinalHit = false;
        float hitPercent = animEvent.floatParameter;
        if (m_TotalHit == 0)
        {
            isFinalHit = true;
        }
        if (hitPercent <= 0.0f)
        {
            Debug.LogError("NearAttackHit's Float parameter <= 0.0");
        }

        int showHitMsgNum = 1 + animEvent.intParameter;

        GameObject target = m_currentTargets[0];

        bool hitMySelf = false;
        if (target == m_ParentTransform.gameObject)
        {
            hitMySelf = true;
        }
        RoleSettings roleSettings = target.GetComponent<RoleSettings>();
        RoleController rc = roleSettings.myRoleController;

        bool isExplosive = rc.BeAttacked(hitPercent, isFinalHit, animEvent.objectReferenceParameter as GameObject, hitMySelf, showHitMsgNum);
        if (isExplosive)
        {
            CriticalHurtEffect();
        }
    }

    void CriticalHurtEffect()
    {
        // Shakes the camera and drops the time scale to 0.3 for 0.1 s of scaled time, about 0.33 s
        // in real time. Slow motion starts only when the scale equals the current play speed or
        // 0.3; any other scale skips it.
        m_RoleCameraController.ShakeCamera(0.0f, 30.0f, 0.1f);
        if (Time.timeScale == PlayDataMgr.Instance.CurrentPlaySpeed)
        {
            Time.timeScale = 0.3f;
            Time.fixedDeltaTime = 0.02f * Time.timeScale;
            // Started by name so that StopCoroutine with the same name can cancel it. A crit
            // during slow motion stops the pending restore and starts a new timer.
            StartCoroutine("SlowMotionComplete", 0.1f);
        }
        else if (Time.timeScale == 0.3f)
        {
            StopCoroutine("SlowMotionComplete");
            Time.timeScale = PlayDataMgr.Instance.CurrentPlaySpeed;
            Time.fixedDeltaTime = 0.02f;

            Time.timeScale = 0.3f;
            Time.fixedDeltaTime = 0.02f * Time.timeScale;
            StartCoroutine("SlowMotionComplete", 0.1f);
        }
    }

    IEnumerator SlowMotionComplete(float delaySec)
    {
        yield return new WaitForSeconds(delaySec);
        // Restores the play speed and the default 0.02 s fixed step.
        Time.timeScale = PlayDataMgr.Instance.CurrentPlaySpeed;
        Time.fixedDeltaTime = 0.02f;
    }

    void NearAttackAnimationCompleted()
    {
        // Ends a near attack by walking back over 0.5 s, after which GoBack ends the action.
        GoBack(0.5f);
    }

    void PlaySound(AnimationEvent animEvent)
    {
        if (null == animEvent)
        {
            return;
        }
        // Plays the clip attached to the animation event; any other object type gives null.
        App.playSound(animEvent.objectReferenceParameter as AudioClip);
    }

    void ShakeCamera(float shakeDistance)
    {
        // Shakes the camera by the given distance for 0.5 s.
        m_RoleCameraController.ShakeCamera(shakeDistance, 0.0f, 0.5f);
    }

    void ShowEffectOnRole(UnityEngine.Object effect)
    {
        if (null == effect)
        {
            return;
        }
        // Spawns the effect on this role's parent.
        EffectManager.CreateEffect(effect as GameObject, m_ParentTransform.gameObject);
    }

    void ShowEffectOnTarget(UnityEngine.Object effect)
    {
        if (null == effect)
        {
            return;
        }
        // Spawns one copy of the effect on each current target.
        foreach (GameObject target in m_currentTargets)
        {
            EffectManager.CreateEffect(effect as GameObject, target);
        }
    }

    void ShowEffectOnScene(UnityEngine.Object effect)
    {
        if (null == effect)
        {
            return;
        }
        GameObject effectObj = effect as GameObject;
        // The prefab's own local position is the spawn offset, mirrored in x for enemies along
        // with the spawned object's scale. Map play spawns at the main player's position instead.
        Vector3 shiftPos = effectObj.transform.localPosition;

        if (!m_RoleData.bIsPlayer)
        {
            shiftPos.x *= -1;
        }
        GameObject effectObjSpawned = null;
        if (myBattleController != null)
        {
            effectObjSpawned = EffectManager.CreateEffectAtPosition(effectObj, myBattleController.roleRoot, shiftPos, false);
        }
        else
        {
            effectObjSpawned = EffectManager.CreateEffectAtPosition(effectObj, myMapPlayController.characterRoot, myMapPlayController.mainPlayer.transform.localPosition, false);
        }

        if (!m_RoleData.bIsPlayer)
        {
            Vector3 scale = effectObjSpawned.transform.localScale;
            scale.x *= -1;
            effectObjSpawned.transform.localScale = scale;
        }
    }

    public GameObject GetShieldEffect()
    {
        // Null until the shield has been shown once.
        return m_ShieldEffect;
    }
}
