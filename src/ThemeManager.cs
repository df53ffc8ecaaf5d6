/// <summary>
/// Name of the level theme whose art (backdrops, foliage, game elements) is loaded.
/// </summary>
public static class ThemeManager
{
	public static string ActiveTheme { get; private set; } = MapLevelDatabase.DEFAULT_THEME;

	public static void SetActiveTheme(string theme)
	{
		// Any string is accepted; nothing checks that the theme exists.
		ActiveTheme = theme;
	}
}
