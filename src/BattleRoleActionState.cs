/*
 * Carries out one action turn. Begin fires a ship skill when the choose-role state flagged one.
 * Otherwise it makes the active role act: chaos starts its AI, palsy or sleep ends the turn at
 * once, players follow the current command or the player AI, and enemies use their AI. Run moves
 * on to the next round or the game end once the action is marked complete and no targets remain
 * pending. End refreshes the back-line positions and removes the player's outline.
 */
using UnityEngine;
using System;

public class BattleRoleActionState : BattleState
{
    public RoleController myRoleController { get; set; }
    bool roleActionCompleted = false;

    /// <summary>
    /// Any assignment, including false, flags the controlled role's data as having taken action, so
    /// the reset at the start of Begin already marks the role.
    /// </summary>
    public bool m_IsRoleActionCompleted//For multi-targets
    {
        get { return roleActionCompleted; }
        set
        {
            if (myRoleController != null && myRoleController.m_RoleData!=null)
                myRoleController.m_RoleData.m_HadTakenAction = true;
            roleActionCompleted = value;
        }
    }
    /// <summary>
    /// Targets still awaited for a multi-target action; Run waits until this is zero or less.
    /// </summary>
    public int TotalNeedTargets = 0;

    public override void Init()
    {
        base.Init();
    }
    public override void Begin()
    {
        base.Begin();
        m_IsRoleActionCompleted = false;
        TotalNeedTargets = 0;
        ShipInfo currentShip = DataStore.player.GetCurrentShip();
        if (currentShip != null)
        {
            ShipData shipData = currentShip.shipData;
            // When a ship skill is used, the role's own action is skipped entirely.
            if (BattleChooseActiveRoleState.UseShipSkill)
            {
                SkillTableData skill = null;
                // Below level 10 the ship always uses its first skill, and from level 10 it picks
                // one at random. For example, three skill IDs give index 0, 1 or 2, because the
                // int upper bound of Random.Range is exclusive.
                if (currentShip.Level < 10)
                {
                    skill = DataStore.GetSkillTableData(shipData.SkillIDs[0]);
                }
                else
                {
                    int skillIndex = UnityEngine.Random.Range(0, shipData.SkillIDs.Length);
                    skill = DataStore.GetSkillTableData(shipData.SkillIDs[skillIndex]);
                }
                myBattleController.boatController.UseSkill(skill);
                return;
            }
        }

        if (myRoleController == null)
        {
            return;
        }

        RoleData rd = myRoleController.m_RoleData;
        if (rd == null)
        {
            Debug.LogError("No role's data!");
			return;
        }

        myRoleController.DisableShieldEffect();

        //If role is enemy, pop up his hp bar.
        if (!rd.bIsPlayer)
        {
            myBattleController.battleUIController.ShowEnemyRoleHP(rd.m_RolePos, false);
        }

        // Chaos is checked first, so a chaotic role runs its AI even if it is also paralysed or
        // asleep.
        if (rd.EffectExists(BattlePlayCommonDefine.eEffectType.ET_CHAOS))
        {
            myRoleController.StartAI();
        }
        else if (rd.EffectExists(BattlePlayCommonDefine.eEffectType.ET_PALSY) ||
            rd.EffectExists(BattlePlayCommonDefine.eEffectType.ET_SLEEP))
        {
            // The turn passes without acting; Run advances once TotalNeedTargets is zero or less.
            m_IsRoleActionCompleted = true;
        }
        else
        {
            if (rd.bIsPlayer)//Player
            {
                if (myBattleController.m_IsRunningPlayerAI)
                {
                    myRoleController.StartAI();
                }
                else
                {
                    BattlePlayCommonDefine.RoleActCmdData cmd = myBattleController.m_currentCmdData;
					// For a mercenary skill, the active role steps back and the mercenary's
					// controller carries out the command.
					if (cmd.eActionCmd == BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_MERCENARY_SKILL)
					{
						myRoleController.GoBack(0.3f);
						
						var role = myBattleController.mercenaryRole.GetComponentInChildren<RoleController>();
						role.DoCmdAction(cmd);
					}
					else
					{
						myRoleController.DoCmdAction(cmd);
					}
                }
            }
            else//Enemy
            {
                myRoleController.StartAI();
            }
        }
    }

    public override void Run()
    {
        base.Run();
        if (m_IsRoleActionCompleted && TotalNeedTargets <= 0)
        {
            myBattleController.CheckNextRoundOrEndGame();
        }
    }

    public override void End()
    {
        base.End();

        // Back-line positions are refreshed after every action, even when no role is set.
        myBattleController.UpdateAllRoleBackLine();

        if (myRoleController == null)
        {
            return;
        }

        RoleData rd = myRoleController.m_RoleData;
        if (rd != null && rd.bIsPlayer)
        {
            myBattleController.battleUIController.HideCurrentRoleOutline();            
        }
    }
}
