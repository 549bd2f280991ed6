using System;

/// <summary>
/// Opens exits on blocks of the map (up 1, right 2, down 4, left 8), then ends.
/// </summary>
public class ExitTriggerEvent : INpcEventType
{
	public event Action OnEnd;
	NpcEvent data;

	public ExitTriggerEvent(NpcEvent data)
	{
		this.data = data;
	}

	public void Execute(INpcEventView view, IGuideView guideView, INpcEventRepository repository, NpcEventPresenter presenter)
	{
		foreach (ExitTrigger trigger in data.exitTriggers)
		{
			int exit = (trigger.up ? 1 : 0) | (trigger.right ? 2 : 0) | (trigger.down ? 4 : 0) | (trigger.left ? 8 : 0);
			view.SetExit((int)trigger.block.x, (int)trigger.block.y, exit);
			repository.SetExit((int)trigger.block.x, (int)trigger.block.y, exit);
		}
		Util.trigger(OnEnd);
	}
}
