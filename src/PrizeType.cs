/// <summary>
/// Prize kinds, with None first and so the default value.
/// </summary>
public enum PrizeType
{
	None,
	Coins,
	MysteryBox,
	SuperMysteryBox
}
