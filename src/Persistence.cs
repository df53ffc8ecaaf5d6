/*
 * Wraps PlayerPrefs keys for flags, counters and JSON blobs kept between runs; each property reads
 * with its own default and writes at once.
 */
using UnityEngine;

/// <summary>
/// Small pieces of player state kept between runs.
/// </summary>
public static class Persistence
{
	public enum NotificationStatus
	{
		None,
		New
	}

	public static bool InitialLaunch
	{
		// Defaults to true until something stores false.
		get { return GetBool("InitialLaunch", true); }
		set { SetBool("InitialLaunch", value); }
	}

	public static bool HasSeenTutorial
	{
		get { return GetBool("HasSeenTutorial", false); }
		set { SetBool("HasSeenTutorial", value); }
	}

	public static bool DisableSoundEffects
	{
		get { return GetBool("DisableSoundEffects", false); }
		set { SetBool("DisableSoundEffects", value); }
	}

	public static bool DisablePowerJumpIndicator
	{
		get { return GetBool("DisablePowerJumpIndicator", false); }
		set { SetBool("DisablePowerJumpIndicator", value); }
	}

	public static int MysteryBoxSequence
	{
		// Reads -1 when nothing has been stored.
		get { return PlayerPrefs.GetInt("MysteryBoxSequence", -1); }
		set { PlayerPrefs.SetInt("MysteryBoxSequence", value); }
	}

	public static string MysteryBoxManagerStateAsJSON
	{
		// Reads null when nothing has been stored, so callers must handle a missing saved state.
		get { return PlayerPrefs.GetString("MysteryBoxManagerState", null); }
		set { PlayerPrefs.SetString("MysteryBoxManagerState", value); }
	}

	public static string DailyChallengeStateAsJSON
	{
		get { return PlayerPrefs.GetString("DailyChallengeState", null); }
		set { PlayerPrefs.SetString("DailyChallengeState", value); }
	}

	public static NotificationStatus MissionsButtonNotificationStatus
	{
		// Stored as the enum's int; a missing key reads 0, which is None.
		get { return (NotificationStatus)PlayerPrefs.GetInt("MissionsButtonNotificationStatus", 0); }
		set { PlayerPrefs.SetInt("MissionsButtonNotificationStatus", (int)value); }
	}

	static bool GetBool(string key, bool defaultValue)
	{
		// Booleans are stored as 1 or 0, and any non-zero int reads as true.
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
}
