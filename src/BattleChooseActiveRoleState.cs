/*
 * A battle state that chooses how a turn starts. On entry, if the current ship's stored AP has
 * reached its Burst value, it sets UseShipSkill and jumps to the role-action state with no role
 * controller. Otherwise it hands control to the controller's player-or-enemy switch.
 */
using UnityEngine;

public class BattleChooseActiveRoleState : BattleState
{
    public static bool UseShipSkill = false;

    public BattleChooseActiveRoleState()
        : base()
    {
    }

    public override void Init()
    {
        base.Init();
    }

    public override void Begin()
    {
        base.Begin();
        ShipInfo ship = DataStore.player.GetCurrentShip();
        // Reset on every entry, so a flag set on an earlier turn does not carry over when the AP
        // check fails or no ship exists.
        BattleChooseActiveRoleState.UseShipSkill = false;
        if (ship != null)
        {
            ShipData shipData = ship.shipData;
            if (PlayDataMgr.Instance.CurrentShipAP >= shipData.Burst)
            {
                BattleChooseActiveRoleState.UseShipSkill = true;
                // The role-action state is entered with its role controller cleared on this
                // ship-skill path.
                myBattleController.allBattleStates[(int)BattlePlayCommonDefine.eBattleState.BS_ROLE_ACTION].GetComponent<BattleRoleActionState>().myRoleController = null;
                myBattleController.ChangeState(BattlePlayCommonDefine.eBattleState.BS_ROLE_ACTION);
                return;
            }
        }

        if (BattleChooseActiveRoleState.UseShipSkill == false)
        {
            myBattleController.SwitchToPlayerOrEnemy();
        }
    }

    public override void Run()
    {
        base.Run();
    }

    public override void End()
    {
        base.End();
    }
}
