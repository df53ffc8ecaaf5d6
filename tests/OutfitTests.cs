/*
 * Scripted runs of the game check the outfit screens: unlocking, upgrading and selecting outfits
 * on the level-start carousel and in the outfits view, the carousel's bounds, hanger item physics,
 * the unlock celebration and the main menu character's touch reactions. Each test starts from
 * TestWorld.Fresh, so prefs, the random seed and the starting 10 diamonds and 500 coins are known.
 * The lines that Program.Main prints for each view are matched as text, so a changed label or
 * price format breaks these asserts. Several tests then call TestWorld.Restart to prove that state
 * reached PlayerPrefs and was not only held in memory.
 */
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
		// AnswerPaid makes store purchases report as paid; it is static, so the finally below
		// resets it even when the run throws, or later tests would get free purchases.
		StoreStandIn.AnswerPaid = true;
		string output;
		try
		{
			// ErrorLog gathers error output for the run, so an exception fails the test even when
			// the scripted flow still reaches its end.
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
		// Unlock path traced: Price "20" is in diamonds and only 10 are held, so the shop opens;
		// the Pile adds 20 for 30, and the unlock takes 20, leaving the 10 checked below.
		Assert.Contains("OutfitInfoView: Name=\"Surfer\", Ability=\"Extra points for bouncers\", Level=\"LEVEL 1\", Modifier=\"+10%\", Price=\"20\"", output);
		// Upgrade path traced: LEVEL 1 upgrades for 500 coins, which spends all 500, and LEVEL 2
		// then asks 1500, which 0 coins can't meet.
		Assert.Contains("Level=\"LEVEL 1\", Modifier=\"+10%\", Label=\"Select\", Price=\"500\"", output);
		Assert.Contains("Level=\"LEVEL 2\", Modifier=\"+20%\", Label=\"Select\", Price=\"1500\"", output);
		// Two shop openings: one for the missing diamonds at unlock and one for the missing coins
		// at the second upgrade.
		Assert.Equal(2, Regex.Matches(output, "view opened: ShopView").Count);
		Assert.Equal(1, Regex.Matches(output, "view closed: OutfitInfoView").Count);
		Assert.Equal(10, Director.UserSettingsManager.Diamonds);
		Assert.Equal(0, Director.UserSettingsManager.Coins);
		// After Select, the info view is gone and the level-start view is on top, with the
		// carousel resting on the chosen outfit.
		MapLevelStartNormalView start = (MapLevelStartNormalView)Director.ViewManager.TopView;
		Assert.Equal("Surfer", start.characterSelection.GetInstance<CharacterSlider>().CurrentItem.Outfit.ID);

		// Restart drops the scene but keeps the prefs, so these keys prove the unlock and the
		// single paid upgrade were saved.
		TestWorld.Restart();
		Assert.Equal((int)OutfitDatabase.UnlockState.Unlocked, PlayerPrefs.GetInt("OutfitPreset.Surfer.unlockState"));
		Assert.Equal(2, PlayerPrefs.GetInt("OutfitPreset.Surfer.abilityLevel"));
	}

	[Fact]
	public void TheCarouselStaysWithinTheOutfitsWhenMovedByButtonsOrFlung()
	{
		TestWorld.Fresh();
		// From the start position, ButtonLeft lands on Mo, and five ButtonRight taps then end on
		// Ninja.
		TestWorld.Run("frames", "200", "tap", "1", "frames", "30", "tap", "ButtonLeft", "frames", "30");
		CharacterSlider slider = ((MapLevelStartNormalView)Director.ViewManager.TopView).characterSelection.GetInstance<CharacterSlider>();
		Assert.Equal("Mo", slider.CurrentItem.Outfit.ID);
		for (int i = 0; i < 5; i++)
		{
			Assert.True(UITap.TapNamed("ButtonRight"));
			TestWorld.Frames(30);
		}
		Assert.Equal("Ninja", slider.CurrentItem.Outfit.ID);

		// The press and drag messages are sent with a current touch in place whose totalDelta
		// matches the drag, as a real drag through the UI camera would carry.
		UICamera.currentTouch = new UICamera.MouseOrTouch();
		slider.SendMessage("OnPress", true);
		UICamera.currentTouch.totalDelta = new Vector2(1000f, 0f);
		slider.SendMessage("OnDrag", new Vector2(1000f, 0f));
		// One frame passes between drag and release, and then 60 frames let the carousel settle
		// before its item and position are read.
		TestWorld.Frames(1);
		slider.SendMessage("OnPress", false);
		TestWorld.Frames(60);
		// A 1000-unit rightward fling ends on Mo with Position near -1, the same item ButtonLeft
		// reached, so the fling is held at the carousel's end.
		Assert.Equal("Mo", slider.CurrentItem.Outfit.ID);
		Assert.InRange(slider.Position, -1.05f, -0.95f);
	}

	[Fact]
	public void TheOutfitsViewUpgradesTheWornItemsWithCoinsAndWearsTheOutfitChosenThroughItsButton()
	{
		TestWorld.Fresh();
		// Worked coins: 1000 - 300 = 700; 700 < 800 opens the shop; after Pirate is worn, the 500
		// upgrade leaves 700 - 500 = 200.
		PlayerPrefs.SetInt("Coins", 1000);
		PlayerPrefs.SetInt("Diamonds", 30);
		// the first tap comes before the upgrade button is fully shown; 700 coins < 800 opens the shop, and back from it nothing is raised
		string output = TestWorld.Run("frames", "200", "tap", "CostumesButton", "tap", "UpgradeButton", "frames", "30",
			"tap", "UpgradeButton@300", "frames", "30", "tap", "UpgradeButton@800", "frames", "10", "tap", "ButtonBack@Shop", "frames", "20",
			"tap", "Button@Pirate", "frames", "30", "tap", "ButtonUnlock", "frames", "10", "tap", "ButtonSelect", "frames", "30",
			"tap", "UpgradeButton@500", "frames", "30");
		Assert.Contains("Price=\"300\", Label=\"Upgrade\", Modifier=\"+1\"", output);
		Assert.Contains("Price=\"800\", Label=\"Upgrade\", Modifier=\"+2\"", output);
		Assert.Single(Regex.Matches(output, "view opened: ShopView"));
		Assert.Contains("Label=\"Upgrade complete!\"", output);
		Assert.Equal(200, Director.UserSettingsManager.Coins);

		OutfitsView view = (OutfitsView)Director.ViewManager.TopView;
		OutfitButton[] buttons = view.GetComponentsInChildren<OutfitButton>();
		// Buttons come in child order Mo, Surfer, Pirate, and each shows the pivot for its state.
		Assert.True(buttons[0].pivotUnlocked.active); // Mo
		Assert.True(buttons[1].pivotLocked.active); // Surfer
		Assert.True(buttons[2].pivotSelected.active); // Pirate, worn
		HangerUpgradeButton[] hangers = view.GetComponentsInChildren<HangerUpgradeButton>();
		Assert.Equal(0, hangers[1].transform.childCount); // the eye patch has no levels: its button burns its children
		Assert.True(UITap.TapNamed("UpgradeButton")); // the hat is at its top level
		// The info button opens ItemModifierInfoView, which is on top two frames later.
		Assert.True(UITap.TapNamed("InfoButton"));
		TestWorld.Frames(2);
		Assert.Equal("ItemModifierInfoView", Director.ViewManager.TopView.name);

		TestWorld.Restart();
		// Unlike the first test, which reads PlayerPrefs directly, this one queries Director's
		// managers, so the game is booted after Restart.
		TestWorld.Boot();
		Assert.Equal("skin_pirate", Director.UserSettingsManager.SkinAccessoryItemID);
		// One raise each, from the 300 tap and the 500 tap; the refused 800 tap added none.
		Assert.Equal(1, Director.OutfitDatabase.ItemGetUpgradeLevel(Director.OutfitDatabase.GetItemById("top_cap")));
		Assert.Equal(1, Director.OutfitDatabase.ItemGetUpgradeLevel(Director.OutfitDatabase.GetItemById("top_piratehat")));
	}

	[Fact]
	public void AHangerItemSwingsWhenMovedAndMovesAwayWhenInactive()
	{
		TestWorld.Fresh();
		GameObject go = new GameObject("Hanger");
		PhysicsHangerItem item = go.AddComponent<PhysicsHangerItem>();
		// Child gives the hanger a separate transform to rotate, so its swing can be seen apart
		// from its own position.
		item.Rotatable = Child(go, "Rotatable").transform;
		int activeChanges = 0;
		item.IsActiveChanged += delegate { activeChanges++; };
		item.Step(); // no physics yet: nothing happens
		item.CreatePhysics();
		// Moving the object 2 units after physics exists makes the next ten steps give it velocity
		// and turn the rotatable child.
		go.transform.localPosition = new Vector3(2f, 0f, 0f);
		for (int i = 0; i < 10; i++)
			item.Step();
		Assert.NotEqual(0f, item.Velocity.x);
		Assert.NotEqual(Quaternion.identity, item.Rotatable.rotation);

		// Turning the item off raises IsActiveChanged exactly once, parks it at x = 10000 and
		// deactivates its object.
		item.IsActive = false;
		Assert.Equal(1, activeChanges);
		Assert.Equal(10000f, go.transform.position.x);
		Assert.False(go.active);
	}

	[Fact]
	public void FreeingACagedFriendCelebratesTheUnlockedOutfitUntilTapped()
	{
		TestWorld.Fresh();
		// Levels 1 to 3 are marked complete with a star each, so map level 3-1 can be opened and
		// played.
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
		// Map label 3-1 is reported as level 3001.
		Assert.Contains("result: level 3001 complete", output);
		// The unlock view stays until touched: the echoed touch is followed directly by its close.
		Assert.Contains("UnlockOutfitView: Title=\"New outfit unlocked!\"\n> touch\nview closed: UnlockOutfitView", output);
		Assert.True(Director.OutfitDatabase.IsPresetUnlockedByID("Pirate"));
		Assert.Equal("MainMenuView", Director.ViewManager.TopView.name);

		// an unknown outfit: nothing to wear, no exception
		using (MysteryBoxTests.ErrorLog errors = new MysteryBoxTests.ErrorLog())
		{
			// Showing the unlock view for an ID that matches no outfit still opens it and logs no
			// exception.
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
		string output = TestWorld.Run("frames", "200", "tap", "Ball", "frames", "30", "drag", "Ball", "60", "0", "frames", "30");
		// A quick tap plays Poke2, and a held drag plays the stroke start, cycle and stop before
		// the drag is echoed.
		Assert.Contains("> tap Ball\ncharacter: Poke2\n", output);
		Assert.Contains("character: StrokeStart\ncharacter: StrokeCycle2\ncharacter: StrokeStop\n> drag Ball\n", output);

		Character character = ((MainMenuView)Director.ViewManager.TopView).Ball;
		// With the interactor's character cleared, a tap starts no animation.
		character.GetComponent<CharacterInteractor>().character = null;
		UITap.Tap(character.gameObject); // no character: ignored
		Assert.False(character.anim.isPlaying);
	}

	/// <summary>
	/// Makes a named GameObject parented under the given one.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}
}
