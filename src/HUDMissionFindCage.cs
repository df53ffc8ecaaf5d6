/*
 * Modal view that waits 1.5 seconds, moves the objective pivot to the target over 0.25 s, then
 * closes without fading out. Its fiber is stepped by hand in Update, so ViewInitialize must run
 * before the first Update while playing.
 */
using UnityEngine;
using Fibers;
using System.Collections;

public class HUDMissionFindCage : View
{
	public Transform objectivePivot;
	public Transform target;
	public AnimationCurve moveCurve;

	Fiber animateFiber;

	void ViewInitialize()
	{
		animateFiber = new Fiber(Animate(), FiberBucket.Manual);

	}
	void OnDisable()
	{
		if(animateFiber != null)
		{
			animateFiber.Terminate();
		}
	}

	void Update()
	{
		if(Application.isPlaying)
		{
			// Manual stepping keeps the animation tied to this object's own Update and to nothing
			// else.
			animateFiber.Step();
		}
	}

	IEnumerator Animate()
	{
		yield return FiberHelper.Wait(1.5f);
		yield return FiberAnimations.MoveTransform(objectivePivot, objectivePivot.position, target.position, moveCurve, 0.25f);

		// Set before EndModal so the view closes without a fade.
		DisableFadeOut = true;
		EndModal(0);
	}
}
