/// <summary>
/// True only for the four LandOn event types listed below.
/// </summary>
public static class GameEventTypeExtensions
{
	public static bool IsLandingEvent (this GameEventType e)
	{		
		return e == GameEventType.LandOnBird || e == GameEventType.LandOnBouncer
				|| e == GameEventType.LandOnBreakablePlatform || e == GameEventType.LandOnPlatform;
	}
}
