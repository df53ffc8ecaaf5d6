using System.Text.RegularExpressions;
using StandIn;
using UnityEngine;
using Xunit;

public class OutfitTests
{
	[Fact]
	public void OutfitInfoFromTheCarouselUnlocksWithDiamondsUpgradesWithCoinsAndSelectMovesTheCarousel()
	{
		TestWorld.Fresh();
		StoreStandIn.AnswerPaid = true;
		string output;
		try
		{
			using (MysteryBoxTests.ErrorLog errors = new MysteryBoxTests.ErrorLog())
			{
				// 10 diamonds < 20: the shop opens, 20 more are bought, and the unlock goes through when it closes
				output = TestWorld.Run("frames", "200", "tap", "1", "frames", "30", "tap", "1", "frames", "10",
					"tap", "ButtonUnlock", "frames", "10", "tap", "DiamondsTab", "frames", "5", "tap", "BuyButton@Pile", "frames", "5",
					"tap", "ButtonBack@Shop", "frames", "20", "tap", "ButtonUpgrade", "frames", "10",
					// 0 coins < 1500: the shop opens; Close waits for the purchase, which fails when the shop closes
					"tap", "ButtonUpgrade", "frames", "10", "tap", "ButtonClose", "frames", "5", "tap", "ButtonBack@Shop", "frames", "20",
					"tap", "ButtonSelect", "frames", "30");
				Assert.DoesNotContain("Exception", errors.Text);
			}
		}
		finally
		{
			StoreStandIn.AnswerPaid = false;
		}
		Assert.Contains("OutfitInfoView: Name=\"Surfer\", Ability=\"Extra points for bouncers\", Level=\"LEVEL 1\", Modifier=\"+10%\", Price=\"20\"", output);
		Assert.Contains("Level=\"LEVEL 1\", Modifier=\"+10%\", Label=\"Select\", Price=\"500\"", output);
		Assert.Contains("Level=\"LEVEL 2\", Modifier=\"+20%\", Label=\"Select\", Price=\"1500\"", output);
		Assert.Equal(2, Regex.Matches(output, "view opened: ShopView").Count);
		Assert.Equal(1, Regex.Matches(output, "view closed: OutfitInfoView").Count);
		Assert.Equal(10, Director.UserSettingsManager.Diamonds);
		Assert.Equal(0, Director.UserSettingsManager.Coins);
		MapLevelStartNormalView start = (MapLevelStartNormalView)Director.ViewManager.TopView;
		Assert.Equal("Surfer", start.characterSelection.GetInstance<CharacterSlider>().CurrentItem.Outfit.ID);

		TestWorld.Restart();
		Assert.Equal((int)OutfitDatabase.UnlockState.Unlocked, PlayerPrefs.GetInt("OutfitPreset.Surfer.unlockState"));
		Assert.Equal(2, PlayerPrefs.GetInt("OutfitPreset.Surfer.abilityLevel"));
	}

	[Fact]
	public void TheCarouselStaysWithinTheOutfitsWhenMovedByButtonsOrFlung()
	{
		TestWorld.Fresh();
		TestWorld.Run("frames", "200", "tap", "1", "frames", "30", "tap", "ButtonLeft", "frames", "30");
		CharacterSlider slider = ((MapLevelStartNormalView)Director.ViewManager.TopView).characterSelection.GetInstance<CharacterSlider>();
		Assert.Equal("Mo", slider.CurrentItem.Outfit.ID);
		for (int i = 0; i < 5; i++)
		{
			Assert.True(UITap.TapNamed("ButtonRight"));
			TestWorld.Frames(30);
		}
		Assert.Equal("Ninja", slider.CurrentItem.Outfit.ID);

		UICamera.currentTouch = new UICamera.MouseOrTouch();
		slider.SendMessage("OnPress", true);
		UICamera.currentTouch.totalDelta = new Vector2(1000f, 0f);
		slider.SendMessage("OnDrag", new Vector2(1000f, 0f));
		TestWorld.Frames(1);
		slider.SendMessage("OnPress", false);
		TestWorld.Frames(60);
		Assert.Equal("Mo", slider.CurrentItem.Outfit.ID);
		Assert.InRange(slider.Position, -1.05f, -0.95f);
	}

	[Fact]
	public void AnOutfitButtonShowsLockedUnlockedOrWornAndTellsWhenTapped()
	{
		TestWorld.Fresh();
		TestWorld.Boot();
		GameObject go = new GameObject("OutfitButton");
		OutfitButton button = go.AddComponent<OutfitButton>();
		button.character = Child(go, "Character").AddComponent<Character>();
		button.pivotLocked = Child(go, "Locked");
		button.pivotUnlocked = Child(go, "Unlocked");
		button.pivotSelected = Child(go, "Selected");
		button.pivotAbility = Child(go, "Ability");
		button.levelLabel = Child(go, "Level").AddComponent<UILabel>();
		button.abilityIcon = Child(go, "Icon").AddComponent<TextureQuad>();
		OutfitDatabase outfits = Director.OutfitDatabase;
		OutfitDatabase.OutfitPreset tapped = null;
		button.Clicked += delegate(OutfitDatabase.OutfitPreset preset) { tapped = preset; };

		button.SetPreset(outfits.GetPresetByID("Mo"));
		Assert.True(button.pivotSelected.active);
		Assert.False(button.pivotUnlocked.active);

		button.SetPreset(outfits.GetPresetByID("Surfer"));
		Assert.True(button.pivotLocked.active);
		Assert.False(button.pivotAbility.active);

		outfits.UnlockPresetByID("Surfer");
		outfits.State.GetPresetStateByID("Surfer").SpecialAbilityLevel = 3;
		button.UpdateUI();
		Assert.False(button.pivotLocked.active);
		Assert.True(button.pivotUnlocked.active);
		Assert.False(button.pivotSelected.active);
		Assert.Equal("Level 3", button.levelLabel.text);

		button.SendMessage("Tapped", new UIEvent());
		Assert.Equal("Surfer", tapped.ID);
	}

	[Fact]
	public void AHangerButtonOffersAnUpgradeOnlyWhenFullyShownAndUpgradable()
	{
		TestWorld.Fresh();
		TestWorld.Boot();
		OutfitDatabase outfits = Director.OutfitDatabase;
		OutfitItem cap = outfits.GetItemById("top_cap"); // levels cost 300, 800
		HangerUpgradeButton hanger = Hanger();
		OutfitItem clicked = null;
		hanger.ItemUpgradeClicked += delegate(OutfitItem item) { clicked = item; };
		hanger.Initialize(outfits, cap);
		Assert.Equal("300", hanger.Price.text);

		hanger.SendMessage("UpgradeClicked", new UIEvent());
		Assert.Null(clicked); // not shown yet
		hanger.Selected = true;
		TestWorld.Frames(15);
		Assert.Equal(1f, hanger.Progress);
		hanger.SendMessage("UpgradeClicked", new UIEvent());
		Assert.Same(cap, clicked);

		outfits.State.GetItemStateByID("top_cap").level = 2;
		hanger.InvokeUpgrade();
		TestWorld.Frames(30);
		Assert.Equal("Upgrade complete!", hanger.upgradeLabel.GetComponent<UILabel>().text);
		Assert.False(hanger.Price.gameObject.active);
		clicked = null;
		hanger.SendMessage("UpgradeClicked", new UIEvent());
		Assert.Null(clicked); // nothing left to upgrade

		hanger.SendMessage("InfoButtonClicked", new UIEvent());
		TestWorld.Frames(2);
		Assert.Equal("ItemModifierInfoView", Director.ViewManager.TopView.name);

		HangerUpgradeButton empty = Hanger();
		empty.Initialize(outfits, null);
		TestWorld.Frames(1);
		Assert.Equal(0, empty.transform.childCount); // no item: the button burns its children
		empty.Selected = true;
		Assert.False(empty.Selected);

		ItemModifierInfoIcon icon = new GameObject("Icon").AddComponent<ItemModifierInfoIcon>();
		icon.label = Child(icon.gameObject, "Label").AddComponent<UILabel>();
		icon.Initialize(cap, 1);
		Assert.Equal("+2", icon.label.text);
		icon.Initialize(outfits.GetItemById("front_eyepatch"), 0);
		Assert.False(icon.gameObject.active); // no levels
	}

	[Fact]
	public void AHangerItemSwingsWhenMovedAndMovesAwayWhenInactive()
	{
		TestWorld.Fresh();
		GameObject go = new GameObject("Hanger");
		PhysicsHangerItem item = go.AddComponent<PhysicsHangerItem>();
		item.Rotatable = Child(go, "Rotatable").transform;
		int activeChanges = 0;
		item.IsActiveChanged += delegate { activeChanges++; };
		item.Step(); // no physics yet: nothing happens
		item.CreatePhysics();
		go.transform.localPosition = new Vector3(2f, 0f, 0f);
		for (int i = 0; i < 10; i++)
			item.Step();
		Assert.NotEqual(0f, item.Velocity.x);
		Assert.NotEqual(Quaternion.identity, item.Rotatable.rotation);

		item.IsActive = false;
		Assert.Equal(1, activeChanges);
		Assert.Equal(10000f, go.transform.position.x);
		Assert.False(go.active);
	}

	[Fact]
	public void FreeingACagedFriendCelebratesTheUnlockedOutfitUntilTapped()
	{
		TestWorld.Fresh();
		foreach (string level in new[] { "1", "2", "3" })
		{
			PlayerPrefs.SetInt("MapLevel." + level + ".missionComplete", 1);
			PlayerPrefs.SetInt("MapLevel." + level + ".stars", 1);
		}
		string output;
		using (MysteryBoxTests.ErrorLog errors = new MysteryBoxTests.ErrorLog())
		{
			output = TestWorld.Run("frames", "200", "tap", "3-1", "frames", "30", "tap", "ButtonPlay", "tilt", "0.3",
				"until", "MapLevelResultView", "frames", "60", "tap", "ButtonClaim", "frames", "60", "touch", "frames", "30");
			Assert.DoesNotContain("Exception", errors.Text);
		}
		Assert.Contains("result: level 3001 complete", output);
		Assert.Contains("UnlockOutfitView: Title=\"New outfit unlocked!\"\n> touch\nview closed: UnlockOutfitView", output);
		Assert.True(Director.OutfitDatabase.IsPresetUnlockedByID("Pirate"));
		Assert.Equal("MainMenuView", Director.ViewManager.TopView.name);

		// an unknown outfit: nothing to wear, no exception
		using (MysteryBoxTests.ErrorLog errors = new MysteryBoxTests.ErrorLog())
		{
			FiberCtrl.Pool.Run(Director.ViewManager.ShowModalOverlayCr("UI/UnlockOutfitView", "Nobody"));
			TestWorld.Frames(5);
			Assert.Equal("UnlockOutfitView", Director.ViewManager.TopView.name);
			Assert.DoesNotContain("Exception", errors.Text);
		}
	}

	[Fact]
	public void TheMainMenuCharacterIsPokedByAQuickTapAndStrokedByAHeldTouch()
	{
		TestWorld.Fresh();
		string output = TestWorld.Run("frames", "200", "tap", "Ball", "frames", "1");
		Assert.Contains("> tap Ball", output);
		Character character = ((MainMenuView)Director.ViewManager.TopView).Ball;
		Assert.True(character.anim.IsPlaying("Poke2"));

		GameObject go = character.gameObject;
		CharacterInteractor interactor = go.GetComponent<CharacterInteractor>();
		UITap.Tap(go); // sets the touch NGUI would hand on
		UICamera.currentTouch = new UICamera.MouseOrTouch() { pos = UICamera.currentCamera.WorldToScreenPoint(go.transform.position) };
		go.SendMessage("OnPress", true);
		TestWorld.Frames(15);
		go.SendMessage("OnDrag", Vector2.zero);
		TestWorld.Frames(35);
		Assert.True(character.anim.IsPlaying("StrokeCycle2"));
		go.SendMessage("OnPress", false);
		Assert.True(character.anim.IsPlaying("StrokeStop"));

		TestWorld.Frames(30);
		interactor.character = null;
		UITap.Tap(go); // no character: ignored
		Assert.False(character.anim.isPlaying);
	}

	static HangerUpgradeButton Hanger()
	{
		GameObject go = new GameObject("HangerUpgradeButton");
		HangerUpgradeButton hanger = go.AddComponent<HangerUpgradeButton>();
		hanger.UpgradePivot = Child(go, "UpgradePivot").transform;
		hanger.Price = Child(hanger.UpgradePivot.gameObject, "Price").AddComponent<UILabel>();
		hanger.star = Child(hanger.UpgradePivot.gameObject, "Star").AddComponent<UISprite>();
		hanger.Button = Child(go, "Button").transform;
		hanger.textureQuadButton = hanger.Button.gameObject.AddComponent<UISprite>();
		GameObject label = Child(hanger.Button.gameObject, "Label");
		label.AddComponent<UILabel>();
		hanger.upgradeLabel = label.AddComponent<UILocalize>();
		hanger.starLevels = new Transform[] { Child(go, "Star1").transform, Child(go, "Star2").transform };
		hanger.ScaleCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		hanger.RotationCurve = AnimationCurve.Linear(0f, 0f, 1f, 0f);
		return hanger;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}
}
