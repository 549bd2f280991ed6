/// <summary>
/// Announcement tab kinds, numbered from one rather than zero.
/// </summary>
public enum AnnouncementTabKind : int {
    Normal = 1,
    Old = 2,
    Detail = 3,
}
