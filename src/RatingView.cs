/// <summary>
/// Result enums for the rating view and for the review manager.
/// </summary>
public enum RatingViewResult
{ 
	FIVE_STARS,
	FOUR_OR_LESS,
	EXIT,
	FOUR_OR_LESS_DONT_ASK
}

public enum ReviewManagerResult
{ 
	NONE,
	ASK_LATER,
	NEVER,
	SEND_FEEDBACK,
	FIVE_STAR,
	NOT_ASKING
}
