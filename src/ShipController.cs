/*
 * Plays a ship's animations for a boat skill, with animation events driving the sequence. UseSkill
 * stores the skill and plays its ready state. The ready-complete event then plays the attack
 * state, and the attack-complete event passes an effect back to the BoatRootController. Init
 * mirrors the ship for boats that are not the player's.
 */
using UnityEngine;


public class ShipController : MonoBehaviour
{
    private Animator m_Animator;
    private Transform m_ParentTransform;
    private BoatRootController myBoatRootController;

    private SkillTableData m_CurrentSkillData;            // 当前施放的技能数据


    private void Awake()
    {
        m_Animator = GetComponentInChildren<Animator>();
        m_ParentTransform = transform.parent;
    }

    public void Init(BoatRootController controller)
    {
        myBoatRootController = controller;

        if (false == myBoatRootController.isPlayer)
        {
            Flip();
        }
    }

    /// <summary>
    /// Negates the x component of this object's own scale and writes the result to the parent. For
    /// example, an own scale of (1,1,1) gives the parent (-1,1,1).
    /// </summary>
    private void Flip()
    {
        Vector3 localScale = transform.localScale;
        localScale.x *= -1f;

        m_ParentTransform.localScale = localScale;
    }


    public void UseSkill(SkillTableData skillData)
    {
        m_CurrentSkillData = skillData;

        m_Animator.Play(m_CurrentSkillData.SkillRdyAction);
    }


    public void Idle()
    {
        m_Animator.Play("IDLE");
    }

    /// <summary>
    /// Does nothing while layer 0 is in STRENGTHEN_SUCCESS, so the long wait does not cut off the
    /// success animation.
    /// </summary>
    public void WaitLong()
    {
        AnimatorStateInfo state = m_Animator.GetCurrentAnimatorStateInfo(0);
        if (state.nameHash != Animator.StringToHash("Base Layer.STRENGTHEN_SUCCESS"))
        {
            m_Animator.Play("WAIT_LONG");
        }
    }

    public void StrngthenSuccess()
    {
        m_Animator.Play("STRENGTHEN_SUCCESS");
    }


    #region Animation Event Methods

    void PlaySound(AnimationEvent animEvent)
    {
        if (null == animEvent)
        {
            return;
        }

        App.playSound(animEvent.objectReferenceParameter as AudioClip);

    }

    void ShowEffect(Object effect)
    {
        if (null == effect)
        {
            return;
        }

        EffectManager.CreateEffect(effect as GameObject, m_ParentTransform.gameObject);
    }


    /// <summary>
    /// Depends on UseSkill having set m_CurrentSkillData before the ready animation fires this
    /// event.
    /// </summary>
    void SkillReadyAnimCompleted()
    {
        m_Animator.Play(m_CurrentSkillData.SkillAtkAciton);
    }

    void SkillAtkAnimCompleted(Object effect)
    {
        myBoatRootController.GoBackToBattleScene(effect as GameObject);
    }

    /// <summary>
    /// Each link in the chain is checked, so the shake is dropped when there is no camera. The
    /// other two arguments are fixed at 0 and 0.5.
    /// </summary>
    void ShakeCamera(float shakeDistance)
    {
        if (myBoatRootController && myBoatRootController.myBattleController && myBoatRootController.myBattleController.roleCamera)
            myBoatRootController.myBattleController.roleCamera.ShakeCamera(shakeDistance, 0f, 0.5f);
    }
    #endregion
}
