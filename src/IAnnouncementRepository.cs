/*
 * Supplies announcement lists to callers: a current list and an older list.
 */
using System.Collections.Generic;

public interface IAnnouncementRepository {

    List<AnnouncementInfo> GetAnnouncementList();
    List<AnnouncementInfo> GetOldAnnouncementList();         

}
