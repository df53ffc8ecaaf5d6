/*
 * Shows each view as a modal overlay run by its own coroutine. The coroutine pushes the view onto
 * a stack, sends it the view messages in order, raises the fade and transition events, and
 * optionally plays a scale animation. It then waits for View.EndModal, pops and destroys the view,
 * and passes its result back. RemoveAllFromOverlayStack can empty the stack at any time; each
 * waiting coroutine checks for this and stops without calling back. The vignette alpha is a
 * separate value that the fade coroutines animate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Fibers;

/// <summary>
/// Shows views as a stack of modal overlays, raises the view events and keeps the vignette alpha.
/// </summary>
public class ViewManager : MonoBehaviour
{
	public enum TransitionMode
	{
		Default,
		Scale
	}

	public enum TransitionType
	{
		ViewDidAppear,
		ViewDidDisappear
	}

	public enum FadeInOutType
	{
		ViewWillFade,
		ViewDidFade
	}

	public delegate void ViewFadedHandler(ViewManager viewManager, FadeInOutType fadeInOutType, View fadeIn, View fadeOut);
	public delegate void ViewTransitionedHandler(ViewManager viewManager, TransitionType transitionType, View view);
	public delegate void TopViewChangedHandler(ViewManager viewManager);

	public event ViewFadedHandler OnViewFaded;
	public event ViewTransitionedHandler OnViewTransitioned;
	public event TopViewChangedHandler TopViewChanged;

	public float vignetteAlpha;
	const float TransitionDuration = 0.2f;

	/// <summary>
	/// The last element is the top view. Both the show coroutines and RemoveAllFromOverlayStack
	/// edit this list, so membership in it is what tells a coroutine its view is still live.
	/// </summary>
	readonly List<View> overlayStack = new List<View>();

	public View TopView
	{
		get { return overlayStack.Count > 0 ? overlayStack[overlayStack.Count - 1] : null; }
	}

	public IEnumerator ShowModalOverlayCr(string viewPath, object parameters = null, Action<object> onResult = null)
	{
		return ShowModalOverlayCr(viewPath, parameters, TransitionMode.Default, onResult);
	}

	public IEnumerator ShowModalOverlayCr(string viewPath, TransitionMode mode, Action<object> onResult = null)
	{
		return ShowModalOverlayCr(viewPath, null, mode, onResult);
	}

	/// <summary>
	/// If View.Load finds no prefab, it logs an error and returns null; the coroutine then ends and
	/// onResult is never called.
	/// </summary>
	public IEnumerator ShowModalOverlayCr(string viewPath, object parameters, TransitionMode mode, Action<object> onResult = null)
	{
		View view = View.Load(viewPath, parameters, this);
		if (view == null)
			yield break;
		yield return ShowModalOverlayCr(view, mode, onResult);
	}

	public IEnumerator ShowModalOverlayCr(View view)
	{
		return ShowModalOverlayCr(view, TransitionMode.Default, null);
	}

	/// <summary>
	/// Puts the view on top of the overlay stack, waits until it ends (View.EndModal), then removes
	/// and destroys it and hands its result to onResult.
	/// </summary>
	IEnumerator ShowModalOverlayCr(View view, TransitionMode mode, Action<object> onResult)
	{
		// Read before the push, so the fade events can name the view being covered; it is null
		// when the stack was empty.
		View below = TopView;
		overlayStack.Add(view);
		view.Enter();
		view.SendMessage("ViewWillAppear", SendMessageOptions.DontRequireReceiver);
		RaiseViewFaded(FadeInOutType.ViewWillFade, view, below);
		if (TopViewChanged != null)
			TopViewChanged(this);
		// The prefab's own scale is saved so the Scale transition grows from zero to it and later
		// shrinks from it back to zero.
		Vector3 scale = view.transform.localScale;
		if (mode == TransitionMode.Scale)
			yield return FiberAnimations.ScaleTransform(view.transform, Vector3.zero, scale, AnimationCurve.EaseInOut(0f, 0f, 1f, 1f), TransitionDuration);
		// Checked after the animation because the stack may have been cleared while the animation
		// ran.
		if (!overlayStack.Contains(view))
			yield break; // removed by RemoveAllFromOverlayStack
		view.SendMessage("ViewAppear", SendMessageOptions.DontRequireReceiver);
		if (OnViewTransitioned != null)
			OnViewTransitioned(this, TransitionType.ViewDidAppear, view);
		RaiseViewFaded(FadeInOutType.ViewDidFade, view, below);

		// Polls once a frame until EndModal sets ended or the view is taken off the stack.
		while (!view.ended && overlayStack.Contains(view))
			yield return null;
		if (!overlayStack.Contains(view))
			yield break; // removed by RemoveAllFromOverlayStack

		view.SendMessage("ViewWillDisappear", SendMessageOptions.DontRequireReceiver);
		// The view is popped before the event, so TopView there names the view underneath as the
		// one fading in (or null).
		overlayStack.Remove(view);
		RaiseViewFaded(FadeInOutType.ViewWillFade, TopView, view);
		if (mode == TransitionMode.Scale && !view.DisableFadeOut)
			yield return FiberAnimations.ScaleTransform(view.transform, scale, Vector3.zero, AnimationCurve.EaseInOut(0f, 0f, 1f, 1f), TransitionDuration);
		Remove(view);
		if (TopView != null)
			TopView.SendMessage("ViewWillBeTop", SendMessageOptions.DontRequireReceiver);
		RaiseViewFaded(FadeInOutType.ViewDidFade, TopView, view);
		// Runs only when the view ended normally; views removed through RemoveAllFromOverlayStack
		// never reach this line.
		if (onResult != null)
			onResult(view.Result);
	}

	void Remove(View view)
	{
		view.SendMessage("ViewDisappear", SendMessageOptions.DontRequireReceiver);
		if (OnViewTransitioned != null)
			OnViewTransitioned(this, TransitionType.ViewDidDisappear, view);
		Destroy(view.gameObject);
		if (TopViewChanged != null)
			TopViewChanged(this);
	}

	void RaiseViewFaded(FadeInOutType type, View fadeIn, View fadeOut)
	{
		if (OnViewFaded != null)
			OnViewFaded(this, type, fadeIn, fadeOut);
	}

	/// <summary>Takes every view off the overlay stack at once; their show calls end without a result.</summary>
	public void RemoveAllFromOverlayStack()
	{
		// Each pass takes the current top view, so views are removed from the top down. Their
		// waiting coroutines find them gone and stop.
		while (overlayStack.Count > 0)
		{
			View view = TopView;
			overlayStack.Remove(view);
			view.SendMessage("ViewWillDisappear", SendMessageOptions.DontRequireReceiver);
			Remove(view);
		}
	}

	public IEnumerator FadeInVignetteCr()
	{
		return FadeVignetteToCr(1f);
	}

	public IEnumerator FadeOutVignetteCr()
	{
		return FadeVignetteToCr(0f);
	}

	/// <summary>
	/// Lerps from the current alpha over 0.2 s of Fiber.RealDeltaTime. For example, going from 0 to
	/// 1, the alpha is 0.5 at 0.1 s. The loop can stop short of the target, so the final line sets
	/// it exactly.
	/// </summary>
	public IEnumerator FadeVignetteToCr(float alpha)
	{
		float from = vignetteAlpha;
		for (float time = 0f; time < TransitionDuration; time += Fiber.RealDeltaTime)
		{
			vignetteAlpha = Mathf.Lerp(from, alpha, time / TransitionDuration);
			yield return null;
		}
		vignetteAlpha = alpha;
	}
}
