/// <summary>
/// Target count for a skill: one (0) or all (1). SAT_TARGET_TO_SINLGE is an alias for one.
/// </summary>
public enum SkillAmountType
{
    SAT_TARGET_TO_ONE = 0,
    SAT_TARGET_TO_ALL = 1,
    SAT_TARGET_TO_SINLGE = SAT_TARGET_TO_ONE
}
