/*
 * Builds a three-tab shop by cloning one scroll panel and filling each copy from a configuration
 * list, with a prefab chosen for each item by its type and state. A buy press runs a fiber that
 * tries payment kinds in a fixed order: in-app purchase, then coins, then diamonds, then video or
 * social rewards. Successful coin or diamond payments go through ShopItemPurchased, which grants
 * the item and refreshes the cell. ViewWillAppear must run first, because it creates panels 1 and
 * 2, which ChangeTab and Update index. The double-coins subscription lasts only from appear to
 * disappear.
 */
using System;
using System.Collections.Generic;
using Fibers;
using UnityEngine;
using System.Collections;
using Object = UnityEngine.Object;

public class ShopViewController : View
{
	public ShopItemCell itemPrefab;
	public ShopItemCell storeItemPrefab;
	public ShopItemCell storeItemWatchPrefab;
	public ShopItemCell storeItemSocialPrefab;
	public ShopItemCell itemPowerupPrefab;
	public ShopItemCell storeItemWatchWithCounterPrefab;

	public ShopTabButton[] tabButtons;

	public UILabel tabTitle;

	public UIScrollablePanel scrollPanel;

	/// <summary>
	/// The index is the tab number: slot 0 is scrollPanel and slots 1 and 2 are clones. ChangeTab
	/// indexes tabButtons with the same numbers, so it needs at least three entries.
	/// </summary>
	private UIScrollablePanel[] panels = new UIScrollablePanel[3];

	public UIContainer labelSplitterPrefab;

	private int currentTab;

	Fiber foldingFiber;
	/// <summary>
	/// Holds the running purchase animation, which is terminated before a new one starts so that
	/// only one plays.
	/// </summary>
	Fiber animationFiber;
	/// <summary>
	/// Holds the running button-press animation; it is replaced on every press and stopped for
	/// social rewards.
	/// </summary>
	Fiber buttonAnimFiber;

	/// <summary>
	/// Tracks each cell AddRow builds apart from title and in-app rows. Nothing here removes
	/// entries when panels reload, so UpdateAllFoldableItems skips null ones.
	/// </summary>
	List<ShopItemCell> shopFoldableItems = new List<ShopItemCell>();

	private void ViewWillAppear()
	{
		panels[0] = scrollPanel;

		// The clones get the same parent and local position as the original, so all three panels
		// overlap exactly and ChangeTab decides which one is visible.
		panels[1] = (UIScrollablePanel)Instantiate(scrollPanel);
		panels[1].transform.parent = scrollPanel.transform.parent;
		panels[1].transform.localPosition = scrollPanel.transform.localPosition;

		panels[2] = (UIScrollablePanel)Instantiate(scrollPanel);
		panels[2].transform.parent = scrollPanel.transform.parent;
		panels[2].transform.localPosition = scrollPanel.transform.localPosition;

		Configuration config = Director.ConfigurationManager.Config;

		// The panels must be filled before ChangeTab runs, because ChangeTab walks the children of
		// the chosen panel.
		ReloadPanel(panels[0], config.ShopCoins);
		ReloadPanel(panels[1], config.ShopDiamonds);
		ReloadPanel(panels[2], config.Specials);

		// Paired with the removal in ViewWillDisappear, so that the handler runs only while the
		// view is shown.
		Director.InAppPurchaseManager.doubleCoinsPurchasedEvent += DoubleCoinsPurchasedHandler;

		// A pending watch-video badge opens the shop on tab 2. ViewWillDisappear clears the badge,
		// so later visits open on tab 0 unless the badge is set again.
		if (Director.BadgeManager.GetBadgeAmount(BadgeManager.WATCH_VIDEO_GET_DIAMONDS_BADGE) > 0)
		{
			ChangeTab(2);
		}
		else
		{
			ChangeTab(0);
		}
	}

	private void ViewWillDisappear()
	{
		Director.InAppPurchaseManager.doubleCoinsPurchasedEvent -= DoubleCoinsPurchasedHandler;
		Director.BadgeManager.ClearBadge(BadgeManager.WATCH_VIDEO_GET_DIAMONDS_BADGE);
	}

	private void ReloadPanel(UIScrollablePanel panel, List<ShopItem> items)
	{
		// Clearing first lets the social-reward flow rebuild panel 2 without duplicating rows.
		panel.ClearAndDestroyAddedChildren();

		foreach (ShopItem item in items)
		{
			AddRow(panel, item);
		}
	}

	private void AddRow(UIScrollablePanel panel, ShopItem shopItem)
	{
		// Rows that are unavailable, or that were hidden through HideShopItem, are skipped
		// entirely.
		if (!shopItem.IsAvailable)
			return;

		if (IsShopItemHidden(shopItem))
			return;

		if (shopItem.Type == ShopItemType.Title)
		{
			UIContainer titleCell = (UIContainer)Instantiate(labelSplitterPrefab);
			// The key is the title key with ":Shop" appended; for example, "COINS" becomes
			// "COINS:Shop". OnLocalize is called next so the label text updates at once.
			titleCell.GetComponent<ShopLabelSplitter>().localize.key = shopItem.TitleKey + ":Shop";
			titleCell.GetComponent<ShopLabelSplitter>().localize.OnLocalize();
			panel.AddChild(titleCell);
		}
		else if (!string.IsNullOrEmpty(shopItem.PartialIAPIdentifier))
		{
			ShopItemCell cell = (ShopItemCell)Instantiate(storeItemPrefab);
			cell.Initialize(shopItem);
			panel.AddChild(cell.GetComponent<UIContainer>());
			// A double-coins product that is already enabled is shown as owned with its buy button
			// disabled.
			if (cell.ShopItem.Type == ShopItemType.DoubleCoins && Director.UserSettingsManager.DoubleCoinsEnabled)
			{
				cell.DisableBuyButton("OWNED:Shop");
			}
		}
		else
		{
			ShopItemCell cell = null;
			if (shopItem.IsPowerupItem)
			{
				cell = (ShopItemCell)Instantiate(itemPowerupPrefab);
			}
			else if (shopItem.Type == ShopItemType.WatchAd)
			{
				// If no video is available, cell stays null and the row is left out altogether.
				if (Director.AdProviderManager.IsFreeCoinsVideoAvailable(true))
				{
					cell = (ShopItemCell)Instantiate(storeItemWatchPrefab);
					// The displayed amount is overwritten with the configured video reward.
					shopItem.Amount = Director.ConfigurationManager.Config.WatchVideoRewardCoins;
				}
			}
			else if (shopItem.Type == ShopItemType.WatchAdWithCounter)
			{
				if (Director.AdProviderManager.IsFreeDiamondsVideoAvailable(true))
				{
					cell = (ShopItemCell)Instantiate(storeItemWatchWithCounterPrefab);
					shopItem.Amount = Director.ConfigurationManager.Config.WatchVideoRewardDiamonds;
				}
			}
			else if (shopItem.Type == ShopItemType.SocialReward)
			{
				cell = (ShopItemCell)Instantiate(storeItemSocialPrefab);
			}
			else
			{
				cell = (ShopItemCell)Instantiate(itemPrefab);
			}

			if (cell != null)
			{
				if (shopItem.Type == ShopItemType.Lives)
				{
					// The second argument is the player's current count, which the cell can show
					// next to the item.
					cell.Initialize(shopItem, Director.UserSettingsManager.Lives);
				}
				else if (shopItem.IsBoostableItem)
				{
					PickupType type;
					shopItem.GetBoostableItem(out type);
					cell.Initialize(shopItem, Director.UserSettingsManager.Boosts[type]);
				}
				else if (shopItem.IsPowerupItem)
				{
					PickupType type;
					shopItem.GetPowerup(out type);
					// The price is set before Initialize so the cell shows the cost of the next
					// upgrade.
					shopItem.CoinPrice = Director.UserSettingsManager.Powerups.GetNextUpgradePrice(type);
					cell.Initialize(shopItem);
					
					//Powerup has a custom UI
					cell.GetComponent<ShopPowerupLevels>().Refresh(type, shopItem.IsPowerupUnlocked());
					
					// A price of zero or less is treated as fully upgraded: the button stops
					// taking clicks and reads "MAX:Shop".
					if(cell.ShopItem.CoinPrice <= 0)
					{
						cell.buyButton.collider.enabled = false;
						cell.buyButton.GetComponentInChildren<UILocalize>().key = "MAX:Shop";
						cell.buyButton.GetComponentInChildren<UILocalize>().OnLocalize();							
					}
					
					//If we don't have the item, lets change the button so we can't buy and do other cosmetic things
					if(!shopItem.IsPowerupUnlocked())
					{
						cell.buttonSprite.spriteName = "ui_btn_activated";
						cell.buyButton.collider.enabled = false;
						cell.coin.enabled = false;
						cell.cost.enabled = false;
						// Multiplying the color by 0.85 scales all four RGBA components, so the
						// icon becomes (0.85, 0.85, 0.85, 0.85) and is slightly dimmed and
						// translucent.
						cell.icon.color = Color.white * 0.85f;
					}
					
					
				}
				else
				{
					cell.Initialize(shopItem);
				}
				panel.AddChild(cell.GetComponent<UIContainer>());
				// Tracked here so that purchases and mystery-box results can refresh the cell's
				// subtitle or price later.
				shopFoldableItems.Add(cell);
			}
		}
	}

	/// <summary>
	/// Re-lays out the panel while any of its cells is animating. LayoutStuff is called once for
	/// each animating child, so two animating cells trigger two layouts in one frame.
	/// </summary>
	void UpdateScrollPanel(UIScrollablePanel panel)
	{
		if (panel == null)
			return;
			
		foreach (UIContainer child in panel.Childs)
		{
			if (child == null)
				continue; 

			ShopItemCell itemCell = child.GetComponent<ShopItemCell>();

			if (itemCell != null && itemCell.IsAnimating)
			{
				panel.LayoutStuff();
			}
		}
	}

	void Update()
	{
		// Skipped outside play mode. The null check in UpdateScrollPanel covers frames before
		// ViewWillAppear has filled the panels.
		if (!Application.isPlaying)
			return;

		UpdateScrollPanel(panels[0]);
		UpdateScrollPanel(panels[1]);
		UpdateScrollPanel(panels[2]);
	}

	void BackButtonPressed(UIEvent e)
	{
		EndModal(0);
	}

	void TabPressed(UIEvent e)
	{
		// The payload is the tab index and must be 0, 1 or 2, because ChangeTab indexes panels and
		// tabButtons with it.
		ChangeTab((int)e.payload);
	}
	
	void BuyButtonPressed(UIEvent e)
	{
		// Runs the purchase flow as a fiber so it can yield on the purchase and video calls.
		new Fiber(GiveButtonFeedback(e));
	}
	
	/// <summary>
	/// Shows normalUrl in a web view through EtceteraAndroid.
	/// </summary>
	public static void OpenURL(string normalUrl, string appUrl)
	{
		EtceteraAndroid.showWebView(normalUrl);
	}
	
	IEnumerator GiveButtonFeedback(UIEvent e)
	{
		// This assumes the pressed button sits two transform levels below its ShopItemCell.
		ShopItemCell item = e.sender.transform.parent.parent.GetComponent<ShopItemCell>();
		
		if(buttonAnimFiber != null)
			buttonAnimFiber.Terminate();
		
		buttonAnimFiber = new Fiber(item.AnimateButton());
		
		bool needToShow = false;
		// The branch order sets the priority: an item with an in-app identifier never reaches the
		// coin branch, and one with both coin and diamond prices is charged coins only.
		if (!string.IsNullOrEmpty(item.ShopItem.PartialIAPIdentifier))
		{
			InAppProduct product = Director.InAppPurchaseManager.GetProductForIdentifier(item.ShopItem.FullIAPIdentifier);

			yield return BuyManager.DoInAppPurchase(product);

			// This is set once the purchase yield returns; the grant itself is not done through
			// ShopItemPurchased on this path.
			needToShow = true;
		}
		else if (item.ShopItem.CoinPrice > 0)
		{
			yield return BuyManager.DoSoftCurrencyPurchase(item.ShopItem.CoinPrice, delegate(object error)
			{
				// A null error means the payment went through, so the item is granted and the
				// purchase animation plays.
				if (error == null)
				{
					ShopItemPurchased(item);
					needToShow = true;
				}
				else
				{
					needToShow = false;
				}
			});
		}
		else if (item.ShopItem.DiamondPrice > 0)
		{
			yield return BuyManager.DoHardCurrencyPurchase(item.ShopItem.DiamondPrice, delegate(object error)
			{
				if (error == null)
				{
					ShopItemPurchased(item);
					needToShow = true;
				}
				else
				{
					needToShow = false;
				}
			});
		}
		else if (item.ShopItem.Type == ShopItemType.WatchAd)
		{
			if (Director.AdProviderManager.IsFreeCoinsVideoAvailable(true))
			{
				yield return Director.AdProviderManager.ShowFreeCoinsVideo(delegate(int amount)
				{
					// Only a positive amount credits coins; any other amount leaves the balance
					// and notifications untouched.
					if (amount > 0)
					{
						Director.UserSettingsManager.Coins += amount;
						
						Director.Instance.ShowUINotificationSlideIn(
							Language.Get("THANKS_FOR_WATCHING", "Notifications"),
							string.Format(Language.Get("COINS_ADDED", "Notifications"), amount),
							"shop_item_DoubleStars");

						GameEventManager.Instance.FireGameEvent(GameEventType.WatchVideo);
					}
				});
			}
			else
			{
				// The message box runs in its own fiber and is not awaited, so this coroutine
				// finishes right away.
				new Fiber(Director.ViewManager.ShowModalOverlayCr(
					"UI/MessageBoxView",
					new MessageBoxParams(
						Language.Get("TITLE_NO_VIDEO", "Message_Box"),
						Language.Get("DESCR_NO_VIDEO", "Message_Box")),
					ViewManager.TransitionMode.Scale));
			}
		}
		else if (item.ShopItem.Type == ShopItemType.WatchAdWithCounter)
		{
			if (Director.AdProviderManager.IsFreeDiamondsVideoAvailable(true))
			{
				yield return Director.AdProviderManager.ShowFreeDiamondsVideo(delegate(int amount)
				{
					if (amount > 0)
					{
						Director.UserSettingsManager.Diamonds += amount;
						
						Director.Instance.ShowUINotificationSlideIn(
							Language.Get("THANKS_FOR_WATCHING", "Notifications"),
							string.Format(Language.Get("DIAMONDS_ADDED", "Notifications"), amount),
							"ui_gem");

						GameEventManager.Instance.FireGameEvent(GameEventType.WatchVideo);
						// Diamond videos, unlike coin videos, also notify
						// WatchVideoEarnDiamondsManager.
						Director.WatchVideoEarnDiamondsManager.EarnDiamondsVideoWasShown();
					}
				});
			}
			else
			{
				new Fiber(Director.ViewManager.ShowModalOverlayCr(
					"UI/MessageBoxView",
					new MessageBoxParams(
						Language.Get("TITLE_NO_VIDEO", "Message_Box"),
						Language.Get("DESCR_NO_VIDEO", "Message_Box")),
					ViewManager.TransitionMode.Scale));
			}
		}
		else if (item.ShopItem.Type == ShopItemType.SocialReward)
		{
			// The social reward is credited before the link opens, and only once: HideShopItem
			// stores a flag, and the rebuild of panel 2 drops the row through IsShopItemHidden.
			// needToShow stays false here.
			if (buttonAnimFiber != null)
				buttonAnimFiber.Terminate();

			Director.UserSettingsManager.Coins += (item.ShopItem.Amount);

			HideShopItem (item.ShopItem);

			OpenURL(item.ShopItem.NormalUrl, item.ShopItem.AppUrl);
			
			ReloadPanel(panels[2],
				Director.ConfigurationManager.Config.Specials
			);

		}
		else
		{
			needToShow = false;
		}
		
		if(needToShow)
		{
			if(animationFiber != null)
				animationFiber.Terminate();
			animationFiber = new Fiber(item.AnimatePurchase());
		}			
	}

	void HideShopItem(ShopItem item)
	{
		// The flag key is "Hide_" followed by the title key; for example, "FOLLOW" gives
		// "Hide_FOLLOW". Items that share a title key are therefore hidden together.
		TactilePlayerPrefs.SetBool ("Hide_" + item.TitleKey, true);
	}

	bool IsShopItemHidden(ShopItem item)
	{
		return TactilePlayerPrefs.GetBool ("Hide_" + item.TitleKey, false);
	}
	
	IEnumerator DisplayCostRedText(ShopItemCell item)
	{
		yield return null;	
	}
	
	/// <summary>
	/// Runs only after a coin or diamond payment succeeds. It plays the buy sound, grants the item
	/// by its type, and then refreshes the purchased cell.
	/// </summary>
	void ShopItemPurchased(ShopItemCell item)
	{
		Director.GameSounds.buyInShop.Play();

		if (item.ShopItem.Type == ShopItemType.MysteryBox)
		{
			new Fiber(Director.ViewManager.ShowModalOverlayCr(
				"MysteryBoxView",
				MysteryBoxManager.BoxType.Normal,
				delegate(object a) {
					// When the mystery-box modal calls back, every tracked cell is refreshed, not
					// only the one that was bought.
					UpdateAllFoldableItems();
				}));
			GameEventManager.Instance.FireGameEvent(GameEventType.BuyMysteryBox);
		}
		else if (item.ShopItem.Type == ShopItemType.SuperMysteryBox)
		{
			new Fiber(Director.ViewManager.ShowModalOverlayCr(
				"MysteryBoxView",
				MysteryBoxManager.BoxType.Super,
				delegate(object a) {
					UpdateAllFoldableItems();
				}));
			GameEventManager.Instance.FireGameEvent(GameEventType.BuyMysteryBox);
		}
		else if (item.ShopItem.Type == ShopItemType.Lives)
		{
			Director.UserSettingsManager.Lives += item.ShopItem.Amount;
		}
		else if (item.ShopItem.IsBoostableItem)
		{	
			PickupType type;
			item.ShopItem.GetBoostableItem(out type);
			Director.UserSettingsManager.Boosts[type] += item.ShopItem.Amount;
			// The event reports an amount of 1, while the boost count grows by the item's Amount.
			GameEventManager.Instance.FireGameEvent(new GameEvent() { type = GameEventType.BuyBooster, pickUpType = type, amount = 1 });
		}
		else if (item.ShopItem.IsPowerupItem)
		{	
			PickupType type;
			item.ShopItem.GetPowerup(out type);
			Director.UserSettingsManager.Powerups[type] += item.ShopItem.Amount;
		}

		UpdateFoldableItem(item);
	}

	private void UpdateAllFoldableItems()
	{
		foreach (ShopItemCell child in shopFoldableItems)
		{
			if (child == null)
				continue;
			UpdateFoldableItem(child);
		}
	}

	/// <summary>
	/// Repeats the per-type display setup from AddRow for an existing cell. Lives and boosts get a
	/// new count in the subtitle; powerups get a new price and new level boxes.
	/// </summary>
	private void UpdateFoldableItem(ShopItemCell item)
	{
		if (item.ShopItem.Type == ShopItemType.Lives)
		{
			item.UpdateSubtitle(Director.UserSettingsManager.Lives);

		}
		else if (item.ShopItem.IsBoostableItem)
		{
			PickupType type;
			item.ShopItem.GetBoostableItem(out type);
			item.UpdateSubtitle(Director.UserSettingsManager.Boosts[type]);
		}
		else if (item.ShopItem.IsPowerupItem)
		{
			PickupType type;
			item.ShopItem.GetPowerup(out type);
			item.ShopItem.CoinPrice = Director.UserSettingsManager.Powerups.GetNextUpgradePrice(type);
			item.UpdateCost();
			item.GetComponent<ShopPowerupLevels>().Refresh(type, item.ShopItem.IsPowerupUnlocked());
			
			// As in AddRow, a price of zero or less means fully upgraded, and the button is
			// switched to "MAX:Shop".
			if(item.ShopItem.CoinPrice <= 0)
			{
				item.buyButton.collider.enabled = false;
				item.buyButton.GetComponentInChildren<UILocalize>().key = "MAX:Shop";
				item.buyButton.GetComponentInChildren<UILocalize>().OnLocalize();														
			}
			
		}
	}

	void DoubleCoinsPurchasedHandler()
	{
		// Only the first panel is scanned for double-coins cells; AddRow applies the same owned
		// state when rows are built.
		foreach (UIContainer child in panels[0].Childs)
		{
			ShopItemCell itemCell = child.GetComponent<ShopItemCell>();
			if (itemCell != null)
			{
				if (itemCell.ShopItem.Type == ShopItemType.DoubleCoins && Director.UserSettingsManager.DoubleCoinsEnabled)
				{
					itemCell.DisableBuyButton("OWNED:Shop");
				}
			}
		}
	}

	/// <summary>
	/// Shows only the panel for the given tab and flips each tab button's active and inactive
	/// sprites to match. It then tells every cell on that tab it has appeared and scrolls back to
	/// the top.
	/// </summary>
	void ChangeTab(int tab)
	{
		currentTab = tab;

		for (int i = 0; i < panels.Length; i++)
		{
			panels[i].gameObject.SetActiveRecursively(tab == i);
			tabButtons[i].activeSprite.gameObject.active = (tab == i);
			tabButtons[i].inactiveSprite.gameObject.active = !(tab == i);
		}
		
		foreach (UIContainer child in panels[tab].Childs)
		{
			ShopItemCell itemCell = child.GetComponent<ShopItemCell>();
			if (itemCell != null)
			{
				itemCell.AppearedByTab();
			}
		}
		
		panels[tab].SetScroll(0.0f);
	}
	
	
}
