/*
 * Base result-stage hooks that do nothing by default; subclasses override initialization and the
 * two animation coroutines as needed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResultStageBase : MonoBehaviour
{
    public virtual void Initialize(MapLevel level)
    {

    }

    public virtual IEnumerator AnimationAfterScoreGiven(bool succeeded)
    {
        yield break;
    }

    public virtual IEnumerator AnimationAfterButtonsAppear(bool succeeded)
    {
        yield break;
    }
}
