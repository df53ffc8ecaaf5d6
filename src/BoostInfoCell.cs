/*
 * Fills a boost cell with a localized title and description from the Boosts table and an icon
 * indexed by the boost value.
 */
using UnityEngine;

public class BoostInfoCell : MonoBehaviour {
	public TextureQuad icon;
	public UILabel description;
	public UILabel title;

	public void Initialize(BoostItem item) {
		title.text = Language.Get(item.Title, "Boosts");
		icon.SetTexture(Director.MapLevelDatabase.boostIcons[(int)item.boost]);
		description.text = Language.Get(item.Description, "Boosts");
	}

}
