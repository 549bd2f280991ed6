/// <summary>
/// A skill group: normal skills, each unlocked once the card reaches its LimitLv, plus one friend
/// skill ID.
/// </summary>
public class NormalSkill
{
    public int SkillID;
    public int LimitLv;
}

public class CharacterSkill
{
    public int ID;
    public NormalSkill[] NormalSkill;
    public int FriendSkillID;

    public CharacterSkill()
    {
        ID = 0;
        FriendSkillID = 0;
    }
}
