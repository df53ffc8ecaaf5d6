// Stand-in for the maker's NGUI localization hook (NGUILocalization, NGUILocalizationInterface): the game's NGUILocalizationImpl plugs its Language in; UILocalize asks it.
using System;

public abstract class NGUILocalizationInterface
{
	public abstract string Get (string key);

	public abstract UnityEngine.Object GetAsset (string name, Type type);

	/// <summary>The language changed: every live UILocalize localizes again; the others do when next enabled.</summary>
	public void LanguageUpdated ()
	{
		++NGUILocalization.version;
		foreach (UILocalize loc in UnityEngine.Object.FindObjectsOfType(typeof(UILocalize)))
			loc.OnLocalize();
	}
}

public static class NGUILocalization
{
	static NGUILocalizationInterface mLocalization;

	// Changes whenever the texts may have changed.
	internal static int version = 0;

	public static NGUILocalizationInterface Localization
	{
		get { return mLocalization; }
		set { mLocalization = value; ++version; }
	}

	/// <summary>The text for the key, or the key itself when no localization is plugged in.</summary>
	public static string Get (string key)
	{
		return mLocalization != null ? mLocalization.Get(key) : key;
	}
}
