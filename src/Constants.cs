/// <summary>
/// Keys of the analytics services (placeholders: the services are stand-ins here).
/// </summary>
public static class Constants
{
	/// <summary>
	/// As const, each value is copied into its callers when they compile, so rebuild them after a
	/// change.
	/// </summary>
	public const string APPS_FLYER_KEY = "apps-flyer-key";
	public const string FLURRY_APP_KEY = "flurry-app-key";
	public const string GAME_ANALYTICS_KEY = "game-analytics-key";
	public const string GAME_ANALYTICS_SECRET = "game-analytics-secret";
	public const string ITUNES_ID = "itunes-id";
}
