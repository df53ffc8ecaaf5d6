using System;
using System.Collections;
using System.Collections.Generic;

// Bundles bought with diamonds; the value is the price in diamonds.
public enum BuyOptionID
{
	Bundle25_1 = 25
}

/// <summary>
/// Spends coins and diamonds, or buys from the store. A purchase calls back with null when it went through,
/// otherwise with the reason. When the player has too little, the shop opens; the purchase goes through if
/// the player has enough once it closes.
/// </summary>
public static class BuyManager
{
	public static IEnumerator DoSoftCurrencyPurchase(int coins, Action<object> callback)
	{
		UserSettingsManager settings = Director.UserSettingsManager;
		if (settings.Coins < coins)
			yield return ShowShop();

		if (settings.Coins < coins)
		{
			callback("not enough coins");
			yield break;
		}
		settings.Coins -= coins;
		callback(null);
	}

	public static IEnumerator DoHardCurrencyPurchase(int diamonds, Action<object> callback)
	{
		UserSettingsManager settings = Director.UserSettingsManager;
		if (settings.Diamonds < diamonds)
			yield return ShowShop();

		if (settings.Diamonds < diamonds)
		{
			callback("not enough diamonds");
			yield break;
		}
		settings.Diamonds -= diamonds;
		callback(null);
	}

	// The player is short: the shop opens, unless it is what the player is buying in.
	private static IEnumerator ShowShop()
	{
		if (!(Director.ViewManager.TopView is ShopViewController))
			yield return Director.ViewManager.ShowModalOverlayCr("UI/ShopView");
	}

	public static IEnumerator DoHardCurrencyPurchase(BuyOptionID option, Action<object> callback)
	{
		return DoHardCurrencyPurchase((int)option, callback);
	}

	public static IEnumerator DoInAppPurchase(InAppProduct product)
	{
		if (product != null)
			yield return Director.InAppPurchaseManager.Purchase(product);
	}

	public static IEnumerator DoPurchaseCheapestCoinPack(Action done)
	{
		yield return DoInAppPurchase(CheapestPack(Director.ConfigurationManager.Config.ShopCoins, ShopItemType.BuyCoins));
		done();
	}

	public static IEnumerator DoPurchaseCheapestDiamondPack(Action done)
	{
		yield return DoInAppPurchase(CheapestPack(Director.ConfigurationManager.Config.ShopDiamonds, ShopItemType.BuyDiamonds));
		done();
	}

	private static InAppProduct CheapestPack(List<ShopItem> items, ShopItemType type)
	{
		ShopItem cheapest = null;
		foreach (ShopItem item in items)
		{
			if (item.Type == type && !string.IsNullOrEmpty(item.PartialIAPIdentifier) && (cheapest == null || item.Price < cheapest.Price))
				cheapest = item;
		}
		return cheapest != null ? Director.InAppPurchaseManager.GetProductForIdentifier(cheapest.FullIAPIdentifier) : null;
	}
}
