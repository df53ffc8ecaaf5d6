/*
 * SetSecuredString prefixes '#', XORs the bytes and base64-encodes them. GetSecuredString reverses
 * those steps, so a value reads back correctly only under the key it was written with.
 */
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Typed values on PlayerPrefs. Secured strings are stored scrambled and base64 encoded, so the
/// plain PlayerPrefs value does not show them.
/// </summary>
public static class TactilePlayerPrefs
{
	const string Secret = "Tactile";

	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static bool GetBool(string key, bool defaultValue)
	{
		// Any nonzero stored int reads as true.
		return GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	public static void SetBool(string key, bool value)
	{
		SetInt(key, value ? 1 : 0);
	}

	public static string GetSecuredString(string key, string defaultValue)
	{
		string stored = PlayerPrefs.GetString(key, "");
		if (stored.Length == 0)
			return defaultValue;
		// The '#' added on write keeps an empty value from being stored as an empty string, which
		// would read back as defaultValue; Substring(1) drops it again.
		return Encoding.UTF8.GetString(Scramble(Convert.FromBase64String(stored), key)).Substring(1);
	}

	public static void SetSecuredString(string key, string value)
	{
		PlayerPrefs.SetString(key, Convert.ToBase64String(Scramble(Encoding.UTF8.GetBytes("#" + value), key)));
	}

	static byte[] Scramble(byte[] bytes, string key)
	{
		string secret = key + Secret;
		// XOR is its own inverse, so the same call both encodes and decodes. It changes the array
		// in place.
		for (int i = 0; i < bytes.Length; i++)
			bytes[i] ^= (byte)secret[i % secret.Length];
		return bytes;
	}
}
