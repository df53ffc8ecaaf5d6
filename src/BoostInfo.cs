/// <summary>
/// Flags for which boosts are used; both default to off.
/// </summary>
public class BoostInfo
{
	public bool UseHeadStart = false;
    public bool UseScoreBooster = false;
}
