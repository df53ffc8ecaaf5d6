/*
 * Game tests that drive the whole program through TestWorld. Each test starts with TestWorld.Fresh
 * and feeds TestWorld.Run a script of commands (frames, tap, tilt, until). It then checks two
 * things: the text log that Run returns, and live objects reached through Director or
 * Object.FindObjectsOfType. The checks cover the continue offer and shop with no video available,
 * the More Games reply, the offline banner's placement and link, one-time analytics calls recorded
 * in static Calls lists, and hidden score rows. All of this state is static, so tests depend on
 * Fresh to start clean.
 */
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;

public class AdsAnalyticsTests
{
	/// <summary>
	/// The cast throws if the top view is not a MessageBox, so every use also checks that a box is
	/// the one showing.
	/// </summary>
	static MessageBox TopBox()
	{
		return (MessageBox)Director.ViewManager.TopView;
	}

	/// <summary>
	/// Matches by prefix, so a call logged with a value after its name still counts:
	/// "NewDesignEvent Run:00001:Coins 500" is found by that whole text or by any start of it.
	/// </summary>
	static int Count(List<string> calls, string call)
	{
		return calls.FindAll(delegate(string c) { return c.StartsWith(call); }).Count;
	}

	[Fact]
	public void WithoutVideosTheContinueAsksForDiamondsAndAWatchRowSaysThereIsNoVideo()
	{
		TestWorld.Fresh();
		// Falls out of level 1 until the continue view opens; with 10 gems and a cost of 5 the
		// paid row is shown and the free row stays hidden.
		string output = TestWorld.Run("frames", "200", "tap", "1", "frames", "30", "tap", "ButtonPlay", "tilt", "-1", "until", "ContinueNormalHUD", "frames", "2");
		Assert.Contains("ContinueNormalHUD: Gems=\"10\", Cost=\"5\"", output);
		ContinueNormalHUD hud = (ContinueNormalHUD)Director.ViewManager.TopView;
		Assert.True(hud.continueNormal.gameObject.activeSelf);
		Assert.False(hud.continueFree.gameObject.activeSelf);

		TestWorld.Restart();
		TestWorld.Run("frames", "200", "tap", "ShopButton", "frames", "20");
		// No cell on the shop page may offer a watch row of either kind.
		foreach (ShopItemCell shown in Object.FindObjectsOfType(typeof(ShopItemCell)))
			Assert.True(shown.ShopItem == null || (shown.ShopItem.Type != ShopItemType.WatchAd && shown.ShopItem.Type != ShopItemType.WatchAdWithCounter));
		// a watch row, as the shop adds it while a video is on offer, tapped when none is
		ShopViewController shop = (ShopViewController)Director.ViewManager.TopView;
		// There is no listed watch row to tap, so one is built from the prefab. Its buy button
		// becomes the event sender, so BuyButtonPressed handles it as that row.
		ShopItemCell cell = (ShopItemCell)Object.Instantiate(shop.storeItemWatchPrefab);
		cell.Initialize(Director.ConfigurationManager.Config.ShopDiamonds.Find(delegate(ShopItem i) { return i.Type == ShopItemType.WatchAdWithCounter; }));
		UIEvent tap = new UIEvent();
		tap.sender = cell.buyButton;
		// Kept so the check below proves that the failed watch neither charged nor granted
		// diamonds.
		int diamonds = Director.UserSettingsManager.Diamonds;
		shop.SendMessage("BuyButtonPressed", tap);
		TestWorld.Frames(20);
		Assert.Equal("No Video", TopBox().labelTitle.text);
		Assert.Equal("There is no video available right now. Please try again later.", TopBox().labelText.text);
		Assert.Equal(diamonds, Director.UserSettingsManager.Diamonds);
		// The failed watch must not start the watch timer either.
		Assert.False(Director.WatchVideoEarnDiamondsManager.IsTimerActive());
	}

	[Fact]
	public void MoreGamesShowsAProgressBoxThenSaysThereAreNone()
	{
		TestWorld.Fresh();
		// The progress box appears in the log first; after OK the message box closes and the main
		// menu is back on top.
		string output = TestWorld.Run("frames", "200", "tap", "MoreGamesButton", "frames", "20", "tap", "OkButton", "frames", "20");
		Assert.Contains("view opened: ProgressBoxView", output);
		Assert.Contains("MessageBoxView: Title=\"More Games\", Text=\"More games are not available right now. Please try again later.\"", output);
		Assert.IsType<MainMenuView>(Director.ViewManager.TopView);
	}

	[Fact]
	public void TheOfflineBannerSitsAtTheChosenEdgeAndOpensItsLinkOnlyWhileShown()
	{
		TestWorld.Fresh();
		// The object stays inactive while its fields are filled in, so the banner's scripts find
		// them set when it turns active.
		GameObject go = new GameObject("AdBanner");
		go.SetActive(false);
		AdBlockBannerController banner = go.AddComponent<AdBlockBannerController>();
		banner.view = go.AddComponent<View>();
		banner.view.size = new Vector2(320f, 50f);
		banner.bannerCamera = new GameObject("BannerCamera").AddComponent<Camera>();
		banner.offlineBanner = new GameObject("Offline");
		go.SetActive(true);

		// Asking for 100 on the bottom edge gives a 640x100 camera rect at y 0, leaves the view at
		// 320x50, and lets a tap open the link.
		banner.Initialize(100, false, true);
		Assert.Equal(new Rect(0f, 0f, 640f, 100f), banner.bannerCamera.pixelRect);
		Assert.Equal(new Vector2(320f, 50f), banner.view.size);
		go.SendMessage("BannerTapped", new UIEvent());
		Assert.StartsWith("http://app.appsflyer.com/", Engine.OpenedURL);

		// Cleared so that a link from the first tap cannot satisfy the null check after the
		// second.
		Engine.OpenedURL = null;
		// On the top edge the rect starts at 960 - 50 = 910 and the view widens to the full 640.
		// With the last argument false, a tap opens nothing.
		banner.Initialize(50, true, false);
		Assert.Equal(new Rect(0f, 910f, 640f, 50f), banner.bannerCamera.pixelRect);
		Assert.Equal(new Vector2(640f, 50f), banner.view.size);
		go.SendMessage("BannerTapped", new UIEvent());
		Assert.Null(Engine.OpenedURL);
	}

	[Fact]
	public void AnalyticsStartsOnceAndLogsButtonsOnceForTheFirstTapAndTheEndOfARun()
	{
		TestWorld.Fresh();
		// Cleared so that only this run's design events are counted.
		GameAnalyticsAndroid.Calls.Clear();
		TestWorld.Run("frames", "200", "tap", "ShopButton", "frames", "10", "tap", "ButtonBack", "frames", "10", "tap", "ShopButton", "frames", "10",
			"tap", "ButtonBack", "frames", "10", "tap", "1", "frames", "30", "tap", "ButtonPlay", "tilt", "-1", "until", "MapLevelResultView");
		Assert.Equal(1, Count(AppsFlyer.Calls, "trackAppLaunch"));
		Assert.Equal(1, Count(FlurryUtils.Calls, "Initialize"));
		List<string> events = GameAnalyticsAndroid.Calls;
		// The shop is opened twice, so Tapped is logged twice. FirstTapped is logged once, and its
		// sent flag is stored in TactilePlayerPrefs.
		Assert.Equal(2, Count(events, "NewDesignEvent Button:Tapped:ShopButton"));
		Assert.Equal(1, Count(events, "NewDesignEvent Button:FirstTapped:ShopButton"));
		Assert.True(TactilePlayerPrefs.GetBool("OneTimeEventSent_ShopButtonButtonFirstTapped", false));
		Assert.Equal(1, Count(events, "NewDesignEvent Level:001:Failed:Height"));
		Assert.Equal(1, Count(events, "NewDesignEvent Level:001:Failed:Death:Falling"));
		Assert.Equal(1, Count(events, "NewDesignEvent Run:00001:Coins 500"));
	}

	[Fact]
	public void WithNoScoresFromTheServerTheScoreListAndTheNumberOneMarkersStayHidden()
	{
		TestWorld.Fresh();
		TestWorld.Run("frames", "200", "tap", "1", "frames", "30");
		LevelScoreList list = (LevelScoreList)Object.FindObjectOfType(typeof(LevelScoreList));
		// NotEmpty keeps the checks below from passing on an empty list.
		Assert.NotEmpty(list.rows);
		Assert.All(list.rows, delegate(UILabel row) { Assert.False(row.gameObject.activeSelf); });
		Object[] dots = Object.FindObjectsOfType(typeof(MapLevelDotMainQuest));
		Assert.NotEmpty(dots);
		foreach (MapLevelDotMainQuest dot in dots)
			Assert.False(dot.numberOneRoot.activeSelf);
	}
}
