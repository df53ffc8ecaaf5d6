/// <summary>
/// Init installs the Language-based localization into NGUI and subscribes so each language change
/// is forwarded to it.
/// </summary>
public static class NGUILocalizationProvider {

	public static void Init()
	{
		NGUILocalization.Localization = new NGUILocalizationImpl();
		Language.LanguageUpdated += LanguageUpdated;
	}

	private static void LanguageUpdated()
	{
		NGUILocalization.Localization.LanguageUpdated();
	}
}
