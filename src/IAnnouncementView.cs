/*
 * Declares an announcement screen whose list group and detail group are switched on and off
 * separately, with two parameterless events for its back and button actions.
 */
using System;
using System.Collections.Generic;

public interface IAnnouncementView {

    event System.Action OnBack;
    event System.Action OnBtn;
    void Close();
    void ChangeBackground(string filename);
    void ChangeBackgroudForward(string filename);
    void SetListGroupActive(bool active);
    void SetDetailGroupActive(bool active);
    void SetDetailData(AnnouncementInfo data, AnnouncementChild child);
    /// <summary>
    /// The callback receives each announcement paired with an AnnouncementChild, the same pair that
    /// SetDetailData takes.
    /// </summary>
    void CreateChildList( List<AnnouncementInfo> list, Action<AnnouncementInfo, AnnouncementChild> act);
    void SetBtnLbl(string str);


}
