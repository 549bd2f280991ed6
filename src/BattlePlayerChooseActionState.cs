using UnityEngine;

/// <summary>
/// Gets the current role ready for a player order, or passes control straight to the action state.
/// </summary>
public class BattlePlayerChooseActionState : BattleState
{
    private RoleController currentRole;
    
    public override void Init()
    {
    }

    public override void Begin()
    {
        // Every turn starts from Attack as the default command.
        myBattleController.m_currentCmdData.eActionCmd = BattlePlayCommonDefine.eRoleActionCommands.RAC_ATTACK;
        currentRole = myBattleController.allBattleStates[(int)BattlePlayCommonDefine.eBattleState.BS_ROLE_ACTION].GetComponent<BattleRoleActionState>().myRoleController;

        currentRole.ResetRole();

        RoleData rd = myBattleController.GetCurrentRoleData();
        if (rd != null)
            myBattleController.battleUIController.ShowCurrentRoleOutline(rd.m_RolePos);
		
        // Chaos, palsy or sleep skip player input; the action state then runs AI or ends the turn.
        if (rd.EffectExists(BattlePlayCommonDefine.eEffectType.ET_CHAOS) ||
               rd.EffectExists(BattlePlayCommonDefine.eEffectType.ET_PALSY) ||
               rd.EffectExists(BattlePlayCommonDefine.eEffectType.ET_SLEEP))
        {
            myBattleController.ChangeState(BattlePlayCommonDefine.eBattleState.BS_ROLE_ACTION);
        }
        else
        {
            if (myBattleController.m_PlayerWantToControl)
            {
                // Battle commands are enabled only after the role reaches its ready position.
                RoleController.OnRoleRunToReadyPosCompleted += OnPlayerRoleRunToReadyCompletedForUserControl;//To Decide Start or Not
                currentRole.RunToReadyPosition();
            }
            else
            {
                myBattleController.ChangeState(BattlePlayCommonDefine.eBattleState.BS_ROLE_ACTION);
            }
        }
    }

    public override void Run()
    {

    }

    public override void End()
    {
        // Commands stay on while player AI is running.
        if (!myBattleController.m_IsRunningPlayerAI)
            myBattleController.battleUIController.EnableBattleCommand(false);
    }

    private void OnPlayerRoleRunToReadyCompletedForUserControl(UnityEngine.GameObject obj)
    {

        RoleController.OnRoleRunToReadyPosCompleted -= OnPlayerRoleRunToReadyCompletedForUserControl;
        myBattleController.m_IsRunningPlayerAI = false;
        myBattleController.battleUIController.EnableBattleCommand(true);
        currentRole.AttachArrow(myBattleController.battleUIController.arrowToRole);
        myBattleController.battleUIController.ShowCurrentRoleArrow();
    }

    void OnDestroy()
    {
        RoleController.OnRoleRunToReadyPosCompleted -= OnPlayerRoleRunToReadyCompletedForUserControl;
    }
}
