using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameEventBusTests
{
	[Fact]
	public void APlayedLevelTellsItsListenersOfStarsLandingsAndTheBestHeight()
	{
		TestWorld.Fresh();
		TestWorld.Run("frames", "200", "tap", "1", "frames", "30", "tap", "ButtonPlay", "tilt", "0.3");
		List<GameEventType> seen = new List<GameEventType>();
		int height = 0;
		GameEventManager.Instance.OnGameEvent += delegate(GameEvent e)
		{
			seen.Add(e.type);
			if (e.type == GameEventType.HeightIncreased && e.amountIsAbsolute)
				height = e.amount;
		};
		TestWorld.Frames(150);
		Assert.Contains(GameEventType.StarCollected, seen);
		Assert.True(seen.Exists(delegate(GameEventType t) { return t.IsLandingEvent(); }));
		Assert.True(height > 5);
		Assert.Equal(Player.Instance.BestHeight, height);
	}

	[Fact]
	public void OneEventObjectIsReusedSoAKeptEventChangesAndNobodyListeningIsFine()
	{
		GameEventManager bus = new GameEventManager();
		bus.FireGameEvent(GameEventType.StarCollected);
		GameEvent kept = null;
		bus.OnGameEvent += delegate(GameEvent e) { if (kept == null) kept = e; };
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
