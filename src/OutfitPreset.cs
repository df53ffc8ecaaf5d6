using System;

/// <summary>
/// A whole outfit: a skin with a top and a front accessory, and the special ability it gives.
/// </summary>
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
}
