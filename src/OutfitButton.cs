using UnityEngine;

/// <summary>
/// Represents an outfit button in the outfit picker view.
/// </summary>
public class OutfitButton : MonoBehaviour
{
    #region Properties
	public event System.Action<OutfitDatabase.OutfitPreset> Clicked;
	
	public UISprite[] backgrounds;
    public Character character;
	public GameObject pivotLocked;
	public GameObject pivotUnlocked;
	public GameObject pivotSelected;
	public GameObject pivotAbility;
	public UILabel levelLabel;
	public TextureQuad abilityIcon;
	
    /// <summary>
    /// Gets or sets the preset that this button represents.
    /// </summary>
	private OutfitDatabase.OutfitPreset outfit;
	/// <summary>
	/// Reassigning the same preset object skips the new random expression, so a refresh does not
	/// change the character's face.
	/// </summary>
	public void SetPreset(OutfitDatabase.OutfitPreset preset)
	{
		// If we're setting the preset to the same nominal object, don't get a new random expression
		bool getNewExpression = (outfit != preset);
		
		outfit = preset;
		
		if(Director.OutfitDatabase.IsPresetUnlockedByID(preset.ID))
		{
			// Unlocked.
			
			// Set the button state
			// We have to do this differently this time because of preset 0 vs. null or 0 stuff.
			int equippedIndex = Director.OutfitDatabase.IndexOfPresetFromItemIDs(
				Director.UserSettingsManager.SkinAccessoryItemID,
				Director.UserSettingsManager.TopAccessoryItemID,
				Director.UserSettingsManager.FrontAccessoryItemID
			);
			
			// Comparing indices rather than preset objects decides the selected state. Exactly one
			// of the unlocked and selected pivots is active.
			int myIndex = Director.OutfitDatabase.IndexOfPreset(outfit);
			
			pivotLocked.SetActiveRecursively(false);
			pivotUnlocked.SetActiveRecursively(equippedIndex != myIndex);
			pivotSelected.SetActiveRecursively(equippedIndex == myIndex);
			
			OutfitDatabase.PresetState presetState = Director.OutfitDatabase.State.GetPresetStateByID(outfit.ID);
			levelLabel.text = string.Format(Language.Get("LEVEL", "Outfit_View"), presetState.SpecialAbilityLevel);
			// The ability enum value is used as an array index, so specialAbilityIcons needs an
			// entry for every ability value.
			abilityIcon.SetTexture(Director.OutfitDatabase.specialAbilityIcons[(int)outfit.ability]);
			
			pivotAbility.SetActiveRecursively(true);
		}
		else
		{
			// Locked
			
			// Set the button state
			pivotLocked.SetActiveRecursively(true);
			pivotUnlocked.SetActiveRecursively(false);
			pivotSelected.SetActiveRecursively(false);
			
			pivotAbility.SetActiveRecursively(false);
		}
		
		// Set the character
		character.ApplyCustomization(preset);
        
		if(getNewExpression)
		{
			character.SetRandomExpression();
			character.RandomLookAt(true);
		}
		
		// This runs after customization, so whatever the character holds at this point takes the
		// button's layer.
		NGUITools.SetLayer(character.gameObject, gameObject.layer);
    }
	
	/// <summary>
	/// Refresh this button's UI with all current values
	/// </summary>
	public void UpdateUI()
	{
		// This reapplies the current preset, so the expression is kept. SetPreset must have been
		// called first, because a null outfit fails on preset.ID.
		SetPreset(outfit);
	}

    #endregion

    #region Event Handlers
    /// <summary>
    /// Selects the preset represented by this button.
    /// </summary>
    /// <param name="e"></param>
    private void Tapped(UIEvent e)
    {
        if (Clicked != null)
            Clicked(outfit);
    }
	#endregion
}
