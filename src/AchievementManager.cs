/// <summary>
/// Counts each started session in the user settings' SessionsPlayed tally.
/// </summary>
public class AchievementManager
{
	public void SessionStarted()
	{
		Director.UserSettingsManager.SessionsPlayed++;
	}
}
