/*
 * Declares the tutorial overlay, which has three Run overloads for different kinds of guidance.
 */
using System;
using UnityEngine;

public interface INewbieView {

    void SetQuestStageWheelObj(bool isActive);
    void SetBattleSceneObj(bool isActive);

    void Run(string msg, BattleStepStyle battleStyle, NewbieTeachingDialogue posDialog = NewbieTeachingDialogue.Top,
        NewbieTeachingHead head = NewbieTeachingHead.Head01);
    void Run(string msg, Transform t, NewbieTeachingStyle style, bool clickNext = false, Action clickAction = null,
        Action onUnfocused = null, NewbieTeachingDialogue posDialog = NewbieTeachingDialogue.Top, NewbieTeachingHead head = NewbieTeachingHead.Head01,
        NewbieFingerStyle finger = NewbieFingerStyle.Top);
    /// <summary>
    /// In this overload the two trailing optional parameters come head first, then posDialog, which
    /// is the reverse of the first overload, so positional arguments must follow this order.
    /// </summary>
    void Run(string msg, bool clickNext = false, Action clickAction = null, NewbieTeachingHead head = NewbieTeachingHead.Head01, NewbieTeachingDialogue posDialog = NewbieTeachingDialogue.Top);


}
