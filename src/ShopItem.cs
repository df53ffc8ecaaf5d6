/*
 * Describes one shop entry and derives display strings from it: a title and subtitle translated
 * from the "Shop" table, and a price that prefers the store's product price when the item has an
 * IAP identifier. GetBoostableItem and GetPowerup map two separate sets of ShopItemType values
 * onto the same PickupType values, so an item is a boost of a pickup, a power-up of one, or
 * neither.
 */
using System;

/// <summary>
/// One row of the shop, set by the Configuration data file.
/// </summary>
[Serializable]
public class ShopItem
{
	public const string IAP_PREFIX = "com.example.offlinegame.";

	public ShopItemType Type;
	public string TitleKey;
	public string SubtitleKey;
	public string Icon;
	public bool IsAvailable = true;

	public int CoinPrice;
	public int DiamondPrice;
	public int Amount;

	public string PartialIAPIdentifier;	// set for items sold for real money
	public float Price;					// store price of those, in dollars

	public int StarsToUnlock;			// power-ups: stars needed on the map before they can be bought

	public string NormalUrl;
	public string AppUrl;

	public string FullIAPIdentifier
	{
		get { return IAP_PREFIX + PartialIAPIdentifier; }
	}

	public string TitleTranslate
	{
		get { return Language.Get(TitleKey, "Shop"); }
	}

	public string SubtitleTranslate
	{
		get { return string.IsNullOrEmpty(SubtitleKey) ? string.Empty : Language.Get(SubtitleKey, "Shop"); }
	}

	public string FormattedPricePreferIAP
	{
		get
		{
			// The store price is used only when the product is found. Otherwise it falls back to
			// the coin price, or to the diamond price when CoinPrice is 0 or less, so an item with
			// neither price prints "0".
			if (!string.IsNullOrEmpty(PartialIAPIdentifier))
			{
				InAppProduct product = Director.InAppPurchaseManager.GetProductForIdentifier(FullIAPIdentifier);
				if (product != null)
					return string.Format("{0:0.00} {1}", product.TactileInfo.Price, product.TactileInfo.CurrencyCode);
			}
			return (CoinPrice > 0 ? CoinPrice : DiamondPrice).ToString();
		}
	}

	public bool IsBoostableItem
	{
		get { PickupType type; return GetBoostableItem(out type); }
	}

	public bool IsPowerupItem
	{
		get { PickupType type; return GetPowerup(out type); }
	}

	public bool IsPowerupUnlocked()
	{
		// A StarsToUnlock of 0 or less counts as always unlocked.
		return Director.MapLevelDatabase.GetTotalStars() >= StarsToUnlock;
	}

	public bool GetBoostableItem(out PickupType type)
	{
		switch (Type)
		{
			case ShopItemType.Magnet: type = PickupType.Magnet; return true;
			case ShopItemType.Rocket: type = PickupType.Rocket; return true;
			case ShopItemType.DoubleStars: type = PickupType.DoubleStars; return true;
			case ShopItemType.AllBouncers: type = PickupType.AllBouncers; return true;
			case ShopItemType.Drifter: type = PickupType.Drifter; return true;
		}
		type = PickupType.None;
		return false;
	}

	public bool GetPowerup(out PickupType type)
	{
		switch (Type)
		{
			case ShopItemType.MagnetPowerup: type = PickupType.Magnet; return true;
			case ShopItemType.RocketPowerup: type = PickupType.Rocket; return true;
			case ShopItemType.DoubleStarsPowerup: type = PickupType.DoubleStars; return true;
			// Here the power-up names differ from the pickup names: MushroomPowerup maps to
			// AllBouncers and BubblePowerup to Drifter.
			case ShopItemType.MushroomPowerup: type = PickupType.AllBouncers; return true;
			case ShopItemType.BubblePowerup: type = PickupType.Drifter; return true;
		}
		type = PickupType.None;
		return false;
	}
}
