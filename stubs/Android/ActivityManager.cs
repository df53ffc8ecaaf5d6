// Stand-in for the maker's Android activity bridge: the app never leaves the foreground here, so onResumeEvent is never raised.
using System;

public static class ActivityManager
{
	public static Action onResumeEvent;

	/// <summary>Set around a share so that coming back from the share screen does not count as a resume.</summary>
	public static bool IgnoreNextOnResumeEventIfNoNewIntent { get; set; }
}
