/*
 * Each frame compares the player's best height with a rising threshold. Once it is crossed, the
 * threshold moves up before anything else, so a round with no eligible pickup or no qualifying
 * star is skipped, not retried.
 */
using UnityEngine;

/// <summary>
/// Every metersBetweenPowerups of height it swaps the nearest star above the screen for a power-up, drawn by
/// the chances of GameSettings.pickupParameters among those the player's level allows.
/// </summary>
public class PowerupSpawner : MonoBehaviour
{
	public int metersBetweenPowerups = 60;

	int targetMeter;

	void OnEnable()
	{
		// Re-enabling restarts the count: the first swap comes at 60 by default, then 120, then
		// 180.
		targetMeter = metersBetweenPowerups;
	}

	void Update()
	{
		if (Player.Instance == null || Player.Instance.BestHeight < targetMeter)
			return;
		targetMeter += metersBetweenPowerups;

		Lottery<PickupType> lottery = new Lottery<PickupType>();
		int playerLevel = Director.GetCurrentPlayerLevel();
		foreach (var pair in GameSettings.pickupParameters)
		{
			if (pair.Key != PickupType.MysteryBox && pair.Value.playerLevelRequired <= playerLevel)
				lottery.Add(pair.Value.chance, pair.Key);
		}
		if (lottery.Count == 0)
			return;

		// Only stars higher than the best height plus the camera's half-height plus 4 units
		// qualify, and the lowest of them is used.
		float aboveScreen = Player.Instance.BestHeightInWorldPos + Camera.main.orthographicSize + 4f;
		Transform star = null;
		foreach (Transform t in Director.GameElementCache.GetPrefabPoolForGameElementId(GameElementSettings.Id.Star).spawned)
		{
			if (t.position.y > aboveScreen && (star == null || t.position.y < star.position.y))
				star = t;
		}
		if (star == null)
			return;

		GameElementSettings.Id id = GameElementSettings.TypeIdToId[lottery.PickRandomItem().ToString()];
		// The new element is placed at the star's position and rotation before the star goes back
		// to the pool.
		PoolManager.Pools["GameElements"].SpawnForceActiveRecursively(Director.GameElementCache.GetPrefabForGameElementId(id), star.position, star.rotation);
		Director.GameElementCache.Despawn(star.GetComponent<GameElement>());
	}
}
