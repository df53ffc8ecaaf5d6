/*
 * Shows the first modifier of one outfit level as "+amount", and hides the whole object when that
 * level or its modifiers are missing.
 */
using UnityEngine;

public class ItemModifierInfoIcon : MonoBehaviour {
	public TextureQuad icon;
	public UILabel label;
	
	public void Initialize(OutfitItem item, int level)
	{
		if(level >= item.levels.Count)
		{
			gameObject.SetActiveRecursively(false);
			return;
		}
		
		OutfitLevel outfitLevel = item.levels[level];
		if(outfitLevel.modifiers.Count == 0)
		{
			gameObject.SetActiveRecursively(false);
			return;
		}
		
		OutfitModifier modifier = outfitLevel.modifiers[0];
		
		label.text = "+" + modifier.amount;
	}
}
