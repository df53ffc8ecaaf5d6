/*
 * Drives the shared backdrop behind menu views, which is a blurred sprite plus a top bar and a
 * bottom bar. Each non-popup fade event from the view manager decides which parts should be
 * visible, and each part's Toggler runs a 0.15 s fade or slide coroutine on its own fiber.
 * ViewInitialize must run before any event or OnDisable, because it creates the togglers.
 * MainMenuView transitions separately activate or deactivate all three objects at once through
 * IsShown.
 */
using UnityEngine;
using System.Collections;
using Fibers;

public class MenuBackground : View
{
	#region Inspector Variables

	/// <summary>
	/// A substitute for the NGUI blur background
	/// </summary>
	public UISprite blurredBackground;
	public Transform topBar;
	public Transform bottomBar;
	public Instantiator menuTopBar;
	
	public AnimationCurve blurredBackgroundFadeCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	#endregion
	
	/// <summary>
	/// Vertical local offset that hides the top bar above its resting position at local zero; the
	/// bottom bar uses an equal offset upward from zero.
	/// </summary>
	private const float topBarMovement = 0.7804432f;
	private const float bottomBarMovement = 0.7804432f;

	MenuBackgroundTopBar menuTopBarInstance;
	
	/// <summary>
	/// Runs one animation coroutine per state change. Assigning the value On already holds does
	/// nothing, except on the very first assignment, which always runs.
	/// </summary>
	private class Toggler
	{
		public delegate IEnumerator Code(bool on);
		
		Code code;
		Fiber fiber;
		bool firstTime;
		bool on;
		
		public Toggler(Code code)
		{
			fiber = new Fiber(FiberBucket.Update);
			this.code = code;
			firstTime = true;
		}
		
		public void Destroy()
		{
			fiber.Terminate();
		}
		
		public bool On
		{
			get
			{
				return on;
			}
			set
			{
				if(on == value && !firstTime)
				{
					return;
				}
				on = value;
				fiber.Start(code(on));
				// A first assignment to false is stepped to completion at once, so the part starts
				// hidden without a visible animation. A first assignment to true animates
				// normally.
				if(!on && firstTime)
				{
					while(!fiber.IsTerminated)
					{
						fiber.Step();
					}
				}
				firstTime = false;
			}			
		}
	}
	
	public enum BackgroundType
	{
		Menu,
		Game
	}
		
	private BackgroundType backgroundType;
	private Toggler background;
	private Toggler bars;
	private Toggler bottombars;
	private bool isShown;

	/// <summary>
	/// The argument is a boxed BackgroundType. It also picks which blurred sprite is shown. The
	/// backdrop starts inactive.
	/// </summary>
	void ViewInitialize(System.Object type)
	{
		Director.CreateInstanceIfMissing();
		Director.ViewManager.OnViewFaded += HandleDirectorViewManagerOnViewFaded;
		
		blurredBackground.gameObject.SetActiveRecursively(false);
		
		Director.ViewManager.OnViewTransitioned += HandleDirectorViewManagerOnViewTransitioned;
	
		menuTopBarInstance = menuTopBar.GetInstance<MenuBackgroundTopBar>();
				
		background = new Toggler(BackgroundAnim);
		bars = new Toggler(BarsAnim);
		bottombars = new Toggler(BottomBarsAnim);
		
		backgroundType = (BackgroundType) type;	
		blurredBackground.spriteName = backgroundType == BackgroundType.Menu ? "blurred_beach_bg" : "blurred_game_bg";
	}
	
	void OnDisable()
	{
		if(Director.Instance != null)
		{
			Director.ViewManager.OnViewFaded -= HandleDirectorViewManagerOnViewFaded;
			Director.ViewManager.OnViewTransitioned -= HandleDirectorViewManagerOnViewTransitioned;
		}
	
		background.Destroy();
		bars.Destroy();
		bottombars.Destroy();
	}
	
	void EnableNonViewCameras(bool value)
	{
	}
	
	/// <summary>
	/// A popup fading in or out leaves the backdrop untouched. ViewDidFade only moves the top bar's
	/// buttons onto the incoming view; other fade types recompute visibility.
	/// </summary>
	void HandleDirectorViewManagerOnViewFaded(ViewManager viewManager, ViewManager.FadeInOutType fadeInOutType, View fadeIn, View fadeOut)
	{
		var viewWithFullScreenEvents = fadeIn;
		var isMainMenu = viewWithFullScreenEvents is MainMenuView || viewWithFullScreenEvents == this;

		if(fadeIn != null && fadeIn.IsPopUp)
		{
			return;
		}
		
		if(fadeOut != null && fadeOut.IsPopUp)
		{
			return;
		}
		
		if(fadeInOutType == ViewManager.FadeInOutType.ViewDidFade)
		{
			if(!isMainMenu)
			{
				EnableNonViewCameras(false);
			}
			if(menuTopBarInstance != null && fadeIn != null)
			{
				// The bar is parked at its resting position while the buttons are measured and
				// moved, so the slide offset doesn't leak into them; then its animated position is
				// restored.
				var cachedPosition = topBar.transform.localPosition;
				topBar.transform.localPosition = Vector3.zero;
				menuTopBarInstance.InitializeTopButtons(transform);
				menuTopBarInstance.RepositionTopButtons(fadeIn, bars.On);
				topBar.transform.localPosition = cachedPosition;
			}
			return;
		}
		
		if(viewWithFullScreenEvents == null)
		{
			bars.On = false;
			background.On = false;
			EnableNonViewCameras(true);
			return;
		}
		
		if(backgroundType == BackgroundType.Menu)
		{
			// In the menu, the bars hide over the main menu, this view and the two Facebook views.
			// For example, an incoming MissionsView turns all three parts on.
			bars.On =  ! ( fadeIn is MainMenuView ||
			               fadeIn == this || 
			               fadeIn is FacebookAskFriendsView ||
			               fadeIn is FacebookReceiveLivesView        );
			background.On = ! isMainMenu;
			
			if(isMainMenu)
			{
				EnableNonViewCameras(true);
			}
			
			bottombars.On = ! (fadeIn is MenuBackground);
		}
		else
		{			
			// In game, all three parts appear only for these three views and hide for any other
			// view.
			bars.On = background.On = (fadeIn is MysteryBoxViewFast || fadeIn is MissionsView || fadeIn is NoLivesLeftView);
			bottombars.On = bars.On;
		}
		
		
	}
	
	IEnumerator BackgroundAnim(bool on)
	{
		if(on)
		{
			yield return FiberAnimations.ColorUISpriteWithDisable(blurredBackground, blurredBackground.color, new Color(1,1,1, 1), blurredBackgroundFadeCurve, 0.15f);
		}
		else
		{
			yield return FiberAnimations.ColorUISpriteWithDisable(blurredBackground, blurredBackground.color, new Color(1,1,1, 0), blurredBackgroundFadeCurve, 0.15f);
		}
	}
	
	/// <summary>
	/// On slides the top bar down into place from above. Off slides it back up.
	/// </summary>
	IEnumerator BarsAnim(bool on)
	{
		var topBarLocalposition = Vector3.zero;
		
		if(on)
		{
			yield return FiberAnimations.MoveLocalTransform(topBar, topBarLocalposition + new Vector3(0, topBarMovement, 0), topBarLocalposition, blurredBackgroundFadeCurve, 0.15f);
		}
		else
		{
			yield return FiberAnimations.MoveLocalTransform(topBar, topBarLocalposition, topBarLocalposition + new Vector3(0, topBarMovement, 0), blurredBackgroundFadeCurve, 0.15f);
		}
	}
	
	/// <summary>
	/// Opposite to the top bar: on raises the bottom bar by its offset, and off lowers it back to
	/// zero.
	/// </summary>
	IEnumerator BottomBarsAnim(bool on)
	{
		var bottomBarPosition = Vector3.zero;
		if(on)
		{
			yield return FiberAnimations.MoveLocalTransform(bottomBar, bottomBarPosition, bottomBarPosition + new Vector3(0, bottomBarMovement, 0), blurredBackgroundFadeCurve, 0.15f);
		}
		else
		{
			yield return FiberAnimations.MoveLocalTransform(bottomBar, bottomBarPosition + new Vector3(0, bottomBarMovement, 0), bottomBarPosition, blurredBackgroundFadeCurve, 0.15f);			
		}	
	}

	void HandleDirectorViewManagerOnViewTransitioned (ViewManager viewManager, ViewManager.TransitionType transitionType, View view)
	{
		if(!(view is MainMenuView))
		{
			return;
		}
		
		if(transitionType == ViewManager.TransitionType.ViewDidDisappear)
		{
			IsShown = false;
		}
		else if(transitionType == ViewManager.TransitionType.ViewDidAppear)
		{
			IsShown = true;
		}
	}
	
	/// <summary>
	/// Write-only. It toggles the objects directly, independent of the togglers' animations.
	/// </summary>
	public bool IsShown
	{
		set
		{
			isShown = value;
			blurredBackground.gameObject.SetActiveRecursively(isShown);
			topBar.gameObject.SetActiveRecursively(isShown);
			bottomBar.gameObject.SetActiveRecursively(isShown);
		}
	}
}
