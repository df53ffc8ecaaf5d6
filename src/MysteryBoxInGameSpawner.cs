/*
 * Turns a star that has already spawned ahead of the player into a mystery box each time the
 * player's best height passes a target meter. OnEnable runs only after Start has set its flag; it
 * creates a manually stepped fiber and sets the first target. Update steps the fiber each frame,
 * and OnDisable terminates it. The fiber skips the swap when the player level is too low or when
 * no star sits above the camera top plus four units.
 */
using Fibers;
using System.Collections;
using UnityEngine;

public class MysteryBoxInGameSpawner : MonoBehaviour
{
	private Fiber spawnFiber;
	private int targetMeter;
	bool hasStartBeenCalled;

	public float Delay
	{
		get;
		private set;
	}

	void Start()
	{
		hasStartBeenCalled = true;
		OnEnable();
	}

	void OnEnable()
	{
		if (!hasStartBeenCalled)
		{
			return;
		}

		spawnFiber = new Fiber(SpawnLogic(), FiberBucket.Manual);
		int diff = GameSettings.metersBetweenMysteryBoxMax - GameSettings.metersBetweenMysteryBoxMin;
		// With min 100 and max 300, diff is 200, so after 450 meters travelled the first target is
		// 200 - 50 = 150. The target is never below 25.
		targetMeter = Mathf.Max(diff - Director.UserSettingsManager.TotalMetersTravelled % diff, 25);
	}

	void OnDisable()
	{
		if (spawnFiber != null)
		{
			spawnFiber.Terminate();
		}
	}

	void Update()
	{
		spawnFiber.Step();
	}

	void CalculateNextTargetMeter()
	{
		targetMeter += UnityEngine.Random.Range(GameSettings.metersBetweenMysteryBoxMin, GameSettings.metersBetweenMysteryBoxMax);
	}

	IEnumerator SpawnLogic()
	{
		while (true)
		{
			while (Player.Instance.BestHeight < targetMeter)
			{
				yield return null;
			}
			// The target moves on before the level and star checks, so a skipped spawn still waits
			// for the next gap.
			CalculateNextTargetMeter();

			// required player level
			int playerLevel = Director.GetCurrentPlayerLevel();
			if (playerLevel < GameSettings.pickupParameters[PickupType.MysteryBox].playerLevelRequired)
			{
				continue;
			}

			Transform star = GetStarCondidate(Player.Instance.BestHeight + Camera.main.orthographicSize + 4.0f);
			if (star == null)
			{
				continue;
			}

			Transform prefab = Director.GameElementCache.GetPrefabForGameElementId(GameElementSettings.Id.MysteryBox);
			PoolManager.Pools["GameElements"].SpawnForceActiveRecursively(prefab, star.position, star.rotation);
			Director.GameElementCache.Despawn(star.GetComponent<GameElement>());
		}
	}

	Transform GetStarCondidate(float targetYPos)
	{
		BetterList<Transform> stars = Director.GameElementCache.GetPrefabPoolForGameElementId(GameElementSettings.Id.Star).spawned;
		if (stars.size == 0)
		{
			return null;
		}

		float bestDiff = float.MaxValue;
		Transform trans = null;
		foreach (Transform star in stars)
		{
			// This keeps the nearest star at or above targetYPos and ignores stars below it. The
			// result is null when every star is below.
			float diff = star.position.y - targetYPos;
			if (diff < 0)
			{
				continue;
			}
			else if (diff < bestDiff)
			{
				bestDiff = diff;
				trans = star;
			}
		}
		return trans;
	}
}
