/*
 * Moves a star from start to end after a per-frame countdown delay, running on the shared fiber
 * pool, then hands the transform back to the prefab cache.
 */
using UnityEngine;
using System.Collections;
using System;

public class AnimatedHUDStar : MonoBehaviour
{
    public void LerpAndDespawn(Vector3 start, Vector3 end, float delay)
    {
        FiberCtrl.Pool.Run(LerpAndDestroyCr(start, end, delay));
    }

    public IEnumerator LerpAndDestroyCr(Vector3 start, Vector3 end, float delay)
    {
        while (delay > 0)
        {
            yield return null;
            delay -= Time.deltaTime;
        }

        float elapsed = 0f;
        // Each star gets its own random flight time and sideways swing so a burst of stars spreads
        // out.
        float duration = UnityEngine.Random.Range(0.2f, 0.5f);
        float modifier = UnityEngine.Random.value * .5f;

        while (elapsed < duration)
        {
            var factor = (elapsed / duration);
            // Squaring the factor eases in: slow at first, then faster toward the end.
            factor = factor * factor;
            // sin(factor * -3.14) is near zero at both ends and largest in the middle, so the
            // swing (up to modifier, 0 to 0.5 units) is a rightward bulge halfway along.
            transform.position = Vector3.Lerp(start, end, factor) + Vector3.left * Mathf.Sin(factor * -3.14f) * modifier;
            elapsed += Time.deltaTime;
            yield return null;
        }

        Director.PrefabCache.Despawn(transform);
    }
}
