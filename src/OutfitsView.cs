/*
 * Builds the outfit picker when the view is entered and keeps the worn outfit's items hanging
 * below it. OnEnter makes a button for each preset and calls HangWornItems, which rebuilds the
 * hangers for the worn preset's top and front; Update steps their physics every frame. Choosing
 * Select in the info view changes the worn outfit and rebuilds the hangers. A successful upgrade
 * purchase raises the item's level, saves it and refreshes that hanger's button and icon.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The outfit picker: a button per outfit opens its info view, where Select wears it. The items of the
/// worn outfit hang below, each with its upgrade button (paid in coins) and the modifier its next level gives.
/// </summary>
public class OutfitsView : View
{
	public OutfitButton outfitButtonPrefab;
	public Transform outfitButtons;
	public PhysicsHangerItem hangerPrefab;
	public Transform hangers;
	public ItemModifierUpgradeEffect upgradeEffectPrefab;

	private List<OutfitButton> buttons = new List<OutfitButton>();
	private List<PhysicsHangerItem> hangerItems = new List<PhysicsHangerItem>();

	protected override void OnEnter()
	{
		foreach (OutfitDatabase.OutfitPreset preset in Director.OutfitDatabase.outfitPresets)
		{
			OutfitButton button = (OutfitButton)Instantiate(outfitButtonPrefab);
			button.transform.parent = outfitButtons;
			button.transform.Find("Name").GetComponent<UILabel>().text = Language.Get(preset.name, "Outfits");
			button.Clicked += OutfitClicked;
			button.SetPreset(preset);
			buttons.Add(button);
		}
		HangWornItems();
	}

	void Update()
	{
		// The hanger physics advance only through this per-frame Step.
		foreach (PhysicsHangerItem hanger in hangerItems)
			hanger.Step();
	}

	private void HangWornItems()
	{
		// Old hangers are destroyed first, so selecting another outfit doesn't stack them.
		foreach (PhysicsHangerItem hanger in hangerItems)
			Destroy(hanger.gameObject);
		hangerItems.Clear();

		OutfitDatabase outfits = Director.OutfitDatabase;
		// The worn preset is the one that holds the saved accessory item ID; if none does, nothing
		// is hung.
		OutfitDatabase.OutfitPreset worn = outfits.FindPresetContainingItemByItemID(Director.UserSettingsManager.SkinAccessoryItemID);
		if (worn == null)
			return;
		// The skin is not hung, only the top and the front, each when present.
		foreach (OutfitItem item in new OutfitItem[] { worn.top, worn.front })
		{
			if (item == null)
				continue;
			PhysicsHangerItem hanger = (PhysicsHangerItem)Instantiate(hangerPrefab);
			hanger.transform.parent = hangers;
			hanger.CreatePhysics();
			hangerItems.Add(hanger);

			HangerUpgradeButton upgradeButton = hanger.GetComponentInChildren<HangerUpgradeButton>();
			ItemModifierInfoIcon icon = hanger.GetComponentInChildren<ItemModifierInfoIcon>();
			upgradeButton.Initialize(outfits, item);
			upgradeButton.Selected = true;
			// upgradeButton and icon are declared inside the loop, so each handler captures its
			// own hanger's pair.
			upgradeButton.ItemUpgradeClicked += delegate(OutfitItem clicked) { UpgradeItem(clicked, upgradeButton, icon); };
			icon.Initialize(item, outfits.ItemGetUpgradeLevel(item));
		}
	}

	private void UpgradeItem(OutfitItem item, HangerUpgradeButton upgradeButton, ItemModifierInfoIcon icon)
	{
		// The cost is read at click time; if the purchase reports an error, nothing changes.
		FiberCtrl.Pool.Run(BuyManager.DoSoftCurrencyPurchase(Director.OutfitDatabase.ItemUpgradeCost(item), delegate(object error)
		{
			if (error != null)
				return;
			OutfitDatabase.ItemState itemState = Director.OutfitDatabase.State.GetItemStateByID(item.ID);
			itemState.level++;
			Director.OutfitDatabase.SaveState();
			upgradeButton.InvokeUpgrade();
			icon.Initialize(item, itemState.level);
			((ItemModifierUpgradeEffect)Instantiate(upgradeEffectPrefab)).transform.parent = icon.transform;
		}));
	}

	private void OutfitClicked(OutfitDatabase.OutfitPreset outfit)
	{
		OutfitInfoView.ViewParams param = new OutfitInfoView.ViewParams();
		param.outfit = outfit;
		param.selectTitleKey = "SELECT";
		param.updateCallback = UpdateButtons;
		FiberCtrl.Pool.Run(Director.ViewManager.ShowModalOverlayCr("OutfitInfoView", param, delegate(object result)
		{
			// Any other result means the view closed without Select; the clicked outfit, not the
			// result, is the one worn.
			if (!(result is OutfitDatabase.OutfitPreset))
				return;
			Director.UserSettingsManager.SetWholeOutfit(outfit);
			UpdateButtons();
			HangWornItems();
		}));
	}

	private void UpdateButtons()
	{
		foreach (OutfitButton button in buttons)
			button.UpdateUI();
	}
}
