/*
 * Shows a modal continue offer with a five-second countdown, either a gem-priced section or a free
 * ad-video section. The modal ends with 0 when the timer runs out, 1 after a successful gem
 * purchase, or 2 after a rewarded video. ViewInitialize stores the parameters, fills the labels
 * and starts the countdown fiber. The shared paused flag freezes the countdown while a purchase or
 * video is running.
 */
using UnityEngine;
using System.Collections;
using Fibers;
using System;


public class ContinueNormalHUD : View {

	public UILabel gemsTotalAmountLabel;
	
	public bool paused = false;
	
	public ContinueNormalHUDSection continueNormal;
	public ContinueNormalHUDSection continueFree;
	
	public struct ViewParams
	{
		public int continuesUsed;
		public bool allowFree;
	}
	
	private int continuesUsed;
	private bool allowFree;
	
	private Fiber myFiber;
	
	private ContinueNormalHUDSection activeSection;
	
	private Action dismissAction;
	
	private void ViewInitialize(ViewParams viewParams)
	{
		continuesUsed = viewParams.continuesUsed;
		allowFree = viewParams.allowFree;
		Initialize ();
	}

	private void Initialize () 
	{
		gemsTotalAmountLabel.text = Director.UserSettingsManager.Diamonds.ToString();
		
		bool freeAvailable = false;
		if (allowFree)
		{
			freeAvailable = Director.AdProviderManager.IsFreeContinueVideoAvailable(true);
		}
		
		var wantFreeContinue = allowFree && freeAvailable;
		
		continueNormal.gameObject.SetActive (!wantFreeContinue);
		continueFree.gameObject.SetActive (wantFreeContinue);
		// Timer draws into activeSection, so this must be set before the fiber is created.
		activeSection = wantFreeContinue ? continueFree : continueNormal;
		
		activeSection.gemsCostLabel.text = "" + Director.ConfigurationManager.Config.GetRetryCostByretries(continuesUsed);
		
		myFiber = new Fiber(Timer (5f));
		
	}
	
	
	private IEnumerator Timer(float duration)
	{
		float timer = 0;
		// Each dismiss press moves timer halfway to duration, e.g. from 1 to 3, then to 4,
		// shortening the wait; the loop still needs real time to pass duration.
		dismissAction = () =>
			{
				timer = Mathf.Lerp (timer, duration, 0.5f);
			};
		while(true)
		{
			
			activeSection.timeLeftLabel.text = "" + Mathf.CeilToInt (duration-timer);
			// The pie goes from -360 at the start to 0 at the end, and the label rounds up, so 4.2
			// s left shows 5.
			activeSection.pieTimer.DeltaAngle = Mathf.Lerp (-360, 0, Mathf.Clamp01(timer/duration));
			if (timer > duration)
				break;
			
			if (!paused)
				timer += Director.Instance.DeltaRealTime;
			
			yield return null;
		}
		
		EndModal(0);
	}
	
	private void OnDestroy()
	{
		if (myFiber != null)
			myFiber.Terminate();
	}
	
	private void DismissContinuePressed(UIEvent e)
	{
		if (dismissAction != null)
			dismissAction();
	}
	
	private void ContinuePressed(UIEvent e)
	{
		Director.GameSounds.ContinueClick.Play();
		
		FiberCtrl.Pool.Run(ContinuePressedCr(false));
	}
	
	private void ContinueFreePressed(UIEvent e)
	{
		Director.GameSounds.ContinueClick.Play();
		FiberCtrl.Pool.Run(ContinuePressedCr(true));
	}
	
	private IEnumerator ContinuePressedCr(bool isFree)
	{
		paused = true;
		
		if (isFree)
		{
			Director.EveryplayManager.PauseRecording();
			
			IEnumerator e = Director.AdProviderManager.ShowFreeContinueVideo( 
				(int amount) =>
				{
					if (amount == 1)
					{
						EndModal (2);
					}
				}
				);
			while (e.MoveNext())
				yield return e.Current;
			Director.EveryplayManager.ResumeRecording();
		}
		else
		{
			IEnumerator e = BuyManager.DoHardCurrencyPurchase(Director.ConfigurationManager.Config.GetRetryCostByretries(continuesUsed), (err)=>
			{
				if(err == null)
				{
					EndModal (1);
				}
			}
				);
			while (e.MoveNext())
				yield return e.Current;
		}
		
		// This is cleared whether or not the purchase or video succeeded, so a failed attempt
		// resumes the countdown.
		paused = false;
	}
}
