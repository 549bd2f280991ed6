/// <summary>
/// Values are implicit, so new styles have to be added at the end.
/// </summary>
public enum NewbieTeachingStyle
{
	Dialogue = 0,	//正常
	TakeName,		//取名
	DialogueWithoutMask,//没mask
	DialogueFinger,	//正常+手指
	DialogueWithoutFinger,//正常-手指
	AllClose,		//全关
	BattleSceneSpMask,
	CardDetailJobIcon,
	ExploreButtonMask,
}
