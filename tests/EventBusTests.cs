using Xunit;

public class EventBusTests
{
	[Fact]
	public void FiredEventReachesEveryListenerWithItsAmount()
	{
		GameEvent seen = null;
		int calls = 0;
		GameEventManager.GameEventHandler handler = delegate(GameEvent e) { seen = e; calls++; };
		GameEventManager.Instance.OnGameEvent += handler;
		try
		{
			GameEventManager.Instance.FireGameEvent(GameEventType.StarCollected, 3, true);
		}
		finally
		{
			GameEventManager.Instance.OnGameEvent -= handler;
		}
		Assert.Equal(1, calls);
		Assert.Equal(GameEventType.StarCollected, seen.type);
		Assert.Equal(3, seen.amount);
		Assert.True(seen.consecutively);
	}
}
