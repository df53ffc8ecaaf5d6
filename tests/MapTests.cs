/*
 * Drives start-up, the map screen and its menus end to end. Each test starts from a reset world,
 * through TestWorld.Fresh directly or through Saved, and runs a script of frames, taps, keys,
 * drags and tilts. It then checks the printed output and the live objects and settings. Saved and
 * Done build a prefs file from strings, so a test composes its save by joining entries. Find and
 * Count look objects up by type in the running scene, so assertions see only what the last run
 * left alive. Restart keeps the saved state, so the second half of a test can act as a later
 * launch.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using StandIn;
using Xunit;

// Start-up, the map and its menus.
public class MapTests
{
	// A fresh start whose saved prefs hold these int values, e.g. "\"Lives\": 1".
	internal static void Saved(string ints)
	{
		TestWorld.Fresh();
		// The extra ints go inside the "int" object after the two fixed keys, so the separating
		// comma is added only when there are extra entries. Saved("") yields {"int":
		// {"InitialLaunch": 0, "HasSeenTutorial": 1}}.
		File.WriteAllText(Engine.PlayerPrefsPath, "{\"int\": {\"InitialLaunch\": 0, \"HasSeenTutorial\": 1" + (ints.Length > 0 ? ", " : "") + ints + "}}");
	}

	// Levels 1..last complete with this many stars each (1-5 are main, rescue and side levels; 3-1 is 3001).
	internal static string Done(int stars, params int[] levels)
	{
		// Each level gives three keys with a fixed best score of 20000. Done(3, 1) gives
		// "MapLevel.1.bestScore": 20000, "MapLevel.1.stars": 3, "MapLevel.1.missionComplete": 1.
		// Several levels are joined with ", " so the result drops straight into Saved, and no
		// levels gives an empty string.
		return string.Join(", ", levels.Select(l => $"\"MapLevel.{l}.bestScore\": 20000, \"MapLevel.{l}.stars\": {stars}, \"MapLevel.{l}.missionComplete\": 1"));
	}

	/// <summary>
	/// Returns null when no object of T is in the scene, which tests use to show that a screen has
	/// been destroyed.
	/// </summary>
	internal static T Find<T>() where T : Object
	{
		return (T)Object.FindObjectOfType(typeof(T));
	}

	/// <summary>
	/// Counts the live objects of T, so a test can show that a view or background exists once and
	/// not twice.
	/// </summary>
	static int Count<T>() where T : Object
	{
		return Object.FindObjectsOfType(typeof(T)).Length;
	}

	[Fact]
	public void FirstLaunchShowsTheFirstTimeBarThenLaterLaunchesTheStoryPanels()
	{
		TestWorld.Fresh();
		// Boot returns the output of this first launch. The loading bar reaching 100% and the main
		// menu opening show that the first-time path ran to the end.
		string first = TestWorld.Boot();
		Assert.Contains("loading 100%", first);
		Assert.Contains("view opened: MainMenuView", first);
		// The first launch clears InitialLaunch, and that is what makes the next launch pick the
		// story panels over the first-time bar.
		Assert.False(Persistence.InitialLaunch);
		Assert.False(Game.Instance.gameObject.activeSelf);
		Assert.False(Game.Instance.gameHUD.gameObject.activeSelf || Game.Instance.player.gameObject.activeSelf);

		// Restart keeps the prefs the first launch wrote, so this boot counts as a later launch.
		TestWorld.Restart();
		// Only six frames run, so the loading screen is still up and its panels can be inspected.
		TestWorld.Run("frames", "6");
		LoadingController loading = Find<LoadingController>();
		Assert.True(loading.storyLoad.activeSelf);
		Assert.False(loading.firstTimeLoad.activeSelf);
		Assert.True(loading.storyLoadStories[0].activeSelf);
		Assert.False(loading.storyLoadStories[3].activeSelf);
		// After 200 more frames the loading screen has removed itself and exactly one main menu is
		// open.
		TestWorld.Frames(200);
		Assert.Null(Find<LoadingController>());
		Assert.Equal(1, Count<MainMenuView>());
	}

	[Fact]
	public void LoadingScreenButtonsStartTheGameOnlyOnce()
	{
		// The buttons' objects are never shown: here the load is stopped once the map exists (hiding the
		// loading screen ends its coroutine) and the buttons are pressed then.
		TestWorld.Fresh();
		// No frames are run past the start, so the loop below can step toward the map one frame at
		// a time.
		TestWorld.Run("frames", "0");
		LoadingController loading = Find<LoadingController>();
		// Waits until the map's singleton exists, the point at which the buttons are pressed.
		while (MapMenu.Instance == null)
			TestWorld.Frames(1);
		loading.gameObject.SetActive(false);
		// Turned back on so the button messages below reach the controller.
		loading.gameObject.SetActive(true);
		loading.SendMessage("DeveloperMenuPressed", new UIEvent());
		loading.SendMessage("StartPressed", new UIEvent());
		// StartPressed is sent twice. The single menu and background counted below show that the
		// second press starts nothing more.
		loading.SendMessage("StartPressed", new UIEvent());
		loading.SendMessage("MaybeLater", new UIEvent());
		loading.SendMessage("PlayWithFriends", new UIEvent());
		// After 30 frames the loading screen is gone, and the main menu and its background each
		// exist exactly once.
		TestWorld.Frames(30);
		Assert.Null(Find<LoadingController>());
		Assert.Equal(1, Count<MainMenuView>());
		Assert.Equal(1, Count<MenuBackground>());
	}

	[Fact]
	public void LazyCreationMakesEachSingletonOnce()
	{
		TestWorld.Fresh();
		Director.CreateInstanceIfMissing();
		Director director = Director.Instance;
		// A second call must find the existing Director and not build another, as Assert.Same and
		// the count of 1 below check.
		Director.CreateInstanceIfMissing();
		Game.CreateInstanceIfMissing();
		Game game = Game.Instance;
		Game.CreateInstanceIfMissing();
		Assert.Same(director, Director.Instance);
		Assert.Same(game, Game.Instance);
		Assert.Equal(1, Count<Director>());
		// Creating Game also gives it a HUD and a player, and Director's module cache is set by
		// this point.
		Assert.NotNull(game.gameHUD);
		Assert.NotNull(game.player);
		Assert.NotNull(Director.ModuleCache);
	}

	[Fact]
	public void MainMenuButtonsOpenTheirViewsAndBackAsksBeforeQuitting()
	{
		// Level 1 with 3 stars and level 2 with 2 make the menu's star total of 3 + 2 = 5.
		Saved(Done(3, 1) + ", " + Done(2, 2));
		// Escape is pressed while the weekly view is on top, and ButtonClose returns to the menu
		// before the remaining buttons are tapped in one run.
		string output = TestWorld.Run("frames", "200", "tap", "WeeklyButton", "frames", "10", "key", "Escape", "frames", "10", "tap", "ButtonClose", "frames", "10",
			"tap", "WeeklyHuntButton", "tap", "SettingsButton", "tap", "InboxButton", "tap", "MissionsButton", "tap", "DailyButton",
			"tap", "CostumesButton", "tap", "ShopButton", "frames", "10");
		Assert.Contains("MainMenuView: Stars=\"5\"", output);
		// Each button's view must have opened at some point in the output; their order is not
		// checked.
		foreach (string view in new string[] { "WeeklyView", "WeeklyHuntView", "SettingsView", "InboxView", "ChallengesView", "DailyChallengeView", "OutfitsView", "ShopView" })
			Assert.Contains("view opened: " + view, output);
		Assert.DoesNotContain("MessageBoxView", output); // Back is for the main menu only

		TestWorld.Restart();
		// Second run: Escape on the main menu asks to quit and Cancel dismisses the box. A second
		// Escape followed by OK then quits.
		output = TestWorld.Run("frames", "200", "key", "Escape", "frames", "20", "tap", "CancelButton", "frames", "10", "key", "Escape", "frames", "20", "tap", "OkButton", "frames", "10");
		Assert.Contains("MessageBoxView: Title=\"Quit Game\"", output);
		// The pattern requires the box to close right after the cancel tap, with the main menu
		// listed as the view beneath it.
		Assert.Matches("tap CancelButton\r?\nview closed: MessageBoxView\r?\n  MainMenuView", output);
		// Line endings are normalised so the check that quitting is the last thing printed holds
		// with either newline style.
		Assert.EndsWith("the game quit\n", output.Replace("\r", ""));
	}

	[Fact]
	public void DotsShowTheirStateAndSideAndRescueLevelsWaitForTheirStars()
	{
		// Levels 1 to 3 are done with zero stars each.
		Saved(Done(0, 1, 2, 3));
		// The taps on 3-1 and 4 open nothing, so only the tap on 2 opens a start view.
		string output = TestWorld.Run("frames", "200", "tap", "3-1", "frames", "20", "tap", "4", "frames", "20", "tap", "2", "frames", "20");
		Assert.Contains("map: 1 3 stars | 2 3 stars | 3 3 stars | 3-1 | 4 | 5 locked | 6 locked | gate 1 locked 0/3 keys", output);
		// The taps must follow one another with no view opened in between, and the first view to
		// open comes after the tap on 2.
		Assert.Matches("tap 3-1\r?\n> tap 4\r?\n> tap 2\r?\nview opened: MapLevelStartNormalView", output);
		MapLevelDotRescueGate rescue = Find<MapLevelDotRescueGate>();
		// With no stars earned, the rescue lacks all 5 it needs, and its requirement label shows
		// that number.
		Assert.Equal(5, rescue.GetMissingStars());
		Assert.True(rescue.starRequirementRoot.activeSelf);
		Assert.Equal("5", rescue.label.text);
		Assert.True(Find<MapLevelDotMainQuest>().GetMapLevelState().missionComplete);

		// One star on each of levels 1 to 3 gives 3, so the rescue now lacks 5 - 3 = 2.
		Saved(Done(1, 1, 2, 3));
		output = TestWorld.Run("frames", "200", "tap", "3-1", "frames", "20");
		Assert.Contains("MapLevelStartNormalView: Title=\"Level 3-1\", Objective=\"Free the caged friend\", Label=\"Play\"", output);
		Assert.Equal(2, Find<MapLevelDotRescueGate>().GetMissingStars());
	}

	[Fact]
	public void TheGateOpensWithThreeKeysBoughtWithDiamondsAndLetsLevel6Play()
	{
		// Levels 1 to 5 are complete, which is what the gate's info view needs before it opens.
		string five = Done(1, 1, 2, 3, 4, 5);
		Saved(five + ", \"Diamonds\": 10");
		// With 10 diamonds, asking friends shows nothing when not signed in, and Unlock now sends
		// the player to the shop. The views are then backed out of and level 6 is tapped.
		string output = TestWorld.Run("frames", "200", "tap", "Gate", "frames", "20", "tap", "ButtonAskFriends", "frames", "10",
			"tap", "ButtonUnlockNow", "frames", "20", "tap", "ButtonBack", "frames", "20", "tap", "Close", "frames", "20", "tap", "6", "frames", "20");
		Assert.Contains("| 6 locked | gate 1 0/3 keys", output);
		Assert.DoesNotContain("FacebookAskForKeysView", output); // not signed in
		Assert.Contains("view opened: ShopView", output); // too few diamonds
		Assert.Equal(0, Director.UserSettingsManager.Keys);
		Assert.Equal(10, Director.UserSettingsManager.Diamonds);
		// Only the output after the tap on 6 is searched, so Play labels printed earlier in the
		// run don't count.
		Assert.DoesNotContain("Label=\"Play\"", output.Substring(output.IndexOf("> tap 6")));

		// With 30 diamonds, unlocking buys the three keys and leaves 5, so the keys cost 30 - 5 =
		// 25.
		Saved(five + ", \"Diamonds\": 30");
		output = TestWorld.Run("frames", "200", "tap", "Gate", "frames", "20", "tap", "ButtonUnlockNow", "frames", "20", "tap", "6", "frames", "20");
		Assert.Contains("view closed: MapGateInfoView", output);
		Assert.Contains("| 6 | gate 1 3/3 keys", output);
		Assert.Contains("MapLevelStartNormalView: Title=\"Level 6\", Objective=\"Climb 60 m\", Label=\"Play\"", output);
		Assert.Equal(3, Director.UserSettingsManager.Keys);
		Assert.Equal(5, Director.UserSettingsManager.Diamonds);
		// An opened gate has its walls hidden.
		Assert.False(Find<MapGate>().walls.activeSelf);

		// An empty save has no levels done.
		Saved("");
		output = TestWorld.Run("frames", "200", "tap", "Gate", "frames", "20");
		Assert.DoesNotContain("MapGateInfoView", output); // locked until level 5 is done
	}

	[Fact]
	public void TheStartViewPlaysOnlyAnUnlockedCharacterAndOnlyWithLives()
	{
		Saved("\"Lives\": 1");
		// ButtonRight moves the character slider away from the starting outfit, and pressing Play
		// must then leave the start view on top.
		TestWorld.Run("frames", "200", "tap", "1", "frames", "20", "tap", "ButtonRight", "frames", "20", "tap", "ButtonPlay", "frames", "20");
		MapLevelStartNormalView start = Find<MapLevelStartNormalView>();
		Assert.Equal("Surfer", start.characterSelection.GetInstance<CharacterSlider>().CurrentItem.Outfit.ID);
		Assert.Equal("ui_btn_hires_activated", start.playButtonSprite.spriteName);
		Assert.Same(start, Director.ViewManager.TopView);

		Saved("\"Lives\": 1");
		// Back on the first character, the level is played with a constant tilt until the continue
		// screen. The offer is declined, the level fails, and the run then retries and presses
		// Play.
		string output = TestWorld.Run("frames", "200", "tap", "1", "frames", "20", "tap", "ButtonRight", "frames", "20", "tap", "ButtonLeft", "frames", "20", "tap", "ButtonPlay", "tilt", "-1", "until", "ContinueNormalHUD", "tap", "NoThanks",
			"until", "MapLevelResultView", "frames", "60", "tap", "ButtonRetry", "frames", "30", "tap", "ButtonPlay", "frames", "20", "tap", "ButtonClose", "frames", "20");
		Assert.Contains("result: level 1 failed", output);
		// The failed level used up the only life. Retry therefore reopens the start view, Play
		// brings up the no-lives view, and closing that returns to the start view.
		Assert.Equal(0, Director.UserSettingsManager.Lives);
		Assert.Matches("tap ButtonRetry\r?\nview closed: MapLevelResultView\r?\nview opened: MapLevelStartNormalView", output);
		Assert.Contains("view opened: NoLivesLeftView", output);
		Assert.IsType<MapLevelStartNormalView>(Director.ViewManager.TopView);
		Assert.Equal("skin_mo", Director.UserSettingsManager.SkinAccessoryItemID);
	}

	[Fact]
	public void BoostsAreBoughtOnceWithTheirCurrencyAndCarriedIntoTheLevel()
	{
		// 350 coins and 2 diamonds are enough for the 300-coin boost but not the 3-diamond one.
		Saved("\"Coins\": 350, \"Diamonds\": 2");
		// Extra is tapped twice, but only one charge is made, since 350 - 300 = 50 coins are left.
		string output = TestWorld.Run("frames", "200", "tap", "1", "frames", "20", "tap", "ButtonBoostInfo", "frames", "10", "tap", "ButtonClose", "frames", "10",
			"tap", "BoostButton@Extra", "frames", "10", "tap", "BoostButton@Extra", "frames", "10", "tap", "BoostButton@Help", "frames", "10", "tap", "ButtonBack", "frames", "10",
			"tap", "ButtonPlay", "frames", "90");
		Assert.Contains("BoostsInfoView: Title=\"Boosts\", Title=\"Extra Time\", Description=\"Start the level with extra time on the clock.\", Title=\"Help Trail\"", output);
		Assert.Contains("MapLevelStartNormalView: Title=\"Level 1\", Objective=\"Climb 40 m\", Label=\"Play\", Title=\"Extra Time\", Price=\"300\", Selected=\"Selected\", Title=\"Help Trail\", Price=\"3\"\n", output.Replace("\r", ""));
		Assert.Contains("view opened: ShopView", output); // 3 diamonds for the help trail, 2 saved
		Assert.Equal(50, Director.UserSettingsManager.Coins);
		Assert.Equal(2, Director.UserSettingsManager.Diamonds);
		// Only the bought boost reaches the level, and its session starts with FreezeTimeLeft at
		// 15.
		Assert.Equal(new BoostType[] { BoostType.ExtraTime }, Game.Instance.ActiveBoosts);
		Assert.Equal(15f, Game.Instance.ActiveMapLevelSession.FreezeTimeLeft);

		Saved("");
		// On an empty save, level 1's start view is backed out of and level 2's is opened before
		// its boost info.
		output = TestWorld.Run("frames", "200", "tap", "1", "frames", "20", "tap", "ButtonBack", "frames", "20", "tap", "2", "frames", "20", "tap", "ButtonBoostInfo", "frames", "10");
		Assert.Contains("MapLevelStartNormalView: Title=\"Level 2\", Objective=\"Collect 25 stars\", Title=\"Extra Time\", Price=\"300\"\n", output.Replace("\r", ""));
		BoostInfoView info = Find<BoostInfoView>();
		// Only the first info cell is shown for level 2.
		Assert.True(info.cells[0].gameObject.activeSelf);
		Assert.False(info.cells[1].gameObject.activeSelf || info.cells[2].gameObject.activeSelf);
		Assert.False(Find<BoostButtonsRow>().boostButtons[2].gameObject.activeSelf); // no video to watch for a free boost
	}

	[Fact]
	public void TheMapScrollsBetweenItsPagesLoadingOnlyTheShownOnes()
	{
		TestWorld.Fresh();
		TestWorld.Run("frames", "200", "drag", "Map", "-600", "0", "frames", "120"); // a fling to the left
		MapSegment[] pages = MapMenu.Instance.GetComponentsInChildren<MapSegment>(true);
		// The map camera's orthographic size is compared to 3 decimal places.
		Assert.Equal(2.4f, MapMenu.Instance.GetComponentInChildren<Camera>().orthographicSize, 3);
		Assert.False(pages[0].gameObject.activeSelf);
		Assert.True(pages[1].gameObject.activeSelf);
		// The hidden page has no material on its quad, so only shown pages hold their texture.
		Assert.Null(pages[0].textureQuad.renderer.material);
		Assert.Equal(-3.2f - 1.6f, MapMenu.Instance.panel.ScrollRoot.localPosition.x, 1); // held at the right end
		Assert.True(Find<MapLevelDotMainQuest>().transform.position.x < MapMenu.Instance.transform.position.x - 1.6f); // the dots went along

		// Scrolling back to zero swaps which page is active and loads the first page's texture.
		MapMenu.Instance.panel.SetScroll(Vector2.zero);
		Assert.True(pages[0].gameObject.activeSelf);
		Assert.False(pages[1].gameObject.activeSelf);
		Assert.NotNull(pages[0].textureQuad.renderer.material.mainTexture);

		// pulled past its left end and then pressed, it still goes back to that end
		TestWorld.Fresh();
		TestWorld.Run("frames", "200", "drag", "Map", "600", "0");
		// Pressing and releasing stops the drag, and the 60 frames let the panel settle.
		UITap.Press(MapMenu.Instance.panel.gameObject);
		UITap.Release(MapMenu.Instance.panel.gameObject);
		TestWorld.Frames(60);
		// -1.6 is the left end, compared with -3.2 - 1.6 = -4.8 at the right end.
		Assert.Equal(-1.6f, MapMenu.Instance.panel.ScrollRoot.localPosition.x, 1);
	}

	[Fact]
	public void MenuChromeFollowsTheTopViewAndItsTopBarBuysOnePackAtATimeAndCountsTheCurrencies()
	{
		Saved("\"Lives\": 3");
		TestWorld.Run("frames", "200");
		MenuBackground chrome = Find<MenuBackground>();
		MenuBackgroundTopBar bar = Find<MenuBackgroundTopBar>();
		CurrencyAndLevelBar counts = bar.GetComponent<CurrencyAndLevelBar>();
		Assert.True(chrome.topBar.gameObject.activeSelf);
		Assert.False(bar.LivesButton.activeSelf); // no bars over the main menu
		Assert.Equal("3", counts.labelLives.text);
		// A fresh save shows 500 coins.
		Assert.Equal("500", counts.labelCurrency.text);
		Assert.False(Find<MapAvatar>().portrait.progress.activeSelf); // not signed in: no portrait loads

		UITap.TapNamed("ShopButton");
		TestWorld.Frames(20);
		Assert.True(bar.LivesButton.activeSelf);
		// With the shop on top, the blurred background is fully opaque.
		Assert.Equal(1f, chrome.blurredBackground.color.a);

		// The recorded analytics calls are cleared, so only this purchase's events are compared.
		GameAnalyticsAndroid.Calls.Clear();
		UITap.TapNamed("CoinsButton");
		UITap.TapNamed("CoinsButton"); // still buying: ignored
		TestWorld.Frames(5);
		// The store answers as unpaid, so the begin event is followed by a failure event and the
		// coins stay at 500.
		Assert.Equal(new[] { "NewDesignEvent PurchaseBegin:com.example.offlinegame.coins1", "NewDesignEvent PurchaseFailed:com.example.offlinegame.coins1" },
			GameAnalyticsAndroid.Calls.ToArray());
		Assert.Equal(500, Director.UserSettingsManager.Coins);
		// Paid answers are turned on only for the diamonds purchase and turned off in finally, so
		// later purchases are answered as unpaid again even if a step throws.
		StoreStandIn.AnswerPaid = true;
		try
		{
			UITap.TapNamed("GemsButton");
			TestWorld.Frames(5);
		}
		finally
		{
			StoreStandIn.AnswerPaid = false;
		}
		// The pack adds 30 diamonds at once, while the label is still counting toward that total.
		Assert.Equal(30, Director.UserSettingsManager.Diamonds);
		Assert.InRange(int.Parse(counts.labelGems.text), 11, 29); // counting up
		TestWorld.Frames(15);
		Assert.Equal("30", counts.labelGems.text);
		counts.labelCurrency.text = "lots"; // not a number: counts from 0
		Director.UserSettingsManager.Coins = 100;
		TestWorld.Frames(3);
		// Counting from 0 toward 100, the label is somewhere between 1 and 99 three frames later.
		Assert.InRange(int.Parse(counts.labelCurrency.text), 1, 99);

		UITap.TapNamed("LivesButton");
		TestWorld.Frames(20);
		// Even with 3 lives, the lives button opens the no-lives view.
		Assert.IsType<NoLivesLeftView>(Director.ViewManager.TopView);
		UITap.TapNamed("LivesButton");
		TestWorld.Frames(20);
		// A second tap does not stack a second no-lives view.
		Assert.Single(Object.FindObjectsOfType(typeof(NoLivesLeftView)));

		UITap.TapNamed("ButtonClose");
		UITap.TapNamed("ButtonBack");
		UITap.TapNamed("1");
		TestWorld.Frames(20);
		UITap.TapNamed("ButtonPlay");
		TestWorld.Frames(60);
		// Once a level is playing, the menu background is destroyed and the in-game background
		// takes its place, hidden.
		Assert.Null(Find<MenuBackground>());
		MenuBackgroundInGame inGame = Find<MenuBackgroundInGame>();
		Assert.False(inGame.IsVisible);
		// Showing the missions view as a modal overlay makes the in-game background visible.
		FiberCtrl.Pool.Run(Director.ViewManager.ShowModalOverlayCr("UI/ChallengesView"));
		TestWorld.Frames(10);
		Assert.True(inGame.IsVisible);
		// enabled again, it starts hidden: the missions view fades its background in
		inGame.gameObject.SetActiveRecursively(false);
		inGame.gameObject.SetActiveRecursively(true);
		FiberCtrl.Pool.Run(Director.ViewManager.ShowModalOverlayCr("UI/ChallengesView"));
		TestWorld.Frames(10);
		Assert.True(inGame.blurredBackground.gameObject.activeSelf);
	}
}
