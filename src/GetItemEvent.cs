using System;

/// <summary>
/// Gives the treasure of the NPC's block; the chain goes on when the player clicks the view.
/// </summary>
public class GetItemEvent : INpcEventType
{
	public event Action OnEnd;
	NpcEvent data;

	public GetItemEvent(NpcEvent data)
	{
		this.data = data;
	}

	public void Execute(INpcEventView view, IGuideView guideView, INpcEventRepository repository, NpcEventPresenter presenter)
	{
		presenter.OpenTreasure(TreasureKind.NpcGet, (int)data.getItem.x, (int)data.getItem.y);
	}
}
