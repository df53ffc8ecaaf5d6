/*
 * Builds, in the constructor, a USD product list and an identifier-to-item table from the coin,
 * diamond and special shop items that have a partial identifier. Purchase runs as a coroutine: it
 * waits on the store, logs the outcome to Analytics and, on success, credits the item to
 * UserSettingsManager according to its type.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The shop's real-money products, bought through the store. A paid purchase gives its coins,
/// diamonds or double coins.
/// </summary>
public class InAppPurchaseManager
{
	public event Action doubleCoinsPurchasedEvent;

	private IIAP store;
	private Dictionary<string, ShopItem> itemsByIdentifier = new Dictionary<string, ShopItem>();
	private List<InAppProduct> products = new List<InAppProduct>();

	internal InAppPurchaseManager(IIAP store, Configuration config)
	{
		this.store = store;
		AddProducts(config.ShopCoins);
		AddProducts(config.ShopDiamonds);
		AddProducts(config.Specials);
	}

	private void AddProducts(List<ShopItem> items)
	{
		foreach (ShopItem item in items)
		{
			if (string.IsNullOrEmpty(item.PartialIAPIdentifier))
				continue;
			// A repeated full identifier overwrites the table entry but adds a second product;
			// lookups by identifier return the first one.
			itemsByIdentifier[item.FullIAPIdentifier] = item;
			products.Add(new InAppProduct(item.FullIAPIdentifier, item.Price, "USD"));
		}
	}

	public InAppProduct GetProductForIdentifier(object identifier)
	{
		foreach (InAppProduct product in products)
		{
			if (product.Identifier == (string)identifier)
				return product;
		}
		return null;
	}

	public IEnumerator Purchase(InAppProduct product)
	{
		// Stays Failed unless the store callback reports Succeeded, so a purchase whose callback
		// never runs credits nothing.
		InAppPurchaseStatus status = InAppPurchaseStatus.Failed;
		object purchaseError = null;
		Analytics.LogPurchaseBegin(product.Identifier);
		yield return store.Purchase(product, delegate(object error, string transactionId, InAppPurchaseStatus s) { purchaseError = error; status = s; });
		if (status != InAppPurchaseStatus.Succeeded)
		{
			Analytics.LogPurchaseFailed(product.Identifier, purchaseError as string);
			yield break;
		}

		ShopItem item = itemsByIdentifier[product.Identifier];
		UserSettingsManager settings = Director.UserSettingsManager;
		if (item.Type == ShopItemType.DoubleCoins)
		{
			settings.DoubleCoinsEnabled = true;
			if (doubleCoinsPurchasedEvent != null)
				doubleCoinsPurchasedEvent();
		}
		else if (item.Type == ShopItemType.BuyDiamonds)
		{
			settings.Diamonds += item.Amount;
		}
		else
		{
			// Any type other than double coins or diamonds credits Amount as coins.
			settings.Coins += item.Amount;
		}
		Analytics.LogPurchaseCompleted(product.Identifier);
	}
}
