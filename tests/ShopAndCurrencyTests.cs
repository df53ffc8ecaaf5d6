/*
 * Scripted shop runs check the rows each tab prints, purchases with the starting 10 diamonds and
 * 500 coins, real-money items and the one-time follow reward. Real-money items pay out only while
 * StoreStandIn.AnswerPaid is set, and each test's assertions use analytics calls and opened web
 * pages as evidence of what happened. TestWorld.Restart afterwards confirms that balances,
 * ownership and hidden rows were saved. The Tap helper asserts that the named control was found
 * and then waits ten frames.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using StandIn;
using UnityEngine;
using Xunit;

public class ShopAndCurrencyTests
{
	[Fact]
	public void TheShopListsItsTabsWithPricesAndShowsMaxedLockedAndHiddenRows()
	{
		TestWorld.Fresh();
		// Magnet at 4 shows as Max with its buy button off, and Hide_FOLLOW_US set keeps the
		// Follow Us row out.
		PlayerPrefs.SetInt("Powerups.Magnet", 4);
		PlayerPrefs.SetInt("Hide_FOLLOW_US", 1);
		string output = TestWorld.Run("frames", "200", "tap", "ShopButton", "frames", "10", "tap", "DiamondsTab", "frames", "5",
			"tap", "SpecialsTab", "frames", "5", "tap", "ButtonBack@Shop", "frames", "10");
		Assert.Contains("ShopView: Title=\"Shop\", Splitter(Clone)=\"Coins\", Title=\"Bag of Coins\", Earn=\"+1000\", Cost=\"0.99 USD\", "
			+ "Title=\"Chest of Coins\", Earn=\"+6000\", Cost=\"4.99 USD\", Title=\"Double Coins\", Earn=\"+1\", Cost=\"2.99 USD\"\n", output);
		Assert.Contains("Splitter(Clone)=\"Diamonds\", Title=\"Pile of Diamonds\", Earn=\"+20\", Cost=\"1.99 USD\"", output);
		Assert.Contains("Title=\"Mystery Box\", Earn=\"+1\", Cost=\"1000\", Title=\"Super Mystery Box\", Earn=\"+1\", Cost=\"15\"", output);
		Assert.DoesNotContain("Watch a Video", output); // no video to show
		Assert.DoesNotContain("Follow Us", output);
		Assert.Contains("view closed: ShopView", output);

		// the watch-video badge opens the shop on the specials tab; closing it clears the badge
		Director.BadgeManager.SetBadge(BadgeManager.WATCH_VIDEO_GET_DIAMONDS_BADGE, 1);
		Tap("ShopButton");
		// Cells are keyed by item type so rows can be checked without relying on their order.
		Dictionary<ShopItemType, ShopItemCell> cells = new Dictionary<ShopItemType, ShopItemCell>();
		foreach (ShopItemCell cell in Director.ViewManager.TopView.GetComponentsInChildren<ShopItemCell>())
			cells[cell.ShopItem.Type] = cell;
		// Opened through the badge, the specials tab shows Lives while the coin rows are absent.
		Assert.True(cells.ContainsKey(ShopItemType.Lives));
		Assert.False(cells.ContainsKey(ShopItemType.BuyCoins));
		Assert.False(cells[ShopItemType.MagnetPowerup].buyButton.collider.enabled);
		Assert.Equal("Max", cells[ShopItemType.MagnetPowerup].cost.text);
		Assert.True(cells[ShopItemType.RocketPowerup].buyButton.collider.enabled);
		Assert.False(cells[ShopItemType.DoubleStarsPowerup].buyButton.collider.enabled); // needs 3 stars
		Assert.Equal("ui_btn_activated", cells[ShopItemType.DoubleStarsPowerup].buttonSprite.spriteName);
		Tap("ButtonBack");
		// Leaving the shop cleared the badge amount back to 0.
		Assert.Equal(0, Director.BadgeManager.GetBadgeAmount(BadgeManager.WATCH_VIDEO_GET_DIAMONDS_BADGE));
	}

	[Fact]
	public void BuyingWithDiamondsOrCoinsGivesTheGoodsAndAShortPurchaseGivesNothing()
	{
		TestWorld.Fresh();
		string output = TestWorld.Run("frames", "200", "tap", "ShopButton", "frames", "10", "tap", "SpecialsTab", "frames", "5",
			"tap", "BuyButton@Lives", "frames", "5", "tap", "BuyButton@Lives", "frames", "5", "tap", "BuyButton@Lives", "frames", "5",
			"tap", "BuyButton@Lives", "frames", "20", "tap", "BuyButton@Magnet Upgrade", "frames", "20",
			"tap", "BuyButton@Mystery Box", "frames", "5", "tap", "BuyButton@Rocket Upgrade", "frames", "20");
		// Each Lives buy costs 3 diamonds: 10, 7, 4, 1, and the fourth tap with 1 left is refused.
		Assert.Equal(1, Director.UserSettingsManager.Diamonds); // 10 - 3 x 3: the fourth is short
		Assert.Equal(20, Director.UserSettingsManager.Lives);
		Assert.Equal(200, Director.UserSettingsManager.Coins); // 500 - 300: the box and the rocket are short
		Assert.Equal(1, Director.UserSettingsManager.Powerups[PickupType.Magnet]);
		Assert.Equal(0, Director.UserSettingsManager.Powerups[PickupType.Rocket]);
		Assert.Contains("Subtitle(Clone)=\"20\"", output);
		// After one Magnet upgrade for 300, its row now asks 800.
		Assert.Contains("Title=\"Magnet Upgrade\", Earn=\"+1\", Cost=\"800\"", output);
		// The box costs 1000 and only 200 coins remain, so the box view never opens.
		Assert.DoesNotContain("MysteryBoxView", output);
		Assert.Equal(1, Regex.Matches(output, "view opened: ShopView").Count);

		TestWorld.Restart();
		// A default of -1 makes a missing key fail instead of reading as 0.
		Assert.Equal(200, PlayerPrefs.GetInt("Coins", -1));
		Assert.Equal(1, PlayerPrefs.GetInt("Diamonds", -1));
	}

	[Fact]
	public void RealMoneyItemsGiveNothingUnpaidAndTheirGoodsWhenPaid()
	{
		TestWorld.Fresh();
		// The analytics call log is static and collects across runs, so it is cleared before each
		// pass.
		GameAnalyticsAndroid.Calls.Clear();
		string[] buyAll = { "tap", "CoinsTab", "frames", "5", "tap", "BuyButton@Bag", "frames", "5", "tap", "BuyButton@Double", "frames", "5",
			"tap", "DiamondsTab", "frames", "5", "tap", "BuyButton@Pile", "frames", "5" };
		TestWorld.Run(MysteryBoxTests.Concat(new[] { "frames", "200", "tap", "ShopButton", "frames", "10" }, buyAll));
		// Unpaid pass: the balances stay at the starting 500 coins and 10 diamonds, and the
		// failure is logged.
		Assert.Equal(500, Director.UserSettingsManager.Coins);
		Assert.Equal(10, Director.UserSettingsManager.Diamonds);
		Assert.False(Director.UserSettingsManager.DoubleCoinsEnabled);
		Assert.Contains("NewDesignEvent PurchaseFailed:com.example.offlinegame.coins1", GameAnalyticsAndroid.Calls);

		TestWorld.Restart();
		GameAnalyticsAndroid.Calls.Clear();
		StoreStandIn.AnswerPaid = true;
		string output;
		try
		{
			output = TestWorld.Run(MysteryBoxTests.Concat(new[] { "frames", "200", "tap", "ShopButton", "frames", "10" }, buyAll,
				new[] { "tap", "CoinsTab", "frames", "5", "tap", "BuyButton@Double", "frames", "5" }));
		}
		finally
		{
			StoreStandIn.AnswerPaid = false;
		}
		// Paid pass: the Bag gives 500 + 1000 = 1500, the Pile gives 10 + 20 = 30, and Double
		// Coins becomes owned.
		Assert.Equal(1500, Director.UserSettingsManager.Coins);
		Assert.Equal(30, Director.UserSettingsManager.Diamonds);
		Assert.True(Director.UserSettingsManager.DoubleCoinsEnabled);
		Assert.Contains("NewDesignEvent PurchaseCompleted:com.example.offlinegame.coins1", GameAnalyticsAndroid.Calls);
		Assert.Contains("Title=\"Double Coins\", Earn=\"+1\", Cost=\"Owned\"", output);
		// The second Double tap finds the row Owned, so exactly one purchase begins.
		Assert.Single(GameAnalyticsAndroid.Calls, "NewDesignEvent PurchaseBegin:com.example.offlinegame.doublecoins"); // owned: no more buying

		TestWorld.Restart();
		// Ownership survives Restart and still shows on the row.
		Assert.Contains("Cost=\"Owned\"", TestWorld.Run("frames", "200", "tap", "ShopButton", "frames", "10"));
	}

	[Fact]
	public void FollowingUsGivesCoinsOnceAndTheRowGoesForGood()
	{
		TestWorld.Fresh();
		EtceteraAndroid.WebViews.Clear();
		string output = TestWorld.Run("frames", "200", "tap", "ShopButton", "frames", "10", "tap", "SpecialsTab", "frames", "5",
			"tap", "BuyButton@Follow", "frames", "5", "tap", "BuyButton@Follow", "frames", "5");
		Assert.Contains("> tap BuyButton@Follow: nothing there to tap", output);
		// The first Follow tap opens the page and gives 200 coins (500 to 700); the row is then
		// gone, so the second tap finds nothing.
		Assert.Equal(700, Director.UserSettingsManager.Coins);
		Assert.Equal(new[] { "http://example.com/offlinegame" }, EtceteraAndroid.WebViews.ToArray());

		TestWorld.Restart();
		// The row stays hidden after Restart, so the reward can't be taken twice.
		Assert.DoesNotContain("Follow Us", TestWorld.Run("frames", "200", "tap", "ShopButton", "frames", "10", "tap", "SpecialsTab", "frames", "5"));
	}

	static void Tap(string name)
	{
		Assert.True(UITap.TapNamed(name), name);
		TestWorld.Frames(10);
	}
}
