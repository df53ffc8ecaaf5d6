/*
 * Checks the main menu's notice badges: the shop badge tied to the diamonds-video wait, the inbox
 * badge driven by BadgeManager counts, and the missions notice that the challenges view clears.
 * Each test boots a fresh world, changes saved or live badge state, and reads the badge objects on
 * the MainMenuView at the top of the view stack. Restart shows which state survives a relaunch.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using StandIn;
using Xunit;

public class MenuNoticeTests
{
	[Fact]
	public void TheEndOfTheVideoWaitBadgesTheShopButtonUntilTheShopOpensOnSpecialsAndCloses()
	{
		TestWorld.Fresh();
		// a diamonds video was watched nearly an hour ago: the wait ends in a few seconds
		TactilePlayerPrefs.SetSecuredString("WatchVideoEarnDiamondsManagerLastVideoShown", DateTime.UtcNow.AddSeconds(4 - 3600).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("th-TH"); // a device on another calendar reads the same time
		// The culture is restored in finally even if Boot throws, so other tests run with the
		// original culture.
		try { TestWorld.Boot(); } finally { CultureInfo.CurrentCulture = culture; }
		MainMenuView menu = (MainMenuView)Director.ViewManager.TopView;
		Assert.True(Director.WatchVideoEarnDiamondsManager.IsTimerActive());
		// At most 4 seconds remain, printed as hh:mm:ss.
		Assert.Matches("^00:00:0[0-4]$", Director.WatchVideoEarnDiamondsManager.GetTimeLeftString());
		Assert.False(menu.badgeForShop.gameObject.activeSelf);
		Assert.False(menu.badgeForInbox.gameObject.activeSelf);
		// Frames run until the badge shows, giving up after 8 seconds of real time because the
		// wait follows the clock and not the frame count.
		for (Stopwatch wait = Stopwatch.StartNew(); !menu.badgeForShop.gameObject.activeSelf && wait.ElapsedMilliseconds < 8000; )
			TestWorld.Frames(1);
		Assert.True(menu.badgeForShop.gameObject.activeSelf);
		// Once the wait is over, the time-left string is empty.
		Assert.Equal("", Director.WatchVideoEarnDiamondsManager.GetTimeLeftString());

		TestWorld.Restart();
		TestWorld.Boot();
		menu = (MainMenuView)Director.ViewManager.TopView;
		// The badge is still shown after a relaunch.
		Assert.True(menu.badgeForShop.gameObject.activeSelf);
		Assert.True(UITap.TapNamed("ShopButton"));
		TestWorld.Frames(20);
		ShopViewController shop = (ShopViewController)Director.ViewManager.TopView;
		// The shop opens with its third tab active.
		Assert.True(shop.tabButtons[2].activeSprite.gameObject.activeSelf);
		Assert.True(UITap.TapNamed("ButtonBack"));
		TestWorld.Frames(20);
		Assert.False(menu.badgeForShop.gameObject.activeSelf);
		// Closing the shop clears the badge's stored amount as well as its picture.
		Assert.Equal(0, Director.BadgeManager.GetBadgeAmount(BadgeManager.WATCH_VIDEO_GET_DIAMONDS_BADGE));
	}

	[Fact]
	public void TheInboxBadgeFollowsItsCountAndUnknownBadgesAreZeroAndClearQuietly()
	{
		TestWorld.Fresh();
		TestWorld.Boot();
		MainMenuView menu = (MainMenuView)Director.ViewManager.TopView;
		int changes = 0;
		// Counts every BadgeStateChanged event from here on.
		Director.BadgeManager.BadgeStateChanged += delegate(string name, int amount) { changes++; };
		Director.BadgeManager.SetBadge(BadgeManager.INBOX_MESSAGES_BADGE, 2);
		Assert.True(menu.badgeForInbox.gameObject.activeSelf);
		Assert.False(menu.badgeForShop.gameObject.activeSelf);
		Director.BadgeManager.ClearBadge("no_such_badge");
		Assert.Equal(0, Director.BadgeManager.GetBadgeAmount("no_such_badge"));
		// Only the inbox change raised the event, so clearing an unknown badge raised none and it
		// still reads as 0.
		Assert.Equal(1, changes);

		TestWorld.Restart();
		TestWorld.Boot();
		// The count of 2 survives the relaunch.
		Assert.Equal(2, Director.BadgeManager.GetBadgeAmount(BadgeManager.INBOX_MESSAGES_BADGE));
		menu = (MainMenuView)Director.ViewManager.TopView;
		Assert.True(menu.badgeForInbox.gameObject.activeSelf);
		Director.BadgeManager.SetBadge(BadgeManager.INBOX_MESSAGES_BADGE, 0);
		// Setting the count to 0 hides the badge at once, with no frames run.
		Assert.False(menu.badgeForInbox.gameObject.activeSelf);
	}

	[Fact]
	public void TheChallengesViewClearsTheMissionsNoticeAndClosesBackToTheMenu()
	{
		TestWorld.Fresh();
		// The notice is marked new before the run, so opening the view is what resets it.
		Persistence.MissionsButtonNotificationStatus = Persistence.NotificationStatus.New;
		string output = TestWorld.Run("frames", "200", "tap", "MissionsButton", "frames", "10");
		Assert.Contains("ChallengesView: Title=\"Challenges\"", output);
		MissionsView missions = (MissionsView)Director.ViewManager.TopView;
		Assert.False(missions.backButton.gameObject.activeSelf);
		Assert.False(missions.nextButton.gameObject.activeSelf);
		// Opening the challenges view sets the missions notice back to None.
		Assert.Equal(Persistence.NotificationStatus.None, Persistence.MissionsButtonNotificationStatus);
		Assert.True(UITap.TapNamed("ButtonClose"));
		TestWorld.Frames(10);
		Assert.IsType<MainMenuView>(Director.ViewManager.TopView);
	}
}
