using System;

/// <summary>
/// Shows a guide step; the guide view goes on with the chain when the player does what it asks.
/// </summary>
public class GuideEvent : INpcEventType
{
	public event Action OnEnd;
	NpcEvent data;

	public GuideEvent(NpcEvent data)
	{
		this.data = data;
	}

	public void Execute(INpcEventView view, IGuideView guideView, INpcEventRepository repository, NpcEventPresenter presenter)
	{
		guideView.Show(true, data.guideEvent);
	}
}
