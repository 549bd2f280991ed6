namespace BattlePlayCommonDefine
{
    /// <summary>
    /// Whether a skill is cast in place or the caster moves up to its target first.
    /// </summary>
    public enum eSkillMoveType : int
    {
        SMT_MOVE = 1
    }
}
