using System;

/// <summary>
/// Starts the battle of the current block (the chain stops there); without enemies the chain goes on.
/// </summary>
public class BattleEvent : INpcEventType
{
	public event Action OnEnd;

	public BattleEvent(NpcEvent data)
	{
	}

	public void Execute(INpcEventView view, IGuideView guideView, INpcEventRepository repository, NpcEventPresenter presenter)
	{
		presenter.StartBattle();
		Util.trigger(OnEnd);
	}
}
