using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tuning values of the game.
/// </summary>
public static class GameSettings
{
	public static float gameSpeedMin = 1.0f;
	public static float gameSpeedMax = 1.5f;
	public static float gameSpeedMaxAtHeight = 1000f;	// height (m) where the game reaches full speed

	public static float killTriggerOffset = 12f;			// distance from the best height down to the kill zone
	public static float fallingRockHomingSpeed = 3f;
	public static float backDropParallaxFactor = 0.8f;
	public static float bestTimeToDoublejump = 0.5f;		// seconds after landing when a power jump is perfect
	public static float timeBetweenDailyLetters = 30f;

	public static int metersBetweenMysteryBoxMin = 150;
	public static int metersBetweenMysteryBoxMax = 300;

	public static Vector3 bumperReplacePlatformOffset = new Vector3(0f, 0.2f, 0f);

	// chance, duration (s), player level required
	public static Dictionary<PickupType, PickupParameters> pickupParameters = new Dictionary<PickupType, PickupParameters>()
	{
		{ PickupType.Magnet, new PickupParameters(0.3f, 8f, 1) },
		{ PickupType.Rocket, new PickupParameters(0.2f, 4f, 1) },
		{ PickupType.DoubleStars, new PickupParameters(0.2f, 10f, 2) },
		{ PickupType.AllBouncers, new PickupParameters(0.15f, 6f, 3) },
		{ PickupType.Drifter, new PickupParameters(0.15f, 6f, 3) },
		{ PickupType.MysteryBox, new PickupParameters(0.1f, 0f, 2) },
	};
}
