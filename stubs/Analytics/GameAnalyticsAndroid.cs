// Stand-in for the GameAnalytics Android plugin: nothing is sent; each call is kept in Calls.
using System.Collections.Generic;

public static class GameAnalyticsAndroid
{
	public static readonly List<string> Calls = new List<string>();

	public static void Initialize (string gameKey, string secretKey, string build)
	{
		Calls.Add("Initialize " + gameKey + " " + secretKey + " " + build);
	}

	public static void NewBusinessEvent (string eventId, string currency, int amount)
	{
		Calls.Add("NewBusinessEvent " + eventId + " " + currency + " " + amount);
	}

	public static void NewDesignEvent (string eventId, float value) { Calls.Add("NewDesignEvent " + eventId + " " + value); }

	public static void NewDesignEvent (string eventId) { Calls.Add("NewDesignEvent " + eventId); }
}
