/*
 * Fills an NGUI shop cell from a ShopItem, shows or hides the coin, diamond and cost widgets, and
 * runs fiber coroutines for a button pulse, a purchase flash and a subtitle number pop.
 * Initialize(item) has to run before UpdateSubtitle, UpdateCost, UpdateEarn or AppearedByTab,
 * since they all read ShopItem. For subtitles ending in "{0}", a cloned label holds the number,
 * and previousValue decides whether a change is animated or set directly. For WatchAdWithCounter
 * items, Update swaps the buy button for a countdown each frame while the shared timer runs.
 */
using Fibers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopItemCell : UIContainer
{
	public ShopItem ShopItem {get; private set;}

	public GameObject buyButton;
	public GameObject timerRoot;
	public UILabel timerLabel;
	public UILabel Title;
	public UILabel subTitle;
	public UILabel description;
	public UILabel cost;
	public UILabel earn;
	public UISprite icon;
	public UISprite coin;
	public UISprite diamond;
	public UILocalize buttonLabel;
	public UISprite buttonSprite;
	public UISprite backgroundFlash;
	public Transform arrowButton;
	
	private const int INVALID_PREV_VALUE = -1;
	
	private float orgHeight;
	/// <summary>
	/// Starting at -1 makes the first UpdateSubtitle set the number directly; an argument that is
	/// itself -1 looks the same as having no earlier value.
	/// </summary>
	private int previousValue = INVALID_PREV_VALUE;

	private UILabel amountSubTitle;
	private Fiber subtitleFiber;

	protected override void Awake()
	{
		if (!Application.isPlaying)
			return;
		orgHeight = this.size.y;
	}
	
	public bool IsAnimating{
		get;
		private set;
	}

	public void Initialize(string title)
	{
		Title.text = title;
	}
	
	public void UpdateSubtitle(int subtitleFormatArg)
	{
		if (ShopItem.SubtitleTranslate.EndsWith("{0}"))
		{
			if (subtitleFormatArg != previousValue)
			{
			// Strips the trailing three-character "{0}", so "Gems: {0}" leaves "Gems: " in
			// subTitle.
			subTitle.text = ShopItem.SubtitleTranslate.Substring(0, ShopItem.SubtitleTranslate.Length - 3);
			if (amountSubTitle == null)
			{
				// The clone is made once, parented to subTitle so it follows it, and shifted right
				// by the printed width of the prefix times the label's scale.
				GameObject go = (GameObject)GameObject.Instantiate(subTitle.gameObject, subTitle.transform.position, subTitle.transform.rotation);
				go.transform.parent = subTitle.transform;
				go.transform.Translate(Vector3.right * subTitle.font.CalculatePrintedSize(subTitle.text, subTitle.supportEncoding).x * subTitle.transform.localScale.x);
				amountSubTitle = go.GetComponent<UILabel>();
			}
			if (previousValue != INVALID_PREV_VALUE)
			{
				// Terminating the earlier fiber runs its OnExit, which snaps the old number in
				// place before the new animation starts.
				if (subtitleFiber != null)
					subtitleFiber.Terminate();
				subtitleFiber = new Fiber(AnimateSubtitle(subtitleFormatArg));
			}
			else
				amountSubTitle.text = subtitleFormatArg.ToString();
			previousValue = subtitleFormatArg;
		}
		}
		else
		{
			// Without a trailing placeholder the text is formatted in place, no clone is made and
			// previousValue is left unchanged.
			subTitle.text = string.Format(ShopItem.SubtitleTranslate, subtitleFormatArg);
		}
	}
	
	public void Initialize(ShopItem item, int subtitleFormatArg)
	{
		// Order matters: Initialize(item) writes the raw subtitle and UpdateSubtitle then replaces
		// it.
		Initialize(item);
		UpdateSubtitle(subtitleFormatArg);
	}
	
	public void Initialize(ShopItem item)
	{	
		this.ShopItem = item;
		
		Title.text =  item.TitleTranslate;
		if (subTitle != null)
			subTitle.text = item.SubtitleTranslate;
		UpdateCost();
		UpdateEarn();
		icon.spriteName = item.Icon;
	}

	public void UpdateCost()
	{
		if (cost != null)
		{
			cost.text =  ShopItem.FormattedPricePreferIAP;
			
			// The label is hidden only when both currency sprites are assigned and neither price
			// is positive.
			if(coin != null && diamond != null && ShopItem.CoinPrice <= 0 && ShopItem.DiamondPrice <= 0)
			{
				cost.gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	public void UpdateEarn()
	{
		if (earn != null)
		earn.text = "+" + ShopItem.Amount;
	}
	
	public void SetButtonLocalizeKey(string localizeKey)
	{
		buttonLabel.key = localizeKey;
		buttonLabel.OnLocalize();
	}
	
	public void DisableBuyButton(string costTextLocalizeKey)
	{
		// The key must contain a colon; with none, splitKey[1] throws.
		string[] splitKey = costTextLocalizeKey.Split(':');
		cost.text = Language.Get(splitKey[0], splitKey[1]);
		
		UIButtonSimple button = GetComponentInChildren<UIButtonSimple>();
		if (button != null)
		{
			// Destroy removes only the button component, and its GameObject stays.
			Destroy(button);
		}
	}
	
	public void AppearedByTab()
	{
		if(coin != null)
		{
			coin.gameObject.SetActiveRecursively(ShopItem.CoinPrice > 0);
		}
		if(diamond != null)
		{
			diamond.gameObject.SetActiveRecursively(ShopItem.DiamondPrice > 0);
		}
		if(coin != null && diamond != null && ShopItem.CoinPrice <= 0 && ShopItem.DiamondPrice <= 0)
		{
			cost.gameObject.SetActiveRecursively(false);
		}
	}

	public IEnumerator AnimateButton()
	{
		Vector3 scale = buyButton.transform.localScale;
		
		// OnExit restores the captured scale whether the pulse finishes or the fiber is
		// terminated.
		yield return new Fiber.OnExit(delegate() {buyButton.transform.localScale = scale;});
		
		// Grows to 1.2 times and back, 0.1 seconds each way.
		yield return FiberAnimations.ScaleTransform(buyButton.transform, scale, scale *1.2f, AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f), 0.1f);
		yield return FiberAnimations.ScaleTransform(buyButton.transform, scale *1.2f, scale, AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f), 0.1f);
		
	}
	
	public IEnumerator AnimatePurchase()
	{
		backgroundFlash.alpha = 0.8f;
		// The exit handler clears the flash even when the fiber is cut short.
		yield return new Fiber.OnExit(delegate() {backgroundFlash.alpha = 0.0f;});
		
		yield return new Fiber.Wait(0.1f);
		yield return FiberAnimations.FadeUISprite(backgroundFlash, 0.8f, 0.0f ,AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f), 0.3f);
		
	}
	
	public IEnumerator AnimateSubtitle(int newVal)
	{
		Vector3 subTitleScale = Vector3.zero;
		if (amountSubTitle != null)
		{
			subTitleScale = amountSubTitle.transform.localScale;
		}

		yield return new Fiber.OnExit(delegate() 
			{
				if (amountSubTitle != null)
				{
					// Restore the original scale when the animation is left early.
					amountSubTitle.transform.localScale = subTitleScale;
					
					// Make sure the new value is shown even if the animation is interrupted.
					amountSubTitle.text = newVal.ToString();
				}
			});

		if (amountSubTitle != null)
		{
			// Waits 0.4 seconds, then grows to 1.3 times, swaps the text at the peak and shrinks
			// back.
			yield return new Fiber.Wait(0.4f);

			yield return FiberAnimations.ScaleTransform(amountSubTitle.transform, subTitleScale, subTitleScale * 1.3f, AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f), 0.1f);

			amountSubTitle.text = newVal.ToString();

			yield return FiberAnimations.ScaleTransform(amountSubTitle.transform, subTitleScale * 1.3f, subTitleScale, AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f), 0.1f);
		}
	}

	void Update()
	{
		if (ShopItem != null && ShopItem.Type == ShopItemType.WatchAdWithCounter)
		{
			UpdateWatchAdWithCounter();
		}
	}

	private void UpdateWatchAdWithCounter()
	{
		var isTimerActive = Director.WatchVideoEarnDiamondsManager.IsTimerActive();
		// The buy button and timer are shown one at a time, following the manager's timer state.
		buyButton.SetActive(!isTimerActive);
		timerRoot.SetActive(isTimerActive);
		if (isTimerActive)
		{
			timerLabel.text = Director.WatchVideoEarnDiamondsManager.GetTimeLeftString();
		}
	}
}
