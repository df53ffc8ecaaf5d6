/// <summary>
/// What an outfit's special ability gives at each level, and what the next level costs.
/// Levels go from 1 to MAX_LEVEL; each level adds PERCENT_PER_LEVEL percent.
/// </summary>
public static class SpecialAbilities
{
	public class UpgradePrice
	{
		public int CoinPrice;
		public int DiamondPrice;
	}

	public const int MAX_LEVEL = 5;
	public const int PERCENT_PER_LEVEL = 10;

	// price to go from level i+1 to i+2: coins first, diamonds for the last levels
	private static readonly int[] coinPrices = { 500, 1500, 0, 0 };
	private static readonly int[] diamondPrices = { 0, 0, 10, 25 };

	public static string GetDescription(SpecialAbilityType ability)
	{
		return Language.Get("ABILITY_" + ability, "Outfits");
	}

	public static string GetCurrentModifierText(SpecialAbilityType ability, int level)
	{
		if (ability == SpecialAbilityType.None)
			return string.Empty;
		return "+" + (level * PERCENT_PER_LEVEL) + "%";
	}

	public static bool CanUpgrade(SpecialAbilityType ability, int level)
	{
		return ability != SpecialAbilityType.None && level < MAX_LEVEL;
	}

	public static UpgradePrice GetPriceForUpgrade(SpecialAbilityType ability, int level)
	{
		UpgradePrice price = new UpgradePrice();
		price.CoinPrice = coinPrices[level - 1];
		price.DiamondPrice = diamondPrices[level - 1];
		return price;
	}
}
