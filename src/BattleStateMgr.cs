/// <summary>
/// The battle states by their index in BattleController.allBattleStates.
/// </summary>
public class BattleStateMgr
{
	public enum BattleState
	{
		ROLE_ACTION = (int)BattlePlayCommonDefine.eBattleState.BS_ROLE_ACTION
	}
}
