using UnityEngine;

/// <summary>
/// One play of a MapLevel: its score, the progress of its main mission (counted from the game events
/// while the session is active) and its clock (advanced by the Player while it plays).
/// </summary>
public class MapLevelSession
{
	public const int BONUS_POINTS_PER_SECOND = 200;

	public MapLevel Level { get; private set; }
	public int BasePoints { get; private set; }
	public int MainProgress { get; private set; }
	public float Time { get; private set; }
	public float FreezeTimeLeft { get; private set; }

	public MapLevelSession(MapLevel level)
	{
		Level = level;
		// The session subscribes here, so each session must be Deactivated, or it keeps counting
		// events.
		GameEventManager.Instance.OnGameEvent += HandleGameEvent;
	}

	public void Deactivate()
	{
		GameEventManager.Instance.OnGameEvent -= HandleGameEvent;
	}

	void HandleGameEvent(GameEvent e)
	{
		if (e.type == GameEventType.ScoreIncreased && !IsMissionComplete)
			BasePoints += e.amount; // the score is final once the mission is complete (HUDMissionComplete counts it up)

		if (e.type != MainEventType)
			return;
		if (e.type == GameEventType.ScoreIncreased)
			MainProgress = BasePoints;
		else if (e.amountIsAbsolute)
			MainProgress = Mathf.Max(MainProgress, e.amount);
		else
			MainProgress += e.amount;
	}

	public GameEventType MainEventType
	{
		get { return Level.mainEventType; }
	}

	public bool IsMissionComplete
	{
		// A goal of 0 or less is never complete, though MissionProgress reports 1.
		get { return Level.mainGoal > 0f && MainProgress >= Level.mainGoal; }
	}

	public float MissionProgress
	{
		get { return Level.mainGoal > 0f ? Mathf.Clamp01(MainProgress / Level.mainGoal) : 1f; }
	}

	public string MissionProgressString
	{
		// The count is capped at the goal: 7 of goal 5 shows "5/5".
		get { return string.Format("{0}/{1}", Mathf.Min(MainProgress, (int)Level.mainGoal), (int)Level.mainGoal); }
	}

	public Texture2D GetMissionTexture()
	{
		return Level.GetMissionTexture();
	}

	// The score with the time bonus for the whole seconds left when the mission was completed.
	public int FullPoints
	{
		get
		{
			if (!IsMissionComplete || !IsTimerAvailable || TimeIsUp)
				return BasePoints;
			// With 12.3 s left the bonus is 13 × 200 = 2600; it is at least 200 while a frozen
			// clock holds TimeLeft at 0.
			return BasePoints + Mathf.Max(Mathf.CeilToInt(TimeLeft), 1) * BONUS_POINTS_PER_SECOND;
		}
	}

	#region Clock

	// Level 1 and levels with disableClock have no clock (as HUDTikiClock shows).
	public bool IsTimerAvailable
	{
		get { return Level.id != 1 && !Level.disableClock && Level.timeLimit > 0f; }
	}

	public float TimeLeft
	{
		get { return Mathf.Max(Level.timeLimit - Time, 0f); }
	}

	public float NormalizedTime
	{
		get { return Level.timeLimit > 0f ? Mathf.Clamp01(Time / Level.timeLimit) : 0f; }
	}

	// When the time runs out a frozen clock (the ExtraTime boost) keeps it from being up for its seconds.
	public bool TimeIsUp
	{
		get { return IsTimerAvailable && TimeLeft <= 0f && FreezeTimeLeft <= 0f; }
	}

	public void SetTimeFreeze(int seconds)
	{
		// Replaces any freeze left rather than adding to it.
		FreezeTimeLeft = seconds;
	}

	public void UpdateTime(float deltaTime)
	{
		// Time stops at the limit; only then does the freeze count down.
		if (Time < Level.timeLimit)
			Time = Mathf.Min(Time + deltaTime, Level.timeLimit);
		else if (FreezeTimeLeft > 0f)
			FreezeTimeLeft = Mathf.Max(FreezeTimeLeft - deltaTime, 0f);
	}

	#endregion
}
