using UnityEngine;
using System.Collections;
using Fibers;

/// <summary>
/// Plays a crate opening as a coroutine. Star dust starts first.
/// </summary>
public class MysteryBoxCrateFast : MonoBehaviour
{
	public ParticleSystem starDust;
	
	public Transform box;
	public Transform lid;
	
	public Animation openAnimation;
	
	public AnimationCurve animationCurveLid;

    public IEnumerator AnimateOpen()
    {
		starDust.Play();
		// An assigned animation takes priority. Otherwise, when box and lid both exist, the lid
		// rises and the box sinks by 0.3 units over 1 s. With neither, only the dust and the final
		// pause run.
		if (openAnimation != null)
		{
            yield return FiberAnimations.PlayAnimationRealTime(openAnimation, 0);
		}
		else if (box != null && lid != null)
		{
            yield return FiberHelper.Compound(
                FiberAnimations.MoveTransform( lid, lid.position, lid.position + Vector3.up * 0.3f, animationCurveLid, 1 ),
                FiberAnimations.MoveTransform( box, box.position, box.position - Vector3.up * 0.3f, animationCurveLid, 1 ));
		}		

        // This short pause ends the sequence in every case.
        yield return new Fiber.Wait(0.2f);
    }
}
