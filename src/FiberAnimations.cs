/*
 * Tweens for fibers funnel into Animate: each public tween gives it a curve, a duration, a time
 * source and a delegate that writes one interpolated value onto a transform, UI widget, quad or
 * the UI camera's fade colour. The returned IEnumerator only advances while a fiber steps it. The
 * last two methods drive an Animation component instead, one in game time and one in real time.
 */
using System;
using System.Collections;
using UnityEngine;
using Fibers;

/// <summary>
/// Tweens for fibers. Each runs its curve (linear when null) from 0 to 1 over the duration, in real
/// time unless named GameTime, and applies from + (to - from) * curve(t) without clamping.
/// </summary>
public static class FiberAnimations
{
	/// <summary>
	/// Applies at time 0, once per step after that, and finally at curve(1), so the end value lands
	/// even when steps overshoot: duration 1 with steps of 0.4 applies 0, 0.4, 0.8, then 1. A
	/// duration of 0 or less applies only the end.
	/// </summary>
	static IEnumerator Animate(AnimationCurve curve, float duration, bool realtime, Action<float> apply)
	{
		for (float time = 0f; time < duration; time += realtime ? Fiber.RealDeltaTime : Time.deltaTime)
		{
			apply(curve != null ? curve.Evaluate(time / duration) : time / duration);
			yield return null;
		}
		apply(curve != null ? curve.Evaluate(1f) : 1f);
	}

	/// <summary>
	/// Returns to exactly at t = 1, so rounding cannot leave the end slightly off; a t beyond 0..1
	/// extrapolates past the ends.
	/// </summary>
	public static Vector3 Lerp(Vector3 from, Vector3 to, float t)
	{
		return t == 1f ? to : from + (to - from) * t;
	}

	static float Lerp(float from, float to, float t)
	{
		return t == 1f ? to : from + (to - from) * t;
	}

	static Color Lerp(Color from, Color to, float t)
	{
		return new Color(Lerp(from.r, to.r, t), Lerp(from.g, to.g, t), Lerp(from.b, to.b, t), Lerp(from.a, to.a, t));
	}

	public static IEnumerator MoveTransform(Transform transform, Vector3 from, Vector3 to, AnimationCurve curve, float duration = 1f)
	{
		return Animate(curve, duration, true, delegate(float t) { transform.position = Lerp(from, to, t); });
	}

	public static IEnumerator MoveTransformGameTime(Transform transform, Vector3 from, Vector3 to, AnimationCurve curve, float duration = 1f)
	{
		return Animate(curve, duration, false, delegate(float t) { transform.position = Lerp(from, to, t); });
	}

	public static IEnumerator MoveLocalTransform(Transform transform, Vector3 from, Vector3 to, AnimationCurve curve, float duration = 1f)
	{
		return Animate(curve, duration, true, delegate(float t) { transform.localPosition = Lerp(from, to, t); });
	}

	public static IEnumerator ScaleTransform(Transform transform, Vector3 from, Vector3 to, AnimationCurve curve, float duration = 1f)
	{
		return Animate(curve, duration, true, delegate(float t) { transform.localScale = Lerp(from, to, t); });
	}

	/// <summary>
	/// Interpolates the Euler angles themselves, so 0 to 270 on one axis turns through 270 degrees,
	/// while the quaternion overload's Slerp takes the shorter way round.
	/// </summary>
	public static IEnumerator RotateTransform(Transform transform, Vector3 fromEuler, Vector3 toEuler, AnimationCurve curve, float duration = 1f)
	{
		return Animate(curve, duration, true, delegate(float t) { transform.localRotation = Quaternion.Euler(Lerp(fromEuler, toEuler, t)); });
	}

	public static IEnumerator RotateTransform(Transform transform, Quaternion from, Quaternion to, AnimationCurve curve, float duration = 1f)
	{
		return Animate(curve, duration, true, delegate(float t) { transform.localRotation = t == 1f ? to : Quaternion.Slerp(from, to, t); });
	}

	public static IEnumerator FadeUILabel(UILabel label, float fromAlpha, float toAlpha, AnimationCurve curve, float duration = 1f)
	{
		return Animate(curve, duration, true, delegate(float t) { label.alpha = Lerp(fromAlpha, toAlpha, t); });
	}

	public static IEnumerator FadeUISprite(UISprite sprite, float fromAlpha, float toAlpha, AnimationCurve curve, float duration = 1f)
	{
		return Animate(curve, duration, true, delegate(float t) { sprite.alpha = Lerp(fromAlpha, toAlpha, t); });
	}

	public static IEnumerator FadeTextureQuad(TextureQuad quad, float fromAlpha, float toAlpha, AnimationCurve curve, float duration = 1f)
	{
		return Animate(curve, duration, true, delegate(float t) {
			// Color is a struct, so alpha is changed on a copy that is then written back.
			Color color = quad.color;
			color.a = Lerp(fromAlpha, toAlpha, t);
			quad.color = color;
		});
	}

	/// <summary>Fades the UI cameras' overlay colour (UICamera.CustomFadeColor).</summary>
	public static IEnumerator FadeUICamera(Color from, Color to, AnimationCurve curve, float duration = 1f)
	{
		return Animate(curve, duration, true, delegate(float t) { UICamera.CustomFadeColor = Lerp(from, to, t); });
	}

	/// <summary>Colours the sprite, showing its object first and hiding it when it ends fully transparent.</summary>
	public static IEnumerator ColorUISpriteWithDisable(UISprite sprite, Color from, Color to, AnimationCurve curve, float duration = 1f)
	{
		sprite.gameObject.SetActiveRecursively(true);
		yield return Animate(curve, duration, true, delegate(float t) { sprite.color = Lerp(from, to, t); });
		// Reads back the colour last applied, which is to when the curve ends at 1, and hides the
		// object only if that alpha is 0 or less.
		if (sprite.color.a <= 0f)
			sprite.gameObject.SetActiveRecursively(false);
	}

	/// <summary>Plays the default clip and waits while it plays.</summary>
	public static IEnumerator PlayDefaultAnimation(Animation animation)
	{
		animation.Play();
		while (animation.isPlaying)
			yield return null;
	}

	/// <summary>Plays the default clip from startTime in real time by sampling it each step.</summary>
	public static IEnumerator PlayAnimationRealTime(Animation animation, float startTime)
	{
		// Drives the clip state by hand, setting normalizedTime and calling Sample each step, so
		// playback follows real time rather than the animation clock. startTime is in seconds; at
		// or past the clip length it jumps straight to the end.
		AnimationState state = animation[animation.clip.name];
		state.enabled = true;
		state.weight = 1f;
		for (float time = startTime; time < state.length; time += Fiber.RealDeltaTime)
		{
			state.normalizedTime = time / state.length;
			animation.Sample();
			yield return null;
		}
		state.normalizedTime = 1f;
		animation.Sample();
		state.enabled = false;
	}
}
