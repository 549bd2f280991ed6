namespace BattlePlayCommonDefine
{
    /// <summary>
    /// The command a role carries out on its turn: what to do, with which skill or item, on which side and slot.
    /// </summary>
    public class RoleActCmdData
    {
        public eRoleActionCommands eActionCmd = eRoleActionCommands.RAC_ATTACK;
        public int iActinoID = -1;
        public eActionTargetType eTargetType = eActionTargetType.AT_ENEMY;
        public int iTargetPos = -1;

        public void Reset()
        {
            eActionCmd = eRoleActionCommands.RAC_ATTACK;
            iActinoID = -1;
            eTargetType = eActionTargetType.AT_ENEMY;
            iTargetPos = -1;
        }
    }
}
