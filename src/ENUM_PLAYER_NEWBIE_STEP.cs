/// <summary>
/// The player's newbie value on the tutorial's first map: chapter 3, the first battle (NewbieStep.FirstBattle), when
/// PlayDataMgr fields the fixed tutorial team.
/// </summary>
public enum ENUM_PLAYER_NEWBIE_STEP
{
	ENUM_PLAYER_NEWBIE_STEP_MAP = 3,
}
