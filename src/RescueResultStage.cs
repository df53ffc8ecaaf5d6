/*
 * Sets up and animates a results scene where the player's character stands beside a caged
 * character. Initialize dresses the player's character from user settings and the caged one from
 * the level's unlock preset, or randomly when none is set. After scoring, success opens the cage
 * before the stroke-stop animation plays, and both characters resume random looking once buttons
 * appear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RescueResultStage : ResultStageBase
{
    public Character character;
    public BallCage ballCage;
    public Character cagedCharacter;


    public override void Initialize(MapLevel level)
    {
        character.ApplyCustomizationFromUserSettings();
        if (string.IsNullOrEmpty(level.CharacterIdToUnlock))
        {
            cagedCharacter.ApplyRandomCustomization();
        }
        else
        {
            cagedCharacter.ApplyCustomizationByPresetID(level.CharacterIdToUnlock);
        }
    }

    public override IEnumerator AnimationAfterScoreGiven(bool succeeded)
    {
        character.lookRandomly = false;
        yield return FiberHelper.Wait(0.4f);
        if (succeeded)
        {
            // The unlock target is the caged character's position moved 10 units along negative z,
            // and the stroke-stop animation waits for this coroutine to finish.
            yield return ballCage.UnlockLogic(cagedCharacter.transform.position + Vector3.back * 10f);
            character.PlayStopStrokeAnimation();
        }
    }

    public override IEnumerator AnimationAfterButtonsAppear(bool succeeded)
    {
        character.lookRandomly = true;
        character.RandomLookAt(false);
        cagedCharacter.lookRandomly = true;
        cagedCharacter.RandomLookAt(false);
        yield break;
    }
}
