/// <summary>
/// One announcement as /home sends it (announcements, oldAnnouncements).
/// </summary>
public class AnnouncementInfo
{
	public AnnouncementKind kind;
	public string title;
	public string content;
	public string banner;
}
