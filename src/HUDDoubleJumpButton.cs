/*
 * Shows the power-jump button and its glow according to the player's double-jump state. OnEnable
 * builds a manual fiber over Flow, and it hides the object when there is no player, the indicator
 * is turned off in Persistence, or double jump is disabled. Update steps that fiber only while a
 * player exists. Flow polls the state every frame: it starts TurnOn when the state becomes Ready,
 * and it terminates TurnOn and shows the off pivot when the state leaves Ready.
 */
using UnityEngine;
using Fibers;
using System.Collections;

public class HUDDoubleJumpButton : MonoBehaviour
{
	public GameObject Off_Pivot;
	public GameObject On_Pivot;
	public Transform particlePivot;
	public AnimationCurve turnOnBounce;
	public UISprite glowSprite;
	public AnimationCurve glowCurve;
	public AnimationCurve glowBestTime;

	Fiber flowFiber;

	void OnEnable()
	{
		flowFiber = new Fiber(Flow(), FiberBucket.Manual);

		if(Player.Instance != null && !Persistence.DisablePowerJumpIndicator)
		{
			gameObject.SetActiveRecursively(!Player.Instance.DoubleJumpDisabled);
		}
		else
		{
			gameObject.SetActiveRecursively(false);
		}
	}

	void OnDisable()
	{
		if(flowFiber != null)
		{
			flowFiber.Terminate();
		}
		flowFiber = null;
	}

	void Update()
	{
		if(Player.Instance == null)
		{
			return;
		}

		if(flowFiber != null)
		{
			flowFiber.Step();
		}
	}

	IEnumerator Flow()
	{
		Player.DoubleJumpState lastState = Player.Instance.CurrentDoubleJumpState;
		// This nested manual fiber is stepped only inside Flow's loop, so it pauses whenever Flow
		// is not stepped.
		Fiber turnOn = new Fiber(FiberBucket.Manual);

		SetButtonState(lastState == Player.DoubleJumpState.Ready);

		if(lastState == Player.DoubleJumpState.Ready)
			turnOn.Start(TurnOn());

		while(true)
		{
			Player.DoubleJumpState state = Player.Instance.CurrentDoubleJumpState;
			// Only changes of state are handled, so staying Ready does not restart the pop-in.
			if(state != lastState)
			{

				if(state == Player.DoubleJumpState.Ready)
				{
					turnOn.Start(TurnOn());
				}
				else
				{
					turnOn.Terminate();
					SetButtonState(false);
				}
			}
			lastState = state;

			turnOn.Step();

			yield return null;
		}
	}

	void SetButtonState(bool active)
	{
		Off_Pivot.SetActiveRecursively(!active);
		On_Pivot.SetActiveRecursively(active);
	}

	IEnumerator TurnOn()
	{
		Vector3 scale = On_Pivot.transform.localScale;
		// The exit action restores the scale captured above, stops the particles and hides the
		// glow, so a terminate in the middle of the bounce leaves the button at full size.
		yield return new Fiber.OnExit(delegate() {
			On_Pivot.transform.localScale = scale;
			PlayParticleSystemsRecursively(particlePivot.transform, false);
			glowSprite.alpha = 0f;
		});

		SetButtonState(true);
		Fiber bounce = new Fiber(FiberBucket.Manual);

		bounce.Start(FiberAnimations.ScaleTransform(On_Pivot.transform, Vector3.zero, On_Pivot.transform.localScale, turnOnBounce, 0.3f));

		while(true)
		{
			bounce.Step();

			// Example: with bestTimeToDoublejump 0.5 and 0.75 s since landing, progress is 1.5.
			// The clamp keeps glowBestTime sampled within 0..2.
			float progress = Player.Instance.TimeSinceLandedPlatform / GameSettings.bestTimeToDoublejump;
			progress = Mathf.Clamp(progress, 0f, 2f);

			glowSprite.alpha = glowBestTime.Evaluate(progress);

			yield return null;
		}
	}

	IEnumerator MoveParticleEffect(Vector3 startWorld, Vector3 endWorld, float duration, AnimationCurve curve)
	{
		var timer = 0f;
		while(true)
		{
			Vector3 position = Vector3.Lerp(startWorld, endWorld, curve.Evaluate(Mathf.Clamp01(timer / duration)));
			particlePivot.transform.position = position;

			// The check comes after positioning, so the last frame places the pivot at the curve's
			// value for 1 before leaving.
			if(timer > duration)
			{
				break;
			}

			timer += Time.deltaTime;
			yield return null;
		}
	}

	
	/// <summary>
	/// Walks root and every descendant. When playing, it clears each system and pre-simulates 0.005
	/// s before calling Play.
	/// </summary>
	public void PlayParticleSystemsRecursively(Transform root, bool play)
	{
		ParticleSystem ps = root.gameObject.GetComponent<ParticleSystem>();

		if(ps != null)
		{
			if(play)
			{
				ps.Clear();
				ps.Simulate(0.005f,true);
				ps.Play();
			}
			else
			{
				ps.Stop();
			}
		}			
	
		foreach(Transform child in root)
		{
			PlayParticleSystemsRecursively(child, play);
		}
	}

	public void ClearParticleSystemsRecursively(Transform root)
	{
		ParticleSystem ps = root.gameObject.GetComponent<ParticleSystem>();

		if(ps != null)
		{
			ps.Clear();
			ps.Emit(1);
		}			
	
		foreach(Transform child in root)
		{
			ClearParticleSystemsRecursively(child);
		}
	}
}
