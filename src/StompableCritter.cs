using UnityEngine;

/// <summary>
/// A critter sitting on a platform. Stomped, it is squashed and despawns; the Player stomps it by falling on it.
/// </summary>
public class StompableCritter : GameElementTraits
{
	bool stomped;
	Vector3 orgScale;

	void Awake()
	{
		orgScale = transform.localScale;
	}

	void OnSpawned()
	{
		stomped = false;
		transform.localScale = orgScale;
	}

	/// <summary>Stomps the critter from position, which must be above it when fromAbove. True when stomped.</summary>
	public bool Stomp(Vector3 position, bool fromAbove)
	{
		if (stomped || (fromAbove && position.y < transform.position.y))
			return false;
		stomped = true;
		transform.localScale = new Vector3(orgScale.x * 1.5f, orgScale.y * 0.2f, orgScale.z);
		Director.PrefabCache.SpawnPuff(transform.position);
		StartCoroutine(DespawnCr());
		return true;
	}

	System.Collections.IEnumerator DespawnCr()
	{
		yield return new WaitForSeconds(0.5f);
		GameElement.Despawn();
	}
}
