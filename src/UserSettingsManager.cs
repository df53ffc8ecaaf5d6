/*
 * Keeps the player's progress in PlayerPrefs. Coins, diamonds and lives are read once in the
 * constructor and cached in fields. They are written back through Set, which raises the matching
 * event. Every other value, including those in the Boosts, Powerups and Public helpers, goes
 * straight to PlayerPrefs on each get and set and raises no event. Boosts and Powerups build their
 * keys from the PickupType name, so each saved key depends on the enum member's name.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's currencies, lives, owned boosts, power-up levels and outfit, saved in PlayerPrefs.
/// </summary>
public class UserSettingsManager
{
	public event Action<UserSettingsManager> CoinsChanged;
	public event Action<UserSettingsManager> DiamondsChanged;
	public event Action<UserSettingsManager> LivesChanged;

	public Boosts Boosts { get; private set; }
	public Powerups Powerups { get; private set; }
	public Public Public { get; private set; }

	public UserSettingsManager(Configuration config)
	{
		Boosts = new Boosts();
		Powerups = new Powerups(config.PowerupUpgradePrices);
		Public = new Public();
		// The config start values apply only when nothing has been saved under that key yet.
		coins = PlayerPrefs.GetInt("Coins", config.StartCoins);
		diamonds = PlayerPrefs.GetInt("Diamonds", config.StartDiamonds);
		lives = PlayerPrefs.GetInt("Lives", config.StartLives);
	}

	private int coins;
	public int Coins
	{
		get { return coins; }
		set { Set("Coins", ref coins, value, CoinsChanged); }
	}

	private int diamonds;
	public int Diamonds
	{
		get { return diamonds; }
		set { Set("Diamonds", ref diamonds, value, DiamondsChanged); }
	}

	private int lives;
	public int Lives
	{
		get { return lives; }
		set { Set("Lives", ref lives, value, LivesChanged); }
	}

	public int Keys
	{
		get { return PlayerPrefs.GetInt("Keys", 0); }
		set { PlayerPrefs.SetInt("Keys", value); }
	}

	public bool DoubleCoinsEnabled
	{
		get { return PlayerPrefs.GetInt("DoubleCoins", 0) != 0; }
		set { PlayerPrefs.SetInt("DoubleCoins", value ? 1 : 0); }
	}

	/// <summary>
	/// The value is stored as an int, so any fraction is truncated: setting 2.7 saves 2.
	/// </summary>
	public float SessionsPlayed
	{
		get { return PlayerPrefs.GetInt("SessionsPlayed", 0); }
		set { PlayerPrefs.SetInt("SessionsPlayed", (int)value); }
	}

	public int TotalMetersTravelled
	{
		get { return PlayerPrefs.GetInt("TotalMetersTravelled", 0); }
		set { PlayerPrefs.SetInt("TotalMetersTravelled", value); }
	}

	public string SkinAccessoryItemID { get { return Public.SkinAccessoryItemID; } }
	public string TopAccessoryItemID { get { return Public.TopAccessoryItemID; } }
	public string FrontAccessoryItemID { get { return Public.FrontAccessoryItemID; } }

	public void SetWholeOutfit(OutfitDatabase.OutfitPreset preset)
	{
		// An empty slot is saved as an empty string, the same value the Public getters return when
		// nothing was saved.
		Public.SkinAccessoryItemID = preset.skin != null ? preset.skin.ID : string.Empty;
		Public.TopAccessoryItemID = preset.top != null ? preset.top.ID : string.Empty;
		Public.FrontAccessoryItemID = preset.front != null ? preset.front.ID : string.Empty;
	}

	/// <summary>
	/// An equal value returns early, with no write and no event. The field and PlayerPrefs are
	/// updated before listeners run, so a handler that reads Coins sees the new amount.
	/// </summary>
	private void Set(string key, ref int field, int value, Action<UserSettingsManager> changed)
	{
		if (field == value)
			return;
		field = value;
		PlayerPrefs.SetInt(key, value);
		if (changed != null)
			changed(this);
	}
}

/// <summary>
/// Boosts owned, by pickup type.
/// </summary>
public class Boosts
{
	public int this[PickupType type]
	{
		// The key is "Boosts." plus the enum name, for example "Boosts.Rocket".
		get { return PlayerPrefs.GetInt("Boosts." + type, 0); }
		set { PlayerPrefs.SetInt("Boosts." + type, value); }
	}
}

/// <summary>
/// Upgrade level of each power-up; level 0 is the power-up as it comes.
/// </summary>
public class Powerups
{
	private int[] upgradePrices;

	public Powerups(int[] upgradePrices)
	{
		this.upgradePrices = upgradePrices;
	}

	public int this[PickupType type]
	{
		get { return PlayerPrefs.GetInt("Powerups." + type, 0); }
		set { PlayerPrefs.SetInt("Powerups." + type, value); }
	}

	public int GetModifierLevel(PickupType type)
	{
		return this[type];
	}

	// 0 when the power-up is fully upgraded
	public int GetNextUpgradePrice(PickupType type)
	{
		int level = this[type];
		// upgradePrices[level] is the price of the next level. With prices {100, 250}, level 0
		// gives 100, level 1 gives 250, and level 2 or above gives 0.
		return level < upgradePrices.Length ? upgradePrices[level] : 0;
	}
}

/// <summary>
/// The settings others may see: the outfit the player wears.
/// </summary>
public class Public
{
	public string SkinAccessoryItemID
	{
		get { return PlayerPrefs.GetString("Outfit.Skin", string.Empty); }
		set { PlayerPrefs.SetString("Outfit.Skin", value); }
	}

	public string TopAccessoryItemID
	{
		get { return PlayerPrefs.GetString("Outfit.Top", string.Empty); }
		set { PlayerPrefs.SetString("Outfit.Top", value); }
	}

	public string FrontAccessoryItemID
	{
		get { return PlayerPrefs.GetString("Outfit.Front", string.Empty); }
		set { PlayerPrefs.SetString("Outfit.Front", value); }
	}
}
