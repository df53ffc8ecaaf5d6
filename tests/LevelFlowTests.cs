/*
 * Each test seeds progress through MapTests.Saved and Done or through TestWorld.Fresh. It then
 * drives the start program with tap, tilt, frames and until words and reads the printed log. The
 * log holds view opened and closed lines, result lines and map lines, checked together with live
 * managers and PlayerPrefs. Last takes the final regex capture, so a value printed several times
 * is read from the latest result. TestWorld.Restart followed by Boot shows whether saved progress
 * is read back by a new run.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Playing a level from the map: start, death and continue, finish, restart, the result and sharing,
// and the texts, data and lookups they use.
public class LevelFlowTests
{
	static string Last(string output, string pattern)
	{
		// Fails the test when nothing matches, and otherwise returns group 1 of the last match.
		MatchCollection found = Regex.Matches(output, pattern);
		Assert.NotEmpty(found);
		return found[found.Count - 1].Groups[1].Value;
	}

	[Fact]
	public void ALevelOfAnotherThemeLoadsThatThemeAndTheNextForestLevelLoadsForestAgain()
	{
		// Seeds finished levels up to 5 with three keys before tapping level 6.
		MapTests.Saved(MapTests.Done(1, 1, 2, 3, 4, 5) + ", \"Keys\": 3");
		try
		{
			string output = TestWorld.Run("frames", "200", "tap", "6", "frames", "20", "tap", "ButtonPlay", "frames", "60");
			Assert.Contains("view opened: LavaCaveLoadingView", output);
			Assert.Equal("LavaCave", ThemeManager.ActiveTheme);
			Assert.Equal(6, Game.Instance.ActiveMapLevelSession.Level.id);
			Assert.True(Game.Instance.gameObject.activeSelf);
			Assert.NotNull(GameEssientials.MovingDeadlyTrigger);

			TestWorld.Restart();
			output = TestWorld.Run("frames", "200", "tap", "6", "frames", "20", "tap", "ButtonPlay", "tilt", "-1", "until", "ContinueNormalHUD", "tap", "NoThanks",
				"until", "MapLevelResultView", "frames", "60", "tap", "ButtonHome", "frames", "30", "tap", "1", "frames", "20", "tap", "ButtonPlay", "frames", "60");
			Assert.Contains("view opened: ForestLoadingView", output);
			Assert.Equal("Forest", ThemeManager.ActiveTheme);
			Assert.Equal(1, Game.Instance.ActiveMapLevelSession.Level.id);
			TestWorld.Restart();
			output = TestWorld.Run("frames", "200", "tap", "1", "frames", "20", "tap", "ButtonPlay", "frames", "60");
			// Level 1 right after a Forest start needs no loading view.
			Assert.DoesNotContain("LoadingView", output); // same theme: nothing to reload
		}
		finally
		{
			// Resets the theme to Forest even when an assert fails, so later tests start in the
			// same theme.
			ThemeManager.SetActiveTheme("Forest");
		}
	}

	[Fact]
	public void DeathOffersContinuesForDiamondsUntilTheyRunOutThenTheFailedLevelCostsALife()
	{
		TestWorld.Fresh();
		// The first continue costs 5 of 10 diamonds. The second asks 10 with only 5 left, so the
		// shop opens, and backing out and declining fails the level.
		string output = TestWorld.Run("frames", "200", "tap", "1", "frames", "20", "tap", "ButtonPlay", "tilt", "-1", "until", "ContinueNormalHUD", "frames", "10",
			"tap", "Continue", "frames", "30", "until", "ContinueNormalHUD", "frames", "10", "tap", "Continue", "frames", "20", "tap", "ButtonBack", "frames", "10",
			"tap", "NoThanks", "until", "MapLevelResultView", "frames", "60");
		Assert.Contains("ContinueNormalHUD: Gems=\"10\", Cost=\"5\"", output);
		Assert.Contains("ContinueNormalHUD: Gems=\"5\", Cost=\"10\"", output);
		Assert.Matches("tap Continue\r?\nview opened: ShopView", output); // 10 diamonds asked, 5 left
		Assert.Contains("result: level 1 failed, score 0, stars 0", output);
		Assert.Equal(5, Director.UserSettingsManager.Diamonds);
		// The failed level costs one life, 5 becoming 4.
		Assert.Equal(4, Director.UserSettingsManager.Lives);
		Assert.Contains("MapLevelResultView: Title=\"Level 1 - Try Again!\"", output);
		MapLevelResultView result = MapTests.Find<MapLevelResultView>();
		Assert.False(result.nextButton.activeSelf);
		Assert.False(result.stars[0].wobblePivot.gameObject.activeSelf);
		Assert.True(result.normalFailedPivot.activeSelf);
	}

	[Fact]
	public void AFinishedLevelSavesItsStarsAndItsResultLeadsToRetryNextOrHome()
	{
		TestWorld.Fresh();
		Random.seed = 1;
		// Completes level 1, retries and completes it again, goes next and back, then plays level
		// 1 a third time and claims.
		string output = TestWorld.Run("frames", "200", "tap", "1", "frames", "20", "tap", "ButtonPlay", "tilt", "0.3", "until", "MapLevelResultView", "frames", "90",
			"tap", "ButtonRetry", "frames", "20", "until", "MapLevelResultView", "frames", "90", "tap", "ButtonNext", "frames", "20", "tap", "ButtonBack", "frames", "20",
			"tap", "1", "frames", "20", "tap", "ButtonPlay", "until", "MapLevelResultView", "frames", "90", "tap", "ButtonClaim", "frames", "30");
		Assert.Equal(3, Regex.Matches(output, "result: level 1 complete").Count);
		int score = int.Parse(Last(output, "MapLevelResultView: Title=\"Level 1 Complete!\", Mission=\"Climb 40 m\", Score=\"(\\d+)\""));
		// The map line shows the stars GetStarsFromScore gives for the last score, with level 2
		// open next.
		Assert.Contains("map: 1 " + Director.MapLevelDatabase.GetMapLevelById(1).GetStarsFromScore(score) + " stars | 2 |", output);
		Assert.Contains("MapLevelStartNormalView: Title=\"Level 2\"", output);
		Assert.Matches("tap ButtonClaim\r?\nview closed: MapLevelResultView\r?\nview opened: MenuBackground\r?\nview opened: MainMenuView", output); // nobody to free here
		Assert.Equal(5, Director.UserSettingsManager.Lives);
		Assert.True(Director.MapLevelDatabase.GetMapLevelState(Director.MapLevelDatabase.GetMapLevelById(1)).missionComplete);
		TestWorld.Restart();
		Assert.Contains("map: 1 " + Director.MapLevelDatabase.GetMapLevelById(1).GetStarsFromScore(score) + " stars | 2 |", TestWorld.Boot()); // the next run sees it

		// A session fed events directly: 30 points, then 40 height completing the "Climb 40 m"
		// mission, after which the extra 50 points are not added.
		MapLevelSession session = new MapLevelSession(Director.MapLevelDatabase.GetMapLevelById(1));
		GameEventManager.Instance.ScoreIncreased(30);
		GameEventManager.Instance.HeightIncreased(40);
		GameEventManager.Instance.ScoreIncreased(50);
		session.Deactivate();
		Assert.True(session.IsMissionComplete);
		Assert.Equal(30, session.FullPoints); // the score is final once the mission is complete
	}

	[Fact]
	public void ARescueLevelFreesTheFriendToClaimAndTheMissionCompleteTotalIsTheResult()
	{
		MapTests.Saved(MapTests.Done(3, 1, 2, 3));
		Random.seed = 4;
		string output = TestWorld.Run("frames", "200", "tap", "4", "frames", "20", "tap", "ButtonPlay", "tilt", "0.3", "frames", "192", "tilt", "-0.6", "frames", "28", "tilt", "0",
			"frames", "30", "tilt", "0.6", "until", "MapLevelResultView", "frames", "90", "tap", "ButtonClaim", "frames", "30");
		Assert.Contains("result: level 4 complete", output);
		// The mission complete total and the last score printed must match; commas are allowed in
		// both.
		Assert.Equal(Last(output, "HUDMissionComplete: Text=\"Mission complete!\", Label=\"([\\d,]+)\""), Last(output, "Score=\"([\\d,]+)\""));
		Assert.True(Director.OutfitDatabase.IsPresetUnlockedByID("Ninja"));
		Assert.Contains("view opened: UnlockOutfitView", output);
	}

	[Fact]
	public void RestartingPlaysTheLevelAgainFromTheStartInTheSameSession()
	{
		TestWorld.Fresh();
		Random.seed = 1;
		TestWorld.Run("frames", "200", "tap", "1", "frames", "20", "tap", "ButtonPlay", "tilt", "0.3", "frames", "200");
		MapLevelSession session = Game.Instance.ActiveMapLevelSession;
		Assert.True(Player.Instance.BestHeight > 10);
		// GameToGame(null) restarts the level. A frame later the best height is 0 and the ball is
		// back at y ≈ 3, and the same session stays active while the ball climbs again.
		Director.Instance.GameToGame(null);
		TestWorld.Frames(1);
		Assert.Equal(0, Player.Instance.BestHeight);
		Assert.Equal(3f, Player.Instance.transform.position.y, 1);
		TestWorld.Frames(150);
		Assert.Same(session, Game.Instance.ActiveMapLevelSession);
		Assert.False(Player.Instance.IsDead);
		Assert.True(Player.Instance.BestHeight > 5);
	}

	[Fact]
	public void SharingTheResultTriesEachServiceAndHandsBackWhatWasShared()
	{
		TestWorld.Fresh();
		Random.seed = 1;
		string output = TestWorld.Run("frames", "200", "tap", "1", "frames", "20", "tap", "ButtonPlay", "tilt", "0.3", "until", "MapLevelResultView", "frames", "90",
			"tap", "ButtonShare", "frames", "20", "tap", "Facebook", "frames", "20", "tap", "OkButton", "frames", "20", "tap", "OkButton", "frames", "20",
			"tap", "Twitter", "frames", "10", "tap", "GooglePlus", "frames", "10", "tap", "Everyplay", "frames", "30", "tap", "ButtonClose", "frames", "20");
		// The score shown on the result view must reappear in the post message.
		string score = Last(output, "Score=\"(\\d+)\"");
		Assert.Contains("ShareView: Title=\"Share\", Facebook=\"Facebook\", Twitter=\"Twitter\", GooglePlus=\"Google+\", Everyplay=\"Everyplay\"", output);
		Assert.Contains("MessageBoxView: Title=\"Post to Facebook\", Text=\"I scored " + score + " points on level 1!\"", output);
		Assert.Contains("MessageBoxView: Title=\"Sharing Failed\", Text=\"You need to log in to Facebook to share.\"", output);
		Assert.Contains("view closed: ShareView", output);
		MapLevelResultView result = MapTests.Find<MapLevelResultView>();
		// Nothing was shared, so the result keeps the bottom pivot that still offers sharing.
		Assert.True(result.normalSuccessWithShareBottomPivot.activeSelf); // nothing was shared: every service is still offered
		Assert.False(result.normalSuccessNoEveryplayBottomPivot.activeSelf);
		Assert.False(ActivityManager.IgnoreNextOnResumeEventIfNoNewIntent); // Google+ handed back
	}

	[Fact]
	public void LocalizedKeysNameTheirSheetWithAColon()
	{
		TestWorld.Fresh();
		string output = TestWorld.Run("frames", "200", "tap", "ShopButton", "frames", "10");
		Assert.Contains("ShopView: Title=\"Shop\"", output);
		// Text after the first colon names a sheet and is ignored; an unknown key comes back as
		// the key alone.
		Assert.Equal("Play", NGUILocalization.Get("PLAY:Level_Start"));
		Assert.Equal("OK", NGUILocalization.Get("OK"));
		Assert.Equal("Cancel", NGUILocalization.Get("CANCEL:Message_Box:extra")); // only the key counts then
		Assert.Equal("NO_SUCH_KEY", NGUILocalization.Get("NO_SUCH_KEY:Menu"));
	}

	[Fact]
	public void DataClassesModulesAndSavedStateReadBack()
	{
		BoostItem item = new BoostItem();
		item.boost = BoostType.HelpTrail;
		item.Price = 3;
		item.IsHardCurrency = true;
		string json = JsonSerializer.Encode(item);
		// The enum is written by name.
		Assert.Contains("\"boost\":\"HelpTrail\"", json);
		BoostItem back = JsonSerializer.Decode<BoostItem>(json);
		Assert.Equal(BoostType.HelpTrail, back.boost);
		Assert.Equal(3, back.Price);
		Assert.True(back.IsHardCurrency);
		// An empty string decodes to null.
		Assert.Null(JsonSerializer.Decode<BoostItem>(""));

		MapTests.Saved("\"Lives\": 2, \"Coins\": 77, \"Keys\": 1");
		TestWorld.Boot();
		Assert.Equal(2, Director.UserSettingsManager.Lives);
		Assert.Equal(77, Director.UserSettingsManager.Coins);
		ModuleCache modules = Director.ModuleCache;
		Assert.Equal(3, modules.GetNumRanks());
		// Rank 2 and index 1 give 2001, and 2001 splits back into rank 2 and index 1.
		Assert.Equal(2001, modules.GetModuleIdentifier(2, 1));
		Assert.Equal(2, modules.GetModuleRankFromIdentifier(2001));
		Assert.Equal(1, modules.GetModuleIndexFromIdentifier(2001));
		Assert.Equal(4, modules.GetIdentifierForModuleScene("Level004"));
		Assert.Equal("Climb", modules.GetModuleName(1, 0));
		// Level006 has no module scene and gives -1, as does Level001 looked up at rank 1; a range
		// below zero gives no module.
		Assert.Equal(-1, modules.GetIdentifierForModuleScene("Level006"));
		Assert.False(modules.HasModuleScene("Level006"));
		Assert.Equal(-1, modules.GetIdentifierForModuleScene("Level001", 1));
		Assert.Null(modules.GetModuleContainingRange(-50f, -40f));
	}
}
