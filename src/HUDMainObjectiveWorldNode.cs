/*
 * World-space label that fades in while rising one unit over two seconds, then destroys its own
 * game object. Its fiber is in the manual bucket, so it only advances when Initialize or Update
 * steps it.
 */
using UnityEngine;
using Fibers;
using System.Collections;

public class HUDMainObjectiveWorldNode : MonoBehaviour
{
	public Transform pivot;
	public UILabel label;
	public AnimationCurve FadeCurve;
	public AnimationCurve MoveCurve;

	public Fiber animateFiber;

	public void Initialize(string text)
	{
		label.text = text;

		// The first Step runs here, so the label starts at its first animated values in the same
		// frame it is set up, not one frame later.
		animateFiber = new Fiber(Animate(), FiberBucket.Manual);
		animateFiber.Step();
	}

	void Update()
	{
		if(animateFiber != null)
		{
			animateFiber.Step();
		}
	}

	IEnumerator Animate()
	{
		float duration = 2f;
		yield return FiberHelper.Compound
		(
			FiberAnimations.FadeUILabel(label, 0, 1, FadeCurve, duration),
			FiberAnimations.MoveLocalTransform(pivot, new Vector3(0,0,-5), new Vector3(0,1,-5), MoveCurve, duration)
		);

		// The fiber stops once the object is destroyed, so Update stops stepping it too.
		GameObject.Destroy(gameObject);
	}

}
