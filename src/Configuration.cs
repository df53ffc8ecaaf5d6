using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shop contents, prices and rewards, set by the Configuration data file.
/// </summary>
public class Configuration : ScriptableObject
{
	public List<ShopItem> ShopCoins = new List<ShopItem>();
	public List<ShopItem> ShopDiamonds = new List<ShopItem>();
	public List<ShopItem> Specials = new List<ShopItem>();
	public List<BoostItem> BoostItems = new List<BoostItem>();

	public int[] RetryCosts;				// diamonds for the 1st, 2nd, ... continue
	public int[] PowerupUpgradePrices;		// coins for each power-up upgrade level

	public int StartCoins;
	public int StartDiamonds;
	public int StartLives;

	public int WatchVideoRewardCoins;
	public int WatchVideoRewardDiamonds;
	public int MinSecondsBetweenEarnDiamondsVideo;
	public int ShareRewardWhenLevelComplete;
	public string GooglePlusTrackUrl;

	public int GetRetryCostByretries(int retries)
	{
		return RetryCosts[Mathf.Clamp(retries, 0, RetryCosts.Length - 1)];
	}

	public BoostItem GetBoostItemFromType(BoostType type)
	{
		foreach (BoostItem item in BoostItems)
		{
			if (item.boost == type)
				return item;
		}
		return null;
	}
}
