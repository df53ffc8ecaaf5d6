/*
 * Runs a daily word challenge: the player collects the letters of a word picked from the UTC date,
 * and finishing the word pays a prize that grows with the completion streak. Progress sits in a
 * State object stored in Persistence as JSON. Game events drive letter collection and saving. A
 * once-per-second fiber re-runs Validate to clear stale progress when the day or the word changes.
 * The first death after finishing schedules a reminder for the next UTC midnight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Fibers;

public class DailyChallengeManager {
	public DailyChallengeManager()
	{
		prizes = new Prize[] {
			new Prize(){amount = 500},
			new Prize(){amount = 750},
			new Prize(){amount = 1050},
			new Prize(){amount = 1500},
			new Prize(){prizeType = PrizeType.MysteryBox,amount = 1}
		};

		listOfWords = new List<string> {
			"Ball", "Coins", "Beach", "Palm", "Jumper", "Jump",
			"Climb", "Trees", "Sand", "Water",
			"Streak", "Bonus", "Stars", "Clouds",
			"Statue", "Dance", "Tilt", "Extra", "Combo",
			"Sunny", "Cute", "Pants", "Hats",
			"Faster", "Speed", "Snake", "Monkey", "Bird",
			"Groovy", "Funky", "Funny",
			"Bounce", "Wacky", "Crazy",
			"Summer", "Spring", "Jungle", "Cliff",
			"Dreamy", "Wink", "Smile", "Smiley", "Glide",  "Flower",
			"Green", "Yello", "Purple", "Blue", "Orchid",
		};

      	GameEventManager.Instance.OnGameEvent += OnGameEvent;

        string JSONString = Persistence.DailyChallengeStateAsJSON;
		// A null decode result falls back to an empty State, so later code never reads a null
		// state.
		state = JsonSerializer.Decode<State>(JSONString);

		if(state == null)
		{
			state = new State();
		}

		Validate();

      // Validate re-runs every real-time second, so a UTC midnight is caught while the game keeps
      // running.
      new Fiber(UpdateLoop());
	}

	System.Collections.IEnumerator UpdateLoop()
	{
		while(true)
		{
			Validate();
			yield return Director.Instance.WaitRealtime(1);
		}
	}

	void Validate()
	{
		currentDate = DateTime.UtcNow.Date;

		if(state.LastDailyChallengeCompleted != DateTime.MinValue)
		{
			bool reset = false;
			// TimeSpan.Days truncates toward zero, so any gap under a full day in either direction
			// counts as no change. A negative gap means the stored completion lies more than a day
			// ahead of the clock.
			var diff = currentDate - state.LastDailyChallengeCompleted;

			if(diff.Days > 0)
			{
				reset = true;
			}
			else if(diff.Days < 0)
			{
				reset = true;
			}

			if(reset)
			{
				state.LastDailyChallengeCompleted = DateTime.MinValue;
				state.NumDailyChallengesCompleted = 0;
				state.LettersCollected = 0;

				SaveState();

			}
		}

		// The word index changes at each UTC midnight, so a new word discards the letters
		// collected for the old one.
		int wordIndex = listOfWords.IndexOf(WordOfTheDay);
		if(state.WordOfTheDayIndex != wordIndex)
		{
			state.WordOfTheDayIndex = wordIndex;
			state.LettersCollected = 0;
			SaveState();
		}
	}

	void OnGameEvent(GameEvent e) {
		switch(e.type){
		case GameEventType.DailyLetterCollected:
			CollectedLetter();
			break;

		case GameEventType.PlayerDied:
			if(challengeCompleted) {
				challengeCompleted = false;
				LocalNotificationManager.Schedule("next_daily_challenge",
                                                      new LocalNotificationManager.Notification()
                                                      {
					WhenEpochSeconds = ChallengeDeadline.ToUtcEpoch(),
                    AlertBody = "New Daily Challenge Available",
					AlertAction = "take challenge",
					BadgeCount = 1
                });
			}

			// Letter collection and completion do not save on their own, so their changes reach
			// Persistence here, on every death.
			SaveState();
			break;
		}
	}

	public void SaveState()
	{
		Persistence.DailyChallengeStateAsJSON = JsonSerializer.Encode(state);
	}

    public DateTime ChallengeDeadline
	{
		get
		{
			return DateTime.UtcNow.Date.AddDays(1);
		}
	}

    public int LetterIndexToCollect
    {
        get
        {
			if(LettersCollected >= WordOfTheDay.Length) {
				return WordOfTheDay.Length - 1;
			}
			else {
            	return LettersCollected;
			}
        }
    }

    public string LetterToCollect { get{ return WordOfTheDay[Mathf.Clamp(LettersCollected,0,WordOfTheDay.Length-1)].ToString(); } }

    public void CollectedLetter()
    {
		if(!TodayIsCompleted) {
	        state.LettersCollected += 1;
			if(state.LettersCollected >= WordOfTheDay.Length) {
				ChallengeCompleted();
			}
		}
    }

    void ChallengeCompleted()
    {
       state.LastDailyChallengeCompleted = DateTime.UtcNow;
       state.NumDailyChallengesCompleted++;
       state.canClaim = true;
       state.LettersCollected = 0;

		GameEventManager.Instance.FireGameEvent(GameEventType.DailyChallengeCompleted);

		// LastDailyChallengeCompleted is already set, so TodayIsCompleted is true and
		// CurrentDayIndex is the streak minus one. For example, a first completion moves the count
		// from 0 to 1 and pays prize 0, which is 500 coins.
		Prize prize = GetPrizeForTheDay(CurrentDayIndex);
		string prizeString;
		Texture2D prizeIcon;

		if(prize.prizeType == PrizeType.Currency) {
			prizeString = prize.amount.ToString() + " coins";
			prizeIcon = Director.Instance.notificationDatabase.Icons[1];
			Director.UserSettingsManager.Coins += prize.amount;
		}
		else {
			prizeString = "Super Mystery Box!";
			prizeIcon = Director.Instance.notificationDatabase.Icons[2];
		}
		challengeCompleted = true;
		Director.Instance.ShowNotificationSlideIn("Daily Challenge",prizeString,prizeIcon);
    }

	public void MarkAsClaimed()
	{
		state.LettersCollected = 0;
		state.canClaim = false;

		SaveState();
	}

	public void CheckTime()
	{
		var newDate = DateTime.UtcNow.Date;
		
		if (newDate > currentDate)
		{
			// The streak resets only if nothing was completed on or after the previous date. For
			// example, with the last completion on Sunday, a stored date of Monday and a new date
			// of Tuesday, the streak drops to zero.
			if(state.LastDailyChallengeCompleted < currentDate)
			{
				state.NumDailyChallengesCompleted = 0;
				SaveState();
			}

			currentDate = newDate;
		}
	}


	public class Prize
	{
		public PrizeType prizeType = PrizeType.Currency;
		public int amount;
	}

	public Prize GetPrizeForTheDay(int dayIndex)
	{
		// Clamping makes every day from index 4 onward pay the mystery box.
		return prizes[Mathf.Clamp(dayIndex,0,prizes.Length-1)];
	}

	public Prize GetPrizeForToday()
	{
		return GetPrizeForTheDay(CurrentDayIndex);
	}

	public int CurrentDayIndex
	{
		get {
			bool completed = TodayIsCompleted;
			// Subtracting today's own completion keeps the index on today's prize both before and
			// after finishing.
			return state.NumDailyChallengesCompleted - (completed?1:0);
		}
	}

	public bool TodayIsCompleted
	{
		get {

			if(state.LastDailyChallengeCompleted == DateTime.MinValue) {
				return false;
			}

			var diff = DateTime.UtcNow.Date - state.LastDailyChallengeCompleted;

			
			// This is negative only when the completion timestamp falls after today's UTC
			// midnight.
			return diff.Ticks < 0;
		}
	}

	public bool AnythingToClaim
	{
		get{ return state.canClaim; }
	}

	public int LettersCollected
	{
		get{
			return TodayIsCompleted ? WordOfTheDay.Length : state.LettersCollected;
		}
	}

    public string WordOfTheDay { 
		get
		{
			// The cast binds before %, so the whole days since DateTime.MinValue pick one of the
			// 49 words, cycling every 49 days.
			int wordIndex = (int)(DateTime.UtcNow - DateTime.MinValue).TotalDays % listOfWords.Count;
        	return listOfWords[wordIndex];
		}
	}

	DateTime currentDate;

	State state;
	/// <summary>
	/// These are the persisted fields, and the attributes set their JSON names, so canClaim is
	/// stored as CanClaim.
	/// </summary>
	class State
	{
		public State() {}

		[JsonSerializable("LettersCollected") ]
		public int LettersCollected {get;internal set;}
		[JsonSerializable("LastDailyChallengeCompleted") ]
		public DateTime LastDailyChallengeCompleted { get;internal set;}
		[JsonSerializable("NumDailyChallengesCompleted") ]
		public int NumDailyChallengesCompleted { get;internal set;}
		[JsonSerializable("CanClaim") ]
		public bool canClaim { get;internal set; }
		[JsonSerializable("WordOfTheDayIndex") ]
		public int WordOfTheDayIndex { get; internal set; }

	}

	bool challengeCompleted = false;

	public enum PrizeType
	{
		Currency,
		MysteryBox
	}

	Prize[] prizes;
	List<string> listOfWords;
}
