using UnityEngine;


/// <summary>
/// Holds the price label, pie timer and time label that the continue HUD fills.
/// </summary>
public class ContinueNormalHUDSection : MonoBehaviour {
	public UILabel gemsCostLabel;
	public UIPieSprite pieTimer;
	public UILabel timeLeftLabel;
}
