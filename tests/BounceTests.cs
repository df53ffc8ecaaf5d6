/*
 * Plays level 1 through the start program's scripted input, then follows the ball frame by frame.
 * It checks that the ball falls, lands on a platform, bounces back up and keeps climbing. It also
 * checks that listeners on the game event bus are told of the landings, a collected star and the
 * best height.
 */
using UnityEngine;
using Xunit;

public class BounceTests
{
	[Fact]
	public void TheBallFallsOntoAPlatformRisesAgainAndClimbsTellingTheListeners()
	{
		TestWorld.Fresh();
		TestWorld.Run("frames", "200", "tap", "1", "frames", "30", "tap", "ButtonPlay", "frames", "60", "tilt", "0.3");
		int landings = 0, height = 0;
		bool star = false;
		// The handler is attached after Run returns, so it only counts events from the frames
		// stepped below.
		GameEventManager.Instance.OnGameEvent += delegate(GameEvent e)
		{
			landings += e.type == GameEventType.LandOnPlatform ? 1 : 0;
			star |= e.type == GameEventType.StarCollected;
			if (e.type == GameEventType.HeightIncreased && e.amountIsAbsolute)
				height = e.amount;
		};
		Player ball = Player.Instance;
		bool fell = false, roseAfterLanding = false;
		// Stops at the first frame where the ball moves up after it was seen falling and at least
		// one landing was reported; 300 frames is the limit before the assert fails.
		for (int i = 0; i < 300 && !roseAfterLanding; i++)
		{
			TestWorld.Frames(1);
			fell |= ball.rigidbody.velocity.y < 0f;
			roseAfterLanding = fell && landings > 0 && ball.rigidbody.velocity.y > 0f;
		}
		Assert.True(roseAfterLanding);
		int heightAtFirstLanding = ball.BestHeight;
		TestWorld.Frames(150);
		Assert.True(ball.BestHeight > heightAtFirstLanding + 3);
		Assert.True(star);
		Assert.Equal(ball.BestHeight, height); // the listeners are told the best height
	}
}
