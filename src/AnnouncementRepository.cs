/*
 * Copies the announcement arrays from DataStore into new lists, giving an empty list when an array
 * is null. Callers can change the list without touching the stored array, though the items
 * themselves are shared.
 */
using System.Collections.Generic;

public class AnnouncementRepository : IAnnouncementRepository
{
    public List<AnnouncementInfo> GetAnnouncementList()
    {
        var singingInfoList = new List<AnnouncementInfo>();

        if (DataStore.announcements == null)
            return singingInfoList;

        for (int i = 0; i < DataStore.announcements.Length; i++)
            singingInfoList.Add(DataStore.announcements[i]);

        return singingInfoList;
    }

    public List<AnnouncementInfo> GetOldAnnouncementList()
    {
        var singingInfoList = new List<AnnouncementInfo>();

        if (DataStore.oldAnnouncements == null)
            return singingInfoList;

        for (int i = 0; i < DataStore.oldAnnouncements.Length; i++)
            singingInfoList.Add(DataStore.oldAnnouncements[i]);

        return singingInfoList;
    }
}
