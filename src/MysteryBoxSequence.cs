/*
 * Builds a per-box prize list from the configured ranges, using a seed kept in player prefs so
 * each build repeats the same order for that player. AssembleSequence must run before getPrize,
 * which reads the built list and hides outfit items that are already unlocked. Static helpers
 * create prize objects with display titles.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MysteryBoxSequence {

    private const string PREFS_MYSTERY_BOX_SEED = "mysteryBoxSeed";

    [System.Serializable]
    public class MysteryBoxPrizeRange {
        public MysteryBoxManager.BoxPrize prize;
        public int minBox;
        public int maxBox;
    }

    public string sequenceName;
    public List<MysteryBoxPrizeRange> range = new List<MysteryBoxPrizeRange>();
    /// <summary>
    /// Indexed by box number; holds null for any box that no remaining range covered.
    /// </summary>
    private List<MysteryBoxManager.BoxPrize> sequence = new List<MysteryBoxManager.BoxPrize>();

    /// <summary>
    /// A value of 0 means no seed has been stored yet.
    /// </summary>
    public static int MysteryBoxSeed {
        get { return TactilePlayerPrefs.GetInt(PREFS_MYSTERY_BOX_SEED,0); }
        set { TactilePlayerPrefs.SetInt(PREFS_MYSTERY_BOX_SEED, value); }
    }

    public static MysteryBoxManager.BoxPrize Prize(MysteryBoxManager.BoxPrizeType t, int value) {
        return new MysteryBoxManager.BoxPrize() {
            prizeType = t,
            amount = value,
            title = TitleForType(t)
        };
    }

    public static string TitleForType(MysteryBoxManager.BoxPrizeType t) {
        switch(t) {
            case MysteryBoxManager.BoxPrizeType.BagOfCoins: return "{0} Coins";
            case MysteryBoxManager.BoxPrizeType.Diamonds: return "Diamonds";
            case MysteryBoxManager.BoxPrizeType.Lives: return "Lives";
            case MysteryBoxManager.BoxPrizeType.OutfitItem: return "Outfit Item";
            case MysteryBoxManager.BoxPrizeType.OutfitToken: return "Outfit Token";
        }
        return string.Empty;
    }

    /// <summary>
    /// prizeType is not set here, so it keeps its default value.
    /// </summary>
    public static MysteryBoxManager.BoxPrize PrizeItem(string id) {
        return new MysteryBoxManager.BoxPrize() {
            amount = 1,
            outfitID = id,
            title = "Outfit Item"
        };
    }

    public void AssembleSequence() {
        sequence.Clear();

        // Keeps the global seed so it can be restored at the end, which leaves other users of
        // Random unaffected by this seeded build.
        int seedTemp = Random.seed;

        int seed = MysteryBoxSeed;
        // With no stored seed, the current global seed is adopted and saved, or 1 if that is also
        // 0, so 0 is never the stored value.
        if(seed == 0) {
            if(seedTemp == 0) {
                MysteryBoxSeed = 1;
                Random.seed = 1;
            } else {
                MysteryBoxSeed = seedTemp;
                Random.seed = seedTemp;
            }
        } else {
            Random.seed = seed;
        }

        int highestBox = 0;
        foreach(MysteryBoxPrizeRange r in range) {
            if(r.maxBox > highestBox)
                highestBox = r.maxBox;
        }
        List<MysteryBoxPrizeRange> ranges = new List<MysteryBoxPrizeRange>();
        ranges.AddRange(range);

        List<MysteryBoxPrizeRange> availities = new List<MysteryBoxPrizeRange>();

        // Each box from 0 to highestBox inclusive takes one random range that covers it, and
        // removing the pick lets a range fill at most one box. With A(0–1) and B(1–1), box 0 must
        // take A, so box 1 gets B.
        for(int i=0;i<=highestBox;i++) {
            availities.Clear();
            foreach(MysteryBoxPrizeRange r in ranges) {
                if(r.minBox <= i && r.maxBox >= i)
                    availities.Add(r);
            }
            if(availities.Count == 0) {
                sequence.Add(null);
                continue;
            }
            MysteryBoxPrizeRange selected = availities[Random.Range(0,availities.Count)];
            ranges.Remove(selected);
            sequence.Add(selected.prize);
        }

        Random.seed = seedTemp;
    }

    public MysteryBoxManager.BoxPrize getPrize(int boxNumber) {
        // Box numbers past the built list, and outfit items whose preset is already unlocked, give
        // null.
        if(boxNumber < sequence.Count) {
            MysteryBoxManager.BoxPrize prize = sequence[boxNumber];
            if(prize != null && prize.prizeType == MysteryBoxManager.BoxPrizeType.OutfitItem && Director.OutfitDatabase.IsPresetUnlockedByID(prize.outfitID))
                return null;
            return prize;
        }
        return null;
    }

}
