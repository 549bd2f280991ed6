/// <summary>
/// Item categories numbered implicitly, from Prop at 0 to Key at 7.
/// </summary>
public enum ItemType
{
    Prop = 0,
    Equipment,
    LuckyBag,
    Gift,
    Fragment,
    Other,
    SkillBook,
	Key
}
