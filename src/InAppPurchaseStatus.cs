/// <summary>
/// Outcome of a purchase, as passed to the IIAP Purchase callback.
/// </summary>
public enum InAppPurchaseStatus
{
	Succeeded,
	Failed,
	Cancelled,
}
