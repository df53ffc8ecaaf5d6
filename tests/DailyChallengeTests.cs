/*
 * Drives the daily challenge through its saved state in PlayerPrefs and through the game event
 * bus. Each test seeds "DailyChallengeState" as JSON, boots the world so the manager loads it,
 * then plays or fires events. It then checks letters, day index, prizes, slide-in views and the
 * state written back. WordLength and WordIndex must run in that order: the first boots fresh so
 * today's word is chosen, and the second saves that state before reading the index out of it.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class DailyChallengeTests
{
	/// <summary>
	/// Boots a fresh world so the manager has picked today's word; callers use its length to seed a
	/// state one letter short of completion.
	/// </summary>
	static int WordLength()
	{
		TestWorld.Fresh();
		TestWorld.Boot();
		return Director.DailyChallengeManager.WordOfTheDay.Length;
	}

	// The index of today's word, as the saved state holds it.
	static int WordIndex()
	{
		Director.DailyChallengeManager.SaveState();
		// Saves first so the prefs hold the manager's current index, then takes the digits after
		// "WordOfTheDayIndex" from the JSON text with a regex; int.Parse throws if the key is
		// missing.
		return int.Parse(Regex.Match(PlayerPrefs.GetString("DailyChallengeState"), "\"WordOfTheDayIndex\":(\\d+)").Groups[1].Value);
	}

	// A fresh player with level 2 open and this daily challenge state saved.
	static void Saved(string state)
	{
		TestWorld.Fresh();
		PlayerPrefs.SetInt("MapLevel.1.missionComplete", 1);
		PlayerPrefs.SetString("DailyChallengeState", state);
	}

	static string Day(DateTime day)
	{
		// The round-trip "o" format keeps date, time and kind, so the saved timestamp reads back
		// as the same instant.
		return day.ToString("o");
	}

	[Fact]
	public void TheLastLetterOfTheWordCollectedInLevel2CompletesTheDayWithCoinsAndASlideIn()
	{
		int length = WordLength();
		int word = WordIndex();
		// letters of another day's word do not count for today's
		Saved("{\"LettersCollected\": 2, \"WordOfTheDayIndex\": " + (word + 1) + "}");
		TestWorld.Boot();
		Assert.Equal(0, Director.DailyChallengeManager.LettersCollected);

		// One letter short: for a five-letter word the seed holds 4, so the next daily letter
		// picked up in level 2 finishes the day.
		Saved("{\"LettersCollected\": " + (length - 1) + ", \"WordOfTheDayIndex\": " + word + "}");
		string output = TestWorld.Run("frames", "200", "tap", "2", "frames", "30", "tap", "ButtonPlay", "tilt", "0.5", "until", "MapLevelResultView");
		Assert.Contains("view opened: HUDDailyLetter", output);
		Assert.Contains("MissionNotifyView: Title=\"Daily Challenge\", Text=\"500 coins\"", output);
		Assert.Contains("view closed: MissionNotifyView", output);
		DailyChallengeManager daily = Director.DailyChallengeManager;
		Assert.True(daily.TodayIsCompleted);
		Assert.True(daily.AnythingToClaim);
		Assert.Equal(length, daily.LettersCollected);
		Assert.True(Director.UserSettingsManager.Coins >= 1000);

		// the level was won without dying: the finished day is saved all the same
		TestWorld.Restart();
		TestWorld.Boot();
		Assert.True(Director.DailyChallengeManager.TodayIsCompleted);
	}

	[Fact]
	public void TheDailyViewShowsTheWordAndPrizesAndTheFifthDayIsClaimedOnceAsASuperBox()
	{
		Saved("{\"LastDailyChallengeCompleted\": \"" + Day(DateTime.UtcNow) + "\", \"NumDailyChallengesCompleted\": 5, \"CanClaim\": true}");
		// Opens the daily view, claims, then backs out with three taps on BackCollider.
		string output = TestWorld.Run("frames", "200", "tap", "DailyButton", "frames", "10", "tap", "ButtonClaim", "frames", "30",
			"tap", "BackCollider", "frames", "60", "tap", "BackCollider", "frames", "60", "tap", "BackCollider", "frames", "10");
		string word = Director.DailyChallengeManager.WordOfTheDay.ToUpper();
		Assert.Contains("DailyChallengeView: Title=\"Daily Challenge\", Word=\"" + word + "[000000]\", Day1=\"500 coins\", Day2=\"750 coins\", Day3=\"1050 coins\", Day4=\"1500 coins\", Day5=\"[ffff00]Super Mystery Box!\", Label=\"Claim\"", output);
		Assert.Contains("MysteryBoxView: PrizeTitle=\"NEW ", output); // a skin or an accessory: the super box holds only outfit items
		// Nothing after the mystery box view closes mentions Claim, so the fifth prize is handed
		// out a single time.
		Assert.DoesNotContain("Claim", output.Substring(output.IndexOf("view closed: MysteryBoxView")));
		Assert.Contains("\"CanClaim\":false", PlayerPrefs.GetString("DailyChallengeState"));
	}

	[Fact]
	public void TheFifthDayGivesASuperBoxNoticeAndAFinishedDayTakesNoMoreLetters()
	{
		int length = WordLength();
		// The last completion is one hour before today's UTC midnight, which is yesterday. The run
		// of four days therefore continues, and today is the fifth day, with the mystery box as
		// its prize.
		Saved("{\"LastDailyChallengeCompleted\": \"" + Day(DateTime.UtcNow.Date.AddHours(-1)) + "\", \"NumDailyChallengesCompleted\": 4}");
		TestWorld.Boot();
		DailyChallengeManager daily = Director.DailyChallengeManager;
		Assert.False(daily.TodayIsCompleted);
		Assert.Equal(DailyChallengeManager.PrizeType.MysteryBox, daily.GetPrizeForToday().prizeType);
		int coins = Director.UserSettingsManager.Coins;
		// Fires length + 1 letter events; the extra one comes after the day is complete, and
		// LettersCollected must stay at length.
		for (int i = 0; i <= length; i++)
			GameEventManager.Instance.FireGameEvent(GameEventType.DailyLetterCollected);
		TestWorld.Frames(2);
		MissionNotifyView notify = (MissionNotifyView)Director.ViewManager.TopView;
		Assert.Equal("Super Mystery Box!", notify.subtitle.text);
		Assert.True(notify.icon.gameObject.activeSelf);
		// Coins are unchanged because this day's prize is the box, not coins.
		Assert.Equal(coins, Director.UserSettingsManager.Coins);
		Assert.Equal(length, daily.LettersCollected);
		// Day indexes start at 0, so 4 is the fifth day.
		Assert.Equal(4, daily.CurrentDayIndex);
		TestWorld.Frames(70);
		// Unity's overloaded == reports a destroyed object as null, so this checks that the
		// slide-in removed itself within 70 frames.
		Assert.True(notify == null);

		// the day is saved when the ball dies; claimed, the letters start again tomorrow
		GameEventManager.Instance.FireGameEvent(GameEventType.PlayerDied);
		string saved = PlayerPrefs.GetString("DailyChallengeState");
		// The saved state already counts five finished days with letters reset to 0 for tomorrow.
		// After MarkAsClaimed, the live manager still reports today's full letter count.
		Assert.Contains("\"NumDailyChallengesCompleted\":5", saved);
		Assert.Contains("\"LettersCollected\":0", saved);
		daily.MarkAsClaimed();
		Assert.False(daily.AnythingToClaim);
		Assert.Equal(length, daily.LettersCollected);
	}

	[Fact]
	public void ADayMissedStartsTheWordAndTheRunOfDaysAgain()
	{
		// Three days since the last completion breaks the run: letters and the day index both
		// start again at 0.
		Saved("{\"LettersCollected\": 2, \"LastDailyChallengeCompleted\": \"" + Day(DateTime.UtcNow.AddDays(-3)) + "\", \"NumDailyChallengesCompleted\": 3}");
		TestWorld.Boot();
		DailyChallengeManager daily = Director.DailyChallengeManager;
		Assert.Equal(0, daily.LettersCollected);
		Assert.Equal(0, daily.CurrentDayIndex);
		Assert.Equal(500, daily.GetPrizeForToday().amount);
		Assert.Equal(daily.WordOfTheDay.Substring(0, 1), daily.LetterToCollect);
		// Day index 3 pays 1500 coins, and index 9, past the five shown prizes, still returns a
		// mystery box.
		Assert.Equal(1500, daily.GetPrizeForTheDay(3).amount);
		Assert.Equal(DailyChallengeManager.PrizeType.MysteryBox, daily.GetPrizeForTheDay(9).prizeType);
	}

	[Fact]
	public void SlideInsShowTheirTextAndIconForAWhileAndHideAMissingIcon()
	{
		TestWorld.Fresh();
		TestWorld.Boot();
		Director.Instance.ShowUINotificationSlideIn("Thanks for watching!", "100 coins added", "shop_item_DoubleStars");
		TestWorld.Frames(2);
		UINotifyView shown = (UINotifyView)Director.ViewManager.TopView;
		Assert.Equal("100 coins added", shown.subtitle.text);
		Assert.Equal("shop_item_DoubleStars", shown.icon.spriteName);
		Assert.True(shown.icon.gameObject.activeSelf);
		// After 80 frames the slide-in is still shown, and after 100 it is gone.
		TestWorld.Frames(80);
		Assert.True(shown != null);
		TestWorld.Frames(20);
		Assert.True(shown == null);

		// An empty icon name and a null one both leave the icon hidden; FindObjectOfType reaches
		// the UI slide-in that sits behind the mission slide-in on top.
		Director.Instance.ShowUINotificationSlideIn("Title", "Text", "");
		Director.Instance.ShowNotificationSlideIn("Daily Challenge", "500 coins", null);
		TestWorld.Frames(2);
		MissionNotifyView mission = (MissionNotifyView)Director.ViewManager.TopView;
		Assert.False(mission.icon.gameObject.activeSelf);
		Assert.False(((UINotifyView)UnityEngine.Object.FindObjectOfType(typeof(UINotifyView))).icon.gameObject.activeSelf);
	}
}
