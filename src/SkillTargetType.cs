/// <summary>
/// Skill target sides. STT_PARTNER and STT_TO_FRIEND are both aliases for STT_TO_PARTNER (0).
/// </summary>
public enum SkillTargetType
{
    STT_TO_PARTNER = 0,
    STT_TO_ENEMY = 1,
    STT_PARTNER = STT_TO_PARTNER, STT_TO_FRIEND = STT_TO_PARTNER
}
