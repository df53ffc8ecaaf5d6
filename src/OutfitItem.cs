using System;
using System.Collections.Generic;

/// <summary>
/// A piece of an outfit (a top or front accessory; skins are OutfitSkin), with its upgrade levels.
/// </summary>
[Serializable]
public class OutfitItem
{
	public string ID;
	public string name;
	public List<OutfitLevel> levels = new List<OutfitLevel>();
}

[Serializable]
public class OutfitSkin : OutfitItem
{
}

/// <summary>
/// One upgrade of an item: its coin cost and what it improves.
/// </summary>
[Serializable]
public class OutfitLevel
{
	public int cost;
	public List<OutfitModifier> modifiers = new List<OutfitModifier>();
}

[Serializable]
public class OutfitModifier
{
	public ItemModifierType type;
	public float amount;
}
