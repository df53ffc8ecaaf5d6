/*
 * Animates an upgrade button for an outfit item. A Progress value in 0–1 drives the pivot's scale
 * and rotation through animation curves; Update moves it toward 1 while Selected and toward 0
 * otherwise. IsActive becomes true once Progress rises above zero, which shows the pivot's
 * children and the level stars. Initialize must run first to bind the item and database. Clicks
 * raise ItemUpgradeClicked, and InvokeUpgrade runs a close, refresh, reopen cycle so the new price
 * appears while the button is hidden.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class HangerUpgradeButton : MonoBehaviour
{
    public delegate void UpgradeButtonEvent(OutfitItem item);
    public event UpgradeButtonEvent ItemUpgradeClicked;

	public Transform UpgradePivot;
	public UILabel Price;
	public AnimationCurve ScaleCurve;
	public AnimationCurve RotationCurve;
	public Transform Button;
	public Transform[] starLevels;
	public UISprite textureQuadButton;
	public UILocalize upgradeLabel;
	public UISprite star;

    private bool selected;
    public bool Selected
    {
        get { return selected; }
        set
        {
            // Disabled buttons refuse selection, so Update keeps driving Progress toward zero.
            if(disabled) return;
            if(selected == value) return;
            selected = value;
        }
    }

	private bool disabled;
	private OutfitItem item;
	private OutfitDatabase outfitDatabase;
	private int itemLevel;
	
	public void Initialize(OutfitDatabase outfitDatabase, OutfitItem item)
	{
		this.item = item;
		this.outfitDatabase = outfitDatabase;
		
		Refresh(true);
		
		if(disabled)
		{
			// Destroy all children. We burn everything!
			foreach(Transform child in transform)
				GameObject.Destroy(child.gameObject);
			return;
		}
			
		// Each backing field is first set to the opposite value so the property setter gets past
		// its equality check, which applies Refresh() and the closed scale and rotation even on
		// the first call.
		isActive = true;
		IsActive = false;
		progress = 1;
		Progress = 0;
	}
	
	private bool fromEnable = false;
	void OnEnable()
	{
		// The reset is deferred to the next Update, which snaps the pivot closed instead of
		// animating it.
		fromEnable = true;
	}

    /// <summary>
    /// Calls with no arguments resolve to the parameterless Refresh, because C# prefers the
    /// overload without optional parameters.
    /// </summary>
    void Refresh(bool updateText = false)
    {
		// Not all outfits have a hanger item
        disabled = false;
        if (item == null || item.levels.Count == 0)
        {
            disabled = true;
        }
        else
        {
			bool canBeUpgraded = outfitDatabase.ItemCanBeUpgraded(item);
			
			if(!canBeUpgraded && updateText)
			{
				textureQuadButton.spriteName = "btn_update_complete";
			}
		}
		
		if(disabled)
		{
			selected = false;
		}
			
        if (updateText)
        {
            Price.text = disabled ? string.Empty : outfitDatabase.ItemUpgradeCost(item).ToString();
        }
		
		if(item != null)
			itemLevel = outfitDatabase.ItemGetUpgradeLevel(item);
		
		if(item == null || item.levels.Count == 0)
		{
		}
		else
		{
			bool canBeUpgraded = outfitDatabase.ItemCanBeUpgraded(item);
			if(!canBeUpgraded && updateText)
			{
				Price.gameObject.active = false;
				upgradeLabel.key = "UPGRADE_COMPLETE:Costumes_Menu";
				upgradeLabel.OnLocalize();
			}
		}
	}

	void Update()
	{
		if(fromEnable)
		{
			// Calling Refresh() directly covers the case where Progress was already zero and its
			// setter returned early.
			Progress = 0;
			isActive = false;
			Refresh();
			fromEnable = false;
		}
		
		// While the coroutine runs, it alone drives Progress. At 3 per second a full open or close
		// takes about a third of a second, roughly 0.05 per frame over 20 frames at 60 fps.
		if(!isMovingDownAndUp)
		{
			float delta = Time.deltaTime * 3f;
			Progress += Selected ? delta : -delta;
		}
	}

	private float progress;
	public float Progress
	{
		get { return progress; }
		set
		{
			value = Mathf.Clamp01(value);
			// Repeated writes of 0 or 1 on every frame do no transform work.
			if(progress == value)
				return;
			
			progress = value;

			UpgradePivot.transform.localScale = Vector3.one * ScaleCurve.Evaluate(progress);
			UpgradePivot.transform.localRotation = Quaternion.Euler(0f, 0f, RotationCurve.Evaluate(progress));
			
			IsActive = progress > 0f;
		}
	}

	private bool isActive = false;
	public bool IsActive
	{
		get { return isActive; }
		set
		{
			if(isActive == value)
				return;
			
			isActive = value;
			Refresh();
		}
	}
	
	private void Refresh()
	{
		// Actually destroying the objects would make this explode.
		foreach(Transform child in UpgradePivot.transform)
			child.gameObject.SetActiveRecursively(isActive);
		// Button is set active after the loop, so it stays shown whatever the loop did to it.
		Button.gameObject.active = true;
			
		if(isActive && item != null)
		{
			for(int i = 0; i < starLevels.Length; ++i)
			{
				// Star i shows when i < itemLevel, so level 2 lights stars 0 and 1.
				starLevels[i].gameObject.SetActiveRecursively(i < itemLevel);
			}
		}
		if(item != null)
		{
			bool canBeUpgraded = outfitDatabase.ItemCanBeUpgraded(item);
			if(!canBeUpgraded)
			{
				Price.gameObject.active = false;
				star.gameObject.active = false;
			}
		}
	}

    public void InvokeUpgrade()
    {
        // The false argument recomputes disabled and the level without rewriting any text.
        Refresh(false);
        if(!disabled)
        {
			StartCoroutine(MoveUpAndDown());
        }
    }

    void UpgradeClicked(UIEvent e)
    {
		// Don't allow clicking while transitioning
		if(progress < 0.99f)
			return;
		
		// A null item skips this check and still raises the event with null.
		if(item != null)
		{
			bool canBeUpgraded = outfitDatabase.ItemCanBeUpgraded(item);
			// Don't allow clicking when it can't be upgraded
			if(!canBeUpgraded)
				return;
		}
		
        if (ItemUpgradeClicked != null)
            ItemUpgradeClicked(item);
	}
	
	private bool isMovingDownAndUp = false;
	private IEnumerator MoveUpAndDown()
	{
		isMovingDownAndUp = true;
		
		while(Progress > 0f)
		{
			Progress -= Time.deltaTime * 3f;
			yield return null;
		}
		
		// The new cost is written while the pivot is fully closed.
		Refresh(true);
		
		while(Progress < 1f)
		{
			Progress += Time.deltaTime * 3f;
			yield return null;
		}
		
		isMovingDownAndUp = false;
	}
	
	void InfoButtonClicked(UIEvent e)
	{
		Director.Instance.StartCoroutine(Director.ViewManager.ShowModalOverlayCr("UI/ItemModifierInfoView", item));
	}
}
