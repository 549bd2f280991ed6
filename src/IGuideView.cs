/*
 * Declares a guide overlay that is shown or hidden by flag with GuideEventData, and can be locked.
 */
using System;
using UnityEngine;

public interface IGuideView {

    event Action<System.Action> OnSceneEvent;

    void Show(bool b, GuideEventData data);
    void LockView();
}
