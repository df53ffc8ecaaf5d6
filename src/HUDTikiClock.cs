/*
 * In-level clock HUD that drives a pie fill and a hand from the session's normalized time, bounces
 * and ticks as time runs out, and plays a freeze puff and wobble if freeze time remains. It then
 * rings the alarm and keeps bouncing. One fiber created on enable runs the whole sequence, and
 * disabling the component terminates it through Stop.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class HUDTikiClock : MonoBehaviour {
	public Transform pivot;
	public UIPieSprite pieSprite;
	public Transform handTransform;
	public Transform rotatePivot;
	public GameObject frozenPivot;
	public GameObject normalPivot;
	public AnimationCurve TickTockCurve;
	public AnimationCurve BounceStrength;
	public AnimationCurve RingRotationCurve;
	public AnimationCurve RingPulseCurve;
	public SpriteAnimation puff;
	public GameObject dot;

	public float Progress {
		get {
			return progress;
		}
		set {
			progress = value;
			// Snaps to 4-degree steps. For example, progress 0.51 gives 183.6 / 4 = 45.9, floored
			// to 45, times 4 = 180 degrees. The hand turns by the negative angle so it runs
			// clockwise.
			float angle = Mathf.FloorToInt(progress * 360f / 4f) * 4f;
			pieSprite.DeltaAngle = angle;
			handTransform.rotation = Quaternion.Euler(0f, 0f, -angle);
		}
	}
	
	private Fibers.Fiber animateFiber;

	private float progress;
	
	private void OnEnable(){
		MapLevelSession session = Game.Instance.ActiveMapLevelSession;
		// The clock animates only with an active session whose level id is not 1 and whose clock
		// is not disabled. Otherwise every clock part is hidden.
		if (session != null && session.Level.id != 1 && !session.Level.disableClock) {
			animateFiber = new Fibers.Fiber(Animate());
		} else {
			rotatePivot.gameObject.SetActiveRecursively(false);
			frozenPivot.SetActiveRecursively(false);
			normalPivot.SetActiveRecursively(false);
			puff.gameObject.SetActiveRecursively(false);
			dot.gameObject.SetActiveRecursively(false);
		}
	}
	
	private void OnDisable(){
		Stop();
	}

	System.Collections.IEnumerator Animate(){
		// Yields a Fiber.OnExit callback that resets rotatePivot's rotation.
		yield return new Fibers.Fiber.OnExit(() => {
			rotatePivot.transform.localRotation = Quaternion.identity;
		});
		rotatePivot.gameObject.SetActiveRecursively(true);
		frozenPivot.SetActiveRecursively(false);
		normalPivot.SetActiveRecursively(true);
		puff.gameObject.SetActiveRecursively(false);		
		MapLevelSession session = Game.Instance.ActiveMapLevelSession;
		if (session == null || session.Level.id == 1) {
			yield break;
		}
		float tikTokTimer = 0f;
		while(session.TimeLeft > 0f){
			float normalizedTime = session.NormalizedTime;
			Progress = normalizedTime;
			// Scale is 1 plus the tick-tock curve at four times session time, weighted by a bounce
			// strength that depends on normalized time.
			pivot.transform.localScale = Vector3.one * (1f + TickTockCurve.Evaluate(session.Time * 4f) * BounceStrength.Evaluate(normalizedTime));
			if (session.TimeLeft < 10f) {
				// Under 10 seconds left, a tick sounds every 0.5 seconds. The timer starts at 0,
				// so the first tick plays on the first frame under 10.
				tikTokTimer -= Time.deltaTime;
				if (tikTokTimer < 0f) {
					tikTokTimer = 0.5f;
					Director.GameSounds.tikiClockTikTok.Play();
				}
			}
			yield return null;
		}
		
		// Freeze sequence: puff into the frozen look, wobble until the freeze runs out, then puff
		// back to the normal look.
		if (session.FreezeTimeLeft > 0f) {
			puff.gameObject.SetActiveRecursively(true);
			puff.Play();
			frozenPivot.SetActiveRecursively(true);
			normalPivot.SetActiveRecursively(false);
			while (puff.IsPlaying) yield return null;
			puff.gameObject.SetActiveRecursively(false);
			rotatePivot.transform.localRotation = Quaternion.identity;
			while (session.FreezeTimeLeft > 0f) {
				// Amplitude is clamp(2 - freezeLeft, 0, 3) * 2 degrees, so the wobble stays 0
				// while 2 or more seconds remain. With 1 second left it swings up to 2 degrees,
				// and near 0 it swings up to 4.
				rotatePivot.localRotation = Quaternion.Euler(0, 0, Mathf.Sin(session.FreezeTimeLeft * 50) * Mathf.Clamp(2 - session.FreezeTimeLeft, 0, 3) * 2);
				yield return null;
			}
			frozenPivot.SetActiveRecursively(false);
			normalPivot.SetActiveRecursively(true);
			puff.gameObject.SetActiveRecursively(true);
			puff.Play();
			while (puff.IsPlaying) yield return null;
			puff.gameObject.SetActiveRecursively(false);
		}
		Director.GameSounds.tikiClockAlarm.Play();
		Progress = 1f;
		float duration = 1f;
		// Rotates the ring from 0 to 20 degrees along RingRotationCurve while Pulse waits out the
		// same 1 second, and continues when both end.
		yield return FiberHelper.Compound(
			RotateTransform(rotatePivot, 0f, 20f, RingRotationCurve, duration),
			Pulse(pivot, pivot.localScale, pivot.localScale * 0.05f, duration, RingPulseCurve, duration)
			);
		// Never ends on its own, so the fiber stops only when Stop terminates it.
		while(true){
			pivot.transform.localScale = Vector3.one * (1f + TickTockCurve.Evaluate(session.Time * 4f) * BounceStrength.Evaluate(Time.time));
			yield return null;
		}
	}
	
	System.Collections.IEnumerator Pulse(Transform pivot, Vector3 source, Vector3 dest, float duration, AnimationCurve curve, float speed){
		float time = 0f;
		while(duration > 0f){
			// Counts down with Time.deltaTime, while RotateTransform uses
			// Director.Instance.DeltaRealTime.
			duration -= Time.deltaTime;
			time += Time.deltaTime * speed;
			yield return null;
		}
	}
	
	public System.Collections.IEnumerator RotateTransform(Transform transform, float source, float dest, AnimationCurve curve, float duration){
		float timer = 0f;
		while(true){
			float progress = Mathf.Clamp01(timer / duration);
			// The curve is sampled over 0 to 12.5, not 0 to 1. The break comes after this
			// assignment, so the final pose at progress 1 is always applied.
			transform.localRotation = Quaternion.Euler(0f, 0f, source + (dest - source) * curve.Evaluate(progress * 12.5f));
			if (timer > duration) break;
			timer += Director.Instance.DeltaRealTime;
			yield return null;
		}
	}
	
	public void Stop(){
		if (animateFiber != null) {
			animateFiber.Terminate();
		}
	}
}
