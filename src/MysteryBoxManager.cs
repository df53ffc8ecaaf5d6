/*
 * Counts pending mystery boxes, persisting the count as JSON, and draws a prize for each box
 * opened. Collecting a box changes only memory; EndSession or ClaimPendingBox write the state
 * back. Normal boxes first ask a prize sequence keyed by the lifetime opened count, kept in player
 * prefs. Otherwise a weighted lottery is built from uncollected outfit items and from coin,
 * diamond and life prizes, depending on the box type.
 */
using UnityEngine;

public class MysteryBoxManager
{
	private const string PREFS_NUM_BOXES = "MysteryBoxManager_numPrefs";

	public enum Rarity {
		NotInMysteryBoxes	= 0,
		Common				= 1,
		Uncommon			= 2,
		Rare				= 3,
		Epic				= 4
	}

	public enum BoxType {
		Normal,
		Gift,
		Super
	}

    /// <summary>
    /// Indexed by the Rarity enum's int value, so the entries must stay in enum order. A Rarity
    /// with no entry here makes RarityWeightedChance throw.
    /// </summary>
    private float[] RarityWeightedChanceTable = 
    {
        0, // NotInMysteryBoxes
        0.8f, // Common
        0.16f, // Uncommon
        0.04f, // Rare
        0.01f, // Epic
    };

    public MysteryBoxManager()
    {
        // A missing or undecodable state falls back to zero pending boxes.
        state = JsonSerializer.Decode<PersistableState>(Persistence.MysteryBoxManagerStateAsJSON);
        if (state == null)
            state = new PersistableState();
    }

	public void MysteryBoxCollected()
	{
		// Not saved here; the new count persists only after EndSession or a claim.
		state.pendingBoxes++;
	}

	public void EndSession()
	{
		SaveState();
	}

	public bool HasAny { get{ return state.pendingBoxes > 0; } }
	public int Count { get { return state.pendingBoxes; } }

	public void ClaimPendingBox()
	{
		// Claiming at zero does nothing, so the count never goes below zero.
		if (!HasAny) return;

		state.pendingBoxes--;
		SaveState();
	}

    public enum BoxPrizeType
    {
        OutfitItem,
        OutfitToken,
        BagOfCoins,
        Lives,
        Diamonds,
        Headstarts,
        LevelBoosts
    }

	[System.Serializable]
	public class BoxPrize
	{
		public BoxPrizeType prizeType;
		public string outfitID;
		public string title;
		public int amount;

		public string FormattedTitle {
			// title is a format string: "{0} Coins" with amount 250 gives "250 Coins", and titles
			// without {0} come back unchanged.
			get { return string.Format(title, amount); }
		}
	}

	public BoxPrize GetPrizeFromMysteryBox(BoxType boxType)
	{
        if (boxType == BoxType.Normal)
        {
            // Prize Sequence
            NumMysteryBoxesOpened++;
            BoxPrize sequencedPrize = Director.Instance.mysteryBoxDatabase.MysteryBoxSequence.getPrize(NumMysteryBoxesOpened);
            if (sequencedPrize != null)
                return sequencedPrize;
        }

        // Single Prize Selection
		Lottery<BoxPrize> lottery = new Lottery<BoxPrize>();

		// Gift boxes never contain outfit items.
		if (boxType != BoxType.Gift)
		    PutOutfitItemsInLottery(lottery);

		// Super boxes hold only outfit items unless none are left, in which case they fall back to
		// the currency pool.
		if (boxType != BoxType.Super || lottery.Count == 0)
        {
            lottery.Add(RarityWeightedChance(Rarity.Common), new BoxPrize() { prizeType = BoxPrizeType.BagOfCoins, title = "{0} Coins", amount = 100 });
            lottery.Add(RarityWeightedChance(Rarity.Common), new BoxPrize() { prizeType = BoxPrizeType.BagOfCoins, title = "{0} Coins", amount = 250 });
            lottery.Add(RarityWeightedChance(Rarity.Uncommon), new BoxPrize() { prizeType = BoxPrizeType.BagOfCoins, title = "{0} Coins", amount = 500 });

            lottery.Add(RarityWeightedChance(Rarity.Uncommon), new BoxPrize() { prizeType = BoxPrizeType.Diamonds, title = "Diamonds", amount = 1 });
            lottery.Add(RarityWeightedChance(Rarity.Rare), new BoxPrize() { prizeType = BoxPrizeType.Diamonds, title = "Diamonds", amount = 5 });

            lottery.Add(RarityWeightedChance(Rarity.Uncommon), new BoxPrize() { prizeType = BoxPrizeType.Lives, title = "Lives", amount = 1 });
            lottery.Add(RarityWeightedChance(Rarity.Rare), new BoxPrize() { prizeType = BoxPrizeType.Lives, title = "Lives", amount = 3 });
        }

		return lottery.PickRandomItem();
	}

	private BoxPrize DefaultPrizeIfNoOutfitToken()
	{
		return new BoxPrize() { prizeType = BoxPrizeType.BagOfCoins, title = "No Tokens Left", amount = 2500 };
	}

	/// <summary>
	/// Adds every skin, front outfit and top outfit whose preset exists, is offered in mystery
	/// boxes and is not yet collected. Each gets Rare weight. prizeType is left at its default,
	/// OutfitItem.
	/// </summary>
	private void PutOutfitItemsInLottery(Lottery<BoxPrize> lottery)
	{
		foreach (OutfitItem skin in Director.OutfitDatabase.skins)
		{
			OutfitDatabase.ItemState itemState = Director.OutfitDatabase.State.GetItemStateByID(skin.ID);
			OutfitDatabase.OutfitPreset preset = Director.OutfitDatabase.GetOutfitFromItem(skin);

			if (preset != null && preset.IsAvailableInMysteryBox && !itemState.isCollected)
			{
				lottery.Add(RarityWeightedChance(Rarity.Rare), new BoxPrize() { amount = 1, outfitID = skin.ID, title = skin.name });
			}
		}

		foreach (OutfitItem item in Director.OutfitDatabase.frontOutfits)
		{
			OutfitDatabase.ItemState itemState = Director.OutfitDatabase.State.GetItemStateByID(item.ID);
			OutfitDatabase.OutfitPreset preset = Director.OutfitDatabase.GetOutfitFromItem(item);

			if (preset != null && preset.IsAvailableInMysteryBox && !itemState.isCollected)
			{
				lottery.Add(RarityWeightedChance(Rarity.Rare), new BoxPrize() { amount = 1, outfitID = item.ID, title = item.name });
			}
		}
		foreach (OutfitItem item in Director.OutfitDatabase.topOutfits)
		{
			OutfitDatabase.ItemState itemState = Director.OutfitDatabase.State.GetItemStateByID(item.ID);
			OutfitDatabase.OutfitPreset preset = Director.OutfitDatabase.GetOutfitFromItem(item);

			if (preset != null && preset.IsAvailableInMysteryBox && !itemState.isCollected)
			{
				lottery.Add(RarityWeightedChance(Rarity.Rare), new BoxPrize() { amount = 1, outfitID = item.ID, title = item.name });
			}
		}
	}

	private BoxPrize GetOutfitTokenPrize()
	{
		// Offers each mystery-box outfit preset as a token with Common weight, whether or not it
		// is collected.
		Lottery<BoxPrize> lottery = new Lottery<BoxPrize>();

		foreach (OutfitDatabase.OutfitPreset outfit in Director.OutfitDatabase.outfitPresets)
		{
			if (!outfit.IsAvailableInMysteryBox)
				continue;

			lottery.Add(RarityWeightedChance(Rarity.Common), new BoxPrize() { prizeType = BoxPrizeType.OutfitToken, title = outfit.skin.name, outfitID = outfit.ID });
		}

		return lottery.PickRandomItem();
	}

	private void SaveState()
	{
		Persistence.MysteryBoxManagerStateAsJSON = JsonSerializer.Encode(state);
	}

    public float RarityWeightedChance(Rarity r)
    {
       return RarityWeightedChanceTable[(int)r];
    }

    private static int NumMysteryBoxesOpened
    {
        // Static and stored in player prefs, so the opened count is shared across instances and
        // kept apart from the JSON state.
        get { return TactilePlayerPrefs.GetInt(PREFS_NUM_BOXES, 0); }
        set { TactilePlayerPrefs.SetInt(PREFS_NUM_BOXES, value); }
    }

    private class PersistableState
    {
        [JsonSerializable("pendingBoxes")]
        public int pendingBoxes { get; set; }
    }

	private PersistableState state;
}
