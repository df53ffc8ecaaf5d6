/*
 * Shows one outfit's name, ability description, level and a preview character, and lets the player
 * select it, unlock it with diamonds, or buy ability upgrades. ViewInitialize copies the outfit
 * and callback from ViewParams and then calls UpdateUI. Every successful purchase calls UpdateUI
 * again, so the buttons, level text and cached upgrade price follow the saved preset state.
 * Upgrade purchases are held in buyFiber, and the select, upgrade and close handlers ignore taps
 * while it has not terminated. After an unlock or upgrade succeeds, the state is saved and the
 * caller's updateCallback, if set, is invoked.
 */
using UnityEngine;
using Fibers;

/// <summary>
/// View displaying the outfit ability information.
/// </summary>
public class OutfitInfoView : View {
    #region Properties
    public class ViewParams
    {
        public OutfitDatabase.OutfitPreset outfit;
		public bool showTopBar;
		public string selectTitleKey;
		public System.Action updateCallback;
    }
    
    private OutfitDatabase.OutfitPreset outfit;
	/// <summary>
	/// UpdateUI sets this only when an upgrade is offered, and UpgradeClicked reads it, so it holds
	/// the price for the level at the last refresh.
	/// </summary>
	private SpecialAbilities.UpgradePrice upgradePrice;
	/// <summary>
	/// Holds the running upgrade purchase; the select, upgrade and close handlers return early
	/// while it exists and is not terminated.
	/// </summary>
	private Fiber buyFiber;
	
    public UILabel outfitName;
    public UILabel abilityDescription;
    public UILabel levelLabel;
    public UILabel currentModifierLabel;
    public Character character;
	
	public UILabel upgradePriceLabel;
	
	public GameObject selectButton;
	public GameObject unlockButton;
	public UILabel unlockPrice;
	
	public GameObject upgradeButtonPivot;
	
	public TextureQuad icon;
	
	public Instantiator topBar;
	
	private System.Action updateCallback;
    #endregion

    #region Initialization
    private void ViewInitialize(ViewParams viewParams)
    {
		Analytics.LogAirheadShown(viewParams.outfit.name);
		
        outfit = viewParams.outfit;
        outfitName.text = Language.Get(viewParams.outfit.name, "Outfits");
		abilityDescription.text = SpecialAbilities.GetDescription(viewParams.outfit.ability);

        character.ApplyCustomization(viewParams.outfit);
        character.StartLookRandomly();
		
		topBar.gameObject.SetActive(viewParams.showTopBar);
		
		// The select button's text comes from the caller's key, and OnLocalize is called after the
		// key changes so the new key is applied to the label.
		UILocalize selectButtonLocalize = selectButton.GetComponentInChildren<UILocalize>();
		selectButtonLocalize.key = viewParams.selectTitleKey;
		selectButtonLocalize.OnLocalize();
		
		updateCallback = viewParams.updateCallback;
		
		UpdateUI();
    }
    #endregion
	
	/// <summary>
	/// Recomputes everything from the outfit's availability and saved preset state each time, so it
	/// can be called again after any purchase.
	/// </summary>
	private void UpdateUI()
	{
		bool isUnlocked = (outfit.GetAvailability() == OutfitDatabase.OutfitAvailability.Unlocked);
		
		selectButton.gameObject.SetActiveRecursively(isUnlocked);
		unlockButton.gameObject.SetActiveRecursively(!isUnlocked);
		unlockPrice.text = outfit.diamondPriceForUnlock.ToString();
		
		icon.SetTexture(Director.OutfitDatabase.specialAbilityIcons[(int)outfit.ability]);
		
		// Determine if there's a special ability
		bool hasASpecialAbility = (outfit.ability != SpecialAbilityType.None);
		
		// The label is hidden for outfits without an ability, but its text is still filled in
		// below.
		levelLabel.gameObject.SetActiveRecursively(hasASpecialAbility);
		
		OutfitDatabase.PresetState presetState = Director.OutfitDatabase.State.GetPresetStateByID(outfit.ID);
		levelLabel.text = string.Format(Language.Get("LEVEL", "Level_Start").ToUpper(), presetState.SpecialAbilityLevel);
		currentModifierLabel.text = SpecialAbilities.GetCurrentModifierText(outfit.ability, presetState.SpecialAbilityLevel);
		
		// Upgrade is offered only when all three hold; for example, a locked outfit with an
		// ability shows the unlock button and no upgrade button.
		bool canUpgrade = isUnlocked && hasASpecialAbility && SpecialAbilities.CanUpgrade(outfit.ability, presetState.SpecialAbilityLevel);
		upgradeButtonPivot.SetActiveRecursively(canUpgrade);
		if(canUpgrade)
		{
			upgradePrice = SpecialAbilities.GetPriceForUpgrade(outfit.ability, presetState.SpecialAbilityLevel);
			// A positive coin price wins; for example, CoinPrice 0 and DiamondPrice 5 shows 5, and
			// UpgradeClicked then takes the diamond branch.
			upgradePriceLabel.text = upgradePrice.CoinPrice > 0 ? upgradePrice.CoinPrice.ToString() : upgradePrice.DiamondPrice.ToString();
		}
	}
	
    #region Event Handlers
    private void SelectClicked(UIEvent e)
    {
		if(buyFiber != null && !buyFiber.IsTerminated)
			return;

		// Ends the modal with the outfit as its result, whereas ClosedClicked ends it with 0.
		EndModal(outfit);
		return;
    }
	
	private void UnlockClicked(UIEvent e)
	{
		// Runs on the shared pool and is not stored in buyFiber, so the busy checks in the other
		// handlers do not cover it.
		FiberCtrl.Pool.Run(
			BuyManager.DoHardCurrencyPurchase(
				outfit.diamondPriceForUnlock,
				delegate(object error)
				{
					if(error == null)
					{
						Director.OutfitDatabase.UnlockPresetByID(outfit.ID);
						Director.OutfitDatabase.SaveState();
						
						UpdateUI();

						Analytics.LogAirheadPurchasedShop(outfit.name);
					
						if(updateCallback != null)
							updateCallback();
					}
					else
					{
						// Sorry, dude!
					}
				}
			)
		);
	}
	
	private void UpgradeClicked(UIEvent e)
	{
		if(buyFiber != null && !buyFiber.IsTerminated)
			return;
		
		// Uses the same test as the price label, so the currency charged matches the price shown.
		if(upgradePrice.CoinPrice > 0)
		{
			buyFiber = new Fiber(
				BuyManager.DoSoftCurrencyPurchase(
					upgradePrice.CoinPrice,
					delegate(object error)
					{
						if(error == null)
						{
							// Purchase has gone through, upgrade level
							OutfitDatabase.PresetState presetState = Director.OutfitDatabase.State.GetPresetStateByID(outfit.ID);
							// Raises the level on the stored state object before saving; UpdateUI
							// then reads the new level and either reprices the upgrade or hides
							// it.
							presetState.SpecialAbilityLevel++;
							
							Analytics.LogAirheadUpgrade(outfit.name, presetState.SpecialAbilityLevel);
							
							Director.OutfitDatabase.SaveState();
							
							UpdateUI();
							
							GameEventManager.Instance.FireGameEvent(GameEventType.LeveledUpAirhead, outfit.ID);
							
							if(updateCallback != null)
								updateCallback();
						}
						else
						{
							// Sorry, dude!
						}
					}
				)
			);
		}
		else
		{
			buyFiber = new Fiber(
				BuyManager.DoHardCurrencyPurchase(
					upgradePrice.DiamondPrice,
					delegate(object error)
					{
						if(error == null)
						{
							// Purchase has gone through, upgrade level
							OutfitDatabase.PresetState presetState = Director.OutfitDatabase.State.GetPresetStateByID(outfit.ID);
							presetState.SpecialAbilityLevel++;
							Director.OutfitDatabase.SaveState();
							
							Analytics.LogAirheadUpgrade(outfit.name, presetState.SpecialAbilityLevel);
							
							UpdateUI();

							GameEventManager.Instance.FireGameEvent(GameEventType.LeveledUpAirhead, outfit.ID);

							if(updateCallback != null)
								updateCallback();
						}
						else
						{
							// Sorry, dude!
						}
					}
				)
			);
		}
	}

    private void ClosedClicked(UIEvent e)
    {
		if(buyFiber != null && !buyFiber.IsTerminated)
			return;

		EndModal(0);
    }
    #endregion
}
