/*
 * Manages a row of three slots. Slots 0 and 1 hold paid BoostButtons for the level's boosts. Slot
 * 2 holds a BoostButtonFree that grants a random unselected paid boost after a rewarded video.
 * Initialize fills the slots, and LayoutActiveButtons snaps the visible ones onto preset anchor
 * transforms. The tap coroutines pause the game, run a purchase or a video, record the result in
 * Game.Instance.ActiveBoosts, call the selection callback, and then refresh the free button.
 * Selection state lives only on the BoostButton instances, so every query rescans them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoostButtonsRow : MonoBehaviour
{
	/// <summary>
	/// Index 2 must hold a BoostButtonFree; indices 0 and 1 must hold BoostButtons.
	/// </summary>
	public Instantiator[] boostButtons;

    public Transform[] transformsWhen1Button;
    public Transform[] transformsWhen2Buttons;
    public Transform[] transformsWhen3Buttons;

    /// <summary>
    /// Computed from the full boost list, so it takes effect even when that boost is beyond the
    /// first two.
    /// </summary>
    bool containsMandatoryBoost;
    System.Action onBoostSelected;
    /// <summary>
    /// True after a check found no free video, so the next check passes false as its argument
    /// instead of true.
    /// </summary>
    bool noFreeBoostVideoAvailableReported;

    public void Initialize(MapLevel mapLevel, System.Action boostSelectedCallback)
	{
        onBoostSelected = boostSelectedCallback;

		var boosts = Director.MapLevelDatabase.GetMetaDataFromId( mapLevel.id ).boosts;
        // Only the first two boosts get buttons; extra entries in the metadata are ignored, and
        // empty slots are hidden.
        for(int i = 0; i < 2; i++)
		{
			Instantiator instantiator = boostButtons[i];
			var button = instantiator.GetInstance<BoostButton>();
			button.buttonRow = this;

			if(i < boosts.Count)
			{
				instantiator.gameObject.SetActive(true);
				var boostItem = Director.ConfigurationManager.Config.GetBoostItemFromType(boosts[i]);
				button.Initialize(boostItem);
			}
			else
			{
				instantiator.gameObject.SetActive(false);
			}
		}

        containsMandatoryBoost = boosts.Contains(BoostType.HelpTrailMandatory);
        noFreeBoostVideoAvailableReported = false;
		// true lets the free slot's visibility be set here as well as its UI.
		UpdateFreeButton(true);
        LayoutActiveButtons();
    }

    /// <summary>
    /// Collects the active slots in index order and copies the position and rotation from the
    /// anchor set for that count. With no active slots nothing moves.
    /// </summary>
    void LayoutActiveButtons()
    {
        // list all active buttons
        var activeButtons = new List<Transform>();
        for (int i = 0; i < 3; i++)
        {
            if (boostButtons[i].gameObject.activeSelf)
            {
                activeButtons.Add(boostButtons[i].transform);
            }
        }

        if (activeButtons.Count == 1)
        {
            // One or two buttons enlarge the whole row by 1.2. With three buttons the scale is
            // left as it is.
            transform.localScale = Vector3.one * 1.2f;
            activeButtons[0].transform.position = transformsWhen1Button[0].position;
            activeButtons[0].transform.rotation = transformsWhen1Button[0].rotation;
        }
        else if (activeButtons.Count == 2)
        {
            transform.localScale = Vector3.one * 1.2f;
            for (int i = 0; i < 2; i++)
            {
                activeButtons[i].transform.position = transformsWhen2Buttons[i].position;
                activeButtons[i].transform.rotation = transformsWhen2Buttons[i].rotation;
            }
        }
        else if (activeButtons.Count == 3)
        {
            for (int i = 0; i < 3; i++)
            {
                activeButtons[i].transform.position = transformsWhen3Buttons[i].position;
                activeButtons[i].transform.rotation = transformsWhen3Buttons[i].rotation;
            }
        }
    }

    public int GetNumSelected()
    {
        int selectedCount = 0;
        for (int i = 0; i < 2; i++)
        {
            BoostButton boost = boostButtons[i].GetInstance<BoostButton>();
            if (boost.gameObject.activeSelf && boost.Selected && boost.Item != null)
                selectedCount++;
        }
        return selectedCount;
    }

    public IEnumerable<BoostButton> GetSelectedBoostButtons()
    {
        for (int i = 0; i < 2; i++)
        {
            var btn = boostButtons[i].GetInstance<BoostButton>();
            if (btn.gameObject.activeSelf && btn.Selected && btn.Item != null)
                yield return btn;
        }
    }

    /// <summary>
    /// Uses two passes: first it counts the eligible buttons, then it returns the n-th one.
    /// Random.Range on ints excludes the upper bound. Example: slot 0 selected and slot 1
    /// unselected gives a count of 1 and n = 0, so slot 1 is returned. Returns null when none are
    /// eligible.
    /// </summary>
    BoostButton GetRandomUnselectedBoostButton()
    {
        int unselectedCount = 0;
        for (int i = 0; i < 2; i++)
        {
            BoostButton boost = boostButtons[i].GetInstance<BoostButton>();
            if (boost.gameObject.activeSelf && !boost.Selected && boost.Item != null)
                unselectedCount++;
        }
        if(unselectedCount > 0)
        {
            int n = Random.Range(0, unselectedCount);
            int it = 0;
            for(int i = 0; i < 2; i++)
            {
                BoostButton boost = boostButtons[i].GetInstance<BoostButton>();
                if (boost.gameObject.activeSelf && !boost.Selected && boost.Item != null)
                {
                    if (it == n)
                        return boost;
                    it++;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The free slot is offered only when a video is available, some paid boost is still
    /// unselected, and the level has no HelpTrailMandatory boost.
    /// </summary>
    bool ShouldShowFreeButton
    {
        get
        {
            if (!Director.AdProviderManager.IsFreeBoostVideoAvailable(false))
                return false;

            if (GetRandomUnselectedBoostButton() == null)
                return false;

            if (containsMandatoryBoost)
                return false;

            return true;
        }
    }

    void UpdateFreeButton(bool allowChangeActive)
    {
        BoostButtonFree freeButton = boostButtons[2].GetInstance<BoostButtonFree>();
        freeButton.buttonRow = this;
        // The UI is always refreshed. Visibility changes only when the caller allows it, so a
        // purchase does not make the slot pop in or out.
        freeButton.UpdateUI(ShouldShowFreeButton);
        if (allowChangeActive)
        {
            boostButtons[2].gameObject.SetActive(ShouldShowFreeButton);
        }
        // The argument is true only if the previous check found a video; the flag then records
        // this check's result for the next call.
        if (!Director.AdProviderManager.IsFreeBoostVideoAvailable(!noFreeBoostVideoAvailableReported))
        {
            noFreeBoostVideoAvailableReported = true;
        }
        else
        {
            noFreeBoostVideoAvailableReported = false;
        }
    }

    public void ButtonFreeTapped()
    {
        FiberCtrl.Pool.Run(ButtonFreeTappedCr());
    }

    /// <summary>
    /// Resume undoes these two steps in reverse order.
    /// </summary>
    public void Pause()
    {
        Director.EveryplayManager.PauseRecording();
        Director.Instance.GamePaused = true;
    }

    public void Resume()
    {
        Director.Instance.GamePaused = false;
        Director.EveryplayManager.ResumeRecording();
    }

    IEnumerator ButtonFreeTappedCr()
    {
        // The game stays paused for the whole video. Resume runs after it whether or not a reward
        // was given.
        Pause();

        bool didShowVideo = false;

        yield return Director.AdProviderManager.ShowFreeBoostVideo((amount) =>
        {
            if (amount > 0)
            {
	            Analytics.LogFreeBoostSelected();
                didShowVideo = true;
                if (onBoostSelected != null)
                {
                    onBoostSelected();
                }
                BoostButton newSelectedButton = GetRandomUnselectedBoostButton();
                if (newSelectedButton != null)
                {
                    // Locking keeps the player from deselecting or re-buying the granted boost,
                    // because Buy and the Selected setter both check the lock.
                    newSelectedButton.Selected = true;
                    newSelectedButton.SelectionLocked = true;
                    Game.Instance.ActiveBoosts.Add(newSelectedButton.Item.boost);
                }
            }
        });

        Resume();
        // The free slot's visibility is changed only after a rewarded video, which can hide it
        // once no unselected paid boost remains.
        UpdateFreeButton(didShowVideo);
        LayoutActiveButtons();
    }

    public void ButtonTapped(BoostButton button)
    {
        FiberCtrl.Pool.Run(ButtonTappedCr(button));
    }

    IEnumerator ButtonTappedCr(BoostButton button)
    {
        // Tapping a selected button does nothing, so a purchased boost cannot be deselected this
        // way.
        if (button.Selected)
        {
            yield break;
        }
        
        // The button shows as selected while the purchase runs; a failed purchase sets it back to
        // unselected in the callback.
        button.Selected = (!button.Selected);
        bool wantsSelect = button.Selected;

        if (wantsSelect)
        {
            Pause();

            if (button.Item.IsHardCurrency)
            {
                yield return BuyManager.DoHardCurrencyPurchase(button.Item.Price, (error) =>
                {
                    if (error == null)
                    {
                        Analytics.LogBoostSelected(button.Item.boost);
                        Game.Instance.ActiveBoosts.Add(button.Item.boost);
                        if (onBoostSelected != null)
                        {
                            onBoostSelected();
                        }
                    }
                    else
                        button.Selected = false;
                });
            }
            else
            {
                yield return BuyManager.DoSoftCurrencyPurchase(button.Item.Price, (error) =>
                {
                    if (error == null)
                    {
                        Analytics.LogBoostSelected(button.Item.boost);
                        Game.Instance.ActiveBoosts.Add(button.Item.boost);
                        if (onBoostSelected != null)
                        {
                            onBoostSelected();
                        }
                    }
                    else
                        button.Selected = false;
                });
            }

            Resume();
            // Refreshes the free slot's UI without changing its visibility, even though this
            // purchase may have used up the last unselected paid boost.
            UpdateFreeButton(false);
        }
    }
}
