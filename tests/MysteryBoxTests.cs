/*
 * Covers mystery boxes: boxes earned in a level that pile up as pending on the main menu, super
 * boxes bought in the shop, and prizes drawn first from a set sequence and then from the lottery.
 * ErrorLog captures standard error for the length of a using block, so each test can assert that
 * no exception was logged, and restores the previous writer on Dispose. OpenBox, OpenAndTap and
 * TapBack share the tap-and-wait steps that open a box view, and Concat joins script pieces into
 * one script for Run.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using StandIn;
using UnityEngine;
using Xunit;

public class MysteryBoxTests
{
	// What the engine writes to stderr (script exceptions, errors) while a test runs.
	internal sealed class ErrorLog : IDisposable
	{
		/// <summary>
		/// The writer in place at creation is kept so that Dispose puts it back; nested logs
		/// restore correctly only when disposed in reverse order.
		/// </summary>
		readonly TextWriter console = Console.Error;
		readonly StringWriter log = new StringWriter();

		public ErrorLog() { Console.SetError(log); }

		public string Text { get { return log.ToString(); } }

		public void Dispose() { Console.SetError(console); }
	}

	/// <summary>
	/// Two taps on the box's BackCollider, with waits of 110 and 20 frames after them.
	/// </summary>
	static readonly string[] OpenBox = { "tap", "BackCollider", "frames", "110", "tap", "BackCollider", "frames", "20" };

	[Fact]
	public void PendingBoxesPileUpOnTheMainMenuAndOpenOneAtATimeWithTheSequencePrizes()
	{
		// player level 3, and the in-game spawner's first box due at 25 m: level 3 gives it and its own box at 44 m
		MapTests.Saved(MapTests.Done(3, 1, 2) + ", \"TotalMetersTravelled\": 140");
		using (ErrorLog errors = new ErrorLog())
		{
			// The script is split on single spaces, so no step in it may contain a space.
			// Levels.Dodge is inserted twice.
			string level = TestWorld.Run(("frames 200 tap 3 frames 30 tilt 0.3 tap ButtonPlay until DangerIndicator(Clone) frames 50 " + Levels.Dodge + " "
				+ Levels.Dodge + " until MapLevelResultView frames 30 tap ButtonHome frames 30 tap ButtonClose frames 10").Split(' '));
			// Two pending boxes give the menu a count of 2. The 9 stars are 3 each on saved levels
			// 1 and 2 plus the 3 just earned on level 3.
			Assert.Contains("MysteryBoxCollectedView: Count=\"2\", Text=\"Mystery boxes\"\n> tap ButtonClose\nview closed: MysteryBoxCollectedView\n  MainMenuView: Stars=\"9\", Count=\"2\"", level);
			MysteryBoxBeachMenu pile = MapTests.Find<MysteryBoxBeachMenu>();
			Assert.InRange(pile.boxes.position.y, pile.boxMovementBottom.position.y + 0.1f, pile.boxMovementTop.position.y - 0.1f); // falling
			Assert.DoesNotContain("Exception", errors.Text);
		}
		// Coins are noted before the restart so the 250-coin prize can be checked exactly.
		int coins = Director.UserSettingsManager.Coins;
		TestWorld.Restart();
		using (ErrorLog errors = new ErrorLog())
		{
			// The pile is tapped three times, with OpenBox after each of the first two taps.
			string output = TestWorld.Run(Concat(new[] { "frames", "200", "tap", "MysteryBoxes", "frames", "10" }, OpenBox,
				new[] { "tap", "MysteryBoxes", "frames", "10" }, OpenBox, new[] { "tap", "MysteryBoxes", "frames", "10" }));
			Assert.Contains("MainMenuView: Stars=\"9\", Count=\"2\"", output);
			Assert.Contains("PrizeTitle=\"250 Coins\"", output);
			// The sequence gives 250 coins for the first box and the flower accessory for the
			// second.
			Assert.Contains("PrizeTitle=\"NEW ACCESSORY\", PrizeDescription=\"Flower\"", output);
			Assert.Equal(2, Regex.Matches(output, "view opened: MysteryBoxView").Count); // the third tap: none left
			Assert.DoesNotContain("Exception", errors.Text);
		}
		Assert.Equal(coins + 250, Director.UserSettingsManager.Coins);
		Assert.False(Director.MysteryBoxManager.HasAny);

		TestWorld.Restart();
		// After the restart, the saved manager state holds no pending boxes and the flower is
		// stored as collected.
		Assert.Equal("{\"pendingBoxes\":0}", PlayerPrefs.GetString("MysteryBoxManagerState"));
		Assert.Equal(1, PlayerPrefs.GetInt("OutfitItem.top_flower.collected"));
	}

	[Fact]
	public void SuperBoxesBoughtWithDiamondsGiveOutfitItemsFromTheLottery()
	{
		TestWorld.Fresh();
		// Store purchases are answered as paid for this test only, and the answer is reset in
		// finally.
		StoreStandIn.AnswerPaid = true;
		string[] buySuperBox = { "tap", "BuyButton@Super", "frames", "10" };
		try
		{
			using (ErrorLog errors = new ErrorLog())
			{
				// Buys the diamond pile, then a super box three times, opening a box after each of
				// the first two purchases.
				string output = TestWorld.Run(Concat(new[] { "frames", "200", "tap", "ShopButton", "frames", "10", "tap", "DiamondsTab", "frames", "5",
					"tap", "BuyButton@Pile", "frames", "5", "tap", "SpecialsTab", "frames", "5" }, buySuperBox, OpenBox, buySuperBox, OpenBox, buySuperBox));
				Assert.Equal(2, Regex.Matches(output, "view opened: MysteryBoxView").Count); // 10 + 20 diamonds: two boxes
				Assert.Equal(2, Regex.Matches(output, "PrizeTitle=\"NEW (SKIN|ACCESSORY)\"").Count);
				Assert.DoesNotContain("Exception", errors.Text);
			}
		}
		finally
		{
			StoreStandIn.AnswerPaid = false;
		}
		// Counts collected items over skins, tops and fronts; exactly two means one item per
		// opened box.
		int collected = 0;
		foreach (OutfitItem item in Director.OutfitDatabase.skins)
			collected += Director.OutfitDatabase.State.GetItemStateByID(item.ID).isCollected ? 1 : 0;
		foreach (OutfitItem item in Director.OutfitDatabase.topOutfits)
			collected += Director.OutfitDatabase.State.GetItemStateByID(item.ID).isCollected ? 1 : 0;
		foreach (OutfitItem item in Director.OutfitDatabase.frontOutfits)
			collected += Director.OutfitDatabase.State.GetItemStateByID(item.ID).isCollected ? 1 : 0;
		Assert.Equal(2, collected);
		Assert.Equal(0, Director.UserSettingsManager.Diamonds);
		Assert.Equal(0, Director.MysteryBoxManager.Count); // bought boxes are not pending ones
	}

	[Fact]
	public void HeadStartAndLevelBoostPrizesShowTheirPictureWithoutAnException()
	{
		TestWorld.Fresh();
		TestWorld.Boot();
		MysteryBoxSequence sequence = Director.Instance.mysteryBoxDatabase.MysteryBoxSequence;
		// The first two sequence entries are replaced with a head start of 1 and level boosts of
		// 2, and AssembleSequence rebuilds the sequence from them.
		sequence.range[0].prize = MysteryBoxSequence.Prize(MysteryBoxManager.BoxPrizeType.Headstarts, 1);
		sequence.range[1].prize = MysteryBoxSequence.Prize(MysteryBoxManager.BoxPrizeType.LevelBoosts, 2);
		sequence.AssembleSequence();
		using (ErrorLog errors = new ErrorLog())
		{
			// a parameter that is not a box type opens a normal box
			MysteryBoxViewFast view = OpenAndTap("not a box type");
			// The head-start picture is moved under the prize root.
			Assert.Equal(view.prizeRoot, view.headstartPrize.transform.parent);
			Assert.True(view.headstartPrize.gameObject.activeInHierarchy);
			Assert.Equal("+1", view.plusAmount.text);
			TapBack();

			view = OpenAndTap(MysteryBoxManager.BoxType.Normal);
			Assert.True(view.levelBoostPrize.gameObject.activeInHierarchy);
			Assert.Equal("+2", view.plusAmount.text);
			TapBack();
			// After closing, no box view is left on top.
			Assert.Null(Director.ViewManager.TopView as MysteryBoxViewFast);
			Assert.DoesNotContain("Exception", errors.Text);
		}
	}

	[Fact]
	public void AfterTheSequenceTheLotteryDecidesAndGiftBoxesNeverHoldOutfitItems()
	{
		TestWorld.Fresh();
		// An unparsable saved state must still boot, leaving zero pending boxes.
		PlayerPrefs.SetString("MysteryBoxManagerState", "not json");
		TestWorld.Boot();
		// A fixed seed makes the lottery draws repeatable from run to run.
		UnityEngine.Random.seed = 5;
		MysteryBoxManager boxes = Director.MysteryBoxManager;
		Assert.Equal(0, boxes.Count);
		boxes.ClaimPendingBox(); // none pending: nothing happens
		Assert.Equal(0, boxes.Count);
		Assert.NotEqual(0, PlayerPrefs.GetInt("mysteryBoxSeed"));

		MysteryBoxSequence sequence = Director.Instance.mysteryBoxDatabase.MysteryBoxSequence;
		// The first two normal boxes take the sequence's coins and its flower, and the sequence
		// has no entry for box 7.
		Assert.Equal(MysteryBoxManager.BoxPrizeType.BagOfCoins, boxes.GetPrizeFromMysteryBox(MysteryBoxManager.BoxType.Normal).prizeType);
		Assert.Equal("top_flower", boxes.GetPrizeFromMysteryBox(MysteryBoxManager.BoxType.Normal).outfitID);
		Assert.Null(sequence.getPrize(7));
		// Setting the counter to 6 makes the next normal box the seventh, past the sequence, so
		// the lottery decides it.
		PlayerPrefs.SetInt("MysteryBoxManager_numPrefs", 6);
		Assert.NotNull(boxes.GetPrizeFromMysteryBox(MysteryBoxManager.BoxType.Normal)); // box 7: the lottery

		// Forty gift draws never give an outfit item, and each amount is one of the listed values.
		for (int i = 0; i < 40; i++)
		{
			MysteryBoxManager.BoxPrize gift = boxes.GetPrizeFromMysteryBox(MysteryBoxManager.BoxType.Gift);
			Assert.NotEqual(MysteryBoxManager.BoxPrizeType.OutfitItem, gift.prizeType);
			Assert.Contains(gift.amount, new[] { 100, 250, 500, 1, 5, 3 });
		}
		// The forty gift draws left the counter at 7, so only the normal draw for box 7 moved it.
		Assert.Equal(7, PlayerPrefs.GetInt("MysteryBoxManager_numPrefs")); // only normal boxes count
		Assert.Equal(MysteryBoxManager.BoxPrizeType.OutfitItem, boxes.GetPrizeFromMysteryBox(MysteryBoxManager.BoxType.Super).prizeType);
		// Once every preset item is collected, a super box no longer gives an outfit item.
		foreach (OutfitDatabase.OutfitPreset preset in Director.OutfitDatabase.outfitPresets)
			foreach (OutfitItem item in new OutfitItem[] { preset.skin, preset.top, preset.front })
				if (item != null)
					Director.OutfitDatabase.CollectItemByID(item.ID);
		Assert.NotEqual(MysteryBoxManager.BoxPrizeType.OutfitItem, boxes.GetPrizeFromMysteryBox(MysteryBoxManager.BoxType.Super).prizeType);
	}

	[Fact]
	public void TheTutorialClaimsAPendingBoxAndOpensIt()
	{
		TestWorld.Fresh();
		// One pending box is saved before the boot.
		PlayerPrefs.SetString("MysteryBoxManagerState", "{\"pendingBoxes\":1}");
		TestWorld.Boot();
		// Nothing starts the tutorial here: its claim step is run on an inactive tutorial object (no Awake, no flow).
		GameObject go = new GameObject("Tutorial");
		go.active = false;
		Tutorial tutorial = go.AddComponent<Tutorial>();
		// The private ClaimMysteryBox coroutine is fetched by reflection and called on the
		// inactive component.
		IEnumerator claim = (IEnumerator)typeof(Tutorial).GetMethod("ClaimMysteryBox", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tutorial, null);
		using (ErrorLog errors = new ErrorLog())
		{
			FiberCtrl.Pool.Run(claim);
			TestWorld.Frames(5);
			// The claim takes the pending box and opens its view.
			Assert.Equal(0, Director.MysteryBoxManager.Count);
			Assert.Equal("MysteryBoxView", Director.ViewManager.TopView.name);
			Assert.True(UITap.TapNamed("BackCollider"));
			TestWorld.Frames(3);
			Assert.True(((MysteryBoxViewFast)Director.ViewManager.TopView).boxRoot.gameObject.activeSelf); // opening in sight
			// 3 + 107 = 110 frames, the same wait TapBack uses, pass before the closing tap.
			TestWorld.Frames(107);
			TapBack();
			// 750 coins are the fresh start's 500 plus the first sequence prize of 250.
			Assert.Equal(750, Director.UserSettingsManager.Coins);
			Assert.Equal("MainMenuView", Director.ViewManager.TopView.name);
			Assert.DoesNotContain("Exception", errors.Text);
		}
	}

	/// <summary>
	/// Shows a box view with the given parameter, waits 5 frames, then taps and waits, and returns
	/// the view that is then on top.
	/// </summary>
	static MysteryBoxViewFast OpenAndTap(object param)
	{
		FiberCtrl.Pool.Run(Director.ViewManager.ShowModalOverlayCr("MysteryBoxView", param));
		TestWorld.Frames(5);
		TapBack();
		return (MysteryBoxViewFast)Director.ViewManager.TopView;
	}

	/// <summary>
	/// Asserts the tap hit something, then waits 110 frames before the next step.
	/// </summary>
	static void TapBack()
	{
		Assert.True(UITap.TapNamed("BackCollider"));
		TestWorld.Frames(110);
	}

	/// <summary>
	/// Grows the array by each part's length and copies the part onto its end, keeping the order of
	/// the parts; with no parts the result is an empty array.
	/// </summary>
	internal static string[] Concat(params string[][] parts)
	{
		string[] all = new string[0];
		foreach (string[] part in parts)
		{
			int at = all.Length;
			Array.Resize(ref all, at + part.Length);
			part.CopyTo(all, at);
		}
		return all;
	}
}
