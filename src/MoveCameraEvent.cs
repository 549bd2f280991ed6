using System;
using UnityEngine;

/// <summary>
/// Moves the camera to a block with its sound, and ends when the move has taken its time.
/// </summary>
public class MoveCameraEvent : INpcEventType
{
	public event Action OnEnd;
	NpcEvent data;

	public MoveCameraEvent(NpcEvent data)
	{
		this.data = data;
	}

	public void Execute(INpcEventView view, IGuideView guideView, INpcEventRepository repository, NpcEventPresenter presenter)
	{
		view.TrackPlayer(false);
		view.MoveCamera(data.moveCamera.block, data.moveCamera.time);
		if (data.moveCamera.sound != null)
			view.PlaySound(data.moveCamera.sound);
		App.startCoroutine(Util.runAt(() => Util.trigger(OnEnd), new WaitForSeconds(data.moveCamera.time)));
	}
}
