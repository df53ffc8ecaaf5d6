/*
 * Tutorial finger that animates from the player's time since landing on a platform. Show turns it
 * on and guarantees at least two seconds on screen. Hide turns it off after that time has run out,
 * or at once when forced. Update drives the rotation, splash scale and label from curves, and also
 * counts down the time left before hiding.
 */
using UnityEngine;
using Fibers;
using System.Collections;

public class HUDFinger : MonoBehaviour
{
	public UISprite finger;
	public UISprite splash;
	public UILabel label;

	public float timeLeftToHideable;
	public AnimationCurve fingerCurve;
	public AnimationCurve splashCurve;
	public AnimationCurve labelCurve;
	public float minRotation;
	public float maxRotation;

	private bool waitForAnimStart;

	Fiber fiber;

	public void Show()
	{
		// Makes Update hold the animation at its start until progress drops to 0.1 or below, so a
		// landing from before Show does not play mid-way.
		waitForAnimStart = true;
		Fiber.TerminateIfAble(fiber);

		gameObject.SetActiveRecursively(true);
		finger.gameObject.SetActiveRecursively(true);
		splash.gameObject.SetActiveRecursively(true);
		label.gameObject.SetActiveRecursively(false);

		// Hide waits for Update to count this down to zero, so the finger stays at least two
		// seconds.
		this.timeLeftToHideable = 2f;
	}

	public void Hide(bool force = false)
	{
		// Stops an earlier pending hide, so only one HideWhenAble runs at a time.
		Fiber.TerminateIfAble(fiber);
		
		if(force)
		{
			timeLeftToHideable = 0f;
		}

		fiber = new Fiber(HideWhenAble());
	}

	IEnumerator HideWhenAble()
	{
		// The countdown happens in Update, which keeps running because the object stays active
		// while this waits.
		while(timeLeftToHideable > 0f)
		{
			yield return null;
		}

		gameObject.SetActiveRecursively(false);
	}

	void Update()
	{
		//Keep in sync with HUDDoubleJumpButton.
		float progress = Player.Instance.TimeSinceLandedPlatform / GameSettings.bestTimeToDoublejump;

		if (waitForAnimStart && progress > .1f)
		{
			progress = 0f;
		}
		else
		{
			waitForAnimStart = false;
		}

		float fingerProgress = fingerCurve.Evaluate(progress);
		finger.transform.localRotation = Quaternion.Euler(0,0,Mathf.Lerp(minRotation, maxRotation, fingerProgress));

		float splashProgress = splashCurve.Evaluate(progress);
		splash.transform.localScale = Vector3.one * Mathf.Lerp(0, 1f, splashProgress);

		label.gameObject.active = labelCurve.Evaluate(progress) > 0f;

		timeLeftToHideable -= Time.deltaTime;
	}
}
