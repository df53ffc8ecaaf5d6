/// <summary>
/// Holds a duration modifier and a spawn-probability modifier for each of five items.
/// </summary>
public enum ItemModifierType
{
	MagnetDuration,
	MagnetSpawnProbability,
	BubbleDuration,
	BubbleSpawnProbability,
	MushroomDuration,
	MushroomSpawnProbability,
	RocketDuration,
	RocketSpawnProbability,
	DoubleStarsDuration,
	DoubleStarsSpawnProbability,
}
