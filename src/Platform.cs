/*
 * Handles a standard platform's response to the ball landing. In the Forest theme, a non-rock
 * platform spawns leaves; every platform bobs its graphics root and plays its model animation.
 * Bobbing runs in a manually stepped fiber that Update advances. Each landing restarts it, and
 * despawn terminates it. The graphics root's authored local position is captured in Awake and
 * restored on spawn. Mirroring flips a UIWidget's mesh scale when one exists. The gizmos draw the
 * platform's footprint and a landing line.
 */
using UnityEngine;
using Fibers;
using System.Collections;

public class Platform : GameElementTraits
{
    /// <summary>
    /// Height above the platform at which the selected gizmo draws the landing line.
    /// </summary>
    protected const float JUMP_HEIGHT = 4.3f;
    public int tutorialId = -1;
    public GameObject gfxRoot;
    public Animation model;
    public bool isRock;

    /// <summary>
    /// Captured once in Awake, so spawning can put the graphics root back where it was authored.
    /// </summary>
    private Vector3 orgGfxLocalPos;

    private Fiber bobAnimFiber;

    // ---------------------------------------------
    #region Events

    public virtual void OnBallLanded (Player p)
    {
        if (!isRock && ThemeManager.ActiveTheme == "Forest")
        {
            Director.PrefabCache.SpawnPlatformLeaves (transform.position);
        }

        StartBobAnimation ();

        if (model != null)
        {
            model.Play ();
        }
    }

    #endregion
    // ---------------------------------------------

    void Awake ()
    {
        if (gfxRoot != null)
        {
            orgGfxLocalPos = gfxRoot.transform.localPosition;
        }
    }

    void OnSpawned ()
    {
        if (gfxRoot != null)
        {
            gfxRoot.transform.localPosition = orgGfxLocalPos;
        }
    }

    void OnDespawned ()
    {
        Fiber.TerminateIfAble (bobAnimFiber);
    }

    private void StartBobAnimation ()
    {
        if (gfxRoot == null)
        {
            return;
        }

        // Terminating the previous bob first lets each new landing restart it from full amplitude.
        Fiber.TerminateIfAble (bobAnimFiber);
        // The fiber is created in the manual bucket and advances only through the Step call in
        // Update.
        bobAnimFiber = new Fiber (AnimateBobbing (), FiberBucket.Manual);
    }

    void Update ()
    {
        if (bobAnimFiber != null && !bobAnimFiber.IsTerminated)
        {
            bobAnimFiber.Step ();
        }
    }

    private IEnumerator AnimateBobbing ()
    {
        float time = 0.4f;
        while (time > 0.0f)
        {
            // This is a damped sine with two full cycles over 0.4 seconds. For example, at time
            // 0.35 the percent is 0.875, sin(3.5π) is -1, and the offset is -0.175. The amplitude
            // shrinks toward zero as time runs out.
            float percent = time / 0.4f;
            float f = Mathf.Sin (Mathf.PI * percent * 4.0f) * 0.2f * percent;
            gfxRoot.transform.localPosition = orgGfxLocalPos + Vector3.up * f;
            time -= Time.deltaTime;
            yield return null;
        }
    }

    public override void UpdateMirror (bool mirrored)
    {
        if (mirrorRoot == null)
        {
            return;
        }

        UIWidget widget = mirrorRoot.GetComponent<UIWidget>();
        if (widget != null)
        {
            Vector2 scale = widget.meshScale;
            // Taking Abs before applying the sign makes repeated calls give the same result. A
            // scale.x of -2 becomes 2 when mirrored is false and stays -2 when it is true.
            scale.x = Mathf.Abs (scale.x) * (mirrored ? -1 : 1);
            widget.meshScale = scale;
            widget.ForceUpdate();
        }
        else
        {
            base.UpdateMirror (mirrored);
        }
    }

    public override void HandleDrawGizmo ()
    {
        Vector3 size = Vector3.one;
        Collider col = gameObject.GetComponent<Collider> ();
        if (col != null)
        {
            // The cube's width is the collider's bounds width, but at least 1; its height and
            // depth stay 1.
            size.x = Mathf.Max (col.bounds.size.x, size.x);
        }

        Bounds b = new Bounds (Vector3.zero, size);
        Gizmos.color = new Color (0, 0, 0, 0.2f);
        Gizmos.DrawCube (transform.position, b.size);
    }

    public override void HandleDrawGizmoSelected ()
    {
        Gizmos.color = new Color (1, 1, 0, 0.5f);
        float landHeight = transform.position.y + JUMP_HEIGHT;
        // A fixed span from x -7 to 7 in world space, at jump height above the platform.
        Gizmos.DrawLine (new Vector3 (-7, landHeight, 0), new Vector3 (7, landHeight, 0));
    }
}
