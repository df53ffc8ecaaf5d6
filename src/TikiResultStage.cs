/*
 * Results scene with a player character dressed from user settings and a set of tiki Animation
 * components, each started on its "jumping" clip at initialization. After scoring, the character
 * stops looking around, waits 0.4 seconds and plays the stroke-stop animation only on success. It
 * resumes random looking when buttons appear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TikiResultStage : ResultStageBase
{
    public Animation[] Tikis;
    public Character character;

    public override void Initialize(MapLevel level)
    {
        character.ApplyCustomizationFromUserSettings();
        for (int i = 0; i < Tikis.Length; i++)
        {
            Tikis[i].Play("jumping");
        }
    }

    public override IEnumerator AnimationAfterScoreGiven(bool succeeded)
    {
        character.lookRandomly = false;
        yield return FiberHelper.Wait(0.4f);
        if (succeeded)
        {
            character.PlayStopStrokeAnimation();
        }
    }

    public override IEnumerator AnimationAfterButtonsAppear(bool succeeded)
    {
        character.lookRandomly = true;
        character.RandomLookAt(false);
        yield break;
    }
}
