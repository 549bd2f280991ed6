namespace BattlePlayCommonDefine
{
    /// <summary>
    /// A skill shown in the skill list: its table row, the slot it came from and the caster's MP.
    /// </summary>
    public class SkillItemData
    {
        public SkillTableData data;
        public int pos;
        public int currentMP;
    }
}
