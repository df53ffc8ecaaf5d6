/*
 * Shows the pre-start screen for a map level: title, objective, event icon, leaderboard, boost row
 * and a character picker. ViewInitialize fills these from a level dot and subscribes to the
 * picker, whose choice then sets the play button sprite and decides whether play is allowed.
 * ButtonPlay and ButtonBack each run Quit in a fiber, which saves the chosen outfit only on play,
 * fades the vignette in and ends the modal wait with MR_PLAY or MR_HOME.
 */
using System.Collections;
using UnityEngine;

public class MapLevelStartNormalView : View
{
	public const int MR_HOME = 0;
	public const int MR_PLAY = 1;
	
	public UILabel labelObjective;
	public TextureQuad icon;
	public GameObject playButton;
    public UISprite playButtonSprite;

	public UILabel labelTitle;
	public Instantiator Leaderboard;
    public Instantiator characterSelection;
	
	private MapLevel mapLevel;

    private void ViewInitialize(MapLevelDot levelDot)
    {
		this.mapLevel = levelDot.GetMapLevel();
        this.labelTitle.text = string.Format(Language.Get("LEVEL", "Level_Start"), Director.MapLevelDatabase.GetMapLevelIdString(this.mapLevel));
		
		this.labelObjective.text = Director.MapLevelDatabase.GetMapLevelDescription(this.mapLevel);

		// The icons array is indexed by the event type's integer value, so it needs one entry per
		// event type.
		Texture2D iconTexture = Director.MapLevelDatabase.icons[(int)this.mapLevel.mainEventType];
		this.icon.SetTexture(iconTexture);

        var selector = this.characterSelection.GetInstance<CharacterSlider>();
        selector.SelectionChanged += this.HandleSelectionChanged;
        OutfitDatabase.OutfitPreset preset = Director.OutfitDatabase.FindPresetContainingItemByItemID(Director.UserSettingsManager.Public.SkinAccessoryItemID);
        // Preselects the preset that holds the stored skin accessory item, so the picker opens on
        // the current outfit.
        selector.SelectItem(preset);

        bool isUnlocked = levelDot.GetIsUnlocked();
        // A locked level hides the play button and its children, so ButtonPlay cannot be pressed.
        this.playButton.SetActiveRecursively(isUnlocked);

		this.Leaderboard.GetInstance<LevelScoreList>().Initialize(mapLevel.id);
		this.GetComponentInChildren<BoostButtonsRow>().Initialize(this.mapLevel, null);
	}
	
	private bool IsSelectedCharacterPlayable()
    {
        var selector = this.characterSelection.GetInstance<CharacterSlider>();
        OutfitDatabase.OutfitPreset preset = selector.CurrentItem != null ? selector.CurrentItem.Outfit : null;
        // A null current item or outfit counts as not playable.
        return preset != null && Director.OutfitDatabase.IsPresetUnlockedByID(preset.ID);
	}

    private void HandleSelectionChanged(CharacterSlider selector)
    {
        // Only the sprite changes; the button stays clickable, and ButtonPlay repeats the check.
        this.playButtonSprite.spriteName = this.IsSelectedCharacterPlayable() ? "ui_btn_hires" : "ui_btn_hires_activated";
    }

    private void ButtonPlay(UIEvent e)
    {
        if (!this.IsSelectedCharacterPlayable())
        {
            return;
        }

        // With no lives left, a modal overlay is shown and this view stays open.
        if (Director.UserSettingsManager.Lives > 0)
        {
            new Fibers.Fiber(this.Quit(MapLevelStartNormalView.MR_PLAY));
        }
        else
        {
            new Fibers.Fiber(Director.ViewManager.ShowModalOverlayCr("NoLivesLeftView", ViewManager.TransitionMode.Scale));
        }
    }
	
	private void ButtonBack(UIEvent e)
    {
        new Fibers.Fiber(this.Quit(MapLevelStartNormalView.MR_HOME, true));
	}
	
	private void ButtonCharacter(UIEvent e)
    {
	}
	
	private void BoostInfoClicked(UIEvent e)
    {
		FiberCtrl.Pool.Run(Director.ViewManager.ShowModalOverlayCr("BoostsInfoView", this.mapLevel));
	}
    
    private void Complete(UIEvent e)
    {
    }
	
	IEnumerator Quit(object result, bool fadeInAgain = false)
    {
        if ((int)result == MapLevelStartNormalView.MR_PLAY)
        {
            CharacterSlider selector = this.characterSelection.GetInstance<CharacterSlider>();
            // Reached only via ButtonPlay after the playable check, so the current item is not
            // null here.
            Director.UserSettingsManager.SetWholeOutfit(selector.CurrentItem.Outfit);
        }
		yield return Director.ViewManager.FadeInVignetteCr();
		yield return this.EndModalWait(result);

        // Only ButtonBack passes true, so the vignette is faded out again only when returning
        // home.
        if (fadeInAgain)
        {
            yield return Director.ViewManager.FadeOutVignetteCr();
        }
	}
}
