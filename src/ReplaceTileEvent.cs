using System;

/// <summary>
/// Replaces or removes tiles of the map and rebuilds it, then ends.
/// </summary>
public class ReplaceTileEvent : INpcEventType
{
	public event Action OnEnd;
	NpcEvent data;

	public ReplaceTileEvent(NpcEvent data)
	{
		this.data = data;
	}

	public void Execute(INpcEventView view, IGuideView guideView, INpcEventRepository repository, NpcEventPresenter presenter)
	{
		foreach (ReplaceTile tile in data.replaceTiles)
			view.ReplaceTile(tile.layer, tile.tile, tile.type == ReplaceTileType.Remove ? -1 : tile.tileID, presenter.canPlaySound);
		view.BuildMap();
		Util.trigger(OnEnd);
	}
}
