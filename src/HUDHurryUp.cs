/*
 * Modal view that plays the hurry-up clock sound and shakes its pivot for 1.5 seconds, then
 * closes. ViewAppear first stops any running shake, so appearing twice does not run two
 * animations.
 */
using UnityEngine;
using Fibers;
using System.Collections;

public class HUDHurryUp : View
{
	public Transform rotatePivot;
	Fiber animateFiber;

	void OnDisable()
	{
		if(animateFiber != null)
		{
			animateFiber.Terminate();
		}
	}

	void ViewAppear()
	{
		if(animateFiber != null)
		{
			animateFiber.Terminate();
		}

		animateFiber = new Fiber(Animate());
	}

	IEnumerator Animate()
	{
		Director.GameSounds.tikiClockHurryUp.Play();
		float timer = 1.5f;
		while(timer > 0f)
		{
			// The sine argument timer·2π·10 gives ten swings per second, up to ±10 degrees, which
			// is fifteen swings over the 1.5 s timer.
			rotatePivot.rotation = Quaternion.Euler(0,0,10f * Mathf.Sin(timer * Mathf.PI * 2f * 10f));

			timer -= Time.deltaTime;

			yield return null;
		}
		EndModal(0);
	}


}
