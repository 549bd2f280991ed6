using System;

/// <summary>
/// An NPC's line of talk; the chain goes on when the player clicks the view.
/// </summary>
public class NpcTalkEvent : INpcEventType
{
	public event Action OnEnd;
	NpcEvent data;

	public NpcTalkEvent(NpcEvent data)
	{
		this.data = data;
	}

	public void Execute(INpcEventView view, IGuideView guideView, INpcEventRepository repository, NpcEventPresenter presenter)
	{
		view.SetMessage(repository.GetTalkData(data.talkID));
	}
}
