// Boosts bought before a level (see BoostItem); values index MapLevelDatabase.boostIcons.
public enum BoostType
{
	ExtraTime,
	HelpTrail,
	HelpTrailMandatory
}
