/*
 * Shows one HUD star whose fill sprite mirrors a progress value and which, once activated, plays a
 * one-time pop animation and then pulses its glow forever. Activate starts the Animate coroutine
 * inside a Fiber at most once. OnEnable hides the star and glow until then, and OnDisable
 * terminates the fiber so the endless pulse loop stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Fibers;

public class GameHUDStar : MonoBehaviour
{
    public Transform wobblePivot;
    public UISprite background;
    public UISprite star;
    public UISprite glow;
    public AnimationCurve PopCurve;
    public AnimationCurve GlowCurve;
    public AnimationCurve WobbleCurve;

    public UILabel progressLabel;
    public UIFilledSprite filledSprite;

    private float progress;

    Fiber animateFiber;
    private bool isActivated;

    public float Progress
    {
        get { return progress; }
        // The stored value is kept even when no filled sprite is assigned, so the getter still
        // returns it.
        set
        {
            progress = value;
            if (filledSprite != null)
            {
                filledSprite.fillAmount = value;
            }
        } 
    }

    void OnEnable()
    {
        star.gameObject.SetActiveRecursively(false);
        glow.gameObject.SetActiveRecursively(false);
    }

    void OnDisable()
    {
        if (animateFiber != null)
        {
            animateFiber.Terminate();
        }
    }

    #region Activation
    public void Activate()
    {
        // isActivated is never reset, so later calls do nothing, even after the object is disabled
        // and enabled again.
        if (isActivated) return;
        isActivated = true;
        animateFiber = new Fiber(Animate());
    }

    IEnumerator Animate()
    {
        star.gameObject.SetActiveRecursively(true);
        glow.gameObject.SetActiveRecursively(true);
        // Forces a full fill on activation regardless of the progress reached so far.
        Progress = 1f;
        yield return FiberHelper.Compound(
            FiberHelper.Compound(
                FiberAnimations.FadeUISprite(glow, 0f, 1f, GlowCurve, 2f),
                FiberAnimations.FadeUICamera(new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 0.4f), PopCurve, 0.5f)),
                FiberAnimations.ScaleTransform(wobblePivot, Vector3.one, Vector3.one * 2f, WobbleCurve, 2f));

        float period = 0f;
        // This loop never exits on its own; only terminating the fiber in OnDisable stops it.
        while (true)
        {
            period += Director.Instance.DeltaRealTime * 6f;
            // The sine term maps to a 0..1 factor, so alpha swings between 0 and 0.5; for example,
            // period 0 gives 0.25.
            glow.alpha = Mathf.Lerp(0f, 0.5f, 0.5f + Mathf.Sin(period) * 0.5f);
            yield return null;
        }
    }

    #endregion

}
