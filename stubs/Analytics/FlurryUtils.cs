// Stand-in for the maker's Flurry analytics helper: nothing is sent; each call is kept in Calls.
using System.Collections.Generic;

public static class FlurryUtils
{
	public static readonly List<string> Calls = new List<string>();

	public static void InitializeIfNotInitialized (string apiKey, bool captureUncaughtExceptions)
	{
		Calls.Add("Initialize " + apiKey + " " + captureUncaughtExceptions);
	}
}
