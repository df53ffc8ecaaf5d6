/*
 * Flies the rescue bird along cubic Bezier curves in the XY plane, driven by coroutines that
 * advance by Time.deltaTime each frame. The public MoveTuka methods pick control points and a
 * duration, then yield one of three movers. One mover ends at a fixed point, one at a transform's
 * current position, and one at a camera viewport point converted to world space every frame.
 */
using UnityEngine;
using System.Collections;

public class TukaRescueBird : MonoBehaviour
{
    public Animation animation;

    /// <summary>
    /// Cubic Bezier in which tangent0 and tangent1 are the inner control points, not derivatives;
    /// mu 0 returns x0, mu 1 returns x1, and mu 0.5 gives (x0 + 3*tangent0 + 3*tangent1 + x1) / 8.
    /// </summary>
    private float Interpolate(float mu, float x0, float x1, float tangent0, float tangent1)
    {
       float mum1,mum12,mu2;

       mu2 = mu * mu;
       mum1 = 1 - mu;
       mum12 = mum1 * mum1;
       return(x0 * mum12 * mum1 + 3 * tangent0 * mum12 * mu + 3 * tangent1 * mum1 * mu2 + x1 * mu2 * mu);
    }

    private Vector3 Interpolate(float mu, Vector3 p0, Vector3 p1, Vector3 tangent0, Vector3 tangent1)
    {
       // z is always 0, so the bird is flattened onto the z = 0 plane whatever the inputs' depth.
       return (new Vector3(Interpolate(mu, p0.x, p1.x, tangent0.x, tangent1.x),
                           Interpolate(mu, p0.y, p1.y, tangent0.y, tangent1.y),
                           0f));
    }

    private IEnumerator Move(Transform transform,
                             Vector3   source,
                             Vector3   dest,
                             Vector3   sourceTangent,
                             Vector3   destTangent,
                             float     duration)
    {
        float timer    = 0;
        float percent  = 0;
        while (true) {

            timer += Time.deltaTime;
            // Clamping keeps the curve parameter within 0 to 1, so the last frame lands exactly on
            // the end point even when timer overshoots duration.
            percent = Mathf.Clamp01(timer / duration);

            transform.position = Interpolate(percent, source, dest, sourceTangent, destTangent);

            yield return null;
            // The check comes after the yield, so the frame that reaches percent 1 is shown before
            // the loop exits.
            if (timer > duration)
                break;
        }
    }

    private IEnumerator MoveToTransformPosition(Transform transform,
                                                Vector3   source,
                                                Transform dest,
                                                Vector3   sourceTangent,
                                                float     duration)
    {
        float timer    = 0;
        float percent  = 0;
        while (true) {

            timer += Time.deltaTime;
            percent = Mathf.Clamp01(timer / duration);

            // dest.position is read on every frame and used as both end point and second control
            // point, so the path bends to follow a moving target.
            transform.position = Interpolate(percent, source, dest.position, sourceTangent, dest.position);

            yield return null;
            if (timer > duration)
                break;
        }
    }


    private IEnumerator MoveToCameraPosition(Transform transform,
                                                  Vector3 source,
                                                  Vector3 sourceTangent,
                                                  Camera camera,
                                                  Vector3 cameraViewpointPosition,
                                                  float duration)
    {
        float timer    = 0;
        float percent  = 0;
        while (true) {

            timer += Time.deltaTime;
            percent = Mathf.Clamp01(timer / duration);

            // Recomputed on every frame so the end point tracks the camera while it moves.
            Vector3 camWorldPosition = camera.ViewportToWorldPoint(cameraViewpointPosition);
            transform.position = Interpolate(percent, source, camWorldPosition, sourceTangent, camWorldPosition);

            yield return null;
            if (timer > duration)
                break;
        }
    }

    public IEnumerator MoveTukaIn(Vector3 startPosition, Vector3 dropOffPosition)
    {
        animation.Play("idle");
        // The first control point is 2 units right of the start and the second 2 units below the
        // drop-off, so the bird sets off heading right and arrives moving upward, over 1 second.
        yield return Move(this.transform,
                          startPosition,
                          dropOffPosition,
                          startPosition + new Vector3(2,0,0),
                          dropOffPosition + new Vector3(0,-2,0),
                          1);
    }

    public IEnumerator MoveTukaInTransform(Vector3 startPosition, Transform pickupPosition)
    {
        animation.Play("idle");
        // Shorter, 0.6 second flight toward a transform that may move; the path bends only through
        // the right-hand control point at the start.
        yield return MoveToTransformPosition(this.transform, startPosition, pickupPosition,
                          startPosition + new Vector3(2,0,0),
                          0.6f);
    }

    public IEnumerator MoveTukaOut(Vector3 dropOffPosition, Camera camera, Vector3 cameraViewpointPosition)
    {
        // The control point 3 units above the drop-off makes the bird leave upward before curving
        // toward the camera point.
        yield return MoveToCameraPosition(this.transform,
                          dropOffPosition,
                          dropOffPosition + new Vector3(0,3,0),
                          camera,
                          cameraViewpointPosition,
                          1);
    }
}
