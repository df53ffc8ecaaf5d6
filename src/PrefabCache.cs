using UnityEngine;

/// <summary>
/// Spawns short-lived effects and floating labels. Each comes from the prefab Resources/Effects/&lt;name&gt;
/// when there is one, else it is a plain object of that name; it removes itself after EFFECT_LIFETIME seconds.
/// </summary>
public class PrefabCache
{
	public const float EFFECT_LIFETIME = 2f;

	private GameObject Spawn(string name, Vector3 position)
	{
		GameObject prefab = Resources.Load("Effects/" + name) as GameObject;
		GameObject go = prefab != null ? (GameObject)Object.Instantiate(prefab, position, Quaternion.identity) : new GameObject(name);
		go.transform.position = position;
		Object.Destroy(go, EFFECT_LIFETIME);
		return go;
	}

	public void SpawnPuff(Vector3 position)
	{
		Spawn("Puff", position);
	}

	public void SpawnPuff(Vector3 position, float scale, Color color)
	{
		GameObject puff = Spawn("Puff", position);
		puff.transform.localScale = Vector3.one * scale;
		if (puff.renderer != null)
			puff.renderer.material.color = color;
	}

	public void SpawnSmack(Vector3 position)
	{
		Spawn("Smack", position);
	}

	public void SpawnPlatformLeaves(Vector3 position)
	{
		Spawn("PlatformLeaves", position);
	}

	public void SpawnBreakablePlatformLeaves(Vector3 position)
	{
		Spawn("BreakablePlatformLeaves", position);
	}

	public void SpawnMovingPlatformConfetti(Vector3 position)
	{
		Spawn("MovingPlatformConfetti", position);
	}

	public void SpawnTukaFeatherPickupEffect(Vector3 position)
	{
		Spawn("TukaFeatherPickup", position);
	}

	public void InstantiateFloatingLabel(string text, Vector3 position)
	{
		GameObject go = Spawn("FloatingLabel", position);
		UILabel label = go.GetComponentInChildren<UILabel>();
		if (label == null)
			label = go.AddComponent<UILabel>();
		label.text = text;
		HUDMainObjectiveWorldNode node = go.GetComponent<HUDMainObjectiveWorldNode>();
		if (node != null)
			node.Initialize(text);
	}

	// The effect stays until it is despawned.
	public ParticleSystem SpawnStarEffect(ParticleSystem prefab, Vector3 position)
	{
		return (ParticleSystem)Object.Instantiate(prefab, position, Quaternion.identity);
	}

	public void Despawn(Transform instance)
	{
		Object.Destroy(instance.gameObject);
	}
}
