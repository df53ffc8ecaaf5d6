// Stand-in for PathologicalGames PoolManager (customised): named spawn pools that reuse despawned instances of a prefab instead of destroying them.
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
	public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
}

public class SpawnPoolsDict
{
	Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

	public SpawnPool this[string poolName] { get { return pools[poolName]; } }

	/// <summary>Makes a pool on a new child object of the owner; the pool's instances live under it.</summary>
	public SpawnPool Create (string poolName, GameObject owner)
	{
		GameObject go = new GameObject(poolName);
		go.transform.parent = owner.transform;
		SpawnPool pool = go.AddComponent<SpawnPool>();
		pool.poolName = poolName;
		pools[poolName] = pool;
		return pool;
	}
}

public class PrefabPool
{
	public Transform prefab;
	public int preloadAmount = 1;
	// Spreading the preload over frames and culling despawned instances are settings here; both are off in the game.
	public bool preloadTime;
	public bool cullDespawned;

	// Replaced, never changed in place, so a caller may despawn while looping over it.
	public BetterList<Transform> spawned = new BetterList<Transform>();
	public List<Transform> despawned = new List<Transform>();

	public PrefabPool (Transform prefab)
	{
		this.prefab = prefab;
	}
}

public class SpawnPool : MonoBehaviour
{
	public string poolName;

	List<PrefabPool> prefabPools = new List<PrefabPool>();

	public void CreatePrefabPool (PrefabPool prefabPool)
	{
		if (GetPrefabPool(prefabPool.prefab) != null) return;
		prefabPools.Add(prefabPool);
		for (int i = 0; i < prefabPool.preloadAmount; ++i)
		{
			Transform inst = NewInstance(prefabPool, prefabPool.prefab.position, prefabPool.prefab.rotation);
			inst.gameObject.SetActiveRecursively(false);
			prefabPool.despawned.Add(inst);
		}
	}

	public PrefabPool GetPrefabPool (Transform prefab)
	{
		foreach (PrefabPool p in prefabPools)
			if (p.prefab == prefab) return p;
		return null;
	}

	/// <summary>Spawns a despawned instance of the prefab, or a new one, and activates it with all its children.</summary>
	public Transform SpawnForceActiveRecursively (Transform prefab, Vector3 pos, Quaternion rot)
	{
		PrefabPool p = GetPrefabPool(prefab);
		if (p == null)
		{
			p = new PrefabPool(prefab);
			p.preloadAmount = 0;
			CreatePrefabPool(p);
		}

		Transform inst;
		if (p.despawned.Count > 0)
		{
			inst = p.despawned[p.despawned.Count - 1];
			p.despawned.RemoveAt(p.despawned.Count - 1);
			inst.position = pos;
			inst.rotation = rot;
		}
		else inst = NewInstance(p, pos, rot);

		inst.gameObject.SetActiveRecursively(true);
		p.spawned = Changed(p.spawned, inst, null);
		inst.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
		return inst;
	}

	/// <summary>Tells the instance, deactivates it and keeps it for the next spawn.</summary>
	public void Despawn (Transform inst)
	{
		foreach (PrefabPool p in prefabPools)
		{
			foreach (Transform t in p.spawned)
			{
				if (t != inst) continue;
				inst.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
				inst.gameObject.SetActiveRecursively(false);
				p.spawned = Changed(p.spawned, null, inst);
				p.despawned.Add(inst);
				return;
			}
		}
	}

	public void DespawnAll ()
	{
		foreach (PrefabPool p in prefabPools)
			foreach (Transform t in p.spawned) Despawn(t);
	}

	Transform NewInstance (PrefabPool p, Vector3 pos, Quaternion rot)
	{
		GameObject go = (GameObject)Instantiate(p.prefab.gameObject, pos, rot);
		go.name = p.prefab.name + (p.spawned.size + p.despawned.Count + 1).ToString("000");
		go.transform.parent = transform;
		return go.transform;
	}

	static BetterList<Transform> Changed (BetterList<Transform> list, Transform add, Transform remove)
	{
		BetterList<Transform> result = new BetterList<Transform>();
		foreach (Transform t in list)
			if (t != remove) result.Add(t);
		if (add != null) result.Add(add);
		return result;
	}
}
