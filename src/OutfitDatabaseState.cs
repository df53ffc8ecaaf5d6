/*
 * Caches each item's and each preset's progress in two dictionaries keyed by ID. Each entry is
 * read from PlayerPrefs the first time it is asked for, and Save writes every cached entry back.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's outfit items and presets, loaded from and saved to PlayerPrefs.
/// </summary>
public class OutfitDatabaseState
{
	private Dictionary<string, OutfitDatabase.ItemState> items = new Dictionary<string, OutfitDatabase.ItemState>();
	private Dictionary<string, OutfitDatabase.PresetState> presets = new Dictionary<string, OutfitDatabase.PresetState>();

	public OutfitDatabase.ItemState GetItemStateByID(string id)
	{
		OutfitDatabase.ItemState s;
		if (!items.TryGetValue(id, out s))
		{
			s = new OutfitDatabase.ItemState();
			// Unknown IDs start uncollected at level 0; the cached object itself is returned, so
			// callers edit it in place and then call Save.
			s.isCollected = PlayerPrefs.GetInt("OutfitItem." + id + ".collected", 0) != 0;
			s.level = PlayerPrefs.GetInt("OutfitItem." + id + ".level", 0);
			items[id] = s;
		}
		return s;
	}

	public OutfitDatabase.PresetState GetPresetStateByID(string id)
	{
		OutfitDatabase.PresetState s;
		if (!presets.TryGetValue(id, out s))
		{
			s = new OutfitDatabase.PresetState();
			// Stored as an int; a missing key reads 0, which is Locked, and the ability level
			// defaults to 1.
			s.unlockState = (OutfitDatabase.UnlockState)PlayerPrefs.GetInt("OutfitPreset." + id + ".unlockState", 0);
			s.SpecialAbilityLevel = PlayerPrefs.GetInt("OutfitPreset." + id + ".abilityLevel", 1);
			presets[id] = s;
		}
		return s;
	}

	public void Save()
	{
		// Only entries read during this run are written; other stored values are left as they are.
		foreach (KeyValuePair<string, OutfitDatabase.ItemState> pair in items)
		{
			PlayerPrefs.SetInt("OutfitItem." + pair.Key + ".collected", pair.Value.isCollected ? 1 : 0);
			PlayerPrefs.SetInt("OutfitItem." + pair.Key + ".level", pair.Value.level);
		}
		foreach (KeyValuePair<string, OutfitDatabase.PresetState> pair in presets)
		{
			PlayerPrefs.SetInt("OutfitPreset." + pair.Key + ".unlockState", (int)pair.Value.unlockState);
			PlayerPrefs.SetInt("OutfitPreset." + pair.Key + ".abilityLevel", pair.Value.SpecialAbilityLevel);
		}
	}
}
