using UnityEngine;
using Fibers;

/// <summary>
/// The daily challenge: today's word with the letters collected so far, the five days' prizes with today's
/// marked, and a claim button while there is something to claim (the fifth day's super mystery box).
/// </summary>
public class DailyChallengeView : View
{
	public UILabel word;
	public UILabel[] prizes;
	public GameObject claimButton;

	void ViewWillAppear()
	{
		DailyChallengeManager daily = Director.DailyChallengeManager;
		daily.CheckTime();
		word.text = daily.WordOfTheDay.ToUpper().Insert(daily.LettersCollected, "[000000]");
		int today = Mathf.Min(daily.CurrentDayIndex, prizes.Length - 1);
		for (int i = 0; i < prizes.Length; i++)
		{
			DailyChallengeManager.Prize prize = daily.GetPrizeForTheDay(i);
			prizes[i].text = (i == today ? "[ffff00]" : "") + (prize.prizeType == DailyChallengeManager.PrizeType.Currency ? prize.amount + " coins" : "Super Mystery Box!");
		}
		claimButton.SetActive(daily.AnythingToClaim);
	}

	void Claim(UIEvent e)
	{
		DailyChallengeManager daily = Director.DailyChallengeManager;
		daily.MarkAsClaimed();
		claimButton.SetActive(false);
		if (daily.GetPrizeForToday().prizeType == DailyChallengeManager.PrizeType.MysteryBox)
			new Fiber(Director.ViewManager.ShowModalOverlayCr("MysteryBoxView", MysteryBoxManager.BoxType.Super));
	}
}
