using Xunit;

public class StartTests
{
	[Fact]
	public void LoadsToTheMapThenPlaysALevelToItsResultAndTheNextRunSeesTheProgress()
	{
		TestWorld.Fresh();
		string first = TestWorld.Run("frames", "200", "tap", "1", "frames", "30", "tap", "ButtonPlay", "tilt", "0.3",
			"until", "MapLevelResultView", "frames", "30");
		Assert.Contains("loading 100%", first);
		Assert.Contains("view opened: MainMenuView", first);
		Assert.Contains("map: 1 | 2 locked", first);
		Assert.Contains("view opened: MapLevelStartNormalView", first);
		Assert.Contains("result: level 1 complete", first);
		Assert.Contains("view opened: MapLevelResultView", first);

		TestWorld.Restart();
		string second = TestWorld.Boot();
		Assert.Matches("map: 1 [123] stars \\| 2 \\| 3 locked", second);
	}
}
