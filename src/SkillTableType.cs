/// <summary>
/// Skill table types: passitive is 0 and active is 1.
/// </summary>
public enum SkillTableType
{
    passitive = 0,
    active = 1
}
