/// <summary>
/// Enums for turn-based match state: the match, each participant's status and result, and the
/// user's own match status.
/// </summary>
public enum GPGTurnBasedMatchStatus{
	AutoMatching,
	Active,
	Complete,
	Canceled,
	Expired,
	Deleted
}

public enum GPGTurnBasedParticipantResultStatus{
	Win,
	Loss,
	Tie,
	None,
	Disconnect,
	Disagreed
}

public enum GPGTurnBasedParticipantStatus{
	/// <summary>
	/// Unknown is pinned to -1, so NotInvited takes 0 and the rest count up from there.
	/// </summary>
	Unknown = -1,
	NotInvited,
	Invited,
	Joined,
	Declined,
	Left,
	Finished,
	Unresponsive,
}

public enum GPGTurnBasedUserMatchStatus{
	Invited,
	AwaitingTurn,
	YourTurn,
	MatchCompleted,
}
