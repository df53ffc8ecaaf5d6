/*
 * Holds the configured outfit presets and answers which of them the player owns and how far each
 * item is upgraded. Lookups scan the presets list in order. Ownership and upgrade levels come from
 * an OutfitDatabaseState created on first use, which reads from and writes to PlayerPrefs.
 * UnlockPresetByID and CollectItemByID save at once, while MarkOutfitUnlockState and direct edits
 * through State need a later SaveState call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All outfits (Resources/OutfitDatabase) and which of them the player has, saved in PlayerPrefs.
/// A preset is unlocked when bought, rescued, given from the start, or when all its items are collected.
/// </summary>
public class OutfitDatabase : ScriptableObject
{
	public enum UnlockState
	{
		Locked,
		Unlocked
	}

	public enum OutfitAvailability
	{
		Locked,
		Unlocked
	}

	// A whole outfit: a skin with a top and a front accessory, and the special ability it gives.
	[Serializable]
	public class OutfitPreset
	{
		public string ID;
		public string name;
		public OutfitSkin skin;
		public OutfitItem top;
		public OutfitItem front;
		public SpecialAbilityType ability;
		public bool unlockedFromStart;
		public int diamondPriceForUnlock;
		public int tokensRequired;
		public bool IsAvailableInMysteryBox;

		public OutfitAvailability GetAvailability()
		{
			// Asks the shared Director.OutfitDatabase, not this instance, whether the preset is
			// unlocked.
			return Director.OutfitDatabase.IsPresetUnlockedByID(ID) ? OutfitAvailability.Unlocked : OutfitAvailability.Locked;
		}
	}

	public class ItemState
	{
		public bool isCollected;
		public int level;
	}

	public class PresetState
	{
		public UnlockState unlockState;
		public int SpecialAbilityLevel = 1;
	}

	public List<OutfitPreset> presets = new List<OutfitPreset>();
	public List<Texture2D> specialAbilityIcons = new List<Texture2D>();	// by SpecialAbilityType

	private OutfitDatabaseState state;
	public OutfitDatabaseState State
	{
		get
		{
			// Created on first access, so State never returns null.
			if (state == null)
				state = new OutfitDatabaseState();
			return state;
		}
	}

	public IEnumerable<OutfitPreset> outfitPresets
	{
		get { return presets; }
	}

	public IEnumerable<OutfitItem> skins
	{
		// Walks the presets again on each enumeration and skips empty slots; an item shared by two
		// presets is yielded twice.
		get { foreach (OutfitPreset p in presets) if (p.skin != null) yield return p.skin; }
	}

	public IEnumerable<OutfitItem> topOutfits
	{
		get { foreach (OutfitPreset p in presets) if (p.top != null) yield return p.top; }
	}

	public IEnumerable<OutfitItem> frontOutfits
	{
		get { foreach (OutfitPreset p in presets) if (p.front != null) yield return p.front; }
	}

	public OutfitPreset GetPresetByID(string id)
	{
		foreach (OutfitPreset p in presets)
		{
			if (p.ID == id)
				return p;
		}
		return null;
	}

	public int IndexOfPreset(OutfitPreset preset)
	{
		return presets.IndexOf(preset);
	}

	public int IndexOfPresetFromItemIDs(string skinID, string topID, string frontID)
	{
		for (int i = 0; i < presets.Count; i++)
		{
			// An empty-string ID matches an empty slot, because ItemID maps null to "".
			if (ItemID(presets[i].skin) == skinID && ItemID(presets[i].top) == topID && ItemID(presets[i].front) == frontID)
				return i;
		}
		return -1;
	}

	private static string ItemID(OutfitItem item)
	{
		return item != null ? item.ID : "";
	}

	private static bool Is(OutfitItem item, string id)
	{
		return item != null && item.ID == id;
	}

	public OutfitItem GetItemById(string id)
	{
		foreach (OutfitPreset p in presets)
		{
			// The first match wins, checking presets in list order and then skin, top and front
			// within each preset.
			if (Is(p.skin, id)) return p.skin;
			if (Is(p.top, id)) return p.top;
			if (Is(p.front, id)) return p.front;
		}
		return null;
	}

	public OutfitPreset FindPresetContainingItemByItemID(string id)
	{
		foreach (OutfitPreset p in presets)
		{
			if (Is(p.skin, id) || Is(p.top, id) || Is(p.front, id))
				return p;
		}
		return null;
	}

	public OutfitPreset GetOutfitFromItem(OutfitItem item)
	{
		foreach (OutfitPreset p in presets)
		{
			// Compares by reference, so only the same item object matches.
			if (p.skin == item || p.top == item || p.front == item)
				return p;
		}
		return null;
	}

	public bool IsPresetUnlockedByID(string id)
	{
		OutfitPreset p = GetPresetByID(id);
		// An unknown ID counts as locked.
		if (p == null)
			return false;
		if (p.unlockedFromStart || State.GetPresetStateByID(id).unlockState == UnlockState.Unlocked)
			return true;
		// Empty slots count as collected, so a preset with a skin and a top but no front unlocks
		// once those two are collected.
		return IsCollected(p.skin) && IsCollected(p.top) && IsCollected(p.front);
	}

	private bool IsCollected(OutfitItem item)
	{
		return item == null || State.GetItemStateByID(item.ID).isCollected;
	}

	public void UnlockPresetByID(string id)
	{
		MarkOutfitUnlockState(id, UnlockState.Unlocked);
		SaveState();
	}

	public void MarkOutfitUnlockState(string id, UnlockState unlockState)
	{
		// Only changes the cached state; call SaveState to keep the change.
		State.GetPresetStateByID(id).unlockState = unlockState;
	}

	public void CollectItemByID(string id)
	{
		State.GetItemStateByID(id).isCollected = true;
		SaveState();
	}

	public void SaveState()
	{
		State.Save();
	}

	// An item is upgraded one level at a time through item.levels; level 0 is the item as collected.
	public int ItemGetUpgradeLevel(OutfitItem item)
	{
		return State.GetItemStateByID(item.ID).level;
	}

	public bool ItemCanBeUpgraded(OutfitItem item)
	{
		// For example, with three levels an item can be upgraded at levels 0, 1 and 2, and at
		// level 3 it is maxed.
		return ItemGetUpgradeLevel(item) < item.levels.Count;
	}

	public int ItemUpgradeCost(OutfitItem item)
	{
		// The next step costs levels[current level].cost; a maxed item costs 0.
		return ItemCanBeUpgraded(item) ? item.levels[ItemGetUpgradeLevel(item)].cost : 0;
	}

	public GameObject InstantiateObjectByItemID(string id)
	{
		OutfitItem item = GetItemById(id);
		// Makes an empty GameObject named after the item, or after the ID when no item matches.
		return new GameObject(item != null ? item.name : id);
	}
}
