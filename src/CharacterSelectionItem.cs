using System;
using UnityEngine;

/// <summary>
/// One character of the CharacterSlider: it wears its outfit and shows whether it is selected or locked.
/// Tapped, it opens the outfit's info view (where a locked outfit can be unlocked); Changed tells the slider.
/// </summary>
public class CharacterSelectionItem : MonoBehaviour
{
	public Character character;
	public GameObject selectedPivot;
	public GameObject lockedPivot;

	public Action<CharacterSelectionItem> Changed;

	public OutfitDatabase.OutfitPreset Outfit { get; set; }

	public void Initialize(OutfitDatabase.OutfitPreset outfit)
	{
		Outfit = outfit;
		character.ApplyCustomization(outfit);
		UpdateUI(false);
	}

	public void UpdateUI(bool selected)
	{
		selectedPivot.SetActiveRecursively(selected);
		UpdateLock();
	}

	void UpdateLock()
	{
		lockedPivot.SetActiveRecursively(!Director.OutfitDatabase.IsPresetUnlockedByID(Outfit.ID));
	}

	void OnClick()
	{
		OutfitInfoView.ViewParams param = new OutfitInfoView.ViewParams();
		param.outfit = Outfit;
		param.selectTitleKey = "SELECT";
		param.updateCallback = () =>
		{
			UpdateLock();
			if (Changed != null)
				Changed(this);
		};
		FiberCtrl.Pool.Run(Director.ViewManager.ShowModalOverlayCr("OutfitInfoView", param, delegate(object result)
		{
			if (result is OutfitDatabase.OutfitPreset)
				transform.parent.GetComponent<CharacterSlider>().SelectItem(Outfit);
		}));
	}
}
