/*
 * Runs a tiki that repeatedly peeks up and can be smacked away by the player. On spawn, a looping
 * fiber waits a random delay and then, each cycle, plays the "Take 001" clip while raising and
 * growing the pivots over one second, then pauses one second. Hit uses the shared clip state to
 * accept only collisions in the middle of a peek. It then stops the loop, plays effects, fires a
 * game event and starts a fiber that flings the pivot off and despawns the element. Despawning
 * terminates whichever fibers exist.
 */
using UnityEngine;
using System.Collections;
using Fibers;

public class PeekingTiki : GameElementTraits
{
    // The pivot to rotate to look smacked
    public Transform tikiPivot;
    // This pivot has its scale animated, from from 0 to 1
    public Transform tikiScalePivot;
    // Plays the legs out
    public Animation tikiAnimation;
    public AnimationCurve MoveCurve;
    public AnimationCurve ScaleCurve;

    /// <summary>
    /// Runs the peek loop from Logic; it is created on spawn and terminated by either Hit or
    /// despawn.
    /// </summary>
    Fiber logicFiber;
    AnimationState anim;
    bool isSmacked;
    Fiber smackAnimationFiber;

    private void OnSpawned ()
    {
        logicFiber = new Fiber(Logic());
        isSmacked = false;
    }

    private void OnDespawned ()
    {
        if (logicFiber != null)
        {
            logicFiber.Terminate();
        }
        if (smackAnimationFiber != null)
        {
            smackAnimationFiber.Terminate();
        }
    }

    private IEnumerator Logic ()
    {
        anim = tikiAnimation["Take 001"];
        Vector3 localScale = tikiScalePivot.localScale;

        // Offsets each tiki's first peek by a random delay of 0 to 1 second.
        yield return FiberHelper.Wait(Random.Range(0f, 1.0f));

        while (true)
        {
            // Rewinding the state to time 0 at full weight each cycle gives Hit a normalizedTime
            // that climbs from 0 while Animate samples it.
            anim.enabled = true;
            anim.weight = 1;
            anim.normalizedTime = 0;

            // All three run together for one second: the clip is sampled by hand, the pivot rises
            // from local zero to 0.5 up, and the scale pivot grows from its starting scale to one.
            yield return FiberHelper.Compound(
                Animate(anim, 1f),
                FiberAnimations.MoveLocalTransform(tikiPivot, Vector3.zero, new Vector3(0,0.5f,0), MoveCurve, 1f),
                FiberAnimations.ScaleTransform(tikiScalePivot, localScale, Vector3.one, ScaleCurve, 1f)
                );
            yield return FiberHelper.Wait(1f);
        }
    }

    /// <summary>
    /// Sets normalizedTime to timer/duration, clamped to 0..1, and samples each frame. The last
    /// sample comes once timer passes duration, so with duration 1 the state ends on normalizedTime
    /// 1.
    /// </summary>
    IEnumerator Animate (AnimationState anim, float duration)
    {
        float timer = 0;

        while (true)
        {
            anim.normalizedTime = Mathf.Clamp01 (timer / duration);
            tikiAnimation.Sample ();

            if (timer > duration) break;

            timer += Time.deltaTime;
            yield return null;
        }
    }

    void Hit (Collider collider)
    {
        // Ignores repeat hits, hits before Logic has fetched the clip state, and hits near either
        // end of a cycle. Because Animate leaves normalizedTime at 1, the one-second wait between
        // peeks cannot be smacked.
        if (isSmacked) { return; }
        if (anim == null) { return; }
        // don't smack sleeping tiki
        if (anim.normalizedTime < 0.05f) { return; }
        // don't smack sleeping tiki
        if (anim.normalizedTime > 0.95f) { return; }

        Player player = collider.GetComponent<Player> ();
        if (player == null) { return; }

        isSmacked = true;

        // Stopping the peek loop keeps it from moving or scaling the pivot while the smack fiber
        // flings it.
        logicFiber.Terminate();

        // A world point half a unit above the tiki's origin, shared by the smack and puff effects.
        Vector3 position = transform.TransformPoint (new Vector3 (0, 0.5f, 0));
        player.DoSmack (transform);
        Director.PrefabCache.SpawnSmack (position);

        Director.GameSounds.tikiReaction.Play ();

        Director.PrefabCache.SpawnPuff (position);

        if (smackAnimationFiber != null)
        {
            smackAnimationFiber.Terminate();
        }
        smackAnimationFiber = new Fiber (AnimateSmack (tikiPivot, player.transform.position));

        GameEventManager.Instance.FireGameEvent (GameEventType.PeekingTikiSmacked);
    }

    /// <summary>
    /// The parameter shadows the component's transform, so this moves the pivot passed in, not the
    /// tiki's own transform.
    /// </summary>
    IEnumerator AnimateSmack (Transform transform, Vector3 hitPosition)
    {
        Vector3 initPos = transform.position;
        Quaternion initRot = transform.rotation;

        // Yields a callback that puts the pivot back at its starting position and rotation.
        yield return new Fiber.OnExit (() =>
        {
            transform.position = initPos;
            transform.rotation = initRot;
        });

        // The sign is +1 when the tiki is right of the player, so it drifts away horizontally at 4
        // units per second.
        float sign = Mathf.Sign (transform.position.x - hitPosition.x);
        Vector3 move = Vector3.zero;
        move.x = sign * 4;
        move.y = 20;

        // It rises at 20 units per second against 80 per second squared of gravity, peaking 2.5
        // units up after 0.25 seconds. It then falls while spinning until it is 15 below the
        // player's position.
        while (transform.position.y > hitPosition.y - 15)
        {
            transform.position += move * Time.deltaTime;
            move.y -= 80 * Time.deltaTime;
            transform.RotateAroundLocal (Vector3.forward, -sign * 10 * Time.deltaTime);
            yield return null;
        }

        GameElement.Despawn();
    }
}
