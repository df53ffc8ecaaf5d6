/*
 * Keeps the coin, gem and life labels in step with the user settings manager, subscribing to its
 * change events in Start and removing the handlers in OnDestroy. Each change stops any running
 * fiber for that label and starts a new one that counts from the number shown to the new amount.
 * Currency and Lives read back whatever number their label currently shows.
 */
using UnityEngine;
using System.Collections;
using Fibers;
using static Instantiator;

public class CurrencyAndLevelBar : UIContainer {

	public UILabel labelCurrency;
	public UILabel labelLives;
	public UILabel labelGems;

	private Fiber coinFiber;
	private Fiber diamondFiber;
	private Fiber lifeFiber;

	private void Start()
	{
		// Outside play mode nothing subscribes and the labels stay unchanged.
		if (!Application.isPlaying)
			return;

		Director.CreateInstanceIfMissing();
		Director.UserSettingsManager.CoinsChanged += CoinsChangedHandler;
		Director.UserSettingsManager.DiamondsChanged += DiamondsChangedHandler;
		Director.UserSettingsManager.LivesChanged += LivesChangedHandler;

		labelCurrency.text = Director.UserSettingsManager.Coins.ToString();
		labelGems.text = Director.UserSettingsManager.Diamonds.ToString();
		labelLives.text = Director.UserSettingsManager.Lives.ToString();
	}

	private void LivesChangedHandler(UserSettingsManager usm)
	{
		if (lifeFiber != null)
			lifeFiber.Terminate();

		lifeFiber = new Fiber(AnimateChange (labelLives, usm.Lives));
	}

	private void DiamondsChangedHandler(UserSettingsManager usm)
	{
		if (diamondFiber != null)
			diamondFiber.Terminate();
		
		diamondFiber = new Fiber(AnimateChange (labelGems, usm.Diamonds));
	}

	private void OnDestroy()
	{
		Director.UserSettingsManager.CoinsChanged -= CoinsChangedHandler;
		Director.UserSettingsManager.DiamondsChanged -= DiamondsChangedHandler;
		Director.UserSettingsManager.LivesChanged -= LivesChangedHandler;
	}

	private void CoinsChangedHandler(UserSettingsManager usm)
	{
		if (coinFiber != null)
			coinFiber.Terminate();

		coinFiber = new Fiber(AnimateChange (labelCurrency, usm.Coins));
	}

	private IEnumerator AnimateChange(UILabel label, int newAmount)
	{
		int oldAmount;
		// Text that is not a number parses as 0, so the count then starts from zero.
		int.TryParse(label.text, out oldAmount);

		// Registers a final write of newAmount for when the fiber exits.
		yield return new Fiber.OnExit(()=>{
			label.text = newAmount.ToString();
		});
		
		float duration = 0.5f;
		float currentTime = 0;
		float currentAmount = oldAmount;
		// tick is units per second, so the difference is covered in 0.5 s; counting from 100 to
		// 150 gives 100 per second.
		int tick = Mathf.FloorToInt((newAmount - oldAmount) / duration);
		
		while (currentTime < duration)
		{
			currentTime += Director.Instance.DeltaRealTime;
			
			currentAmount += tick * Director.Instance.DeltaRealTime;

			label.text = Mathf.FloorToInt(currentAmount).ToString();
			
			yield return null;
		}

		// Frame steps can stop short of or overshoot the target, so the exact value is written
		// last.
		label.text = newAmount.ToString();
	}

	[SerializeProperty]
	public int Currency{get{
			int result = 0;
			int.TryParse(labelCurrency.text, out result);
			return result;
		} set{
			labelCurrency.text = value.ToString();
		}
	}

	[SerializeProperty]
	public int Lives{get{
			int result = 0;
			int.TryParse(labelLives.text, out result);
			return result;
		} set{
			labelLives.text = value.ToString();
		}
	}
}
