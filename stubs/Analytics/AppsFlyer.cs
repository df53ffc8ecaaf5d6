// Stand-in for the AppsFlyer plugin: nothing is sent; each call is kept in Calls.
using System.Collections.Generic;

public static class AppsFlyer
{
	public static readonly List<string> Calls = new List<string>();

	public static void setAppID (string appId) { Calls.Add("setAppID " + appId); }

	public static void setAppsFlyerKey (string key) { Calls.Add("setAppsFlyerKey " + key); }

	public static void setCustomerUserID (string id) { Calls.Add("setCustomerUserID " + id); }

	public static void trackAppLaunch () { Calls.Add("trackAppLaunch"); }

	public static void trackEvent (string eventName, string eventValue) { Calls.Add("trackEvent " + eventName + " " + eventValue); }
}
