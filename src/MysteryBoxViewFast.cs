/*
 * Runs a loot-box opening as a modal view. ViewInitialize turns its argument into a
 * MysteryBoxViewParameters, and ViewWillAppear resets every prize widget, picks the crate template
 * for the box type and starts a Fiber running AnimationSequence. That sequence waits for a tap on
 * the back collider, spins and opens the crate, asks MysteryBoxManager for a prize and hands it to
 * AnimateOutfit, AnimateItem or AnimateOther. It then waits for a second tap and ends the modal.
 * TappedBackCollider and the wait loop share the tappedTheBack flag, and ViewDisappear terminates
 * the fiber if the view goes away mid-sequence.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Fibers;

/// <summary>
/// View for opening mystery boxes/loot boxes.
/// </summary>
public class MysteryBoxViewFast : View 
{ 
	public ParticleSystem confettiEffect;
	public Transform bagOfCoinsPrefab;
	public UILabel tapToOpen;
	public AnimationCurve animationCurvePrizeMove;
	public AnimationCurve animationCurvePrizeScale;
	public Transform smallParticleEffects;
	public Transform particleEffects;
	public Transform boxRoot;
	public MysteryBoxCrateFast superMysteryBoxTemplate;
	public MysteryBoxCrateFast mysteryBoxTemplate;
	public MysteryBoxCrateFast giftBoxTemplate;
	public Transform prizeRoot;
	public UILabel prizeTitle;
	public UILabel prizeDescription;
	public ParticleSystem shineEffect;
	public CostumeButtonInMysteryBox prizePrefab;
	public Transform coinCounter;
	public UILabel coinAmountLabel;
	public UILabel awesomeText;
	public GameObject prizeShimmer;
	public UISysFontLabel giftLabel;
	public GameObject giftButton;
	public GameObject giftInfo;
	
	public AnimationCurve spinCurve;
	
	public TextureQuad portraitImage;
	public GameObject portraitActivityIndicator;
	
	public UISprite livesPrize;
	public UISprite diamondPrize;
	public UISprite levelBoostPrize;
	public UISprite headstartPrize;

	public UILabel plusAmount;
	
	/// <summary>
	/// Set by TappedBackCollider and cleared and polled by WaitForTappedBackCollider, so a UI event
	/// can release the waiting fiber.
	/// </summary>
	private bool tappedTheBack;
	
	/// <summary>
	/// One of the three scene templates, chosen in ViewWillAppear; the template object itself is
	/// reparented and opened, no instance is made.
	/// </summary>
	private MysteryBoxCrateFast mysteryBox;
	
	private MysteryBoxViewParameters parameters;
	/// <summary>
	/// Kept so ViewDisappear can terminate the sequence.
	/// </summary>
	private Fiber animationFiber;
	
	public MysteryBoxViewFast()
	{
	}
	
    /// <summary>
    /// A bare BoxType becomes parameters with no gift, and a ready parameters object is used as is.
    /// Anything else, null included, falls back to a Normal box with no gift.
    /// </summary>
    private void ViewInitialize (System.Object param)
    {
		Director.CreateInstanceIfMissing();
		
		if (param is MysteryBoxManager.BoxType)
		{
			parameters = new MysteryBoxViewParameters((MysteryBoxManager.BoxType)param, null);
		}
		else if (param is MysteryBoxViewParameters)
		{
			parameters = (MysteryBoxViewParameters)param;
		}
		else
		{
			parameters = new MysteryBoxViewParameters(MysteryBoxManager.BoxType.Normal, null);
		}
    }
	
	/// <summary>
	/// Reads parameters, so it depends on ViewInitialize having run first. Hiding all prize visuals
	/// here makes every opening start from the same state.
	/// </summary>
	private void ViewWillAppear()
	{	
		plusAmount.gameObject.active = false;
		tapToOpen.gameObject.active = true;
		
		coinCounter.gameObject.SetActiveRecursively(false);
		prizeTitle.gameObject.active = false;
		prizeDescription.gameObject.active = false;
		awesomeText.text = string.Empty;
		
		prizeShimmer.SetActiveRecursively(false);
		
		giftButton.SetActiveRecursively(false);
		giftInfo.SetActiveRecursively(false);
		
		prizePrefab.gameObject.SetActiveRecursively(false);
		
		// Net effect with the earlier call is that the shimmer is shown while waiting for the
		// first tap.
		prizeShimmer.gameObject.SetActiveRecursively(true);
		
		superMysteryBoxTemplate.gameObject.SetActiveRecursively(false);
		mysteryBoxTemplate.gameObject.SetActiveRecursively(false);
		giftBoxTemplate.gameObject.SetActiveRecursively(false);
		bagOfCoinsPrefab.gameObject.SetActiveRecursively(false);
		levelBoostPrize.gameObject.SetActiveRecursively(false);
		headstartPrize.gameObject.SetActiveRecursively(false);
		livesPrize.gameObject.SetActiveRecursively(false);
		diamondPrize.gameObject.SetActiveRecursively(false);
		
		switch (parameters.boxType)
		{
		case MysteryBoxManager.BoxType.Normal:
			mysteryBox = mysteryBoxTemplate;
			break;
			
		case MysteryBoxManager.BoxType.Super:
			mysteryBox = superMysteryBoxTemplate;
			break;
			
		case MysteryBoxManager.BoxType.Gift:
			mysteryBox = giftBoxTemplate;
			break;
			
		default:
			break;
		}
		
		mysteryBox.gameObject.SetActiveRecursively(true);
		// Zeroing the local pose under boxRoot makes the later rotation of boxRoot turn the crate
		// about its own origin.
		mysteryBox.transform.parent = boxRoot;
		mysteryBox.transform.localPosition = Vector3.zero;
		mysteryBox.transform.localRotation = Quaternion.identity;
		
		animationFiber = new Fiber(AnimationSequence());
	}

	private void ViewDisappear()
	{
		if (animationFiber != null)
		{
			animationFiber.Terminate();
		}
	}
	
	/// <summary>
	/// The load runs as a Unity coroutine beside the fiber. The callback hides the spinner in every
	/// case but replaces the portrait texture only when one arrived, so on error the current image
	/// stays.
	/// </summary>
	private void StartLoadingPortrait(string facebookId)
	{
		portraitActivityIndicator.SetActiveRecursively(true);
		
		StartCoroutine(Director.FacebookClient.LoadPortrait(
			facebookId, 
			(err, tex) => 
			{
				portraitActivityIndicator.SetActiveRecursively(false);
				if (tex != null)
				{
					portraitImage.renderer.material.mainTexture = tex;
				}
			}
			));
	}
	
	/// <summary>
	/// Order matters: gift info is shown before the first tap, the prize is drawn only after the
	/// crate has opened, and the view closes only after a second tap.
	/// </summary>
	private IEnumerator AnimationSequence()
	{
		var isGift = parameters.gift != null;
		
		giftInfo.SetActiveRecursively(isGift);
		if (isGift)
		{
			giftLabel.Text = parameters.gift.FromName;
			
			StartLoadingPortrait(parameters.gift.RequestSenderFacebookId);
		}
		
		yield return WaitForTappedBackCollider();
		
		prizeShimmer.gameObject.SetActiveRecursively(false);
		
		boxRoot.gameObject.active = true;
		
		// Turns the box from its current rotation to a yaw of -15 degrees over 0.2 seconds, eased
		// by spinCurve.
		yield return FiberAnimations.RotateTransform( 	
			boxRoot.transform, 
			boxRoot.transform.localRotation, Quaternion.Euler( 0, -15, 0), 
			spinCurve, 
			0.2f);
		
		yield return mysteryBox.AnimateOpen();

		giftInfo.SetActiveRecursively(false);
		tapToOpen.gameObject.active = false;
		
		Player.PlayParticleSystemsRecursively(particleEffects, true);
		
		mysteryBox.gameObject.SetActiveRecursively(false);
		
		prizeRoot.gameObject.SetActiveRecursively(true);
		
		prizeShimmer.SetActiveRecursively(true);
		
		var currentPrize = Director.MysteryBoxManager.GetPrizeFromMysteryBox(parameters.boxType);
		switch (currentPrize.prizeType)
		{
		case MysteryBoxManager.BoxPrizeType.OutfitToken:
			yield return AnimateOutfit(currentPrize);
			break;
		
		case MysteryBoxManager.BoxPrizeType.OutfitItem:
			yield return AnimateItem(currentPrize);
			break;
			
		// Lives, Diamonds, BagOfCoins, Headstarts and LevelBoosts all reach AnimateOther through
		// this branch.
		default:
			yield return AnimateOther(currentPrize);
			break;
		}
		
		if (isGift)
		{
			giftButton.SetActiveRecursively(true);
			giftInfo.SetActiveRecursively(true);
			// Hides the spinner even if the portrait is still loading.
			portraitActivityIndicator.gameObject.SetActiveRecursively(false);
		}
		
		yield return WaitForTappedBackCollider();
		
		EndModal(0);
	}
	
	/// <summary>
	/// Clearing the flag first keeps a tap made earlier in the sequence from counting. The loop
	/// checks once per frame.
	/// </summary>
	private IEnumerator WaitForTappedBackCollider()
	{
		tappedTheBack = false;
		while (tappedTheBack == false)
		{
			yield return null;
		}
	}
	
	/// <summary>
	/// Shows one of the ready-made prize sprites, grows it in, shows the title and amount, and for
	/// coins counts the balance up. Afterwards it credits only Lives, Diamonds and BagOfCoins to
	/// the user settings; the other prize types are shown but not added here.
	/// </summary>
	private IEnumerator AnimateOther(MysteryBoxManager.BoxPrize prize)
	{
		Transform prizeObject = null;
		
		switch (prize.prizeType)
		{
		case MysteryBoxManager.BoxPrizeType.Lives:
			prizeObject = livesPrize.transform;
			break;

		case MysteryBoxManager.BoxPrizeType.Diamonds:
			prizeObject = diamondPrize.transform;
			break;
		
		case MysteryBoxManager.BoxPrizeType.BagOfCoins:
			prizeObject = bagOfCoinsPrefab.transform;
			break;
		case MysteryBoxManager.BoxPrizeType.Headstarts:
			prizeObject = headstartPrize.transform;
			break;
		case MysteryBoxManager.BoxPrizeType.LevelBoosts:
			prizeObject = levelBoostPrize.transform;
			break;
		}
		prizeObject.gameObject.SetActiveRecursively(true);
		prizeObject.transform.parent = prizeRoot;
		prizeObject.transform.localPosition = Vector3.zero;
		
		var orgRootScale = prizeRoot.transform.localScale;
		
		// Compound runs both in parallel: the root grows from 10% to its original scale while
		// rising one world unit, both over 1.4 seconds.
		yield return FiberHelper.Compound(
			FiberAnimations.ScaleTransform(
				prizeRoot.transform,
				orgRootScale * 0.1f,
				orgRootScale,
				animationCurvePrizeScale,
				1.4f
				),
			FiberAnimations.MoveTransform(
				prizeRoot.transform,
				prizeRoot.transform.position,
				prizeRoot.transform.position + Vector3.up,
				animationCurvePrizeMove,
				1.4f
				)
			);
		
		yield return new Fiber.Wait(0.2f, true);
		
		prizeTitle.gameObject.active = true;
		prizeDescription.gameObject.active = true;
		prizeTitle.text = prize.FormattedTitle;
		prizeDescription.text = string.Empty;
		
		// A prize of 5 lives shows "+5". Coins show the running counter instead.
		if (prize.prizeType != MysteryBoxManager.BoxPrizeType.BagOfCoins)
		{
			plusAmount.gameObject.active = true;
			plusAmount.text = "+" + prize.amount;
		}
		
		if (prize.prizeType == MysteryBoxManager.BoxPrizeType.BagOfCoins)
		{
			coinCounter.gameObject.SetActiveRecursively(true);
			coinAmountLabel.text = Director.UserSettingsManager.Coins.ToString();
			// Counts from the current balance to balance plus amount before the balance itself is
			// raised at the coin case below.
			yield return CountNumberLabel(
				coinAmountLabel, 
				Director.UserSettingsManager.Coins,
				Director.UserSettingsManager.Coins + prize.amount,
				0.4f);
		}
		
		switch (prize.prizeType)
		{
		case MysteryBoxManager.BoxPrizeType.Lives:
			Director.UserSettingsManager.Lives += prize.amount;
			break;

		case MysteryBoxManager.BoxPrizeType.Diamonds:
			Director.UserSettingsManager.Diamonds += prize.amount;
			break;
		
		case MysteryBoxManager.BoxPrizeType.BagOfCoins:
			Director.UserSettingsManager.Coins += prize.amount;
			break;
		}
	}
	
	/// <summary>
	/// The item's bounds centre is placed on the pivot, and the pivot, not the item, is scaled so
	/// the largest axis spans 1.2 units, capped at 2x. A MaxAxisSize of 1.0 gives 1.2, and 0.4
	/// gives 3, which is capped to 2.
	/// </summary>
	private GameObject InstantiateItemMeshAndAttachToRoot(string ID, Transform pivot)
	{
		var itemObject = Director.OutfitDatabase.InstantiateObjectByItemID(ID);
		var bounds = MathUtils.GetObjectBounds(itemObject);
		var offset = bounds.Center - itemObject.transform.position;
		
		// Position is set in world space before parenting, so the offset measured from the
		// unparented object still applies.
		itemObject.transform.position = pivot.position - offset;
		
		itemObject.transform.parent = pivot;
		itemObject.transform.localRotation = Quaternion.Euler(-90, 180, 0);
		itemObject.transform.localScale = Vector3.one;
		
		// Puts the mesh on this view's layer so the same camera renders it.
		UIUtility.SetGameObjectLayerRecursively(itemObject.transform, gameObject.layer);
		
		var scale = 1.2f / bounds.MaxAxisSize;
		if (scale > 2f)
		{
			scale = 2f;
		}
		
		pivot.localScale = Vector3.one * scale;
		
		return itemObject;
	}
	
	/// <summary>
	/// Adds the item to the collection, then grows it in and names it by type. The description is
	/// the title after its first underscore, e.g. "hat_Top Hat" gives "Top Hat", and a title with
	/// no underscore is shown whole because IndexOf returns -1.
	/// </summary>
	private IEnumerator AnimateItem(MysteryBoxManager.BoxPrize prize)
	{
		InstantiateItemMeshAndAttachToRoot(prize.outfitID, prizeRoot);
		
		Director.OutfitDatabase.CollectItemByID(prize.outfitID);
		
		// Read after the pivot was fitted above, so the grow animation ends at the fitted scale.
		var orgRootScale = prizeRoot.transform.localScale;
		
		yield return FiberHelper.Compound(
			FiberAnimations.ScaleTransform(
				prizeRoot.transform,
				orgRootScale * 0.1f,
				orgRootScale,
				animationCurvePrizeScale,
				1.4f
				),
			FiberAnimations.MoveTransform(
				prizeRoot.transform,
				prizeRoot.transform.position,
				prizeRoot.transform.position + Vector3.up,
				animationCurvePrizeMove,
				1.4f
				)
			);
		
		yield return new Fiber.Wait(0.2f, true);
		
		prizeTitle.gameObject.active = true;
		prizeDescription.gameObject.active = true;
		
		var item = Director.OutfitDatabase.GetItemById(prize.outfitID);
		if (item is OutfitSkin)
		{
			prizeTitle.text = "NEW SKIN";
		}
		else
		{
			prizeTitle.text = "NEW ACCESSORY";
		}
			
		var nameStart = prize.title.IndexOf("_")+1;
		
		prizeDescription.text = prize.title.Substring(nameStart, prize.title.Length - nameStart);
		
		var currentPreset = Director.OutfitDatabase.FindPresetContainingItemByItemID(prize.outfitID);
		// Stores the unlocked state and saves it once the preset counts as unlocked.
		if (Director.OutfitDatabase.IsPresetUnlockedByID(currentPreset.ID) == true)
		{
			Director.OutfitDatabase.MarkOutfitUnlockState(currentPreset.ID, OutfitDatabase.UnlockState.Unlocked);
			Director.OutfitDatabase.SaveState();
		}
	}
	
	/// <summary>
	/// numCollected is fixed at 3, so the button starts with two lit tokens, jitters the third,
	/// then lights it. The tokens array needs at least three entries.
	/// </summary>
	private IEnumerator AnimateOutfit(MysteryBoxManager.BoxPrize prize)
	{
		var currentPreset = Director.OutfitDatabase.FindPresetContainingItemByItemID(prize.outfitID);
		
		var numCollected = 3;
		
		var costumeButton = (CostumeButtonInMysteryBox)Instantiate(prizePrefab);
		
		costumeButton.transform.parent = prizeRoot;
		costumeButton.transform.localPosition = Vector3.zero;
		// The integer Range(-2, 2) yields -2 to 1, so the tilt is -6, -3, 0 or 3 degrees.
		costumeButton.transform.localRotation = Quaternion.Euler(0, 0, Mathf.RoundToInt(UnityEngine.Random.Range(-2, 2) * 3));

		var orgRootScale = prizeRoot.transform.localScale;
		
		costumeButton.Initialize(currentPreset);
		costumeButton.SetLitTokens(numCollected - 1);
		
		yield return FiberHelper.Compound(
			FiberAnimations.ScaleTransform(
				prizeRoot.transform,
				orgRootScale * 0.1f,
				orgRootScale,
				animationCurvePrizeScale,
				0.7f
				),
			FiberAnimations.MoveTransform(
				prizeRoot.transform,
				prizeRoot.transform.position,
				prizeRoot.transform.position + Vector3.up,
				animationCurvePrizeMove,
				0.7f
				));
		
		var orgScale = costumeButton.tokens[numCollected - 1].transform.localScale;
		
		var DURATION = 0.5f;
		var timer = 0f;
		// Jitter grows with time: the factor is 1 + random × (timer / 0.5) × 0.3, reaching up to
		// 1.3 near the end. Time comes from DeltaRealTime.
		while (timer < DURATION)
		{
			costumeButton.tokens[numCollected - 1].transform.localScale = 
				orgScale * (1 + UnityEngine.Random.value * (timer / DURATION) * 0.3f);
			timer += Director.Instance.DeltaRealTime;
			yield return null;
		}
		
		smallParticleEffects.transform.position = costumeButton.tokens[numCollected - 1].transform.position;
		Player.PlayParticleSystemsRecursively(smallParticleEffects, true);
		costumeButton.SetLitTokens(numCollected);
		// Restores the jittered token to its size before the jitter.
		costumeButton.tokens[numCollected - 1].transform.localScale = orgScale;
		
		var unlocked = Director.OutfitDatabase.IsPresetUnlockedByID(currentPreset.ID);
		// A completed preset gets the character animation, shine and confetti; otherwise only the
		// token shines and the localized token text is shown.
		if (unlocked == true)
		{
			costumeButton.character.StartLookRandomly();
			costumeButton.character.PlayStopStrokeAnimation();
			costumeButton.character.animateMaterials = true;
			costumeButton.shineEffect.Play();
			confettiEffect.Play();
			
			prizeTitle.gameObject.active = true;
			prizeDescription.gameObject.active = true;
			
			prizeTitle.text = "You completed a outfit!";
			prizeDescription.text = "Find items to complete more outfits";
		}
		else
		{
			shineEffect.transform.position = costumeButton.tokens[numCollected - 1].transform.position + Vector3.back;
			shineEffect.Play();
			
			prizeTitle.gameObject.active = true;
			prizeDescription.gameObject.active = true;
			
			prizeTitle.text = NGUILocalization.Get("GOT_COSTUME_TOKEN:MysteryBox_Menu");
			prizeDescription.text = NGUILocalization.Get("FIND_MORE_TO_UNLOCK:MysteryBox_Menu");
		}
	}
	
	/// <summary>
	/// From 100 to 150 over 0.4 seconds, a timer of 0.2 lerps to 125, and CeilToInt rounds
	/// fractions up. The final value is written once the timer passes the duration, then the loop
	/// breaks. It uses Time.deltaTime, not the real-time delta used in AnimateOutfit.
	/// </summary>
	private IEnumerator CountNumberLabel(UILabel label, int source, int dest, float duration)
	{
		var timer = 0.0f;
		while (true)
		{
			var number = Mathf.CeilToInt(Mathf.Lerp(source, dest, Mathf.Clamp01(timer / duration)));
			label.text = number.ToString();
			if (timer > duration)
			{
				break;
			}
			timer += Time.deltaTime;
			yield return null;
		}
	}
	
	/// <summary>
	/// A null gift means the box is not a gift. With a gift, the sender's name, portrait and gift
	/// button are shown.
	/// </summary>
	public class MysteryBoxViewParameters
	{
		public MysteryBoxManager.BoxType boxType;
		public FacebookGiftRequestData gift;

		public MysteryBoxViewParameters(MysteryBoxManager.BoxType box, FacebookGiftRequestData gift)
		{
			boxType = box;
			this.gift = gift;
		}
	}
	
	private void ReplyWithGift(UIEvent e)
	{

	}
	
	/// <summary>
	/// Only sets the flag. The waiting loop sees it on its next frame.
	/// </summary>
	private void TappedBackCollider(UIEvent e)
	{
		tappedTheBack = true;
	}
}
