/*
 * Checks the game event bus on its own and during a played level. One GameEvent object is refilled
 * on each fire and passed to every listener, so a listener that keeps it sees later fires
 * overwrite its type, amount and flags. A level start adds one played session, which is saved to
 * PlayerPrefs.
 */
using UnityEngine;
using Xunit;

public class GameEventBusTests
{
	[Fact]
	public void OneEventObjectIsReusedSoAKeptEventChangesAndNobodyListeningIsFine()
	{
		GameEventManager bus = new GameEventManager();
		// Fired with no listener attached; this must not throw.
		bus.FireGameEvent(GameEventType.StarCollected);
		GameEvent kept = null;
		bus.OnGameEvent += delegate(GameEvent e) { if (kept == null) kept = e; };
		bus.FireGameEvent(GameEventType.StarCollected, 3, true);
		Assert.Equal(GameEventType.StarCollected, kept.type);
		Assert.Equal(3, kept.amount);
		Assert.True(kept.consecutively);
		bus.StarStreakEnded(4, 60);
		Assert.Equal(60, kept.points);
		Assert.True(kept.amountIsAbsolute);
		bus.AccumulatedHeight(3);
		Assert.Equal(GameEventType.AccumulatedHeight, kept.type);
		Assert.Equal(3, kept.amount);
		Assert.False(kept.amountIsAbsolute);
		Assert.False(GameEventType.StarCollected.IsLandingEvent());
	}

	[Fact]
	public void EveryLevelStartCountsASessionForTheAchievementsAndIsKept()
	{
		TestWorld.Fresh();
		TestWorld.Run("frames", "200", "tap", "1", "frames", "30", "tap", "ButtonPlay", "frames", "30");
		Assert.Equal(1, Director.UserSettingsManager.SessionsPlayed);
		TestWorld.Restart();
		Assert.Equal(1, PlayerPrefs.GetInt("SessionsPlayed"));
	}
}
