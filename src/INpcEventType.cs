/*
 * One map event step: Execute receives the view, guide view, repository and presenter.
 */
using System;
using UnityEngine;

public interface INpcEventType{
    event Action OnEnd;
    void Execute(INpcEventView view, IGuideView guideView, INpcEventRepository repository, NpcEventPresenter presenter);
}
