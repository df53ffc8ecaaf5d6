// Stand-in for the maker's local-notification plugin: nothing is shown; what is scheduled is kept by id in Scheduled.
using System.Collections.Generic;

public static class LocalNotificationManager
{
	public class Notification
	{
		public double WhenEpochSeconds;
		public string AlertBody;
		public string AlertAction;
		public int BadgeCount;
	}

	public static readonly Dictionary<string, Notification> Scheduled = new Dictionary<string, Notification>();

	/// <summary>Schedules the notification, replacing one scheduled earlier with the same id.</summary>
	public static void Schedule (string id, Notification notification)
	{
		Scheduled[id] = notification;
	}
}
