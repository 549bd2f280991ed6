/// <summary>
/// Integer codes zero to four for kinds of announcement.
/// </summary>
public enum AnnouncementKind : int {
    Notification = 0,
    Activity = 1,
    Update = 2,
    Importance = 3,
    Maintainance = 4,
}
