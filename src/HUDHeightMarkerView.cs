/*
 * Modal marker that plays the outpost sound when it is initialized. On appearing, it scales its
 * transform from twice its original size down to normal in 0.2 s, holds for 1.2 s, then shrinks it
 * to zero and closes.
 */
using UnityEngine;
using Fibers;
using System.Collections;

public class HUDHeightMarkerView : View
{
	public Transform transformToFade;
	Fiber animFiber;

	Vector3 ttfScale;

	protected override void Start()
	{
		base.Start();

		// The size set in the scene is saved before any animation changes it, so every run starts
		// from and returns to the same size.
		ttfScale = transformToFade.localScale;
	}

	void ViewInitialize(object param)
	{
		Director.GameSounds.reachedOutpost.Play();
	}

	/// <summary>
	/// Stops the animation when the object is disabled, so the fiber does not keep scaling a hidden
	/// transform.
	/// </summary>
	void OnDisable()
	{
		if(animFiber != null)
			animFiber.Terminate();
	}

	void ViewAppear()
	{
		animFiber = new Fiber(animFunc());
	}

	IEnumerator animFunc()
	{
		yield return FiberAnimations.ScaleTransform(transformToFade,
													ttfScale* 2,
													ttfScale,
													AnimationCurve.Linear(0, 0, 1, 1),
													0.2f);
		yield return new Fiber.Wait(1.2f);
		yield return FiberAnimations.ScaleTransform(transformToFade,
													ttfScale,
													Vector3.zero,
													AnimationCurve.Linear(0, 0, 1, 1),
													0.2f);

		EndModal(false);
		yield break;
	}
}
