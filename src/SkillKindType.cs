/// <summary>
/// Skill kinds: body is 0 and magic is 1.
/// </summary>
public enum SkillKindType
{
    SKT_BODY_SKILL = 0,
    SKT_MAGIC_SKILL = 1
}
