/// <summary>
/// The scripted first battle: FirstBattle is its tutorial chapter (DataStore.player.newbie), the others
/// are steps of that chapter (NewbiePresenter.Battle) at which enabling the commands does not re-run the guide.
/// </summary>
public enum NewbieStep
{
	DraggingToBattleQueue = 1,
	BattleTipAttack = 3,
	BattleSelected = 5,
	BattleSkillBtnWobble = 8,
	FadeNewUnLockSkillTip = 9,
	FirstBattle = 3
}
