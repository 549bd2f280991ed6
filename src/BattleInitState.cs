/*
 * Opens a battle: it disables commands, works out the action order and sends every enemy running
 * to its battle position. In boss fights this happens after a two-second pause for the boss
 * effect. A counter tracks how many enemies are still running, and each completion event
 * decrements it. At zero, the state restores the play speed, unsubscribes and moves to choosing
 * the active role. End starts the first round.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleInitState : BattleState
{
    /// <summary>
    /// Number of enemies whose run to the battle position has not yet completed.
    /// </summary>
    private uint uiCurrentRunToBattleRoles=0;

    public override void Init()
    {
        base.Init();
    }

    public override void Begin()
    {
        base.Begin();

        myBattleController.battleUIController.EnableBattleCommand(false);
        uiCurrentRunToBattleRoles = 0;

        myBattleController.CalculateActionOrder();

        if (myBattleController.m_IsBossFight)
        {
            App.playSound(myBattleController.BossComingSoundClip);
            GameObject g = EffectManager.CreateEffect(EffectManager.SHOW_BOSS_EFFECT_NAME, myBattleController.battleUIController.gameObject);
            if (g != null)
            {
                // The delay applies only when the boss effect was created; if creation fails, the
                // enemies move at once.
                App.startCoroutine(WaitForEnemyRunToBattlePosition(2.0f));
            }
            else
            {
                EnemyRunToBattlePosition();
            }
        }
        else
        {
            EnemyRunToBattlePosition();
        }
    }

    IEnumerator WaitForEnemyRunToBattlePosition(float waitSec)
    {
        yield return new WaitForSeconds(waitSec);
        EnemyRunToBattlePosition();
    }

    public override void Run()
    {
        base.Run();
    }

    public override void End()
    {
        base.End();

        myBattleController.FirstRound();
    }

    private void EnemyRunToBattlePosition()
    {
        // Subscribed before any enemy starts running so that no completion event is missed.
        RoleController.OnRoleRunToBattlePosCompleted += OnEnemyRunToBattleCompleted;//To Decide Start or Not

        uiCurrentRunToBattleRoles = 0;

        for (uint i = 0; i != myBattleController.enemyRoles.Length; i++)
        {
            // Empty enemy slots are skipped and not counted.
            if (myBattleController.enemyRoles[i] == null)
                continue;
            RoleSettings roleSetting = myBattleController.enemyRoles[i].GetComponent<RoleSettings>();
            RoleController rc = roleSetting.myRoleController;
            rc.RunToBattlePosition();
            uiCurrentRunToBattleRoles++;
        }

    }

    private void OnEnemyRunToBattleCompleted(UnityEngine.GameObject role)
    {
        uiCurrentRunToBattleRoles--;

        // The counter is unsigned, so this test passes only when it reaches exactly zero.
        if (uiCurrentRunToBattleRoles <= 0)
        {
            Time.timeScale = PlayDataMgr.Instance.CurrentPlaySpeed;
            RoleController.OnRoleRunToBattlePosCompleted -= OnEnemyRunToBattleCompleted;
            myBattleController.ChangeState(BattlePlayCommonDefine.eBattleState.BS_CHOOSE_ACTIVE_ROLE);
        }
    }

    void OnDestroy()
    {
        // Removes the static subscription if the state is destroyed before every enemy has
        // arrived.
        RoleController.OnRoleRunToBattlePosCompleted -= OnEnemyRunToBattleCompleted;
    }
}
