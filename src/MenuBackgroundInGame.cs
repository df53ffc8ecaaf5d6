/*
 * Shows a blurred backdrop and slides the top and bottom bars inward when the mystery box or
 * missions view fades in, and reverses this for other views. OnEnable subscribes to the view
 * manager's fade events and OnDisable unsubscribes and stops any running animation. Each change of
 * IsVisible ends the current fade fiber and starts a new one.
 */
using UnityEngine;
using System.Collections;
using Fibers;

public class MenuBackgroundInGame : View
{
	#region Inspector Variables
	/// <summary>
	/// A substitute for the NGUI blur background
	/// </summary>
	public UISprite blurredBackground;	
	
	public Transform topBar;
	public Transform bottomBar;
	
	public AnimationCurve blurredBackgroundFadeCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	#endregion
	
	Vector3 topBarLocalposition;
	Vector3 bottomBarLocalPosition;
	
	bool isInitialized = false;	                 

	void ViewInitialize()
	{
		blurredBackground.gameObject.SetActiveRecursively(false);
		isInitialized = false;
	}
	
	Fiber animationFiber;
	bool isVisible;
	
	public bool IsVisible
	{
		get
		{
			return isVisible;
		}
		set
		{
			// Repeated values return early so a running fade is not restarted.
			if(isVisible == value)
			{
				return;
			}

			isVisible = value;
			if(animationFiber != null)
			{
				// Ending the old fiber first keeps two fades from driving the same sprite and bars
				// at once.
				animationFiber.Terminate();
			}
			animationFiber = new Fiber(Fade(isVisible));
		}
	}
	
	public override void OnEnable()
	{
		blurredBackground.gameObject.SetActiveRecursively(false);
		// The backing field is set directly, so enabling starts hidden without running a fade.
		isVisible = false;
		Director.ViewManager.OnViewFaded += HandleDirectorViewManagerOnViewFaded;		
	}
	
	void OnDisable()
	{
		if(animationFiber != null)
		{
			animationFiber.Terminate();
		}
		Director.ViewManager.OnViewFaded -= HandleDirectorViewManagerOnViewFaded;
	}
	
	void HandleDirectorViewManagerOnViewFaded (ViewManager viewManager, ViewManager.FadeInOutType fadeInOutType, View fadeIn, View fadeOut)
	{
		if(fadeInOutType == ViewManager.FadeInOutType.ViewDidFade)
		{
			return;
		}

		// Transitions to or from a pop-up leave the backdrop as it is.
		if(fadeIn != null && fadeIn.IsPopUp)
		{
			return;
		}
		
		if(fadeOut != null && fadeOut.IsPopUp)
		{
			return;
		}
		
		if(fadeIn == null)
		{
			IsVisible = false;
			return;
		}
		
		// Any view other than these two hides the backdrop.
		IsVisible =  (fadeIn is MysteryBoxViewFast || fadeIn is MissionsView);
	}
	
	IEnumerator Fade(bool fadeIn)
	{
		if( ! isInitialized)
		{
			isInitialized = true;
			// Captured once, on the first fade, so every later offset is measured from the
			// original layout.
			topBarLocalposition = topBar.localPosition;
			bottomBarLocalPosition = bottomBar.localPosition;
		}
		if(fadeIn)
		{
			yield return FiberHelper.Compound(
				FiberAnimations.ColorUISpriteWithDisable(blurredBackground, new Color(1,1,1, 0), new Color(1,1,1, 1), blurredBackgroundFadeCurve, 0.15f),
				FiberAnimations.MoveLocalTransform(topBar, topBarLocalposition, topBarLocalposition + new Vector3(0, -1.059547f, 0), blurredBackgroundFadeCurve, 0.15f),
				FiberAnimations.MoveLocalTransform(bottomBar, bottomBarLocalPosition, bottomBarLocalPosition + new Vector3(0, 0.9935608f, 0), blurredBackgroundFadeCurve, 0.15f)
			);
		}		
		else
		{			
			// Fading out reverses the fade-in, taking alpha from 1 to 0 and moving the bars back
			// to their stored positions.
			yield return FiberHelper.Compound(
				FiberAnimations.ColorUISpriteWithDisable(blurredBackground, new Color(1,1,1, 1), new Color(1,1,1, 0), blurredBackgroundFadeCurve, 0.15f),
				FiberAnimations.MoveLocalTransform(topBar, topBarLocalposition + new Vector3(0, -1.059547f, 0), topBarLocalposition, blurredBackgroundFadeCurve, 0.15f),
				FiberAnimations.MoveLocalTransform(bottomBar, bottomBarLocalPosition + new Vector3(0, 0.9935608f, 0), bottomBarLocalPosition, blurredBackgroundFadeCurve, 0.15f)
			);
		}
	}	
}
