// Stand-in for the maker's local-notification plugin: nothing is scheduled or shown.
public static class LocalNotificationManager
{
	public class Notification
	{
		public double WhenEpochSeconds;
		public string AlertBody;
		public string AlertAction;
		public int BadgeCount;
	}

	public static void Schedule (string id, Notification notification) { }
}
