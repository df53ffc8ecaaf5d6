/*
 * Keeps a fiber running that adds two sine waves to the object's starting X and Y scale, half a
 * cycle apart. The fiber is stopped on disable and restarted on re-enable.
 */
using UnityEngine;
using System.Collections;
using System;

// Does a jelly-like animation around the start scale.
// you can also randomize the start time.
public class ButtonJellyAnimation : MonoBehaviour
{
	public float scale = 0.01f;
	public float wobbleSpeed = 1.0f;
	public bool  randomStart = true;

	float startScaleX;
	float startScaleY;

	Fibers.Fiber myFiber;


	void Start()
	{
		// The base scale is read once, so scale changes made elsewhere after Start are overwritten
		// each frame.
		startScaleX = gameObject.transform.localScale.x;
		startScaleY = gameObject.transform.localScale.y;
		myFiber = new Fibers.Fiber(buttonAnimation());
	}

	IEnumerator buttonAnimation ()
	{
		yield return new Fibers.Fiber.OnExit(() => {
		});

		// The int overload returns a whole number from 0 to 179, used as a phase offset in radians
		// so that buttons do not wobble in step.
		float random = UnityEngine.Random.Range (0, 180);
		if (!randomStart) {
				random = 0;
		}

		float time = 0;
		while (true)
		{
			// Offsetting by PI makes Y shrink while X grows. Amplitude is scale in absolute units,
			// so the default 0.01 gives ±0.01 around the base.
			float scaleY = scale * Mathf.Sin ( (time*5 * wobbleSpeed) + Mathf.PI + random);
			float scaleX = scale * Mathf.Sin ( (time*5 * wobbleSpeed) + random);
			
			gameObject.transform.localScale = new Vector3 ( scaleX + startScaleX, scaleY + startScaleY, 1);		
			// Advances by Director.Instance.DeltaRealTime rather than Time.deltaTime.
			time += Director.Instance.DeltaRealTime;

			yield return null;
		}
	}

	void OnEnable() {
		// The first OnEnable runs before Start creates the fiber; the null check keeps it from
		// starting a second fiber then.
		if(myFiber != null)
		{
			myFiber = new Fibers.Fiber(buttonAnimation());
		}
	}

	void OnDisable() {
		if(myFiber != null)
		{
			myFiber.Terminate();
		}
	}
}
