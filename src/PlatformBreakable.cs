/*
 * Runs a platform that shrinks away once broken. Awake saves the authored scale. Spawning restores
 * it and clears Broken. Break marks the platform broken, plays a sound and starts a fiber that
 * scales it to zero over 0.1 seconds and then despawns the element. Despawn terminates that fiber.
 * Landing on it spawns leaves in the Forest theme and an orange puff otherwise, and plays the
 * model animation if one is set.
 */
using UnityEngine;
using System.Collections;

public class PlatformBreakable : GameElementTraits
{
    protected const float JUMP_HEIGHT = 4.3f;
    public int tutorialId = -1;
    private Vector3 orgScale;
    public Animation model;

    public bool Broken { get; private set; } // whether it's been smacked or not

    protected Fibers.Fiber breakAnimationFiber;

    private IEnumerator AnimateBreaking ()
    {
        float timer = 0.1f;
        while (timer > 0)
        {
            // Scale falls linearly to zero over 0.1 seconds; at a timer of 0.05 the platform is
            // half its original size.
            transform.localScale = orgScale * timer / 0.1f;
            timer -= Time.deltaTime;
            yield return null;
        }

        GameElement.Despawn();
    }

    private void Awake ()
    {
        // Saved once, so each spawn and each break animation start from the authored scale.
        orgScale = transform.localScale;
    }

    private void OnSpawned ()
    {
        transform.localScale = orgScale;
        Broken = false;
    }

    private void OnDespawned ()
    {
        // Stops a shrink in progress when the platform leaves play.
        Fibers.Fiber.TerminateIfAble(breakAnimationFiber);
    }

    public void Break ()
    {
        Broken = true;
        Director.GameSounds.landFallthrough.Play ();

        breakAnimationFiber = new Fibers.Fiber (AnimateBreaking ());
    }

    #region Events

    public void OnBallLanded (Player p)
    {
        if (ThemeManager.ActiveTheme == "Forest")
        {
            Director.PrefabCache.SpawnBreakablePlatformLeaves (transform.position);
        }
        else
        {
            Director.PrefabCache.SpawnPuff (transform.position, 1f, new Color (1, 0.7f, 0.3f, 1));
        }

        if (model != null)
        {
            model.Play ();
        }
    }

    #endregion
    public override void HandleDrawGizmo ()
    {

        Bounds b = new Bounds (Vector3.zero, Vector3.one);
        Gizmos.color = new Color (0, 0, 0, 0.2f);
        Gizmos.DrawCube (transform.position, b.size);
    }

    public override void HandleDrawGizmoSelected ()
    {
        Gizmos.color = new Color (1, 1, 0, 0.5f);
        float landHeight = transform.position.y + JUMP_HEIGHT;
        Gizmos.DrawLine (new Vector3 (-7, landHeight, 0), new Vector3 (7, landHeight, 0));
    }
}
