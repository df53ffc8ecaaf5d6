/*
 * Modal that dresses the character in the outfit preset found by ID, plays an animation every
 * frame, and closes on a primary mouse button press.
 */
using UnityEngine;

public class UnlockOutfitViewController : View
{
    public Character character;

    void ViewInitialize(string presetID)
    {
        OutfitDatabase.OutfitPreset preset = Director.OutfitDatabase.GetPresetByID(presetID);
        character.ApplyCustomization(preset);
    }

    void Update()
    {
        if (!Application.isPlaying)
            return;

        character.PlayStrokeCycle2Animation();

        if (Input.GetMouseButtonDown(0))
            EndModal(0);
    }
}
