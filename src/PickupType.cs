/// <summary>
/// Pickup kinds; None comes first, so it is the default value.
/// </summary>
public enum PickupType{
	None,
	Magnet,
	Rocket,
	DoubleStars,
	AllBouncers,
	MysteryBox,
	Drifter
}
